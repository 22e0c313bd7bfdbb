/*
 * Builds the main window and smaller forms, and drives them by calling protected Control event
 * methods through reflection. Each test checks the visible controls and, for the main window, the
 * shared Cartoon.Instance project. Field reads a non-public instance field by name. Raise calls
 * one Control method, such as OnKeyDown, with the given arguments. Each main-window test
 * constructs a new FormMain, and the project, source tree and cartoon tabs it leaves are what the
 * assertions read.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using _3D_Telsavan;
using _3D_Telsavan.Controls;
using _3D_Telsavan.Forms;
using Xunit;

public class MainWindowTests
{
    static T Field<T>(object owner, string name)
    {
        return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
    }

    /// <summary>
    /// method must name a non-public Control instance method that takes a single EventArgs
    /// argument, such as OnKeyDown or OnLostFocus. The control's own override runs as it would for
    /// real input.
    /// </summary>
    static void Raise(Control control, string method, EventArgs e)
    {
        typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });
    }

    [Fact]
    public void StartOpensANewProjectWithSourceTreeAndFourGroups()
    {
        using (FormMain form = new FormMain())
        {
            // A new FormMain must leave exactly one display cube of type T_8_8_8, three root nodes
            // in the source tree, and four cartoon tab pages, with a check-box tree on the fourth.
            Assert.Single(Cartoon.Instance.m_config.m_displayList);
            Assert.Equal(DebugSolid.CubeType.T_8_8_8, Cartoon.Instance.m_config.m_displayList[0].CType);
            Assert.Equal(3, Field<TreeView>(form, "m_treeSource").Nodes.Count);
            TabControl tabs = Field<TabControl>(form, "m_tabCartoon");
            Assert.Equal(4, tabs.TabPages.Count);
            Assert.True(((TreeView)tabs.TabPages[3].Controls[0]).CheckBoxes);
            Assert.Same(form, Debug.m_mainView.FindForm());
        }
    }

    [Fact]
    public void GraphCopiedAndPastedWithCtrlKeysKeepsItsVoxels()
    {
        using (FormMain form = new FormMain())
        {
            TreeView tree = Field<TreeView>(form, "m_treeSource");
            // The graph is created in the project and its node is added to the tree by hand.
            // Ctrl+C then Ctrl+V on that node must add a second node whose graph is a separate
            // object with the same value at index 9.
            GraphData graph = (GraphData)Cartoon.Instance.m_graph.NewObject();
            graph.Buff[9] = 0x21;
            tree.Nodes[0].Nodes.Add(graph.Name);
            tree.SelectedNode = tree.Nodes[0].Nodes[0];
            Raise(tree, "OnKeyDown", new KeyEventArgs(Keys.Control | Keys.C));
            Raise(tree, "OnKeyDown", new KeyEventArgs(Keys.Control | Keys.V));
            Assert.Equal(2, tree.Nodes[0].Nodes.Count);
            GraphData copy = (GraphData)Cartoon.Instance.m_graph.Find(tree.Nodes[0].Nodes[1].Text);
            Assert.NotSame(graph, copy);
            Assert.Equal(0x21, copy.Buff[9]);
        }
    }

    [Fact]
    public void CartoonMovesDownWithDKeyAndItsTickSetsUse()
    {
        using (FormMain form = new FormMain())
        {
            TreeView tree = (TreeView)Field<TabControl>(form, "m_tabCartoon").TabPages[1].Controls[0];
            // Two cartoons are added to group 1 and that tab's manager is reset before the first
            // node is selected. The D key then moves that node down, so group[0] is the "_2"
            // cartoon and node 1 shows "_1".
            SourceList<CartoonElement> group = Cartoon.Instance.m_cartoonGroups[1];
            group.NewObject();
            group.NewObject();
            Field<_3D_Telsavan.Manager.CartoonManager[]>(form, "m_cartoonManagers")[1].Reset();
            tree.SelectedNode = tree.Nodes[0];
            Raise(tree, "OnKeyDown", new KeyEventArgs(Keys.D));
            Assert.Equal(Language.SourceCartoon + "_2", group[0].Name);
            Assert.Equal(Language.SourceCartoon + "_1", tree.Nodes[1].Text);
            // Unchecking node 1 must clear m_isUse on group[1], the cartoon that now sits in that
            // position.
            tree.Nodes[1].Checked = false;
            Assert.False(group[1].m_isUse);
        }
    }

    [Fact]
    public void IndexEditPacksTheListAsSignedWords()
    {
        IndexData index = new IndexData();
        using (IndexEdit edit = new IndexEdit(index))
        {
            // With word size and sign chosen, "-2,3" packs as little-endian 16-bit words: -2
            // becomes 0xFE 0xFF and 3 becomes 0x03 0x00. Losing focus is what makes the box's text
            // be read here.
            Field<RadioButton>(edit, "radioButtonWord").Checked = true;
            Field<CheckBox>(edit, "checkBoxSign").Checked = true;
            TextBox text = Field<TextBox>(edit, "textBoxEdit");
            text.Text = "-2,3";
            Raise(text, "OnLostFocus", EventArgs.Empty);
            Assert.Equal(new byte[] { 0xFE, 0xFF, 0x03, 0x00 }, index.Buff);
        }
    }

    [Fact]
    public void AboutKeyPanelStaysLocked()
    {
        using (FormAbout about = new FormAbout())
        {
            // Every hex digit is typed into the About form, and the control count must be the same
            // afterwards.
            int count = about.Controls.Count;
            foreach (char c in "0123456789abcdef")
            {
                Raise(about, "OnKeyPress", new KeyPressEventArgs(c));
            }
            Assert.Equal(count, about.Controls.Count);
        }
    }
}
