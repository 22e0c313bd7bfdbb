using System;
using System.Drawing;
using System.Windows.Forms;
using _3D_Telsavan.Forms;
using _3D_Telsavan.Manager;

namespace _3D_Telsavan
{
    /// <summary>
    /// 主界面：资源树、四组动画树、编辑区、立方体视图
    /// </summary>
    public class FormMain : Form
    {
        private MenuStrip m_menuMain = new MenuStrip();
        private TreeView m_treeSource = new TreeView();
        private TabControl m_tabCartoon = new TabControl();
        private Panel m_panelEdit = new Panel();

        private SourceManager m_sourceManager;
        private CartoonManager[] m_cartoonManagers = new CartoonManager[4];

        public FormMain()
        {
            this.Text = "3D Telsavan " + Config.ExeVersion;
            this.ClientSize = new Size(1200, 760);
            this.StartPosition = FormStartPosition.CenterScreen;

            // 菜单
            ToolStripMenuItem menuHelp = new ToolStripMenuItem(Language.MenuHelp);
            menuHelp.DropDownItems.Add(Language.MenuAboutAs, null, delegate { new FormAbout().ShowDialog(this); });
            m_menuMain.Items.Add(menuHelp);

            // 左侧：资源树和四组动画树
            SplitContainer splitLeft = new SplitContainer();
            splitLeft.Dock = DockStyle.Fill;
            splitLeft.Orientation = Orientation.Horizontal;
            m_treeSource.Dock = DockStyle.Fill;
            m_treeSource.HideSelection = false;
            splitLeft.Panel1.Controls.Add(m_treeSource);
            m_tabCartoon.Dock = DockStyle.Fill;
            splitLeft.Panel2.Controls.Add(m_tabCartoon);

            // 右侧：立方体视图
            Debug.m_mainView = new View.ViewManager();
            Debug.m_mainView.Dock = DockStyle.Fill;

            m_panelEdit.Dock = DockStyle.Fill;
            m_panelEdit.BorderStyle = BorderStyle.FixedSingle;

            SplitContainer splitRight = new SplitContainer();
            splitRight.Dock = DockStyle.Fill;
            splitRight.Panel1.Controls.Add(m_panelEdit);
            splitRight.Panel2.Controls.Add(Debug.m_mainView);

            SplitContainer splitMain = new SplitContainer();
            splitMain.Dock = DockStyle.Fill;
            splitMain.Panel1.Controls.Add(splitLeft);
            splitMain.Panel2.Controls.Add(splitRight);

            this.Controls.Add(splitMain);
            this.Controls.Add(m_menuMain);
            this.MainMenuStrip = m_menuMain;

            splitMain.SplitterDistance = 220;
            splitLeft.SplitterDistance = 300;
            splitRight.SplitterDistance = 620;

            // 新工程
            Cartoon.Instance = new Cartoon();
            Cartoon.Instance.m_config.m_displayList.Add(new DebugSolid(0, 0, 0, 8, 8, 8, DebugSolid.CubeDir.D_Bottom));
            m_sourceManager = new SourceManager(m_treeSource, m_panelEdit);
            for (int i = 0; i < m_cartoonManagers.Length; i++)
            {
                TabPage page = new TabPage(Language.SourceCartoon + (i + 1));
                TreeView tree = new TreeView();
                tree.Dock = DockStyle.Fill;
                tree.CheckBoxes = true;
                tree.HideSelection = false;
                page.Controls.Add(tree);
                m_tabCartoon.TabPages.Add(page);
                m_cartoonManagers[i] = new CartoonManager(tree, m_panelEdit, i);
            }
            ResetProject();
        }

        // 工程更换后刷新界面
        private void ResetProject()
        {
            m_panelEdit.Controls.Clear();
            Debug.Refresh();
            m_sourceManager.Reset();
            foreach (CartoonManager manager in m_cartoonManagers)
            {
                manager.Reset();
            }
        }
    }
}
