/*
 * Sends an Intel HEX firmware file to a device over a link that the owner supplies through events.
 * m_sendChar and m_sendData carry outgoing text and frames, RecvieData accepts incoming frames,
 * and m_UpdateOK reports the result. Start counts the file's data records, then runs ConnectThread
 * in the background. That thread repeats a reboot command and a connect frame until the device
 * answers, streams each data record as a numbered, acknowledged frame via UpdateFun, and finishes
 * with an end frame. RecvieData talks to the worker only through m_IsConnect, m_IsEnd and m_event,
 * and SetTextCount moves progress onto the progress bar's UI thread.
 */
namespace DebugTool
{
    using System;
    using System.Windows.Forms;
    using System.IO;

    using System.Threading;
    using System.Globalization;

    class ClassUpdate
    {
        #region 委托
        private delegate void InvokeCallbackCount(int count);
        #endregion

        public delegate void SendCharFun(string buff);
        public event SendCharFun m_sendChar;

        public delegate void SendDataFun(byte[] buff, int len);
        public event SendDataFun m_sendData;

        public delegate void UpdateStatus(bool isOK);
        public event UpdateStatus m_UpdateOK;

        /// <summary>
        /// Reader over the HEX file, held in a field so Stop can close it while the worker is
        /// reading; GetMaxLenth and UpdateFun each open and close it.
        /// </summary>
        private StreamReader m_sr;

        private string m_fileName = "";


        private ProgressBar m_progressBar;
        private Thread m_thread;

        /// <summary>
        /// Set by RecvieData and polled by ConnectThread's handshake loop: m_IsConnect means the
        /// device answered with status 0, and m_IsEnd means it answered with any other status.
        /// </summary>
        private bool m_IsConnect;
        private bool m_IsEnd;
        /// <summary>
        /// Signalled by RecvieData when the acknowledgement for the current line arrives; UpdateFun
        /// resets it before each frame and waits on it.
        /// </summary>
        ManualResetEvent m_event = new ManualResetEvent(false);


        /// <summary>
        /// Number of data records counted by GetMaxLenth; SetTextCount uses it as 100%.
        /// </summary>
        private int m_maxFileLenth;
        /// <summary>
        /// Sequence number of the last frame sent, starting at 1; RecvieData compares
        /// acknowledgements against it.
        /// </summary>
        private int LineCount;
        private bool UpdateACK;


        public ClassUpdate(ProgressBar progressBarUpdate)
        {
            m_progressBar = progressBarUpdate;

        }


        public bool Start(string fileName)
        {
            // Any running transfer is aborted first, so only one worker uses the shared fields.
            Stop();
            m_fileName = fileName;
            m_IsConnect = false;
            m_IsEnd = false;
            // GetMaxLenth reads the whole file synchronously on the calling thread. A missing file
            // throws out of Start, and a file with no data records makes Start return false
            // without starting a thread.
            m_maxFileLenth = GetMaxLenth(m_fileName);
            if (m_maxFileLenth <= 0)
            {
                return false;
            }
            m_thread = new Thread(new ThreadStart(ConnectThread));
            // As a background thread, a transfer still running doesn't keep the process alive on
            // exit.
            m_thread.IsBackground = true;
            m_thread.Start();

            return true;
        }

        public void Stop()
        {
            if (m_thread != null)
            {
                // The empty catches let Stop continue past a thread that can't be aborted or a
                // reader that fails to close.
                try
                {
                    m_thread.Abort();
                    m_thread = null;
                }
                catch
                {
                }
                try
                {
                    if (m_sr != null)
                    {
                        m_sr.Close();
                        m_sr = null;
                    }
                }
                catch
                {
                }
            }
        }

        private void ConnectThread()
        {
            // Connect frame: byte 0 is command 0x11, and ClassMd5.GetMd5 receives the buffer with
            // start index 1 and hands back a length. That length goes little-endian into bytes
            // 17-20, so 0x00012345 becomes 45 23 01 00. If GetMd5 returns false, nothing is sent.
            byte[] buff = new byte[21];
            int Lenth = 0;
            buff[0] = 0x11;
            if (ClassMd5.GetMd5(m_fileName, ref buff, out Lenth, 1))
            {
                buff[17] = (byte)Lenth;
                buff[18] = (byte)(Lenth >> 8);
                buff[19] = (byte)(Lenth >> 16);
                buff[20] = (byte)(Lenth >> 24);

                int count = 0;
                // count alternates 0 and 1, so "reboot" goes out on every second pass (about every
                // 200 ms) and the connect frame on every pass (about every 100 ms). This repeats
                // until RecvieData sets m_IsConnect or m_IsEnd; the loop has no time limit of its
                // own.
                while (m_IsConnect == false && m_IsEnd == false)
                {
                    if (count == 0)
                    {
                        if (m_sendChar != null)
                            m_sendChar("reboot");
                    }
                    count = (count + 1) % 2;
                    Thread.Sleep(50);
                    if (m_sendData != null)
                        m_sendData(buff, buff.Length);
                    Thread.Sleep(50);
                }
                // Skipped when the device answered with a nonzero status, so no data is sent after
                // a refusal.
                if (m_IsEnd == false)
                {

                    Thread.Sleep(500);


                    UpdateFun();
                    Thread.Sleep(500);

                    // The end frame is command 0x25 followed by a zero byte, sent twice 100 ms
                    // apart; it is also sent when UpdateFun stopped on a missing acknowledgement.
                    byte[] End = new byte[2];
                    End[0] = 0x25;
                    End[1] = 0;
                    if (m_sendData != null)
                    {
                        m_sendData(End, End.Length);
                    }
                    Thread.Sleep(100);
                    if (m_sendData != null)
                    {
                        m_sendData(End, End.Length);
                    }
                }
            }
            
            if (m_UpdateOK != null)
            {
                m_UpdateOK(true);
            }
            // Clearing m_thread lets a later Stop skip the abort and reader cleanup once the
            // worker has finished.
            m_thread = null;
        }


        private void UpdateFun()
        {
            m_sr = new StreamReader(m_fileName);

            LineCount = 0;
            UInt16 padding = 0;
            UInt16 offset = 0;

            String line;
            while (!m_sr.EndOfStream)
            {
                line = m_sr.ReadLine();

                int length = line.Length;
                char[] buff = line.ToCharArray();
                // Intel HEX layout: ':' then 2 chars of byte count, 4 chars of address (3-6), 2
                // chars of record type (7-8), data from index 9, and 2 chars of checksum. Lines
                // not starting with ':' are ignored.
                if (length >= 11 && buff[0] == ':')
                {
                    // A type 04 record sets the upper 16 address bits from its four data chars;
                    // for example, :020000040800F2 makes padding 0x0800.
                    if (buff[7] == '0' && buff[8] == '4')
                    {
                        String hexText = buff[9].ToString() + buff[10].ToString() + buff[11].ToString() + buff[12].ToString();
                        padding = UInt16.Parse(hexText, NumberStyles.HexNumber);
                    }
                    else
                    {
                        // Type 00 is a data record; all other record types are passed over.
                        if (buff[7] == '0' && buff[8] == '0')
                        {
                            String hexText = buff[3].ToString() + buff[4].ToString() + buff[5].ToString() + buff[6].ToString();
                            offset = UInt16.Parse(hexText, NumberStyles.HexNumber);
                            // With padding 0x0800 and offset 0x1234, the address is 0x08001234.
                            UInt32 address = ((UInt32)padding << 16) | (UInt32)offset;
                            // The 11 fixed chars include the trailing checksum, so the remainder
                            // is exactly the data hex: a 43-char line has 32 data chars, which is
                            // 16 bytes. An odd remainder skips the line.
                            int DataCount = length - 11;
                            if (DataCount % 2 == 0)
                            {
                                DataCount = DataCount / 2;

                                // Records with more than 247 data bytes are skipped without being
                                // sent or counted.
                                if (DataCount + 8 <= 255)     //帧长度只有一个字节
                                {
                                    byte[] SendDataBuff = new byte[DataCount + 8];
                                    for (int i = 0; i < DataCount; i++)
                                    {
                                        hexText = buff[9 + i * 2].ToString() + buff[10 + i * 2].ToString();
                                        SendDataBuff[i + 8] = byte.Parse(hexText, NumberStyles.HexNumber);
                                    }
                                    // Counts only records actually sent, so frame numbers run 1,
                                    // 2, 3 with no gaps for skipped lines.
                                    LineCount++;
                                    // Frame: 0x20, the data byte count, the line number big-endian
                                    // in bytes 2-3, the address big-endian in bytes 4-7, then the
                                    // data; 16 data bytes give a 24-byte frame.
                                    SendDataBuff[0] = 0x20;
                                    SendDataBuff[1] = (byte)DataCount;
                                    SendDataBuff[2] = (byte)(LineCount >> 8);
                                    SendDataBuff[3] = (byte)LineCount;
                                    SendDataBuff[4] = (byte)(address >> 24);
                                    SendDataBuff[5] = (byte)(address >> 16);
                                    SendDataBuff[6] = (byte)(address >> 8);
                                    SendDataBuff[7] = (byte)(address);

                                    UpdateACK = false;
                                    // Reset before sending, so a signal left over from an earlier
                                    // line can't satisfy this wait.
                                    m_event.Reset();
                                    // Up to 20 sends, each followed by a 10 ms wait on m_event, so
                                    // a line is given up after roughly 200 ms without a matching
                                    // acknowledgement.
                                    for (int count = 0; count < 20; count++)
                                    {
                                        if (m_sendData != null)
                                        {
                                            m_sendData(SendDataBuff, SendDataBuff.Length);
                                        }
                                        if (m_event.WaitOne(10))
                                        {
                                            UpdateACK = true;
                                            break;
                                        }
                                    }
                                    // On failure the reader is closed, false is reported and the
                                    // method returns; ConnectThread then continues with its end
                                    // frame.
                                    if (!UpdateACK)
                                    {
                                        m_sr.Close();
                                        m_sr = null;
                                        if (m_UpdateOK != null)
                                        {
                                            m_UpdateOK(false);
                                        }
                                        return;
                                    }
                                    // Progress is updated only after the line is acknowledged.
                                    SetTextCount(LineCount);
                                }
                            }
                        }
                    }
                }
            }
            m_sr.Close();
            m_sr = null;
        }
        #region 接收线程
        public void RecvieData(byte[] buff, int len)
        {
            // Status reply: 6 bytes starting with 0x10. Byte 1 of 0 accepts the connection; any
            // other value ends the handshake without data being sent.
            if ((len == 6) && (buff[0] == 0x10))
            {
                if (buff[1] == 0)
                {
                    m_IsConnect = true;
                }
                else
                {
                    m_IsEnd = true;        //退出升级
                }

            }
            else if ((len == 4) && (buff[0] == 0x21) && (LineCount == ((buff[2] << 8) | buff[3])))
            {
                m_event.Set();
            }
        }
        #endregion
        #region 显示数据区
        private void SetTextCount(int count)
        {

            if (m_progressBar.InvokeRequired)
            {
                // Invoke blocks the worker until the UI thread has applied the value.
                m_progressBar.Invoke(new InvokeCallbackCount(SetTextCount), new object[] { count });
            }
            else
            {
                // Percent of counted records sent: 150 of 600 gives 25.
                int progress = count * 100 / m_maxFileLenth;
                // The clamp keeps Value in range if more lines are sent than GetMaxLenth counted.
                if (progress > m_progressBar.Maximum)
                {
                    progress = m_progressBar.Maximum;
                }
                if (m_progressBar.Value != progress)
                {
                    m_progressBar.Value = progress;
                }
            }
        }
        #endregion

        /// <summary>
        /// Counts data records, meaning type 00 in chars 7-8, among lines of at least 14 chars that
        /// start with ':'. The result sizes the progress bar and decides whether Start proceeds.
        /// </summary>
        private int GetMaxLenth(string name)
        {
            int countLenth = 0;
            UInt32 padding = 0;
            UInt32 offset = 0;

            m_sr = new StreamReader(name);

            String line;
            while (!m_sr.EndOfStream)
            {
                line = m_sr.ReadLine();

                int length = line.Length;
                char[] buff = line.ToCharArray();
                if (length >= 14 && buff[0] == ':')
                {
                    if (buff[1] == '0' && buff[2] == '2')
                    {
                        String hexText = buff[9].ToString() + buff[10].ToString() + buff[11].ToString() + buff[12].ToString();
                        padding = UInt16.Parse(hexText, NumberStyles.HexNumber);
                    }
                    else if (buff[7] == '0' && buff[8] == '0')
                    {
                        String hexText = buff[3].ToString() + buff[4].ToString() + buff[5].ToString() + buff[6].ToString();
                        offset = UInt16.Parse(hexText, NumberStyles.HexNumber);
                        countLenth++;
                    }
                }
            }
            m_sr.Close();
            m_sr = null;
            return countLenth;
        }
    }
}
