/*
 * Edits a FrameBall's centre, start and end radii, inner and outer colours and hollow flag in
 * place. The model stores numbers in hundredths and the boxes show them divided by 100. A typed
 * value is committed on Enter or on focus loss, stored as value*100 truncated, shown again from
 * the stored value and reported through Config.FileChange. The colour swatches sit in fixed
 * rectangles; clicks and painting both offset them by the scroll position, and clicking one opens
 * FormPalette.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using _3D_Telsavan.Forms;

namespace _3D_Telsavan.Controls
{
    public class PropertyBall : UserControl
    {
        FrameBall m_ball;
        /// <summary>
        /// Swatch rectangles in unscrolled content coordinates: left edge at the location box, top
        /// at the matching label.
        /// </summary>
        private Rectangle m_colorInRect;
         private Rectangle m_colorOutRect;
         private IContainer components = null;
         private Label labelLocation;
         private Label labelStartRadius;
         private Label labelEndRadius;
         private Label labelColorIn;
         private Label labelColorOut;
         private CheckBox checkBoxEmpty;
         private TextBox textBoxLocation;
         private TextBox textBoxStartRadius;
         private TextBox textBoxEndRadius;

        public PropertyBall(FrameBall ball)
        {
            InitializeComponent();
            m_ball = ball;
            this.labelLocation.Text = Language.LabelCenter + Language.LabelLocation + ":";
            this.labelStartRadius.Text = Language.LabelStart + Language.LabelRadius + ":";
            this.labelEndRadius.Text = Language.LabelEnd + Language.LabelRadius + ":";
            this.labelColorIn.Text = Language.LabelColorIn + ":";
            this.labelColorOut.Text = Language.LabelColorOut + ":";
            this.checkBoxEmpty.Text = Language.LabelEmpty;
            m_colorInRect = new Rectangle(textBoxLocation.Left, this.labelColorIn.Top, 15, 15);
            m_colorOutRect = new Rectangle(m_colorInRect.Left, this.labelColorOut.Top, 15, 15);
            // The boxes are filled from the model before the LostFocus and KeyPress handlers are
            // attached, so setup never writes back.
            UpdateLoction(true);
            UpdateStartRadius(true);
            UpdateEndRadius(true);
            // Set before CheckedChanged is attached, so loading the current flag doesn't call
            // Config.FileChange.
            this.checkBoxEmpty.Checked = m_ball.isEmpty;
            this.checkBoxEmpty.CheckedChanged += new EventHandler(checkBoxEmpty_CheckedChanged);
            this.textBoxLocation.LostFocus += new EventHandler(textBoxLocation_LostFocus);
            this.textBoxLocation.KeyPress += new KeyPressEventHandler(textBoxLocation_KeyPress);
            this.textBoxStartRadius.LostFocus += new EventHandler(textBoxStartRadius_LostFocus);
            this.textBoxStartRadius.KeyPress += new KeyPressEventHandler(textBoxStartRadius_KeyPress);
            this.textBoxEndRadius.LostFocus += new EventHandler(textBoxEndRadius_LostFocus);
            this.textBoxEndRadius.KeyPress += new KeyPressEventHandler(textBoxEndRadius_KeyPress);
            this.MouseDown += new MouseEventHandler(PropertyBall_MouseDown);
        }

        void checkBoxEmpty_CheckedChanged(object sender, EventArgs e)
        {
            // Writes straight into the shared FrameBall.
            m_ball.isEmpty = this.checkBoxEmpty.Checked;
            Config.FileChange();
        }

        void PropertyBall_MouseDown(object sender, MouseEventArgs e)
        {
            int top = this.VerticalScroll.Value;
            // Adds the scroll offset to turn the client point into content coordinates: scrolled
            // 20 pixels down, a click at y 95 is tested at 115.
            Point p = new Point(e.X, e.Y + top);
            if (m_colorInRect.Contains(p))
            {
                FormPalette frmColor = new FormPalette(m_ball.colorIn);
                frmColor.Location = Control.MousePosition;
                if (frmColor.ShowDialog() == DialogResult.OK)
                {
                    // Only an OK result stores the picked colour; Invalidate then repaints the
                    // swatch.
                    m_ball.colorIn = frmColor.m_lastColor;
                    this.Invalidate();
                    Config.FileChange();
                }
                frmColor.Dispose();
            }
            else if (m_colorOutRect.Contains(p))
            {
                FormPalette frmColor = new FormPalette(m_ball.colorOut);
                frmColor.Location = Control.MousePosition;
                if (frmColor.ShowDialog() == DialogResult.OK)
                {
                    m_ball.colorOut = frmColor.m_lastColor;
                    this.Invalidate();
                    Config.FileChange();
                }
                frmColor.Dispose();
            }
        }
        //调色后颜色，用于显示
        public static Color ByteToColor(byte dat)
        {
            // Two bits per channel (bits 5-4 red, 3-2 green, 1-0 blue), each 0-3 scaled to 0, 85,
            // 170 or 255: 0x39 gives 255, 170, 85. Bits 7-6 are ignored.
            int r = ((dat >> 4) & 3) * 255 / 3;
            int g = ((dat >> 2) & 3) * 255 / 3;
            int b = (dat & 3) * 255 / 3;
            return Color.FromArgb(r, g, b);
        }
        private void PropertyBall_Paint(object sender, PaintEventArgs e)
        {
             Graphics g= e.Graphics;
             int top = this.VerticalScroll.Value;
             // Subtracting the scroll offset keeps the swatches beside their labels when scrolled.
             using (SolidBrush brushIn = new SolidBrush(ByteToColor(m_ball.colorIn)), brushOut = new SolidBrush(ByteToColor(m_ball.colorOut)))
             {
                 g.FillRectangle(brushIn, m_colorInRect.Left, m_colorInRect.Top - top, m_colorInRect.Width, m_colorInRect.Height);
                 g.FillRectangle(brushOut, m_colorOutRect.Left, m_colorOutRect.Top - top, m_colorOutRect.Width, m_colorOutRect.Height);
             }
        }
        void textBoxEndRadius_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter commits immediately; leaving the box commits as well.
            if (e.KeyChar == '\r')//回车键
            {
                UpdateEndRadius(false);
            }
        }

        void textBoxEndRadius_LostFocus(object sender, EventArgs e)
        {
            UpdateEndRadius(false);
        }

        void textBoxStartRadius_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')//回车键
            {
                UpdateStartRadius(false);
            }
        }

        void textBoxStartRadius_LostFocus(object sender, EventArgs e)
        {
            UpdateStartRadius(false);
        }
        void textBoxLocation_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')//回车键
            {
                UpdateLoction(false);
            }
        }

        void textBoxLocation_LostFocus(object sender, EventArgs e)
        {
            UpdateLoction(false);
        }
        /// <summary>
        /// isSet true copies the model into the text; false parses the text into the model and then
        /// calls itself with true.
        /// </summary>
        private void UpdateLoction(bool isSet) 
        {
            if(isSet)
            {
                // Stored hundredths become units, so 150 shows as 1.5.
                float x = m_ball.x * 0.01f;
                float y = m_ball.y * 0.01f;
                float z = m_ball.z * 0.01f;
                textBoxLocation.Text = string.Format(CultureInfo.InvariantCulture, "{0}, {1}, {2}", x, y, z);
            }
            else
            {
                float x = 0;
                float y = 0;
                float z = 0;
                // Parts are separated by commas, and a missing or unparsable part becomes 0: "1.5"
                // sets x to 1.5 and y, z to 0.
                string[] strs =  textBoxLocation.Text.Split(',');
                try{x = float.Parse(strs[0], CultureInfo.InvariantCulture);}catch{}
                try { y = float.Parse(strs[1], CultureInfo.InvariantCulture); }catch{}
                try { z = float.Parse(strs[2], CultureInfo.InvariantCulture); }catch{}
                // The cast truncates toward zero, so 1.234 is stored as 123 and shown as 1.23.
                m_ball.x = (int)((decimal)x * 100);
                m_ball.y = (int)((decimal)y * 100);
                m_ball.z = (int)((decimal)z * 100);
                // Redisplays from the model so the box shows what was actually stored.
                UpdateLoction(true);
                Config.FileChange();
            }
        }
        private void UpdateStartRadius(bool isSet)
        {
            if (isSet)
            {
                // Stored 250 shows as 2.5.
                float r = m_ball.startRadius * 0.01f;
                textBoxStartRadius.Text = r.ToString();
            }
            else
            {
                float r = 0;
                // Empty or unparsable text makes the radius 0.
                try{ r = float.Parse(textBoxStartRadius.Text);}
                catch { }
                m_ball.startRadius = (int)((decimal)r * 100);
                UpdateStartRadius(true);
                Config.FileChange();
            }
        }
        private void UpdateEndRadius(bool isSet)
        {
            if (isSet)
            {
                float r = m_ball.endRadius * 0.01f;
                textBoxEndRadius.Text = r.ToString();
            }
            else
            {
                float r = 0;
                try { r = float.Parse(textBoxEndRadius.Text); }
                catch { }
                // Same scaling as the start radius: 2.5 is stored as 250.
                m_ball.endRadius = (int)((decimal)r * 100);
                UpdateEndRadius(true);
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
            this.labelLocation = new System.Windows.Forms.Label();
            this.labelStartRadius = new System.Windows.Forms.Label();
            this.labelEndRadius = new System.Windows.Forms.Label();
            this.labelColorIn = new System.Windows.Forms.Label();
            this.labelColorOut = new System.Windows.Forms.Label();
            this.checkBoxEmpty = new System.Windows.Forms.CheckBox();
            this.textBoxLocation = new System.Windows.Forms.TextBox();
            this.textBoxStartRadius = new System.Windows.Forms.TextBox();
            this.textBoxEndRadius = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // labelLocation
            // 
            this.labelLocation.AutoSize = true;
            this.labelLocation.Location = new System.Drawing.Point(9, 12);
            this.labelLocation.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelLocation.Name = "labelLocation";
            this.labelLocation.Size = new System.Drawing.Size(55, 15);
            this.labelLocation.TabIndex = 0;
            this.labelLocation.Text = "label1";
            // 
            // labelStartRadius
            // 
            this.labelStartRadius.AutoSize = true;
            this.labelStartRadius.Location = new System.Drawing.Point(9, 45);
            this.labelStartRadius.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelStartRadius.Name = "labelStartRadius";
            this.labelStartRadius.Size = new System.Drawing.Size(55, 15);
            this.labelStartRadius.TabIndex = 1;
            this.labelStartRadius.Text = "label2";
            // 
            // labelEndRadius
            // 
            this.labelEndRadius.AutoSize = true;
            this.labelEndRadius.Location = new System.Drawing.Point(9, 78);
            this.labelEndRadius.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelEndRadius.Name = "labelEndRadius";
            this.labelEndRadius.Size = new System.Drawing.Size(55, 15);
            this.labelEndRadius.TabIndex = 2;
            this.labelEndRadius.Text = "label3";
            // 
            // labelColorIn
            // 
            this.labelColorIn.AutoSize = true;
            this.labelColorIn.Location = new System.Drawing.Point(9, 110);
            this.labelColorIn.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelColorIn.Name = "labelColorIn";
            this.labelColorIn.Size = new System.Drawing.Size(55, 15);
            this.labelColorIn.TabIndex = 3;
            this.labelColorIn.Text = "label4";
            // 
            // labelColorOut
            // 
            this.labelColorOut.AutoSize = true;
            this.labelColorOut.Location = new System.Drawing.Point(9, 142);
            this.labelColorOut.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelColorOut.Name = "labelColorOut";
            this.labelColorOut.Size = new System.Drawing.Size(55, 15);
            this.labelColorOut.TabIndex = 4;
            this.labelColorOut.Text = "label5";
            // 
            // checkBoxEmpty
            // 
            this.checkBoxEmpty.AutoSize = true;
            this.checkBoxEmpty.Location = new System.Drawing.Point(9, 175);
            this.checkBoxEmpty.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.checkBoxEmpty.Name = "checkBoxEmpty";
            this.checkBoxEmpty.Size = new System.Drawing.Size(101, 19);
            this.checkBoxEmpty.TabIndex = 5;
            this.checkBoxEmpty.Text = "checkBox1";
            this.checkBoxEmpty.UseVisualStyleBackColor = true;
            // 
            // textBoxLocation
            // 
            this.textBoxLocation.Location = new System.Drawing.Point(140, 9);
            this.textBoxLocation.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.textBoxLocation.Name = "textBoxLocation";
            this.textBoxLocation.Size = new System.Drawing.Size(109, 25);
            this.textBoxLocation.TabIndex = 6;
            // 
            // textBoxStartRadius
            // 
            this.textBoxStartRadius.Location = new System.Drawing.Point(140, 41);
            this.textBoxStartRadius.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.textBoxStartRadius.Name = "textBoxStartRadius";
            this.textBoxStartRadius.Size = new System.Drawing.Size(109, 25);
            this.textBoxStartRadius.TabIndex = 6;
            // 
            // textBoxEndRadius
            // 
            this.textBoxEndRadius.Location = new System.Drawing.Point(140, 74);
            this.textBoxEndRadius.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.textBoxEndRadius.Name = "textBoxEndRadius";
            this.textBoxEndRadius.Size = new System.Drawing.Size(109, 25);
            this.textBoxEndRadius.TabIndex = 6;
            // 
            // PropertyBall
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.textBoxEndRadius);
            this.Controls.Add(this.textBoxStartRadius);
            this.Controls.Add(this.textBoxLocation);
            this.Controls.Add(this.checkBoxEmpty);
            this.Controls.Add(this.labelColorOut);
            this.Controls.Add(this.labelColorIn);
            this.Controls.Add(this.labelEndRadius);
            this.Controls.Add(this.labelStartRadius);
            this.Controls.Add(this.labelLocation);
            this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.Name = "PropertyBall";
            this.Size = new System.Drawing.Size(276, 229);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.PropertyBall_Paint);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
