/*
 * Edits a GraphData model one two-dimensional slice at a time. The model's Buff runs Long fastest,
 * then Height, then Width, so cell (x, y, z) sits at x + y*Long + z*Long*Height. The three static
 * PannelToSolidBy methods copy one slice between that buffer and the shared PannelData in either
 * direction. UpdateMatrix reads a slice into the panel before painting, and m_matrix_m_dataChanged
 * writes edited cells back, refreshes the preview and flags the file as changed. Size, view and
 * slice changes all lead into OnMatrixSizeChanged, UpdateMatrix and Update3DView, in that order.
 */
namespace _3D_Telsavan.Controls
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class GraphEdit : UserControl
    {
        private IContainer components = null;
        private Label labelSize;
        private GroupBox groupBoxName;
        private ComboBox comboBoxView;
        private ComboBox comboBoxIndex;
        private TextBox textBoxSize;
        private Label labelIndex;
        private ComboBox comboBoxPalette;
        private Label labelPalette;
        /// <summary>
        /// Palette used when entry 0 of comboBoxPalette is selected or when a named palette cannot
        /// be found.
        /// </summary>
        private readonly byte[] m_defaultPalette = new byte[] { 0, 3, 12, 15, 0x30, 0x33, 60, 0x3f, 0, 1, 4, 5, 0x10, 0x11, 20, 0x15 };
        /// <summary>
        /// Model being edited; panel edits are written straight into its Buff, and ResetSize is
        /// called on it when an accepted size is typed.
        /// </summary>
        private GraphData m_graph;
        private _3D_Telsavan.Controls.MatrixControl m_matrix = new _3D_Telsavan.Controls.MatrixControl();
        private Palette m_palette;
        private byte[] m_paletteBytes;
        /// <summary>
        /// Named palettes, listed after the default entry; lookup is by the displayed name, not by
        /// position.
        /// </summary>
        private SourceList<PaletteData> m_paletteList;
        /// <summary>
        /// Two-dimensional buffer that holds the slice chosen by m_viewType and m_index, sized to
        /// that view's two axes.
        /// </summary>
        private _3D_Telsavan.Controls.MatrixControl.PannelData m_pannel = new _3D_Telsavan.Controls.MatrixControl.PannelData();
        private byte m_selectColor = 0;
        /// <summary>
        /// Zero-based slice position along the axis the current view looks through; kept equal to
        /// comboBoxIndex.SelectedIndex.
        /// </summary>
        private int m_index = 0;
        private ViewType m_viewType = ViewType.Front;

        public GraphEdit(GraphData graph, SourceList<PaletteData> paletteList)
        {
            this.InitializeComponent();
            this.m_paletteBytes = this.m_defaultPalette;
            this.m_graph = graph;
            this.m_paletteList = paletteList;
            // Size text uses the order Long*Height*Width, the same order OnTextChange parses.
            this.textBoxSize.Text = string.Format("{0}*{1}*{2}", graph.Long, graph.Height, graph.Width);
            this.groupBoxName.Text = this.m_graph.Name;
            this.labelIndex.Text = Language.LabelIndex + ":";
            this.labelSize.Text = Language.LabelSize + ":";
            this.labelPalette.Text = Language.SourcePalette + ":";
            this.groupBoxName.Controls.Add(this.m_matrix);
            // The matrix goes under the index label and the palette to its right;
            // OnMatrixSizeChanged places the palette again whenever the matrix is resized.
            this.m_matrix.Location = new Point(this.labelIndex.Left, this.labelIndex.Bottom + 10);
            this.m_palette = new Palette(this.m_paletteBytes, 0);
            this.groupBoxName.Controls.Add(this.m_palette);
            this.m_palette.Location = new Point(this.m_matrix.Right + 20, this.m_matrix.Top);
            // m_pannel is handed to the matrix here and again on palette change; UpdateMatrix
            // later only fills it and repaints.
            this.m_matrix.SetData(this.m_pannel, this.m_paletteBytes);
            this.comboBoxView.Items.Add(Language.ViewFront);
            this.comboBoxView.Items.Add(Language.ViewTop);
            this.comboBoxView.Items.Add(Language.ViewLeft);
            // SelectedIndex is set before the handler is attached, so the initial Front selection
            // does not run comboBoxView_SelectedIndexChanged; the palette combo below follows the
            // same order.
            this.comboBoxView.SelectedIndex = 0;
            this.comboBoxView.SelectedIndexChanged += new EventHandler(this.comboBoxView_SelectedIndexChanged);
            this.comboBoxPalette.Items.Add(Language.Default);
            foreach (PaletteData data in this.m_paletteList)
            {
                this.comboBoxPalette.Items.Add(data.Name);
            }
            this.comboBoxPalette.SelectedIndex = 0;
            this.comboBoxPalette.SelectedIndexChanged += new EventHandler(this.comboBoxPalette_SelectedIndexChanged);
            this.textBoxSize.Leave += new EventHandler(this.textBoxSize_Leave);
            this.textBoxSize.KeyPress += new KeyPressEventHandler(this.textBoxSize_KeyPress);
            // Front is the starting view, so the first slice range runs along Width;
            // OnMatrixSizeChanged rebuilds it once the index handler is attached.
            this.SetIndexRange(this.m_graph.Width);
            this.comboBoxIndex.SelectedIndexChanged += new EventHandler(this.comboBoxIndex_SelectedIndexChanged);
            this.m_palette.m_dataChanged += new Palette.DataChanged(this.m_palette_m_dataChanged);
            this.m_matrix.m_dataChanged += new MatrixControl.DataChanged(this.m_matrix_m_dataChanged);
            this.m_matrix.m_wheel += new MatrixControl.MouseWheelChangedEvent(this.m_matrix_m_wheel);
            // The panel must be sized to the view before UpdateMatrix, because the copy methods
            // skip any panel whose dimensions don't match the model.
            this.OnMatrixSizeChanged();
            this.UpdateMatrix();
            this.Update3DView();
        }

        /// <summary>
        /// Reloads the panel only when the slice actually changes; SetIndexRange and the wheel
        /// handler reach here by assigning SelectedIndex.
        /// </summary>
        private void comboBoxIndex_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.m_index != this.comboBoxIndex.SelectedIndex)
            {
                this.m_index = this.comboBoxIndex.SelectedIndex;
                this.UpdateMatrix();
            }
        }

        /// <summary>
        /// Index 0 is the default entry added in the constructor; other entries are looked up by
        /// name, and a name not found falls back to the default bytes. The matrix, the palette
        /// picker and the preview all receive the new bytes, while the model's cells stay
        /// untouched.
        /// </summary>
        private void comboBoxPalette_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.comboBoxPalette.SelectedIndex == 0)
            {
                this.m_paletteBytes = this.m_defaultPalette;
            }
            else
            {
                string name = this.comboBoxPalette.Text;
                PaletteData data = (PaletteData) this.m_paletteList.Find(name);
                if (data != null)
                {
                    this.m_paletteBytes = data.Buff;
                }
                else
                {
                    this.m_paletteBytes = this.m_defaultPalette;
                }
            }
            this.m_matrix.SetData(this.m_pannel, this.m_paletteBytes);
            this.m_palette.Reset(this.m_paletteBytes);
            this.Update3DView();
        }

        /// <summary>
        /// OnMatrixSizeChanged must run before UpdateMatrix so the panel already has the new view's
        /// size when the slice is copied. The cast relies on ViewType having the same order as the
        /// combo items.
        /// </summary>
        private void comboBoxView_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.comboBoxView.SelectedIndex != ((int) this.m_viewType))
            {
                this.m_viewType = (ViewType) this.comboBoxView.SelectedIndex;
                this.OnMatrixSizeChanged();
                this.UpdateMatrix();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-style layout; the placeholder texts set here are replaced in the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelSize = new Label();
            this.groupBoxName = new GroupBox();
            this.comboBoxPalette = new ComboBox();
            this.comboBoxView = new ComboBox();
            this.comboBoxIndex = new ComboBox();
            this.textBoxSize = new TextBox();
            this.labelIndex = new Label();
            this.labelPalette = new Label();
            this.groupBoxName.SuspendLayout();
            base.SuspendLayout();
            this.labelSize.AutoSize = true;
            this.labelSize.Location = new Point(8, 0x22);
            this.labelSize.Margin = new Padding(4, 0, 4, 0);
            this.labelSize.Name = "labelSize";
            this.labelSize.Size = new Size(0x37, 15);
            this.labelSize.TabIndex = 0;
            this.labelSize.Text = "label1";
            this.groupBoxName.AutoSize = true;
            this.groupBoxName.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.groupBoxName.Controls.Add(this.comboBoxPalette);
            this.groupBoxName.Controls.Add(this.comboBoxView);
            this.groupBoxName.Controls.Add(this.comboBoxIndex);
            this.groupBoxName.Controls.Add(this.textBoxSize);
            this.groupBoxName.Controls.Add(this.labelIndex);
            this.groupBoxName.Controls.Add(this.labelPalette);
            this.groupBoxName.Controls.Add(this.labelSize);
            this.groupBoxName.Location = new Point(4, 4);
            this.groupBoxName.Margin = new Padding(4, 4, 4, 4);
            this.groupBoxName.Name = "groupBoxName";
            this.groupBoxName.Padding = new Padding(4, 4, 4, 4);
            this.groupBoxName.Size = new Size(0x1b7, 110);
            this.groupBoxName.TabIndex = 1;
            this.groupBoxName.TabStop = false;
            this.groupBoxName.Text = "groupBox1";
            this.comboBoxPalette.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxPalette.FormattingEnabled = true;
            this.comboBoxPalette.Location = new Point(0x147, 0x19);
            this.comboBoxPalette.Margin = new Padding(4, 4, 4, 4);
            this.comboBoxPalette.Name = "comboBoxPalette";
            this.comboBoxPalette.Size = new Size(0x68, 0x17);
            this.comboBoxPalette.TabIndex = 2;
            this.comboBoxView.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxView.FormattingEnabled = true;
            this.comboBoxView.Location = new Point(0xd8, 60);
            this.comboBoxView.Margin = new Padding(4, 4, 4, 4);
            this.comboBoxView.Name = "comboBoxView";
            this.comboBoxView.Size = new Size(0x71, 0x17);
            this.comboBoxView.TabIndex = 2;
            this.comboBoxIndex.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxIndex.FormattingEnabled = true;
            this.comboBoxIndex.Location = new Point(0x57, 0x3d);
            this.comboBoxIndex.Margin = new Padding(4, 4, 4, 4);
            this.comboBoxIndex.Name = "comboBoxIndex";
            this.comboBoxIndex.Size = new Size(0x68, 0x17);
            this.comboBoxIndex.TabIndex = 2;
            this.textBoxSize.Location = new Point(0x57, 0x1a);
            this.textBoxSize.Margin = new Padding(4, 4, 4, 4);
            this.textBoxSize.Name = "textBoxSize";
            this.textBoxSize.Size = new Size(0x68, 0x19);
            this.textBoxSize.TabIndex = 1;
            this.labelIndex.AutoSize = true;
            this.labelIndex.Location = new Point(8, 0x3d);
            this.labelIndex.Margin = new Padding(4, 0, 4, 0);
            this.labelIndex.Name = "labelIndex";
            this.labelIndex.Size = new Size(0x37, 15);
            this.labelIndex.TabIndex = 0;
            this.labelIndex.Text = "label1";
            this.labelPalette.AutoSize = true;
            this.labelPalette.Location = new Point(0xe3, 0x1d);
            this.labelPalette.Margin = new Padding(4, 0, 4, 0);
            this.labelPalette.Name = "labelPalette";
            this.labelPalette.Size = new Size(0x37, 15);
            this.labelPalette.TabIndex = 0;
            this.labelPalette.Text = "label1";
            base.AutoScaleDimensions = new SizeF(8f, 15f);
            base.AutoScaleMode = AutoScaleMode.Font;
            this.AutoScroll = true;
            base.Controls.Add(this.groupBoxName);
            base.Margin = new Padding(4, 4, 4, 4);
            base.Name = "GraphEdit";
            base.Size = new Size(0x27d, 0xf4);
            this.groupBoxName.ResumeLayout(false);
            this.groupBoxName.PerformLayout();
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        /// <summary>
        /// Runs after the matrix reports an edit: the whole panel is written back into the model at
        /// the current slice (isSolidToPannel false), then the preview is redrawn and the file is
        /// marked as changed.
        /// </summary>
        private void m_matrix_m_dataChanged()
        {
            switch (this.m_viewType)
            {
                case ViewType.Front:
                    PannelToSolidByFront(ref this.m_graph, ref this.m_pannel, false, this.m_index);
                    break;

                case ViewType.Top:
                    PannelToSolidByTop(ref this.m_graph, ref this.m_pannel, false, this.m_index);
                    break;

                case ViewType.Left:
                    PannelToSolidByLeft(ref this.m_graph, ref this.m_pannel, false, this.m_index);
                    break;
            }
            this.Update3DView();
            Config.FileChange();
        }

        /// <summary>
        /// Moves the slice selection by the wheel step, clamped to the list. Example: with 8
        /// slices, index 6 and value 3 gives 9, clamped to 7; index 1 and value -4 gives -3,
        /// clamped to 0. A value of 0 takes the second branch and leaves the selection as it is.
        /// Assigning SelectedIndex reloads the panel through comboBoxIndex_SelectedIndexChanged.
        /// </summary>
        private void m_matrix_m_wheel(int value)
        {
            if (value > 0)
            {
                if (this.comboBoxIndex.SelectedIndex < this.comboBoxIndex.Items.Count)
                {
                    value = this.comboBoxIndex.SelectedIndex + value;
                    if (value > (this.comboBoxIndex.Items.Count - 1))
                    {
                        value = this.comboBoxIndex.Items.Count - 1;
                    }
                    this.comboBoxIndex.SelectedIndex = value;
                }
            }
            else if (this.comboBoxIndex.SelectedIndex > 0)
            {
                value = this.comboBoxIndex.SelectedIndex + value;
                if (value < 0)
                {
                    value = 0;
                }
                this.comboBoxIndex.SelectedIndex = value;
            }
        }

        /// <summary>
        /// Copies the palette picker's current color into the matrix so both hold the same selected
        /// value.
        /// </summary>
        private void m_palette_m_dataChanged()
        {
            this.m_selectColor = this.m_palette.SelectColor;
            this.m_matrix.m_selectColor = this.m_selectColor;
        }

        /// <summary>
        /// Front slices fix the Width position, and because Long varies fastest and Height next,
        /// each slice is one contiguous block of Long*Height cells copied with a single Array.Copy.
        /// Example: Long 4, Height 3 gives blocks of 12, so index 1 covers Buff[12..23]. Nothing is
        /// copied when index is outside 0..Width-1 or the panel isn't Long by Height.
        /// </summary>
        public static void PannelToSolidByFront(ref GraphData solid, ref _3D_Telsavan.Controls.MatrixControl.PannelData pannel, bool isSolidToPannel, int index = 0)
        {
            if (((index >= 0) && (index < solid.Width)) && ((pannel.m_x == solid.Long) && (pannel.m_y == solid.Height)))
            {
                int layerSize = solid.Long * solid.Height;
                if (isSolidToPannel)
                {
                    Array.Copy(solid.Buff, layerSize * index, pannel.buff, 0, layerSize);
                }
                else
                {
                    Array.Copy(pannel.buff, 0, solid.Buff, layerSize * index, layerSize);
                }
            }
        }

        /// <summary>
        /// Left slices fix the Long position. Panel column i maps to Width layer m_x - i - 1, so
        /// columns run mirrored along Width, and row j is Height row j. Example: Long 4, Height 3,
        /// Width 2, index 2, i 0, j 1 gives 2 + 1*4 + 1*12 = 18. Nothing is copied unless index is
        /// within 0..Long-1 and the panel is Width by Height.
        /// </summary>
        public static void PannelToSolidByLeft(ref GraphData solid, ref _3D_Telsavan.Controls.MatrixControl.PannelData pannel, bool isSolidToPannel, int index = 0)
        {
            if (((index >= 0) && (index < solid.Long)) && ((pannel.m_x == solid.Width) && (pannel.m_y == solid.Height)))
            {
                int layerSize = solid.Long * solid.Height;
                for (int i = 0; i < pannel.m_x; i++)
                {
                    for (int j = 0; j < pannel.m_y; j++)
                    {
                        int pannelIndex = (j * pannel.m_x) + i;
                        int solidIndex = (index + (j * solid.Long)) + ((pannel.m_x - i) - 1) * layerSize;
                        if (isSolidToPannel)
                        {
                            pannel.buff[pannelIndex] = solid.Buff[solidIndex];
                        }
                        else
                        {
                            solid.Buff[solidIndex] = pannel.buff[pannelIndex];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Top slices fix a Height row counted from the far end, so index 0 reads row Height-1.
        /// Panel row j is Width layer j and column i is the Long position. Example: Long 4, Height
        /// 3, index 0, i 2, j 1 gives 1*12 + 2 + 2*4 = 22. Nothing is copied unless index is within
        /// 0..Height-1 and the panel is Long by Width.
        /// </summary>
        public static void PannelToSolidByTop(ref GraphData solid, ref _3D_Telsavan.Controls.MatrixControl.PannelData pannel, bool isSolidToPannel, int index = 0)
        {
            if (((index >= 0) && (index < solid.Height)) && ((pannel.m_x == solid.Long) && (pannel.m_y == solid.Width)))
            {
                int layerSize = solid.Long * solid.Height;
                for (int i = 0; i < pannel.m_x; i++)
                {
                    for (int j = 0; j < pannel.m_y; j++)
                    {
                        int pannelIndex = (j * pannel.m_x) + i;
                        int solidIndex = ((j * layerSize) + i) + ((solid.Height - index) - 1) * solid.Long;
                        if (isSolidToPannel)
                        {
                            pannel.buff[pannelIndex] = solid.Buff[solidIndex];
                        }
                        else
                        {
                            solid.Buff[solidIndex] = pannel.buff[pannelIndex];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Matches the slice list, the panel and the matrix to the current view: Front is Long by
        /// Height stepping through Width, Top is Long by Width stepping through Height, Left is
        /// Width by Height stepping through Long. These pairs are exactly what the copy methods
        /// check, so any other pairing would make them copy nothing.
        /// </summary>
        private void OnMatrixSizeChanged()
        {
            int @long = this.m_graph.Long;
            int height = this.m_graph.Height;
            int width = this.m_graph.Width;
            switch (this.m_viewType)
            {
                case ViewType.Front:
                    // A reload triggered by SetIndexRange can still see the old panel size, which
                    // the copy methods skip; callers therefore run UpdateMatrix afterwards.
                    this.SetIndexRange(width);
                    this.m_pannel.Resize(@long, height);
                    this.m_matrix.ResetSize(@long, height);
                    break;

                case ViewType.Top:
                    this.SetIndexRange(height);
                    this.m_pannel.Resize(@long, width);
                    this.m_matrix.ResetSize(@long, width);
                    break;

                case ViewType.Left:
                    this.SetIndexRange(@long);
                    this.m_pannel.Resize(width, height);
                    this.m_matrix.ResetSize(width, height);
                    break;
            }
            // The matrix width changes with the view, so the palette is placed beside it again.
            this.m_palette.Location = new Point(this.m_matrix.Right + 20, this.m_matrix.Top);
        }

        /// <summary>
        /// Accepts text L*H*W where each part is 1..64 and the product is 2..32768. Example:
        /// 32*32*32 gives 32768 and is accepted; 64*64*64 passes each part but its product 262144
        /// is rejected, as is 1*1*1. On acceptance the model is resized and the view, preview and
        /// file state are refreshed; on any rejection, including an unchanged size, the text is
        /// reset to the current size.
        /// </summary>
        private void OnTextChange()
        {
            string[] parts = this.textBoxSize.Text.Split(new char[] { '*' });
            if (parts.Length == 3)
            {
                int[] sizes = new int[3];
                bool isValid = true;
                for (int i = 0; i < 3; i++)
                {
                    try
                    {
                        // int.Parse throws on empty or non-numeric parts; the catch turns that
                        // into a rejection instead of letting it escape.
                        sizes[i] = int.Parse(parts[i]);
                        if ((sizes[i] <= 0) || (sizes[i] > 0x40))
                        {
                            isValid = false;
                            break;
                        }
                    }
                    catch
                    {
                        isValid = false;
                        break;
                    }
                }
                if (isValid && ((this.m_graph.Long != sizes[0]) || ((this.m_graph.Height != sizes[1]) || (this.m_graph.Width != sizes[2]))))
                {
                    int cellCount = (sizes[0] * sizes[1]) * sizes[2];
                    if ((cellCount > 1) && (cellCount <= 0x8000))
                    {
                        this.m_graph.ResetSize(sizes[0], sizes[1], sizes[2]);
                        this.OnMatrixSizeChanged();
                        this.UpdateMatrix();
                        this.Update3DView();
                        Config.FileChange();
                        return;
                    }
                }
            }
            this.textBoxSize.Text = string.Format("{0}*{1}*{2}", this.m_graph.Long, this.m_graph.Height, this.m_graph.Width);
        }

        /// <summary>
        /// Labels run 1..max, so the number shown is one more than m_index. Selecting entry 0
        /// brings m_index back to the first slice once the index handler is attached.
        /// </summary>
        private void SetIndexRange(int max)
        {
            this.comboBoxIndex.Items.Clear();
            for (int i = 0; i < max; i++)
            {
                this.comboBoxIndex.Items.Add((i + 1).ToString());
            }
            this.comboBoxIndex.SelectedIndex = 0;
        }

        /// <summary>
        /// Enter applies the size at once; leaving the box applies it as well.
        /// </summary>
        private void textBoxSize_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                this.OnTextChange();
            }
        }

        private void textBoxSize_Leave(object sender, EventArgs e)
        {
            this.OnTextChange();
        }

        /// <summary>
        /// Passes the whole model and the palette bytes now in use; called after any change to
        /// either.
        /// </summary>
        private void Update3DView()
        {
            Debug.SetMainView(this.m_graph, this.m_paletteBytes);
        }

        /// <summary>
        /// Loads the current slice from the model into the panel (isSolidToPannel true), then
        /// repaints the matrix.
        /// </summary>
        private void UpdateMatrix()
        {
            switch (this.m_viewType)
            {
                case ViewType.Front:
                    PannelToSolidByFront(ref this.m_graph, ref this.m_pannel, true, this.m_index);
                    break;

                case ViewType.Top:
                    PannelToSolidByTop(ref this.m_graph, ref this.m_pannel, true, this.m_index);
                    break;

                case ViewType.Left:
                    PannelToSolidByLeft(ref this.m_graph, ref this.m_pannel, true, this.m_index);
                    break;
            }
            this.m_matrix.OnPaint();
        }

        /// <summary>
        /// Values follow the order of the items in comboBoxView, because the view handler casts
        /// SelectedIndex straight to this type.
        /// </summary>
        private enum ViewType
        {
            Front,
            Top,
            Left
        }
    }
}
