/*
 * Builds the editor window and owns the project's life cycle. The constructor lays out the menus,
 * the source tree, four cartoon group tabs, the edit panel and the cube view, which it stores in
 * Debug.m_mainView. It also creates a SourceManager and one CartoonManager per tab, all sharing
 * the edit panel. New, Open and Save replace or write Cartoon.Instance, and each ends in
 * ResetProject or a title update so the trees, preview and title reflect the current project.
 * SaveFile and LoadFile must write and read the same sequence of serialized objects, and any
 * FileChange marks the project as unsaved.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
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
        /// <summary>
        /// One manager per cartoon tab, each given its tree, the shared edit panel and its tab
        /// index.
        /// </summary>
        private CartoonManager[] m_cartoonManagers = new CartoonManager[4];
        private string m_fileName = "";
        private bool m_isChanged;

        public FormMain()
        {
            this.ClientSize = new Size(1260, 780);
            this.StartPosition = FormStartPosition.CenterScreen;

            // 菜单
            ToolStripMenuItem menuFile = new ToolStripMenuItem(Language.MenuFile);
            menuFile.DropDownItems.Add(Language.MenuNew, null, delegate { NewProject(); });
            menuFile.DropDownItems.Add(Language.MenuOpen, null, delegate { OpenProject(); });
            // m_fileName stays empty until a save or an open, so until then Save behaves like Save
            // As.
            menuFile.DropDownItems.Add(Language.MenuSave, null, delegate { SaveProject(m_fileName); });
            menuFile.DropDownItems.Add(Language.MenuSaveAs, null, delegate { SaveProject(""); });
            m_menuMain.Items.Add(menuFile);

            ToolStripMenuItem menuCompile = new ToolStripMenuItem(Language.MenuCompile);
            menuCompile.DropDownItems.Add(Language.MenuCheck, null, delegate { CheckAll(); });
            menuCompile.DropDownItems.Add(Language.MenuBuild, null, delegate { BuildFirmware(); });
            m_menuMain.Items.Add(menuCompile);

            ToolStripMenuItem menuSerial = new ToolStripMenuItem(Language.MenuSerial);
            menuSerial.DropDownItems.Add(Language.SerialTitle, null, delegate { new DebugTool.FormDebugTool().Show(this); });
            m_menuMain.Items.Add(menuSerial);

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

            // 右下：立方体视图
            Debug.m_mainView = new View.ViewManager();
            Debug.m_mainView.Dock = DockStyle.Fill;

            m_panelEdit.Dock = DockStyle.Fill;
            m_panelEdit.BorderStyle = BorderStyle.FixedSingle;

            SplitContainer splitRight = new SplitContainer();
            splitRight.Dock = DockStyle.Fill;
            splitRight.Orientation = Orientation.Horizontal;
            splitRight.Panel1.Controls.Add(m_panelEdit);
            splitRight.Panel2.Controls.Add(Debug.m_mainView);

            SplitContainer splitMain = new SplitContainer();
            splitMain.Dock = DockStyle.Fill;
            splitMain.Panel1.Controls.Add(splitLeft);
            splitMain.Panel2.Controls.Add(splitRight);

            this.Controls.Add(splitMain);
            this.Controls.Add(m_menuMain);
            this.MainMenuStrip = m_menuMain;

            splitMain.SplitterDistance = 200;
            splitLeft.SplitterDistance = 300;
            splitRight.SplitterDistance = 400;

            // 新工程
            Cartoon.Instance = NewCartoon();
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
            // Subscribes to the static event, so any edit reported through Config.FileChange adds
            // the * to the title.
            Config.m_fileChange += delegate { m_isChanged = true; UpdateTitle(); };
        }

        private static Cartoon NewCartoon()
        {
            Cartoon cartoon = new Cartoon();
            // A new project starts with one 8x8x8 cube at the origin.
            cartoon.m_config.m_displayList.Add(new DebugSolid(0, 0, 0, 8, 8, 8, DebugSolid.CubeDir.D_Bottom));
            return cartoon;
        }

        // 标题：文件名，未保存时加*
        private void UpdateTitle()
        {
            // For example, an unsaved change to demo.gc gives "3D Telsavan 1.21 - demo.gc *"; a
            // project with no file name omits the name part.
            this.Text = "3D Telsavan " + Config.ExeVersion + (m_fileName == "" ? "" : " - " + Path.GetFileName(m_fileName)) + (m_isChanged ? " *" : "");
        }

        private void NewProject()
        {
            Cartoon.Instance = NewCartoon();
            m_fileName = "";
            m_isChanged = false;
            ResetProject();
        }

        private void OpenProject()
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = Language.FileFilter + "|*." + Config.FileSuffix;
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                string errorText;
                // On failure the current project is kept and the file name is not changed.
                if (!LoadFile(dialog.FileName, out errorText))
                {
                    MessageBox.Show(errorText, Language.Hint);
                    return;
                }
                m_fileName = dialog.FileName;
                m_isChanged = false;
                ResetProject();
            }
        }

        private void SaveProject(string fileName)
        {
            if (fileName == "")
            {
                SaveFileDialog dialog = new SaveFileDialog();
                dialog.Filter = Language.FileFilter + "|*." + Config.FileSuffix;
                if (dialog.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                fileName = dialog.FileName;
            }
            // A failed write is reported and leaves the file name and the unsaved mark as they
            // were.
            try
            {
                SaveFile(fileName);
                m_fileName = fileName;
                m_isChanged = false;
                UpdateTitle();
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message, Language.Hint);
            }
        }

        /// <summary>
        /// 保存工程：版本、配置、调色板、图形、索引、四组动画
        /// </summary>
        internal static void SaveFile(string fileName)
        {
            BinaryFormatter formatter = new BinaryFormatter();
            // FileMode.Create overwrites an existing file. The write order here is the version
            // stamp, then config, palettes, graphs, indexes and one CartoonElementSave2 per group,
            // which is exactly what LoadFile reads back.
            using (FileStream stream = new FileStream(fileName, FileMode.Create))
            {
                Cartoon cartoon = Cartoon.Instance;
                formatter.Serialize(stream, new Save_Version());
                formatter.Serialize(stream, cartoon.m_config);
                formatter.Serialize(stream, cartoon.m_palette);
                formatter.Serialize(stream, cartoon.m_graph);
                formatter.Serialize(stream, cartoon.m_index);
                foreach (SourceList<CartoonElement> group in cartoon.m_cartoonGroups)
                {
                    formatter.Serialize(stream, new CartoonElementSave2(group));
                }
            }
        }

        /// <summary>
        /// 读取工程，出错时工程不变
        /// </summary>
        internal static bool LoadFile(string fileName, out string errorText)
        {
            try
            {
                BinaryFormatter formatter = new BinaryFormatter();
                using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                {
                    Save_Version version = (Save_Version)formatter.Deserialize(stream);
                    // Rejects a file of another type, a file with an unparsable version, or one
                    // whose version is newer than this program's FileVersion.
                    if (version.type != Config.FileType || !version.IsVersionValid() || version.IsVersionGreater(Config.FileVersion))
                    {
                        errorText = string.Format(Language.MsgFileInvalid, fileName);
                        return false;
                    }
                    // Loading goes into a fresh Cartoon and replaces Cartoon.Instance only at the
                    // end, so an error partway through leaves the open project untouched.
                    Cartoon cartoon = new Cartoon();
                    cartoon.m_config = (CartoonConfig)formatter.Deserialize(stream);
                    cartoon.m_palette = (SourceList<PaletteData>)formatter.Deserialize(stream);
                    cartoon.m_graph = (SourceList<GraphData>)formatter.Deserialize(stream);
                    cartoon.m_index = (SourceList<IndexData>)formatter.Deserialize(stream);
                    for (int i = 0; i < cartoon.m_cartoonGroups.Length; i++)
                    {
                        // Files older than FileVersion store the groups in the older
                        // CartoonElementSave form; the others use CartoonElementSave2, which
                        // SaveFile writes.
                        if (version.IsVersionLess(Config.FileVersion))
                        {
                            ((CartoonElementSave)formatter.Deserialize(stream)).TransCartoon(ref cartoon.m_cartoonGroups[i]);
                        }
                        else
                        {
                            ((CartoonElementSave2)formatter.Deserialize(stream)).TransCartoon(ref cartoon.m_cartoonGroups[i]);
                        }
                    }
                    Cartoon.Instance = cartoon;
                }
            }
            catch (Exception err)
            {
                // Any read or cast failure is reported, with the exception message on a second
                // line.
                errorText = string.Format(Language.MsgFileInvalid, fileName) + "\r\n" + err.Message;
                return false;
            }
            errorText = "";
            return true;
        }

        private void CheckAll()
        {
            string errorText;
            // On success the Script_Error0 text replaces errorText; the dialog appears either way.
            if (Compile.Compile.CheckAll(out errorText))
            {
                errorText = Language.Script_Error0;
            }
            MessageBox.Show(errorText, Language.MenuCheck);
        }

        private void BuildFirmware()
        {
            string errorText;
            bool isOK = Compile.Compile.CompileFirmware(out errorText);
            // The array file is written only after a successful firmware build and when
            // Config.IsOutArray is set; the message shows the last step's text.
            if (isOK && Config.IsOutArray)
            {
                isOK = Compile.Compile.CompileArrayToFile(out errorText);
            }
            MessageBox.Show(errorText, Language.MenuBuild);
        }

        // 工程更换后刷新界面
        private void ResetProject()
        {
            UpdateTitle();
            // Drops any editor left open from the old project, then rebuilds the preview cube list
            // from the new project and reloads the source tree and all four cartoon trees.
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
