/*
 * Single-box rename dialog that also hosts InitDialog, the helper this form, FormWord and
 * FormModifyPostion use to add OK and Cancel at a given height and apply a fixed, centred dialog
 * style. The constructor seeds the box with the current name. The OK button's own DialogResult
 * closes the form, and its click handler copies the text into m_name before the form closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace _3D_Telsavan.Forms
{
    /// <summary>
    /// 重命名：确定后名称在m_name
    /// </summary>
    public class FormRename : Form
    {
        public string m_name;
        TextBox textBoxName;

        public FormRename(string name)
        {
            this.Text = Language.MenuRename;
            textBoxName = new TextBox();
            textBoxName.Text = name;
            textBoxName.Location = new Point(12, 12);
            textBoxName.Size = new Size(200, 21);
            this.Controls.Add(textBoxName);
            InitDialog(this, 45).Click += new EventHandler(buttonOK_Click);
        }

        void buttonOK_Click(object sender, EventArgs e)
        {
            // Runs only for OK, so after Cancel m_name keeps its initial null.
            m_name = textBoxName.Text;
        }

        // 小对话框共用：确定、取消按钮（top处）及窗体样式，返回确定按钮
        internal static Button InitDialog(Form form, int top, DialogResult ok = DialogResult.OK)
        {
            Button buttonOK = new Button();
            buttonOK.Text = Language.ButtonOK;
            // FormModifyPostion passes DialogResult.None here so it can decide in its own click
            // handler whether to close.
            buttonOK.DialogResult = ok;
            buttonOK.Location = new Point(56, top);
            form.Controls.Add(buttonOK);

            Button buttonCancel = new Button();
            buttonCancel.Text = Language.ButtonCancel;
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.Location = new Point(137, top);
            form.Controls.Add(buttonCancel);

            // Enter triggers OK and Esc triggers Cancel.
            form.AcceptButton = buttonOK;
            form.CancelButton = buttonCancel;
            // Width is fixed at 224 and the height leaves 35 pixels below the button row; with top
            // 45 the client area is 224 by 80.
            form.ClientSize = new Size(224, top + 35);
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.MaximizeBox = false;
            form.MinimizeBox = false;
            form.ShowInTaskbar = false;
            form.StartPosition = FormStartPosition.CenterParent;
            return buttonOK;
        }
    }
}
