/*
 * Single-box text entry dialog using the shared InitDialog buttons; clicking OK copies the typed
 * text into m_word before the form closes. m_word starts as an empty string, so after Cancel it
 * stays empty rather than null.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace _3D_Telsavan.Forms
{
    /// <summary>
    /// 写字：确定后文字在m_word
    /// </summary>
    public class FormWord : Form
    {
        public string m_word = "";
        TextBox textBoxWord;

        public FormWord()
        {
            this.Text = Language.MenuWord;
            textBoxWord = new TextBox();
            textBoxWord.Location = new Point(12, 12);
            textBoxWord.Size = new Size(200, 21);
            this.Controls.Add(textBoxWord);
            FormRename.InitDialog(this, 45).Click += new EventHandler(buttonOK_Click);
        }

        void buttonOK_Click(object sender, EventArgs e)
        {
            m_word = textBoxWord.Text;
        }
    }
}
