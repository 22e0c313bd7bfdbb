using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;

namespace _3D_Telsavan.Forms
{
    public partial class FormAbout : Form
    {
        ComboBox comboBoxSize;
        TextBox textBoxIn;
        TextBox textBoxOut;

        Label labelSize;

        uint m_ret;
        private byte[] m_number = new byte[8];

        public FormAbout()
        {
            InitializeComponent();
            this.Text = Language.MenuAboutAs;
            linkLabelWeb.Text = Language.WebUrl;
            linkLabelWeb.Left = (this.Width - linkLabelWeb.Width) / 2;
            labelTitle.Text = Language.CompanyName;
            labelTitle.Left = (this.Width - labelTitle.Width) / 2;

            this.KeyPress += new KeyPressEventHandler(FormAbout_KeyPress);
        }

        // 显示多余的内容
        private void UpdateForm()
        {
            this.Controls.Clear();
            labelSize = new Label();
            labelSize.AutoSize = true;
            labelSize.Text = "型号：";
            labelSize.Location = new Point(13, 13);
            this.Controls.Add(labelSize);

            comboBoxSize = new ComboBox();
            comboBoxSize.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxSize.Items.Add("8x8x8");
            comboBoxSize.Items.Add("8x16x8");
            comboBoxSize.Items.Add("16x16x16");
            comboBoxSize.Items.Add("8x32x8");
            comboBoxSize.SelectedIndex = 0;
            comboBoxSize.Location = new Point(73, 10);
            comboBoxSize.Size = new System.Drawing.Size(99, 20);
            this.Controls.Add(comboBoxSize);

            textBoxIn = new TextBox();
            textBoxIn.Location = new System.Drawing.Point(12, 36);
            textBoxIn.Size = new System.Drawing.Size(159, 21);
            this.Controls.Add(textBoxIn);

            textBoxOut = new TextBox();
            textBoxOut.Location = new System.Drawing.Point(12, 63);
            textBoxOut.Size = new System.Drawing.Size(159, 21);
            textBoxOut.ReadOnly = true;
            this.Controls.Add(textBoxOut);

            comboBoxSize.SelectedIndexChanged += new EventHandler(comboBoxSize_SelectedIndexChanged);
            textBoxIn.TextChanged += new EventHandler(textBoxIn_TextChanged);
        }

        void textBoxIn_TextChanged(object sender, EventArgs e)
        {
            TransText();
        }

        void comboBoxSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            TransText();
        }

        void FormAbout_KeyPress(object sender, KeyPressEventArgs e)
        {
            byte c = (byte)e.KeyChar;
            m_ret = SimulatorDll.GetKeyChar(c);
            if (m_ret != 0)
            {
                this.KeyPress -= new KeyPressEventHandler(FormAbout_KeyPress);
                UpdateForm();
            }
        }

        // 取输入
        private bool TransNumber()
        {
            char[] cs = textBoxIn.Text.ToCharArray();
            if (cs.Length == 16)
            {
                for (int i = 0; i < 8; ++i)
                {
                    try
                    {
                        m_number[i] = byte.Parse(cs[i * 2].ToString() + cs[i * 2 + 1].ToString(), NumberStyles.HexNumber);
                    }
                    catch
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        // 显示输出
        private void UpdateText(byte[] buff = null)
        {
            if (buff != null)
            {
                string str = "";
                for (int i = 0; i < buff.Length; ++i)
                {
                    str += String.Format("{0:X2}", buff[i]);
                }
                textBoxOut.Text = str;
            }
            else
                textBoxOut.Text = "";
        }

        // 显示结果
        private void TransText()
        {
            if (this.TransNumber())
            {
                byte[] newString = new byte[12];
                byte[] ret = new byte[8];
                // 初始化字符串
                int i = 0;
                char[] cs = comboBoxSize.Text.ToCharArray();
                for (; i < newString.Length; ++i)
                {
                    if (cs.Length > i)
                    {
                        newString[i] = (byte)cs[i];
                    }
                    else
                        newString[i] = 0;
                }

                if (SimulatorDll.GetBuff(m_ret, newString, m_number, ret) != 0)
                {
                    UpdateText(ret);
                }
            }
            else
                UpdateText(null);
        }

        private void linkLabelWeb_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            string target = ((LinkLabel)sender).Text;

            try
            {
                Process.Start(target);
            }
            catch (System.ComponentModel.Win32Exception noBrowser)
            {
                if (noBrowser.ErrorCode == -2147467259)
                    MessageBox.Show(noBrowser.Message);
            }
            catch (System.Exception other)
            {
                MessageBox.Show(other.Message);
            }
        }
    }
}
