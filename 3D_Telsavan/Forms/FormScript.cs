/*
 * Script editor window that edits a CartoonScript object in place. Text is loaded from
 * m_scriptText on Load. The Check button hands plain text to Compile.Compile.CheckScript and loads
 * the resulting script text back as RTF, next to the error or success message. On closing, if the
 * user ever edited, the editor's RTF is written back unless m_isCompile is set, and the project is
 * flagged as changed. m_isSet masks the form's own writes so TextChanged counts only user edits,
 * and each user edit clears m_isCompile.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace _3D_Telsavan.Forms
{
    /// <summary>
    /// 编辑脚本：检查时着色并显示错误，关闭时文本（RTF）留在脚本里
    /// </summary>
    public class FormScript : Form
    {
        /// <summary>
        /// Shared with the caller: checking and closing both write m_scriptText, m_isRtf and
        /// m_isCompile directly on this object.
        /// </summary>
        CartoonScript m_script;
        RichTextBox richTextBoxScript;
        Label labelError;
        bool m_isChange = false;    // 用户改过文本
        bool m_isSet = false;       // 正在写入检查结果，不算修改

        public FormScript(string name, CartoonScript script)
        {
            m_script = script;
            this.Text = Language.EditScript + " - " + name;
            this.ClientSize = new Size(640, 480);
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;

            richTextBoxScript = new RichTextBox();
            richTextBoxScript.Dock = DockStyle.Fill;
            richTextBoxScript.AcceptsTab = true;
            this.Controls.Add(richTextBoxScript);

            Panel panel = new Panel();
            panel.Dock = DockStyle.Bottom;
            panel.Height = 32;
            Button buttonCheck = new Button();
            buttonCheck.Text = Language.ButtonCheck;
            buttonCheck.Location = new Point(6, 4);
            buttonCheck.Click += new EventHandler(buttonCheck_Click);
            panel.Controls.Add(buttonCheck);
            labelError = new Label();
            labelError.AutoSize = true;
            labelError.Location = new Point(90, 9);
            panel.Controls.Add(labelError);
            this.Controls.Add(panel);

            this.Load += new EventHandler(FormScript_Load);
            this.FormClosing += new FormClosingEventHandler(FormScript_FormClosing);
        }

        // 句柄建好后再放文本，否则Mono下颜色丢失
        void FormScript_Load(object sender, EventArgs e)
        {
            if (m_script.m_isRtf)
                richTextBoxScript.Rtf = m_script.m_scriptText;
            else
                richTextBoxScript.Text = m_script.m_scriptText;
            // Subscribed only after the initial fill, so loading the script doesn't count as a
            // user edit.
            richTextBoxScript.TextChanged += new EventHandler(richTextBoxScript_TextChanged);
        }

        void richTextBoxScript_TextChanged(object sender, EventArgs e)
        {
            if (!m_isSet)
            {
                m_isChange = true;
                // Any edit invalidates an earlier check; FormScript_FormClosing reads this flag to
                // decide whether to save the editor contents.
                m_script.m_isCompile = false;
            }
        }

        // 检查：着色后的文本放回编辑框
        void buttonCheck_Click(object sender, EventArgs e)
        {
            string error;
            // 按纯文本重查（Mono的RTF每往返一次末尾多一个换行，故去掉）
            m_script.m_scriptText = richTextBoxScript.Text.TrimEnd();
            m_script.m_isRtf = false;
            m_script.m_isCompile = false;
            // m_script is passed by ref, so CheckScript may replace it; the following lines read
            // m_scriptText from whatever it holds after the call.
            bool ok = Compile.Compile.CheckScript(ref m_script, out error);
            // Guards the programmatic load so richTextBoxScript_TextChanged neither sets
            // m_isChange nor clears m_isCompile.
            m_isSet = true;
            richTextBoxScript.Rtf = m_script.m_scriptText;
            m_isSet = false;
            // A passing check shows Script_Error0; otherwise the label shows the error text
            // returned by CheckScript.
            labelError.Text = ok ? Language.Script_Error0 : error;
        }

        void FormScript_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (m_isChange)
            {
                // 检查后未再改动时，脚本里已是检查过的文本
                if (!m_script.m_isCompile)
                {
                    m_script.m_scriptText = richTextBoxScript.Rtf;
                    // Marks m_scriptText as RTF, so FormScript_Load next time assigns it to Rtf
                    // rather than Text.
                    m_script.m_isRtf = true;
                }
                // Reached only when the user edited, whichever text ends up in the script.
                Config.FileChange();
            }
        }
    }
}
