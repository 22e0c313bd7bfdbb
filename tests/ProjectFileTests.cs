/*
 * Round-trips projects through FormMain.SaveFile and FormMain.LoadFile, whose file is a series of
 * BinaryFormatter objects headed by a Save_Version. SampleProject builds a project with a graph,
 * palette, index, ball frame and disabled script cartoon. The save test writes it and reads it
 * back field by field. The other tests write a header or a whole stream by hand to check that
 * loading refuses a file, and that the older layout storing cartoons as CartoonElementSave can be
 * read. Both save and load act on the global Cartoon.Instance, which every test here replaces.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using _3D_Telsavan;
using Xunit;

public class ProjectFileTests
{
    /// <summary>
    /// Every set value differs from its default, so a lost field shows up after the round trip.
    /// Group 0 holds a ball from frame 2 to 5, and group 1 holds a script cartoon with m_isUse
    /// false.
    /// </summary>
    internal static Cartoon SampleProject()
    {
        Cartoon cartoon = new Cartoon();
        cartoon.m_config.m_displayList.Add(new DebugSolid(0, 0, 0, 8, 8, 8, DebugSolid.CubeDir.D_Bottom));
        GraphData graph = (GraphData)cartoon.m_graph.NewObject();
        graph.Buff[3] = 0x30;
        ((PaletteData)cartoon.m_palette.NewObject()).Buff[1] = 0x0C;
        ((IndexData)cartoon.m_index.NewObject()).Buff[0] = 1;
        CartoonElement frames = (CartoonElement)cartoon.m_cartoonGroups[0].NewObject();
        FrameElement ball = new FrameElement { m_t = FrameElement.ElementType.DrawBall };
        ball.m_properties.Add(new FrameBall { m_startIndex = 2, m_endIndex = 5, x = 4, y = 4, z = 4, startRadius = 1, endRadius = 3, colorIn = 0x30, colorOut = 0x03 });
        frames.m_frames.m_element.Add(ball);
        CartoonElement script = (CartoonElement)cartoon.m_cartoonGroups[1].NewObject();
        script.m_type = CartoonType.Script;
        script.m_script.m_scriptText = "event OnLoop()\r\n{\r\n  Wait(10);\r\n}\r\n";
        script.m_isUse = false;
        return cartoon;
    }

    [Fact]
    public void SaveThenOpenBringsTheProjectBack()
    {
        string file = Path.GetTempFileName();
        // SaveFile and LoadFile take no project argument and work on Cartoon.Instance. It is
        // therefore set before saving and replaced by an empty project before loading, so the
        // checked data must come from the file.
        Cartoon.Instance = SampleProject();
        FormMain.SaveFile(file);
        Cartoon.Instance = new Cartoon();
        string error;
        Assert.True(FormMain.LoadFile(file, out error), error);

        Cartoon c = Cartoon.Instance;
        // The graph is found by the name its first NewObject gave it: Language.Source plus "_1".
        // The script in group 1 likewise keeps "_1" after its group's prefix.
        Assert.Equal(0x30, ((GraphData)c.m_graph.Find(Language.Source + "_1")).Buff[3]);
        Assert.Equal(0x0C, c.m_palette[0].Buff[1]);
        Assert.Equal(1, c.m_index[0].Buff[0]);
        Assert.Single(c.m_config.m_displayList);
        FrameBall ball = (FrameBall)c.m_cartoonGroups[0][0].m_frames.m_element[0].m_properties[0];
        Assert.Equal(5, ball.m_endIndex);
        CartoonElement script = c.m_cartoonGroups[1][0];
        Assert.Equal(Language.SourceCartoon + "_1", script.Name);
        Assert.Equal(CartoonType.Script, script.m_type);
        Assert.Contains("Wait(10)", script.m_script.m_scriptText);
        Assert.False(script.m_isUse);
    }

    [Fact]
    public void OpenRefusesOtherTypeOrNewerVersionAndKeepsTheProject()
    {
        Cartoon before = Cartoon.Instance = SampleProject();
        // Two headers are tried: one with another type, and one with version "1.04". Each file
        // holds only the header. Every refused load must return false, name the file in error, and
        // leave the very same project instance in place.
        foreach (Save_Version version in new[] { new Save_Version { type = "Other" }, new Save_Version { version = "1.04" } })
        {
            string file = Path.GetTempFileName();
            using (FileStream stream = File.Create(file))
            {
                new BinaryFormatter().Serialize(stream, version);
            }
            string error;
            Assert.False(FormMain.LoadFile(file, out error));
            Assert.Contains(file, error);
            Assert.Same(before, Cartoon.Instance);
        }
    }

    [Fact]
    public void OpenReadsTheFirstLayoutThroughCartoonElementSave()
    {
        string file = Path.GetTempFileName();
        BinaryFormatter formatter = new BinaryFormatter();
        using (FileStream stream = File.Create(file))
        {
            // The older layout is version "1.02", then the config, the palette, graph and index
            // lists, then one CartoonElementSave for each of the four cartoon groups.
            formatter.Serialize(stream, new Save_Version { version = "1.02" });
            formatter.Serialize(stream, new CartoonConfig());
            formatter.Serialize(stream, new SourceList<PaletteData>());
            formatter.Serialize(stream, new SourceList<GraphData>());
            formatter.Serialize(stream, new SourceList<IndexData>());
            for (int i = 0; i < 4; i++)
            {
                CartoonElementSave save = new CartoonElementSave();
                // Element is a non-public nested type, so it is created through Activator and
                // filled field by field. Only the element for group 2 has m_useScript true.
                Type elementType = typeof(CartoonElementSave).GetNestedType("Element", BindingFlags.NonPublic);
                object element = Activator.CreateInstance(elementType, true);
                elementType.GetField("m_name").SetValue(element, "old" + i);
                elementType.GetField("m_useScript").SetValue(element, i == 2);
                elementType.GetField("m_scriptText").SetValue(element, "text" + i);
                elementType.GetField("m_isUse").SetValue(element, true);
                elementType.GetField("m_frames").SetValue(element, new CartoonFrames());
                object list = typeof(CartoonElementSave).GetField("m_list", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(save);
                list.GetType().GetMethod("Add").Invoke(list, new[] { element });
                formatter.Serialize(stream, save);
            }
        }
        string error;
        // Loading must turn the group 2 element into a Script cartoon that keeps its name and
        // text, and the group 3 element into a Normal one.
        Assert.True(FormMain.LoadFile(file, out error), error);
        CartoonElement script = Cartoon.Instance.m_cartoonGroups[2][0];
        Assert.Equal("old2", script.Name);
        Assert.Equal(CartoonType.Script, script.m_type);
        Assert.Equal("text2", script.m_script.m_scriptText);
        Assert.Equal(CartoonType.Normal, Cartoon.Instance.m_cartoonGroups[3][0].m_type);
    }
}
