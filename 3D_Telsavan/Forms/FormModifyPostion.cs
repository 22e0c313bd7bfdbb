/*
 * Dialog that edits a start and length pair. The constructor adds two labelled boxes and the
 * shared OK/Cancel row. Clicking OK parses both boxes and passes the numbers to the
 * m_modifyPostion handler. The form closes with OK only when both boxes parse as integers, a
 * handler is attached and that handler returns true; otherwise it stays open.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace _3D_Telsavan.Forms
{
    /// <summary>
    /// 修改位置：确定时回调m_modifyPostion，返回true才关闭
    /// </summary>
    public class FormModifyPostion : Form
    {
        /// <summary>
        /// The handler returns true to accept the values; false keeps the dialog open so the user
        /// can correct them.
        /// </summary>
        public delegate bool ModifyPostion(int start, int lenth);
        public event ModifyPostion m_modifyPostion;

        TextBox textBoxStart;
        TextBox textBoxLenth;

        public FormModifyPostion(int start, int lenth)
        {
            this.Text = Language.TitleModifyPostion;
            // The fields sit at top 12 and 40, which leaves room for the button row at 73;
            // InitDialog then sizes the client area to 73 + 35 = 108 pixels high.
            textBoxStart = AddField(Language.LabelStart, 12, start);
            textBoxLenth = AddField(Language.LabelLenth, 40, lenth);
            // OK is created with DialogResult.None, so clicking it doesn't close the form by
            // itself; buttonOK_Click sets OK only after the handler accepts.
            FormRename.InitDialog(this, 73, DialogResult.None).Click += new EventHandler(buttonOK_Click);
        }

        // 标签加输入框
        TextBox AddField(string text, int top, int value)
        {
            Label label = new Label();
            label.AutoSize = true;
            label.Text = text;
            label.Location = new Point(12, top + 3);
            this.Controls.Add(label);

            TextBox textBox = new TextBox();
            textBox.Text = value.ToString();
            textBox.Location = new Point(72, top);
            textBox.Size = new Size(140, 21);
            this.Controls.Add(textBox);
            return textBox;
        }

        void buttonOK_Click(object sender, EventArgs e)
        {
            int start, lenth;
            // Short-circuit order matters: the handler runs only after both boxes parse. For
            // example, start "10" with length "abc" fails TryParse and the handler is never
            // called.
            if (int.TryParse(textBoxStart.Text, out start) && int.TryParse(textBoxLenth.Text, out lenth)
                && m_modifyPostion != null && m_modifyPostion(start, lenth))
            {
                this.DialogResult = DialogResult.OK;
            }
        }
    }
}
