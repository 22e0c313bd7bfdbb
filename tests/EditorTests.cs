/*
 * Drives the editor forms and custom controls the way a user's clicks would: it sets their
 * non-public fields, calls their handlers, and then checks the data models they edit. Get and Set
 * reach instance fields by name, ClickMenu sends a menu item to its matching "_ItemClicked"
 * handler, and AddSpan and ClickColour are built on these three. Each timeline test first adds a
 * ball row with menu 1 and then adds spans with menu 2, so that menu 2 has a row 0 to work on. The
 * ball, graph and palette tests each work on a model object of their own.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using _3D_Telsavan;
using _3D_Telsavan.Controls;
using Xunit;

public class EditorTests
{
    /// <summary>
    /// Every field and handler lookup uses these flags, so only instance members are found; a
    /// renamed field makes GetField return null and the following call throw.
    /// </summary>
    const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

    static object Get(object owner, string name)
    {
        return owner.GetType().GetField(name, Private).GetValue(owner);
    }

    static void Set(object owner, string name, object value)
    {
        owner.GetType().GetField(name, Private).SetValue(owner, value);
    }

    /// <summary>
    /// The handler name is built from the field name, so "m_menu2" calls "m_menu2_ItemClicked". The
    /// strip is passed as sender, and item indexes that strip's Items.
    /// </summary>
    static void ClickMenu(TimerShaftControl shaft, string menu, int item)
    {
        ContextMenuStrip strip = (ContextMenuStrip)Get(shaft, menu);
        typeof(TimerShaftControl).GetMethod(menu + "_ItemClicked", Private).Invoke(shaft, new object[] { strip, new ToolStripItemClickedEventArgs(strip.Items[item]) });
    }

    // 在第 0 行的第 line 段位置加一段，从第 start 帧起
    static void AddSpan(TimerShaftControl shaft, int line, int start)
    {
        // Row, line and start frame are written before the click, because menu 2's handler is
        // invoked with only the strip and the clicked item.
        Set(shaft, "m_rightSelectRow", 0);
        Set(shaft, "m_rightSelectLine", line);
        Set(shaft, "m_backupSelectIndex", start);
        ClickMenu(shaft, "m_menu2", 0);
    }

    static void ClickColour(Palette palette, int index)
    {
        // The press is placed one pixel inside the top-left corner of entry index's rectangle from
        // m_rects, so it falls inside that entry rather than on its edge.
        Rectangle rect = ((Rectangle[])Get(palette, "m_rects"))[index];
        // OnMouseDown is protected on Control, so it is invoked by reflection, which runs the
        // palette's own handling of a left-button press.
        typeof(Control).GetMethod("OnMouseDown", Private).Invoke(palette, new object[] { new MouseEventArgs(MouseButtons.Left, 1, rect.X + 1, rect.Y + 1, 0) });
    }

    [Fact]
    public void TimelineAddsBallSpansOnlyInsideTheFramesAndMovesOneButNotOverAnother()
    {
        CartoonElement cartoon = new CartoonElement("c");
        using (CartoonEdit edit = new CartoonEdit(cartoon))
        {
            // The timeline is a designer field of the edit form. The AddBall item of menu 1 must
            // run before AddSpan, since spans are put on row 0.
            TimerShaftControl shaft = (TimerShaftControl)Get(edit, "timerShaftControl1");
            ClickMenu(shaft, "m_menu1", (int)TimerShaftControl.MenuType1.AddBall);
            AddSpan(shaft, 0, 2);
            AddSpan(shaft, 1, 6);
            FrameElement ball = cartoon.m_frames.m_element[0];
            Assert.Equal(FrameElement.ElementType.DrawBall, ball.m_t);
            Assert.Equal(6, ball.m_properties[1].m_startIndex);

            // ModifyCurrentPostion acts on m_rightSelect, so the first span is put there first.
            // After (0, 3) the model span runs from 0 to 2. The call with (4, 4) then returns
            // false and leaves the end at 2.
            Set(shaft, "m_rightSelect", ((System.Collections.Generic.List<TimerShaftControl.SingleFunction>)Get(shaft, "m_elements"))[0].m_properties[0]);
            Assert.True(shaft.ModifyCurrentPostion(0, 3));
            Assert.Equal(0, ball.m_properties[0].m_startIndex);
            Assert.Equal(2, ball.m_properties[0].m_endIndex);
            Assert.False(shaft.ModifyCurrentPostion(4, 4));
            Assert.Equal(2, ball.m_properties[0].m_endIndex);

            // 最后一帧右边不能添加
            shaft.FrameCount = 10;
            // ElementRightDown is called directly with a point computed for a 10-frame timeline.
            // Menu 2 is closed right after, and only the Enabled state of its first item is
            // checked.
            MethodInfo rightDown = typeof(TimerShaftControl).GetMethod("ElementRightDown", Private);
            rightDown.Invoke(shaft, new object[] { new Point(80 + 10 * 12 + 5, 20 + 5) });
            ContextMenuStrip menu = (ContextMenuStrip)Get(shaft, "m_menu2");
            menu.Close();
            Assert.False(menu.Items[0].Enabled);
        }
    }

    [Fact]
    public void BallCentreKeepsItsDecimalsInACommaCulture()
    {
        // The thread culture is switched to de-DE, where the comma is the decimal separator. It is
        // restored in finally so later tests on this thread are not affected, even if the form
        // throws.
        CultureInfo culture = Thread.CurrentThread.CurrentCulture;
        Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
        FrameBall ball = new FrameBall { x = 150, y = 250, z = 300 };
        try
        {
            using (PropertyBall property = new PropertyBall(ball))
            {
                // An Enter key press goes to the location box handler with a null sender. The
                // coordinates must afterwards still be 150, 250 and 300, so reading the box back
                // under a comma culture must not change them.
                typeof(PropertyBall).GetMethod("textBoxLocation_KeyPress", Private).Invoke(property, new object[] { null, new KeyPressEventArgs('\r') });
            }
        }
        finally
        {
            Thread.CurrentThread.CurrentCulture = culture;
        }
        Assert.Equal(new[] { 150, 250, 300 }, new[] { ball.x, ball.y, ball.z });
    }

    [Fact]
    public void DeletingARowDropsItsSelectedSpanAndPanel()
    {
        CartoonElement cartoon = new CartoonElement("c");
        using (CartoonEdit edit = new CartoonEdit(cartoon))
        {
            TimerShaftControl shaft = (TimerShaftControl)Get(edit, "timerShaftControl1");
            ClickMenu(shaft, "m_menu1", (int)TimerShaftControl.MenuType1.AddBall);
            AddSpan(shaft, 0, 1);
            // span is the first property of the first row. Passing it to the edit form's selection
            // handler must create a property panel in m_currentControl.
            TimerShaftControl.ElementProperty span = ((System.Collections.Generic.List<TimerShaftControl.SingleFunction>)Get(shaft, "m_elements"))[0].m_properties[0];
            Set(shaft, "m_rightSelect", span);
            typeof(CartoonEdit).GetMethod("timerShaftControl1_m_selectProperty", Private).Invoke(edit, new object[] { span });
            Assert.NotNull(Get(edit, "m_currentControl"));

            // Deleting row 0 through menu 1 must clear the panel and remove the model element. It
            // must also leave no span behind, so ModifyCurrentPostion now returns false.
            Set(shaft, "m_leftSelect", 0);
            ClickMenu(shaft, "m_menu1", (int)TimerShaftControl.MenuType1.Delete);
            Assert.Null(Get(edit, "m_currentControl"));
            Assert.Empty(cartoon.m_frames.m_element);
            Assert.False(shaft.ModifyCurrentPostion(0, 1));
        }
    }

    [Fact]
    public void GraphLayerCopiedThenPastedOnAnotherLayerKeepsItsCells()
    {
        // The assertions treat 64 cells as one layer of this 8x8x8 graph: cells 3 and 10 of layer
        // 0 should reappear at 67 and 74.
        GraphData graph = new GraphData("g", 8, 8, 8);
        graph.Buff[3] = 4;
        graph.Buff[10] = 7;
        using (new FormMain())
        using (GraphEdit edit = new GraphEdit(graph, new SourceList<PaletteData>()))
        {
            MatrixControl matrix = (MatrixControl)Get(edit, "m_matrix");
            ContextMenuStrip menu = (ContextMenuStrip)Get(matrix, "m_menu");
            MethodInfo click = typeof(MatrixControl).GetMethod("m_menu_ItemClicked", Private);
            // Item 2 is clicked while index 0 is shown, the index combo box is moved to 1, and
            // then item 3 is clicked. The values 4 and 7 must then sit one 64-cell layer further
            // on.
            click.Invoke(matrix, new object[] { menu, new ToolStripItemClickedEventArgs(menu.Items[2]) });
            ((ComboBox)Get(edit, "comboBoxIndex")).SelectedIndex = 1;
            click.Invoke(matrix, new object[] { menu, new ToolStripItemClickedEventArgs(menu.Items[3]) });
            Assert.Equal(4, graph.Buff[64 + 3]);
            Assert.Equal(7, graph.Buff[64 + 10]);
        }
    }

    [Fact]
    public void PaletteEditMapsThePickedEntryToTheClickedColour()
    {
        byte[] buff = new byte[16];
        using (PaletteEdit edit = new PaletteEdit("p", buff))
        {
            // Entry 5 is picked in m_dst first, then colour 12 in m_pal, so buff[5] becomes 12
            // while an untouched entry such as buff[0] stays 0.
            ClickColour((Palette)Get(edit, "m_dst"), 5);
            ClickColour((Palette)Get(edit, "m_pal"), 12);
            Assert.Equal(12, buff[5]);
            Assert.Equal(0, buff[0]);
        }
    }
}
