using System;
using System.Collections.Generic;
using System.Windows.Forms;
using _3D_Telsavan.Controls;
using _3D_Telsavan.Forms;

namespace _3D_Telsavan.Manager
{
    public class CartoonManager
    {
        enum MenuType
        {
            Add,
            Delete,
            Rename,
            Copy,
            Paste,
            MoveUp,
            MoveDown,
            All         // 菜单总数
        }

        private int m_cartoonGroup;                     // 组的ID
        private TreeView m_tree;
        private Control m_editControl;
        private ContextMenuStrip m_menu = new ContextMenuStrip();     // 鼠标弹出菜单

        private SourceList<CartoonElement> m_list;

        // 构造
        public CartoonManager(TreeView tree, Control edit, int groupIndex)
        {
            m_tree = tree;
            m_editControl = edit;
            m_cartoonGroup = groupIndex;

            m_list = Cartoon.Instance.m_cartoonGroups[m_cartoonGroup];

            m_tree.MouseDown += new MouseEventHandler(m_tree_MouseDown);
            m_tree.DoubleClick += new EventHandler(m_tree_DoubleClick);
            m_tree.AfterCheck += new TreeViewEventHandler(m_tree_AfterCheck);
            m_tree.KeyDown += new KeyEventHandler(m_tree_KeyDown);

            // 初始化右键菜单
            m_menu.Items.Add(Language.MenuAdd);
            m_menu.Items.Add(Language.MenuDelete);
            m_menu.Items.Add(Language.MenuRename);
            m_menu.Items.Add(Language.MenuCopy + " (Ctrl+C)");
            m_menu.Items.Add(Language.MenuPaste + " (Ctrl+V)");
            m_menu.Items.Add(Language.MenuMoveUp + " (U)");
            m_menu.Items.Add(Language.MenuMoveDown + " (D)");

            m_menu.ItemClicked += new ToolStripItemClickedEventHandler(m_menu_ItemClicked);
        }

        void m_tree_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Alt || e.Shift)
                return;
            if (e.Control)
            {
                if (e.KeyCode == Keys.C)
                    DoMenuFunction(CartoonManager.MenuType.Copy);
                else if (e.KeyCode == Keys.V)
                    DoMenuFunction(CartoonManager.MenuType.Paste);
            }
            else
            {
                if (e.KeyCode == Keys.U)
                    DoMenuFunction(CartoonManager.MenuType.MoveUp);
                else if (e.KeyCode == Keys.D)
                    DoMenuFunction(CartoonManager.MenuType.MoveDown);
            }
        }

        void m_tree_AfterCheck(object sender, TreeViewEventArgs e)
        {
            TreeNode node = e.Node;
            (m_list.Find(node.Text) as CartoonElement).m_isUse = node.Checked;
            Config.FileChange();
        }

        // 重置用
        public void Reset()
        {
            m_list = Cartoon.Instance.m_cartoonGroups[m_cartoonGroup];
            m_tree.Nodes.Clear();
            m_tree.AfterCheck -= m_tree_AfterCheck;
            foreach(CartoonElement ele in m_list)
            {
                m_tree.Nodes.Add(ele.Name).Checked = ele.m_isUse;
            }
            m_tree.AfterCheck += m_tree_AfterCheck;
        }

        // 得到菜单项
        private ToolStripItem GetMenuItem(MenuType t)
        {
            return m_menu.Items[(int)t];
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
            if (node != null)
            {
                String name = node.Text;
                CartoonEdit control = new CartoonEdit(m_list.Find(name) as CartoonElement);
                AddControl(control);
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
                    GetMenuItem(MenuType.Delete).Enabled = true;
                    GetMenuItem(MenuType.Rename).Enabled = true;
                    GetMenuItem(MenuType.Copy).Enabled = true;
                    GetMenuItem(MenuType.MoveUp).Enabled = true;
                    GetMenuItem(MenuType.MoveDown).Enabled = true;
                }
                else
                {
                    GetMenuItem(MenuType.Delete).Enabled = false;
                    GetMenuItem(MenuType.Rename).Enabled = false;
                    GetMenuItem(MenuType.Copy).Enabled = false;
                    GetMenuItem(MenuType.MoveUp).Enabled = false;
                    GetMenuItem(MenuType.MoveDown).Enabled = false;
                }
                if (Clipboard.GetData("3D_CartoonManager") != null)
                {
                    GetMenuItem(MenuType.Paste).Enabled = true;
                }
                else
                    GetMenuItem(MenuType.Paste).Enabled = false;

                m_menu.Show(m_tree.PointToScreen(e.Location));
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

        private void DoMenuFunction(MenuType t)
        {
            TreeNode node = m_tree.SelectedNode;
            try
            {
                switch (t)
                {
                    // 添加木偶
                    case MenuType.Add:
                        CartoonElement element = m_list.NewObject() as CartoonElement;
                        m_tree.Nodes.Add(element.Name).Checked = element.m_isUse;
                        Config.FileChange();
                        break;

                    // 删除木偶
                    case MenuType.Delete:
                        if (node != null)
                        {
                            if (MessageBox.Show(string.Format(Language.MsgMakeupSureDelete, node.Text), Language.Hint, MessageBoxButtons.YesNo) == DialogResult.Yes)
                            {
                                m_list.Delete(node.Text);
                                m_tree.Nodes.Remove(node);
                                Config.FileChange();
                            }
                        }
                        break;

                    // 重命名
                    case MenuType.Rename:
                        if (node != null)
                        {
                            FormRename frm = new FormRename(node.Text);
                            if (frm.ShowDialog() == DialogResult.OK)
                            {
                                if (m_list.Rename(node.Text, frm.m_name))
                                {
                                    node.Text = frm.m_name;
                                    Config.FileChange();
                                }
                            }
                            frm.Dispose();
                        }
                        break;

                    // 拷贝
                    case MenuType.Copy:
                        if (node == null)
                        {
                            break;
                        }
                        SourceList<CartoonElement> list = new SourceList<CartoonElement>();
                        // 只拷贝选中的
                        list.AddObject(m_list.Find(node.Text) as CartoonElement);
                        CartoonElementSave2 ceSave = new CartoonElementSave2(list);
                        Clipboard.SetData("3D_CartoonManager", ceSave);
                        break;

                    // 粘贴
                    case MenuType.Paste:
                        Object data = Clipboard.GetData("3D_CartoonManager");
                        if (data != null)
                        {
                            // 直接取出
                            CartoonElementSave2 saved = (CartoonElementSave2)data;
                            SourceList<CartoonElement> pasted = new SourceList<CartoonElement>();
                            saved.TransCartoon(ref pasted);
                            if (m_list.AddObject(pasted[0]))
                            {
                                m_tree.Nodes.Add(pasted[0].Name).Checked = pasted[0].m_isUse;
                                Config.FileChange();
                            }
                        }
                        break;

                    // 向上移动
                    case MenuType.MoveUp:
                        if (null != node)
                        {
                            int index = m_list.MoveUp(node.Text);
                            if (index >= 0)
                            {
                                m_tree.Nodes.RemoveAt(index);
                                m_tree.Nodes.Insert(index - 1, node);
                                m_tree.SelectedNode = node;
                                Config.FileChange();
                            }
                        }
                        break;

                    // 向下移动
                    case MenuType.MoveDown:
                        if (null != node)
                        {
                            int index = m_list.MoveDown(node.Text);
                            if (index >= 0)
                            {
                                m_tree.Nodes.RemoveAt(index);
                                m_tree.Nodes.Insert(index + 1, node);
                                m_tree.SelectedNode = node;
                                Config.FileChange();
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
    }
}
