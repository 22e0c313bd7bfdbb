/*
 * Colour-picker popup built around one Palette control. The form sizes itself to the palette plus
 * a 4-pixel margin on each side and closes with OK as soon as a colour is clicked. m_lastColor
 * starts as the colour passed in and, after a click, holds palette.SelectColor.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using _3D_Telsavan.Controls;

namespace _3D_Telsavan.Forms
{
    /// <summary>
    /// 选色：点中64色中的一个即返回OK，颜色在m_lastColor
    /// </summary>
    public class FormPalette : Form
    {
        public byte m_lastColor;
        Palette palette;

        public FormPalette(byte color)
        {
            m_lastColor = color;
            this.Text = Language.TitleColor;
            palette = new Palette(null, color);
            palette.Location = new Point(4, 4);
            palette.m_dataChanged += new Palette.DataChanged(palette_Click);
            // Both the changed and not-changed events close the form, so clicking the colour
            // already selected also returns OK.
            palette.m_dataNotChangeed += new Palette.DataChanged(palette_Click);
            this.Controls.Add(palette);
            this.ClientSize = new Size(palette.Width + 8, palette.Height + 8);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.ShowInTaskbar = false;
            // With Manual placement the form opens at its Location. Nothing here sets that, so the
            // code showing the form chooses the position.
            this.StartPosition = FormStartPosition.Manual;
        }

        void palette_Click()
        {
            m_lastColor = palette.SelectColor;
            this.DialogResult = DialogResult.OK;
        }
    }
}
