using System;
using System.Windows.Forms;
using System.Collections.Generic;
using _3D_Telsavan.Controls;
using _3D_Telsavan.Forms;

namespace _3D_Telsavan.Manager
{

    public class SourceManager
    {
        enum SourceType
        {
            Graph,
            Palette,
            Index,
            All
        }
        enum MenuType
        {
            Add,
            Delete,
            Rename,
            Copy,
            Paste,
            All         // 菜单总数
        }
        private TreeView m_tree;
        private Control m_editControl;
        private ContextMenuStrip m_menu = new ContextMenuStrip();     // 鼠标弹出菜单

        // 构造
        public SourceManager(TreeView tree, Control edit)
        {
            m_tree = tree;
            m_editControl = edit;

            m_tree.Nodes.Add(Language.SourceGraph);
            m_tree.Nodes.Add(Language.SourcePalette);
            m_tree.Nodes.Add(Language.SourceIndex);

            m_tree.MouseDown += new MouseEventHandler(m_tree_MouseDown);
            m_tree.DoubleClick += new EventHandler(m_tree_DoubleClick);
            m_tree.KeyDown += new KeyEventHandler(m_tree_KeyDown);

            // 初始化右键菜单
            m_menu.Items.Add(Language.MenuAdd);
            m_menu.Items.Add(Language.MenuDelete);
            m_menu.Items.Add(Language.MenuRename);
            m_menu.Items.Add(Language.MenuCopy + " (Ctrl+C)");
            m_menu.Items.Add(Language.MenuPaste + " (Ctrl+V)");

            m_menu.ItemClicked += new ToolStripItemClickedEventHandler(m_menu_ItemClicked);
        }

        void m_tree_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Alt || e.Shift)
                return;
            if (e.Control)
            {
                if (e.KeyCode == Keys.C)
                    DoMenuFunction(SourceManager.MenuType.Copy);
                else if (e.KeyCode == Keys.V)
                    DoMenuFunction(SourceManager.MenuType.Paste);
            }
        }

        // 重置用
        public void Reset()
        {
            // 将不变的资源先加入
            m_tree.Nodes.Clear();
            m_tree.Nodes.Add(Language.SourceGraph);
            m_tree.Nodes.Add(Language.SourcePalette);
            m_tree.Nodes.Add(Language.SourceIndex);
            foreach (GraphData g in GetSourceList(SourceType.Graph) as SourceList<GraphData>)
            {
                GetTreeNode(SourceType.Graph).Nodes.Add(g.Name);
            }
            foreach (PaletteData p in GetSourceList(SourceType.Palette) as SourceList<PaletteData>)
            {
                GetTreeNode(SourceType.Palette).Nodes.Add(p.Name);
            }
            foreach (IndexData i in GetSourceList(SourceType.Index) as SourceList<IndexData>)
            {
                GetTreeNode(SourceType.Index).Nodes.Add(i.Name);
            }
        }

        // 得到模块的树节点
        private TreeNode GetTreeNode(SourceType t)
        {
            return m_tree.Nodes[(int)t];
        }

        // 得到存储的列表
        private ISourceList GetSourceList(SourceType t)
        {
            switch (t)
            {
                case SourceType.Graph:
                    return Cartoon.Instance.m_graph;
                case SourceType.Palette:
                    return Cartoon.Instance.m_palette;
                default:
                    return Cartoon.Instance.m_index;
            }
        }

        // 得到菜单项
        private ToolStripItem GetMenuItem(MenuType t)
        {
            return m_menu.Items[(int)t];
        }

        // 当前选择的在哪个类型的下面
        private SourceType GetSelectType()
        {
            TreeNode node = m_tree.SelectedNode;
            if (node != null)
            {
                if (node.Parent != null)
                    node = node.Parent;
                for (SourceType t = SourceType.Graph; t < SourceType.All; ++t)
                {
                    if (node.Equals(GetTreeNode(t)))
                        return t;
                }
            }
            return SourceType.All;
        }

        // 执行菜单功能
        private void DoMenuFunction(MenuType menu)
        {
            try
            {
                TreeNode node = m_tree.SelectedNode;
                SourceType type = GetSelectType();
                switch (menu)
                {
                    // 添加
                    case MenuType.Add:
                        if (node.Parent != null)
                            node = node.Parent;
                        node.Nodes.Add(GetSourceList(type).NewObject().Name);
                        Config.FileChange();
                        break;
                    // 删除
                    case MenuType.Delete:
                        if (MessageBox.Show(string.Format(Language.MsgMakeupSureDelete, node.Text), Language.Hint, MessageBoxButtons.YesNo) == DialogResult.Yes)
                        {
                            GetSourceList(type).Delete(node.Text);
                            node.Parent.Nodes.Remove(node);
                            Config.FileChange();
                        }
                        break;

                    // 重命名
                    case MenuType.Rename:
                        FormRename frm = new FormRename(node.Text);
                        if (frm.ShowDialog() == DialogResult.OK)
                        {
                            if (GetSourceList(type).Rename(node.Text, frm.m_name))
                            {
                                node.Text = frm.m_name;
                                Config.FileChange();
                            }
                        }
                        frm.Dispose();
                        break;

                    // 拷贝
                    case MenuType.Copy:
                        if (node == null || node.Parent == null)
                        {
                            break;
                        }
                        Clipboard.SetData("3D_SourceManager", GetSourceList(type).Find(node.Text));
                        break;

                    // 粘贴
                    case MenuType.Paste:
                        Object data = Clipboard.GetData("3D_SourceManager");
                        if (data != null)
                        {
                            GraphData g = data as GraphData;
                            if (g != null)
                            {
                                if (GetSourceList(SourceType.Graph).AddObject(g))
                                {
                                    GetTreeNode(SourceType.Graph).Nodes.Add(g.Name);
                                    Config.FileChange();
                                }
                            }
                            else
                            {
                                PaletteData p = data as PaletteData;
                                if (p != null)
                                {
                                    if (GetSourceList(SourceType.Palette).AddObject(p))
                                    {
                                        GetTreeNode(SourceType.Palette).Nodes.Add(p.Name);
                                        Config.FileChange();
                                    }
                                    return;
                                }
                                else
                                {
                                    IndexData i = data as IndexData;
                                    if (i != null)
                                    {
                                        if (GetSourceList(SourceType.Index).AddObject(i))
                                        {
                                            GetTreeNode(SourceType.Index).Nodes.Add(i.Name);
                                            Config.FileChange();
                                        }
                                    }
                                }
                            }
                        }
                        break;
                }
            }
            catch (Exception err)
            {
                MessageBox.Show(err.ToString());
            }
        }

        // 右击菜单事件
        private void m_menu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            for (int i = 0; i < (int)MenuType.All; ++i)
            {
                if (e.ClickedItem.Equals(m_menu.Items[i]))
                {
                    m_menu.Hide();
                    DoMenuFunction((MenuType)i);
                    return;
                }
            }
        }

        // 将编辑控件加入容器
        private void AddControl(Control control)
        {
            for (int i = m_editControl.Controls.Count - 1; i >= 0; i--)
                m_editControl.Controls[i].Dispose();
            m_editControl.Controls.Clear();
            control.Location = new System.Drawing.Point(5, 5);
            control.Size = new System.Drawing.Size(m_editControl.Width - 10, m_editControl.Height - 10);
            control.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            m_editControl.Controls.Add(control);
        }

        // 双击树, 弹出控件
        void m_tree_DoubleClick(object sender, EventArgs e)
        {
            TreeNode node = m_tree.SelectedNode;
            if (node != null && node.Parent != null)
            {
                SourceType type = GetSelectType();
                String name = node.Text;
                if (type == SourceType.Graph)
                {
                    GraphEdit control = new GraphEdit(GetSourceList(type).Find(node.Text) as GraphData, GetSourceList(SourceType.Palette) as SourceList<PaletteData>);
                    AddControl(control);
                }
                else if (type == SourceType.Palette)
                {
                    PaletteEdit control = new PaletteEdit(name, (GetSourceList(type).Find(node.Text) as PaletteData).Buff);
                    AddControl(control);
                }
                else if (type == SourceType.Index)
                {
                    IndexEdit control = new IndexEdit(GetSourceList(type).Find(node.Text) as IndexData);
                    AddControl(control);
                }
            }
        }

        // 鼠标右击事件
        void m_tree_MouseDown(object sender, MouseEventArgs e)
        {
            TreeNode node = m_tree.GetNodeAt(e.X, e.Y);
            m_tree.SelectedNode = node;
            if (e.Button == MouseButtons.Right)
            {
                if (node != null)
                {
                    if (node.Parent != null)
                    {
                        GetMenuItem(MenuType.Add).Enabled = true;
                        GetMenuItem(MenuType.Delete).Enabled = true;
                        GetMenuItem(MenuType.Rename).Enabled = true;
                        GetMenuItem(MenuType.Copy).Enabled = true;
                    }
                    else
                    {
                        GetMenuItem(MenuType.Add).Enabled = true;
                        GetMenuItem(MenuType.Delete).Enabled = false;
                        GetMenuItem(MenuType.Rename).Enabled = false;
                        GetMenuItem(MenuType.Copy).Enabled = false;
                    }
                }
                else
                {
                    GetMenuItem(MenuType.Add).Enabled = false;
                    GetMenuItem(MenuType.Delete).Enabled = false;
                    GetMenuItem(MenuType.Rename).Enabled = false;
                    GetMenuItem(MenuType.Copy).Enabled = false;
                }
                if (Clipboard.GetData("3D_SourceManager") != null)
                {
                    GetMenuItem(MenuType.Paste).Enabled = true;
                }
                else
                    GetMenuItem(MenuType.Paste).Enabled = false;

                m_menu.Show(m_tree.PointToScreen(e.Location));
            }
        }
    }
}
