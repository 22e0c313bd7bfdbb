/*
 * Edits a colour remapping table: m_dst shows the entries of buff, m_pal shows the full palette,
 * and buff[i] holds the colour that entry i maps to. Selecting in m_dst moves m_pal to the current
 * mapping. Selecting in m_pal writes that colour into buff, repaints m_dst and marks the file
 * changed. buff is the caller's array, so its owner sees the change at once.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace _3D_Telsavan.Controls
{
    public class PaletteEdit : UserControl
    {
        private Palette m_pal;
        private Palette m_dst;
        private byte[] m_buff;
        private IContainer components = null;
        private GroupBox groupBox1;
        public PaletteEdit(string name, byte[] buff)
        {
            InitializeComponent();
            m_buff = buff;
            this.groupBox1.Text = name;
            m_dst = new Palette(buff, 0);//源图
            m_pal = new Palette(null, 0);//目标图
            m_dst.m_dataChanged += new Palette.DataChanged(m_dst_m_dataChanged);
            // This first sync runs before m_pal's handler is attached, so it cannot reach
            // m_pal_m_dataChanged and write into m_buff.
            m_dst_m_dataChanged();
            m_pal.m_dataChanged += new Palette.DataChanged(m_pal_m_dataChanged);
            this.groupBox1.Controls.Add(m_dst);
            this.m_dst.Location = new System.Drawing.Point(10, 30);
            this.groupBox1.Controls.Add(this.m_pal);
            this.m_pal.Location = new System.Drawing.Point(200, 30);	
        }
        void m_dst_m_dataChanged()
        {
            byte dest = m_pal.SelectColor;
            byte src = m_dst.SelectColor;
            // With m_buff[5] = 12, selecting entry 5 moves m_pal to 12.
            if (m_buff[src] != dest)
            {
                m_pal.SelectColor = m_buff[src];
            }
        }

        void m_pal_m_dataChanged()
        {
            byte dest = m_pal.SelectColor;
            byte src = m_dst.SelectColor;
            if (m_buff[src] != dest)
            {
                m_buff[src] = dest;//更改修改源
                m_dst.OnPaint();//重绘src
                Config.FileChange();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code 

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.AutoSize = true;
            this.groupBox1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.groupBox1.Location = new System.Drawing.Point(3, 3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(6, 20);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "groupBox1";
            // 
            // PaletteEdit
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.groupBox1);
            this.Name = "PaletteEdit";
            this.Size = new System.Drawing.Size(372, 175);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
