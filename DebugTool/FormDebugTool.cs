/*
 * Builds a serial debugging window and routes every user action to one ClassManage, which is given
 * the two display boxes and the progress bar when it is constructed. The open button toggles the
 * connection through Start and the Stop calls. The send buttons first check isEnding and then pass
 * on either text or bytes parsed from hex. The update button picks a .hex file, or passes null to
 * ButtonFunction while an update runs. A 500 ms timer polls TrySerial and closes the connection
 * when it returns true. Closing the form stops the timer and closes the port, and update status
 * events are marshalled back to the UI thread before the button caption changes.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO.Ports;
using System.Windows.Forms;
using _3D_Telsavan;

namespace DebugTool
{
    /// <summary>
    /// 串口调试界面：打开串口，显示文字和数据帧，发送命令，升级固件
    /// </summary>
    public class FormDebugTool : Form
    {
        private ComboBox m_comboPort = new ComboBox();
        private TextBox m_textBaud = new TextBox();
        private Button m_buttonOpen = new Button();
        private CheckBox m_checkUtf8 = new CheckBox();
        private Button m_buttonUpdate = new Button();
        private TextBox m_textChar = new TextBox();
        private TextBox m_textData = new TextBox();
        private TextBox m_textSendChar = new TextBox();
        private TextBox m_textSendData = new TextBox();
        private ProgressBar m_progressBar = new ProgressBar();
        /// <summary>
        /// A Windows Forms timer raises Tick on the UI thread, so its handler can close the
        /// connection and reset captions without invoking.
        /// </summary>
        private Timer m_timer = new Timer();
        private ClassManage m_manage;

        public FormDebugTool()
        {
            this.Text = Language.SerialTitle;
            this.ClientSize = new Size(760, 520);

            // 上方：端口、波特率、打开、UTF-8、升级
            FlowLayoutPanel top = new FlowLayoutPanel();
            top.Dock = DockStyle.Top;
            top.Height = 34;
            // The port list is read only once, here, so ports that appear after the window opens
            // are not offered; a name typed into the box is still used, trimmed.
            m_comboPort.Items.AddRange(SerialPort.GetPortNames());
            m_comboPort.Width = 160;
            // Starts at 0, and the open handler passes whatever int.TryParse yields, so text that
            // is not a whole number also reaches Start as 0.
            m_textBaud.Text = "0";
            m_textBaud.Width = 70;
            m_buttonOpen.Text = Language.SerialOpen;
            m_buttonOpen.Click += new EventHandler(m_buttonOpen_Click);
            m_checkUtf8.Text = "UTF-8";
            m_checkUtf8.Checked = ClassConfig.IsUseUtf_8;
            // Each toggle is written straight to the static ClassConfig setting; the form keeps no
            // copy of its own.
            m_checkUtf8.CheckedChanged += delegate { ClassConfig.IsUseUtf_8 = m_checkUtf8.Checked; };
            m_buttonUpdate.Text = Language.SerialUpdate;
            m_buttonUpdate.Click += new EventHandler(m_buttonUpdate_Click);
            top.Controls.AddRange(new Control[] { NewLabel(Language.SerialPort), m_comboPort, NewLabel(Language.SerialBaud), m_textBaud,
                m_buttonOpen, m_checkUtf8, m_buttonUpdate });

            // 中间：文字区和数据区
            SplitContainer split = new SplitContainer();
            split.Dock = DockStyle.Fill;
            foreach (TextBox box in new TextBox[] { m_textChar, m_textData })
            {
                box.Multiline = true;
                box.ReadOnly = true;
                box.ScrollBars = ScrollBars.Vertical;
                box.Dock = DockStyle.Fill;
            }
            split.Panel1.Controls.Add(m_textChar);
            split.Panel2.Controls.Add(m_textData);

            // 下方：发送文字、发送数据
            FlowLayoutPanel bottom = new FlowLayoutPanel();
            bottom.Dock = DockStyle.Bottom;
            bottom.Height = 34;
            m_textSendChar.Width = 220;
            m_textSendData.Width = 220;
            Button buttonChar = new Button();
            buttonChar.Text = Language.SerialSendChar;
            buttonChar.Click += new EventHandler(buttonChar_Click);
            Button buttonData = new Button();
            buttonData.Text = Language.SerialSendData;
            buttonData.Click += new EventHandler(buttonData_Click);
            bottom.Controls.AddRange(new Control[] { m_textSendChar, buttonChar, m_textSendData, buttonData });
            m_progressBar.Dock = DockStyle.Bottom;

            // Docking is laid out from the last added control back to the first, so top, bottom
            // and then the progress bar claim their edges before the split, added first, fills
            // what is left.
            this.Controls.Add(split);
            this.Controls.Add(m_progressBar);
            this.Controls.Add(bottom);
            this.Controls.Add(top);

            // Created only after the boxes and progress bar exist, because the constructor takes
            // them; the status event is hooked before any update can start.
            m_manage = new ClassManage(m_textData, m_textChar, m_progressBar);
            m_manage.m_statusChanged += new ClassManage.StatusChanged(m_manage_m_statusChanged);

            // 串口断开检测
            m_timer.Interval = 500;
            m_timer.Tick += delegate
            {
                // When TrySerial returns true the timer closes the connection as the close button
                // would, resetting the open button's caption and the title.
                if (m_manage.TrySerial())
                {
                    CloseSerial();
                }
            };
            m_timer.Start();
        }

        private static Label NewLabel(string text)
        {
            Label label = new Label();
            label.Text = text;
            label.AutoSize = true;
            label.Padding = new Padding(0, 6, 0, 0);
            return label;
        }

        /// <summary>
        /// Calls Stop with false and then with true, then restores the open caption and the bare
        /// title; OnFormClosed calls it whether or not a port is open.
        /// </summary>
        private void CloseSerial()
        {
            m_manage.Stop(false);
            m_manage.Stop(true);
            m_buttonOpen.Text = Language.SerialOpen;
            this.Text = Language.SerialTitle;
        }

        /// <summary>
        /// 串口未打开时提示
        /// </summary>
        private bool IsOpen()
        {
            // isEnding returning true is taken as no open port: the user is told and the caller
            // must not send.
            if (m_manage.isEnding())
            {
                MessageBox.Show(Language.MsgSerialNotOpen, Language.Hint);
                return false;
            }
            return true;
        }

        private void m_buttonOpen_Click(object sender, EventArgs e)
        {
            // One button both opens and closes: while isEnding is false this click closes the
            // connection instead of opening one.
            if (!m_manage.isEnding())
            {
                CloseSerial();
                return;
            }
            string info = "";
            int baud;
            int.TryParse(m_textBaud.Text, out baud);
            // Start fills info, which is appended to the title after a successful open; on failure
            // the caption and title stay unchanged.
            if (!m_manage.Start(m_comboPort.Text.Trim(), baud, ref info))
            {
                MessageBox.Show(Language.MsgSerialOpenFail, Language.Hint);
                return;
            }
            m_buttonOpen.Text = Language.SerialClose;
            this.Text = Language.SerialTitle + " " + info;
        }

        private void buttonChar_Click(object sender, EventArgs e)
        {
            if (IsOpen())
            {
                m_manage.SendChar(m_textSendChar.Text);
            }
        }

        private void buttonData_Click(object sender, EventArgs e)
        {
            if (!IsOpen())
            {
                return;
            }
            // Only spaces separate bytes, and repeated spaces are skipped: "0A  ff 3" gives {0x0A,
            // 0xFF, 0x03}, while a tab leaves two values in one token, which then fails to parse.
            string[] hex = m_textSendData.Text.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            byte[] buff = new byte[hex.Length];
            try
            {
                for (int i = 0; i < hex.Length; i++)
                {
                    // HexNumber takes bare hex digits only, so "0x0A" throws FormatException and
                    // "100" throws OverflowException; either one aborts the whole send.
                    buff[i] = byte.Parse(hex[i], NumberStyles.HexNumber);
                }
            }
            catch
            {
                MessageBox.Show(Language.MsgSerialDataError, Language.Hint);
                return;
            }
            // Empty input gives a zero-length array, which is still passed on with length 0.
            m_manage.SendData(buff, buff.Length);
        }

        private void m_buttonUpdate_Click(object sender, EventArgs e)
        {
            // While an update runs, the button shows the stop caption (see the status handler) and
            // a click passes null to ButtonFunction instead of a file name; IsOpen is only checked
            // when starting.
            if (m_manage.IsUpdate())
            {
                m_manage.ButtonFunction(null);
                return;
            }
            if (!IsOpen())
            {
                return;
            }
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "*.hex|*.hex";
            dialog.InitialDirectory = Environment.CurrentDirectory;
            dialog.FileName = "Update.hex";
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                // The bar is reset before ButtonFunction starts, so progress from an earlier run
                // does not show.
                m_progressBar.Value = 0;
                m_manage.ButtonFunction(dialog.FileName);
            }
        }

        // 升级状态改变（可能来自升级线程）
        private void m_manage_m_statusChanged(bool isUpdate)
        {
            // The event can be raised off the UI thread; BeginInvoke re-posts the same handler
            // there without waiting, and the caption is then chosen from IsUpdate() at that
            // moment, not from the isUpdate argument.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new ClassManage.StatusChanged(m_manage_m_statusChanged), isUpdate);
                return;
            }
            m_buttonUpdate.Text = m_manage.IsUpdate() ? Language.SerialStop : Language.SerialUpdate;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Stopping the timer first keeps a later tick from calling TrySerial and CloseSerial
            // again after the form has closed.
            m_timer.Stop();
            CloseSerial();
            base.OnFormClosed(e);
        }
    }
}
