/*
 * Tests the frame preview in Debug by replacing the static Cartoon.Instance with a project that
 * holds one 8×8×8 DebugSolid at the origin plus the given graphs. Each test then draws one frame
 * of a list of frame elements and reads the cube's voxel buffer. Frame passes the elements and the
 * frame number to Debug.SetMainView, takes the buffers from Get3DBuff and fills them with
 * UpdateList. At turns x, y, z into an index into the cube. The cases cover balls, graphs named by
 * a path expression, span selection, rotation, Mix versus Set, scrolling titles, palette changes
 * in the graph view and CheckAll's path checks.
 */
using System.Collections.Generic;
using System.Drawing;
using _3D_Telsavan;
using Xunit;
using CompileAll = _3D_Telsavan.Compile.Compile;

public class DebugViewTests
{
    // 新工程：一个 8x8x8 调试立方体，加上所给图形
    static void NewProject(params GraphData[] graphs)
    {
        Cartoon.Instance = new Cartoon();
        Cartoon.Instance.m_config.m_displayList.Add(new DebugSolid(0, 0, 0, 8, 8, 8, DebugSolid.CubeDir.D_Bottom));
        foreach (var g in graphs)
            Cartoon.Instance.m_graph.AddObject(g);
        // Debug.Refresh runs after the project is filled, and each test gets a fresh ViewManager
        // as Debug.m_mainView.
        Debug.Refresh();
        Debug.m_mainView = new _3D_Telsavan.View.ViewManager();
    }

    static FrameElement Element(FrameElement.ElementType t, FrameProperty p)
    {
        var e = new FrameElement { m_t = t };
        e.m_properties.Add(p);
        return e;
    }

    // 画出 frame 帧，返回立方体的体素
    static byte[] Frame(int frame, params FrameElement[] elements)
    {
        Debug.SetMainView(new List<FrameElement>(elements), frame);
        var list = Debug.Get3DBuff();
        Debug.UpdateList(ref list);
        return list[0].Buff;
    }

    /// <summary>
    /// Index of voxel (x, y, z) in the 8×8×8 buffer is x + 8y + 64z; for example (5,3,3) gives 5 +
    /// 24 + 192 = 221.
    /// </summary>
    static int At(int x, int y, int z) { return x + y * 8 + z * 64; }

    [Fact]
    public void FramePreviewDrawsBallAndGraphNamedByFrameWithPalette()
    {
        var g3 = new GraphData("g3", 1, 1, 1);
        g3.Buff[0] = 1;
        NewProject(new GraphData("g1", 1, 1, 1), g3);
        var pal = new PaletteData("p");
        pal.Buff[1] = 0x3F;
        Cartoon.Instance.m_palette.AddObject(pal);
        // The asserts read the centre 300 and the radius 200 as hundredths of a voxel: the centre
        // cell (3,3,3) gets colorIn, (5,3,3), two cells out, gets colorOut, and (6,3,3) stays 0.
        var ball = new FrameBall { m_startIndex = 0, m_endIndex = 4, x = 300, y = 300, z = 300, startRadius = 200, endRadius = 200, colorOut = 0x30, colorIn = 0x0C, isEmpty = false };
        // At frame 1 with the span starting at 0, $ is 1 and the name becomes g3 (1*2+1); g1 is
        // all zero, so only g3, through palette p's entry set to 0x3F, can light voxel (0,0,0).
        var graph = new FrameGraph { m_startIndex = 0, m_endIndex = 4, graphName = "g{$*2+1}", palleteName = "p" };
        var buff = Frame(1, Element(FrameElement.ElementType.DrawBall, ball), Element(FrameElement.ElementType.SetGraph, graph));
        Assert.Equal(0x0C, buff[At(3, 3, 3)]);
        Assert.Equal(0x30, buff[At(5, 3, 3)]);
        Assert.Equal(0, buff[At(6, 3, 3)]);
        Assert.Equal(0x3F, buff[At(0, 0, 0)]);
    }

    [Fact]
    public void OnlyTheSpanHoldingTheFrameIsDrawn()
    {
        // 后一段排在前面（移动后未重排）：第 12 帧只属于它
        NewProject();
        var later = new FrameBall { m_startIndex = 10, m_endIndex = 14, x = 100, y = 100, z = 100, colorOut = 0x30 };
        var e = Element(FrameElement.ElementType.DrawBall, later);
        // Both spans sit in one element; frame 12 falls only in 10–14, so the ball at 100 (cell
        // 1,1,1) is drawn and the ball at 600 (cell 6,6,6) from span 0–5 is not.
        e.m_properties.Add(new FrameBall { m_startIndex = 0, m_endIndex = 5, x = 600, y = 600, z = 600, colorOut = 0x0C });
        var buff = Frame(12, e);
        Assert.Equal(0x30, buff[At(1, 1, 1)]);
        Assert.Equal(0, buff[At(6, 6, 6)]);
    }

    [Fact]
    public void GraphViewFollowsPaletteChange()
    {
        var g = new GraphData("g", 2, 1, 1);
        g.Buff[1] = 5;
        var view = new _3D_Telsavan.View.ViewManager { Size = new Size(100, 100) };
        Debug.m_mainView = view;
        var pal = new byte[16];
        pal[5] = 0x0C;
        // The second call passes a new array, and the rendered bitmap must show only the colour
        // expected for the second palette, not the one for the first.
        Debug.SetMainView(g, pal);
        pal = new byte[16];
        pal[5] = 0x30;
        Debug.SetMainView(g, pal);
        var bmp = new Bitmap(100, 100);
        // DrawToBitmap renders the control into the bitmap without it being shown on screen.
        view.DrawToBitmap(bmp, new Rectangle(0, 0, 100, 100));
        bool red = false, green = false;
        for (int x = 0; x < 100; x++)
            for (int y = 0; y < 100; y++)
            {
                var c = bmp.GetPixel(x, y).ToArgb();
                red |= c == Color.FromArgb(255, 0, 0).ToArgb();
                green |= c == Color.FromArgb(0, 255, 0).ToArgb();
            }
        Assert.True(red);
        Assert.False(green);
    }

    [Fact]
    public void SourcePathExpressionsAreCheckedByCheckAll()
    {
        NewProject(new GraphData("g1", 8, 8, 8));
        var cartoon = new CartoonElement("c");
        // A valid name: brackets and modulo inside braces, with $ as the frame's offset into the
        // span.
        var graph = new FrameGraph { m_startIndex = 0, m_endIndex = 1, graphName = "g{($+1)%4}" };
        cartoon.m_frames.m_element.Add(Element(FrameElement.ElementType.SetGraph, graph));
        Cartoon.Instance.m_cartoonGroups[0].AddObject(cartoon);
        string error;
        Assert.True(CompileAll.CheckAll(out error), error);
        // Each bad name fails in its own way: "g$" has $ outside braces, "g{$+1" never closes its
        // brace, and "g{$+}" lacks an operand after '+'; all three give Compile_ErrorCalc for the
        // graph source.
        foreach (var bad in new[] { "g$", "g{$+1", "g{$+}" })
        {
            graph.graphName = bad;
            Assert.False(CompileAll.CheckAll(out error), bad);
            Assert.Equal("1:c|" + string.Format(Language.Compile_ErrorCalc, Language.SourceGraph, bad), error);
        }
    }

    [Fact]
    public void GraphTurnsAboutItsCentreByInterpolatedAngle()
    {
        var g = new GraphData("g", 8, 8, 8);
        g.Buff[At(7, 0, 0)] = 1;
        NewProject(g);
        // Frame 1 is halfway through span 0–2, so the graph is turned halfway to 180°, i.e. 90°,
        // about the centre (3.5, 3.5); cell (7,0) sits at (3.5, −3.5) from it and moves to (3.5,
        // 3.5), i.e. (7,7). With no palette, its 1 is expected as 3.
        var fg = new FrameGraph { m_startIndex = 0, m_endIndex = 2, graphName = "g", endAngle = 180, axis = FrameGraph.RotateAxis.Z };
        var buff = Frame(1, Element(FrameElement.ElementType.SetGraph, fg));
        Assert.Equal(3, buff[At(7, 7, 0)]);
        Assert.Equal(0, buff[At(7, 0, 0)]);
    }

    [Fact]
    public void MixKeepsWhatItsZerosCoverAndSetErasesIt()
    {
        var full = new GraphData("full", 8, 8, 8);
        full.Clear(2);
        NewProject(full, new GraphData("dot", 1, 1, 1));
        var dot = new FrameGraph { m_endIndex = 1, graphName = "dot", graphType = FrameGraph.GraphType.Mix };
        var elements = new[] { Element(FrameElement.ElementType.SetGraph, new FrameGraph { m_endIndex = 1, graphName = "full" }), Element(FrameElement.ElementType.SetGraph, dot) };
        // The 1×1×1 dot graph is all 0: with Mix its zero leaves the full graph's 2, read back as
        // 12, at (0,0,0), while with Set the 0 is written over it.
        Assert.Equal(12, Frame(0, elements)[0]);
        dot.graphType = FrameGraph.GraphType.Set;
        Assert.Equal(0, Frame(0, elements)[0]);
    }

    [Fact]
    public void TitleScrollsItsLayersAcrossTheFrontFace()
    {
        // 第 0 层只亮第 0 列；索引 [1, 0] 把它放在条带的第 2 列
        var g = new GraphData("g", 2, 2, 2);
        // Buff[0] and Buff[2] are cells (0,0) and (0,1) of layer 0, so layer 0 lights only its
        // column 0, on both rows.
        g.Buff[0] = g.Buff[2] = 1;
        NewProject(g);
        var index = new IndexData("i", 2);
        // Index entries [1, 0]: layer 1, which is all zero, takes strip columns 0–1 and layer 0
        // takes columns 2–3.
        index.Buff[0] = 1;
        Cartoon.Instance.m_index.AddObject(index);
        var title = new FrameTitle { m_startIndex = 2, m_endIndex = 20, graphName = "g", indexName = "i", high = 4 };
        var e = Element(FrameElement.ElementType.TitleStyle, title);
        // Frame 5 is three frames into a span starting at 2, and the asserts fit a strip moved
        // three columns in from the right edge 8: column 2 lands at 8 − 3 + 2 = 7 on rows 4 and 5,
        // while x 6 belongs to dark layer 1.
        var buff = Frame(5, e);
        Assert.Equal(new byte[] { 3, 3, 0 }, new[] { buff[At(7, 4, 0)], buff[At(7, 5, 0)], buff[At(6, 4, 0)] });
        title.style = FrameTitle.PlayStyle.DIR_2;
        // DIR_2 enters from the left: the strip starts at 0 − 4 + 3 = −1, so column 2 lands at x
        // 1.
        buff = Frame(5, e);
        Assert.Equal(new byte[] { 3, 3, 0 }, new[] { buff[At(1, 4, 0)], buff[At(1, 5, 0)], buff[At(0, 4, 0)] });
    }
}
