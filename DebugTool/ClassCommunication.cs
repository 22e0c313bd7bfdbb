/*
 * Carries two streams over one serial port: framed binary packets and free text. Received bytes go
 * from the DataReceived handler, or from the timer under Mono, into GetOneByte. GetOneByte
 * recognises frames of the form 0xA5, 0x05, length, payload, check byte, 0x55, and raises
 * m_recviveData when a frame's XOR check matches. Bytes outside a frame pass to InfoAddOneByte,
 * which builds UTF-8 or GB2312 characters into displayString under stringLock. The 100 ms timer
 * then hands that text to m_recviveChar. Outgoing binary data is wrapped in the same frame format,
 * and outgoing text in "#?" and "?!" markers.
 */
namespace DebugTool
{
    using System;
    using System.Text;
    using System.Windows.Forms;
    using System.IO.Ports;
    using System.Threading;

    class ClassCommunication
    {
        enum Connect_Status { ST_CONNECTING, ST_WAIT, ST_SEND } ;

        private SerialPort m_port = new SerialPort();
        /// <summary>
        /// Text collected since the last timer tick. Both the receive path and the timer change it,
        /// and each does so only while holding stringLock.
        /// </summary>
        private string displayString = "";

        /// <summary>
        /// A Windows Forms timer raises Tick on the UI thread, so m_recviveChar subscribers run
        /// there.
        /// </summary>
        private System.Windows.Forms.Timer m_timer = new System.Windows.Forms.Timer();
        /// <summary>
        /// Used as a mutex: WaitOne takes it and Set releases it. It starts signalled so that the
        /// first WaitOne does not block.
        /// </summary>
        private AutoResetEvent stringLock = new AutoResetEvent(true);

        public delegate void ReciveCharFun(string buff);
        public event ReciveCharFun m_recviveChar;

        public delegate void ReciveDataFun(byte[] buff,int len);
        public event ReciveDataFun m_recviveData;

        /// <summary>
        /// Set only by a successful open and cleared by Stop. Both writers and the timer flush do
        /// nothing while it is false.
        /// </summary>
        private bool m_isOpen;

        #region 变量定义
        /// <summary>
        /// Number of continuation bytes still expected for the current multi-byte character. Zero
        /// means the next byte starts a new character.
        /// </summary>
        private int lastCharCount;
        private int lastRecvLen;
        /// <summary>
        /// Holds the bytes of the character being built. lastRecvLen is its total length, at most 4
        /// because a UTF-8 lead byte announces at most 3 more bytes.
        /// </summary>
        private byte[] lastRecv = new byte[4];

        /// <summary>
        /// Payload length taken from the frame's third byte.
        /// </summary>
        private int RecvLen;
        /// <summary>
        /// Running XOR of the frame bytes received so far.
        /// </summary>
        private byte RecvCheck;
        /// <summary>
        /// Check byte as received, held until the trailing 0x55 arrives.
        /// </summary>
        private byte RecvCheckBuff;
        /// <summary>
        /// Position within the current frame. Zero means the parser is looking for 0xA5.
        /// </summary>
        private byte RecvCount;

        /// <summary>
        /// The length byte is accepted only in the range 1..49, so a payload always fits in these
        /// 100 bytes.
        /// </summary>
        private byte[] RecvBuff = new byte[100];
        private byte[] SendDataBuff = new byte[30];
        #endregion
        public ClassCommunication()
        {
            // The timer is started here, before any port is open. Its ticks do nothing until
            // m_isOpen becomes true.
            m_port.DataReceived += new SerialDataReceivedEventHandler(m_port_DataReceived);
            m_timer.Tick+=new EventHandler(m_timer_Tick);

            m_timer.Interval = 100;
            m_timer.Enabled = true;
        }

        public void Stop()
        {
            // Any exception from Close is swallowed. Set afterwards leaves stringLock signalled,
            // so the next WaitOne on it goes through.
            try
            {
                m_isOpen=false;
                m_port.Close();
                stringLock.Set();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Probes the port by writing one zero byte. It returns true only when a port that is
        /// marked open fails that write. It returns false when the write succeeds or when no port
        /// is open.
        /// </summary>
        public bool Try()
        {
             try
             {
                 if(m_isOpen && m_port.IsOpen)
                 {
                     byte[] buff = new byte[1];
                     buff[0] = 0;
                     m_port.Write(buff, 0, 1);
                 }
             }
             catch
             {
                 return true;
             }
            return false;
        }

        /// <summary>
        /// info is set only on success. Any exception from Open, such as a busy or unknown port,
        /// gives false and leaves info unchanged.
        /// </summary>
        private bool OpenOneSerial(string port,int baud,ref string info)
        {
            try
            {
                m_port.PortName = port;
                m_port.BaudRate = baud;
                m_port.Open();
                m_isOpen = true;
                info = String.Format("[{0}:{1}]", port, baud);
                return true;
            }
            catch 
            {

            }
            return false;

        }

        private bool TryOpenSerial(string port, int baud,ref string info)
        {
            // A baud of zero or less means automatic: 921600 is tried first, then 115200. A
            // successful Open does not check the device's rate, so 115200 is tried only when
            // opening at 921600 throws.
            if (baud <= 0)
            {
                if (OpenOneSerial(port, 921600,ref info)
                || OpenOneSerial(port, 115200,ref info)) 
                {
                    return true;
                }
                return false;
            }
            else
            {
                return OpenOneSerial(port,baud,ref info);
            }
        }
        
        /// <summary>
        /// If the port name is null or empty, every name from GetPortNames is tried in order and
        /// the first that opens is kept. If a port is already open, the method returns true without
        /// changing the port or info.
        /// </summary>
        public bool OpenSerial(string port,int baud,ref string info)
        {
            if (m_isOpen == false)
            {
                if (String.IsNullOrEmpty(port))
                {
                    string[] sPortName = SerialPort.GetPortNames();
                    foreach (string s in sPortName)
                    {
                        if(TryOpenSerial(s,baud,ref info))
                        {
                            return true;
                        }
                    }
                }
                else
                {
                    if (TryOpenSerial(port, baud, ref info))
                    {
                        return true;
                    }
                }
            }
            else
            {
                return true;
            }
            return false;
        }
        
      
        private void m_timer_Tick(object sender, EventArgs e)
        {
            // Under Mono the handler is called here with null arguments, which it does not read,
            // so reception then runs on the UI thread.
            if (m_isOpen && Type.GetType("Mono.Runtime") != null) m_port_DataReceived(null, null);   // Mono 不触发 DataReceived
            // The lock is held while text is handed to subscribers and cleared. Text that arrives
            // during that time waits and lands in the next tick.
            stringLock.WaitOne();
            if (m_isOpen && displayString!="")
            {
                if (m_recviveChar != null)
                {
                    m_recviveChar(displayString);
                }
                displayString = "";
            }
            stringLock.Set();
        }

        /// <summary>
        /// Example in UTF-8 mode: the lead byte 0xE4 sets lastCharCount to 2 and lastRecvLen to 3,
        /// and is stored at lastRecv[0]. The next byte is stored at index 3-1-1=1. The third byte
        /// brings the count to 0, is stored at index 2, and all 3 bytes are decoded. In GB2312
        /// mode, every byte with the high bit set takes exactly one more byte.
        /// </summary>
        private void InfoAddOneByte(byte buff)
        {
            if (lastCharCount == 0)
            {
                if ((buff & 0x80) != 0)   //unicode
                {
                    if (ClassConfig.IsUseUtf_8)
                    {
                        lastCharCount = buff >= 0xf0 ? 3 : (buff >= 0xe0 ? 2 : 1);   //首字节给出后续字节数
                    }
                    else
                    {
                        lastCharCount = 1;
                    }
                    lastRecv[0] = buff;
                    lastRecvLen = lastCharCount + 1;
                }
                else
                {
                    stringLock.WaitOne();
                    // A 7-bit byte is appended directly as the char with the same code.
                    displayString += (char)buff;
                    stringLock.Set();
                }
            }
            else
            {
                lastCharCount--;
                if (lastCharCount == 0)
                {
                    String s = "";
                    if (ClassConfig.IsUseUtf_8)
                    {
                        Encoding Utf_8 = System.Text.Encoding.GetEncoding("UTF-8");
                        lastRecv[lastRecvLen - 1] = buff;
                        s = Utf_8.GetString(lastRecv, 0, lastRecvLen);
                    }
                    else
                    {
                        Encoding gb2312 = System.Text.Encoding.GetEncoding("GB2312");
                        lastRecv[1] = buff;
                        s = gb2312.GetString(lastRecv, 0, 2);
                    }

                    stringLock.WaitOne();
                    displayString += s;
                    stringLock.Set();
                   
                }
                else
                {
                    // For a 4-byte UTF-8 character, lastRecvLen is 4. The continuation bytes land
                    // at indexes 4-1-2=1 and 4-1-1=2. The last byte goes to index 3 through the
                    // branch above.
                    lastRecv[lastRecvLen - 1 - lastCharCount] = buff;
                }   
            }   
        }

        /// <summary>
        /// Handlers get the shared RecvBuff itself. The next frame overwrites it, so any data
        /// needed later must be copied.
        /// </summary>
        private void RecvOneFrame()
        {
            if (m_recviveData != null)
            {
                m_recviveData(RecvBuff, RecvLen);
            }
        }

        /// <summary>
        /// Frame layout: 0xA5, 0x05, a length from 1 to 49, the payload, a check byte, then 0x55.
        /// The check must equal the XOR of every other byte in the frame, including the final 0x55.
        /// Parser state lives in fields, so a frame split across several reads still assembles.
        /// </summary>
        private void GetOneByte(byte buff)
        {
            if (RecvCount == 0)
            {
                if (buff == 0xa5)
                {
                    RecvCount ++;
                    RecvCheck = buff;
                }
                else
                {
                    // Zero bytes outside a frame are dropped instead of being shown as text.
                    if (buff != 0)
                    {
                        InfoAddOneByte(buff);
                    }
                }
            }
            else
            {
                if (RecvCount == 1)
                {
                    if (buff == 5)
                    {
                        RecvCount++;
                        RecvCheck ^= buff;
                    }
                    else
                    {
                        // The 0xA5 turned out to be text, so it is replayed before the current
                        // byte. The current byte goes to the text path even if it is itself 0xA5.
                        RecvCount = 0;
                        InfoAddOneByte(0xa5);
                        if (buff != 0)
                        {
                            InfoAddOneByte(buff);
                        }
                    }
                }
                else
                {
                    if (RecvCount == 2)
                    {
                        if (buff < 50 && buff>=1)
                        {
                            RecvCount++;
                            RecvCheck ^= buff;
                            RecvLen = buff;
                        }
                        else
                        {
                            // If the length is out of range, the frame is dropped silently. Unlike
                            // the case above, the header bytes already consumed are not shown as
                            // text.
                            RecvCount = 0;
                        }
                    }
                    else
                    {
                        if(RecvCount < RecvLen+3)
                        {
                            // Payload byte i arrives when RecvCount is i+3, so it is stored at
                            // RecvBuff[i].
                            RecvBuff[ RecvCount-3 ] = buff;
                            RecvCheck ^= buff;
                            RecvCount++;
                        }
                        else
                        {
                            if (RecvCount == RecvLen + 3)
                            {
                                RecvCount++;
                                RecvCheckBuff = buff;
                            }
                            else
                            {
                                if (RecvCount == RecvLen + 4)
                                {
                                    if (buff == 0x55)
                                    {
                                        RecvCheck ^= buff;
                                        if (RecvCheckBuff == RecvCheck)
                                        {
                                            RecvOneFrame();
                                        }
                                    }
                                    // The parser resets whether or not the frame was delivered. A
                                    // wrong trailer byte or a check mismatch simply discards the
                                    // frame.
                                    RecvCount = 0;
                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// SerialPort raises DataReceived on a secondary thread, so on that path everything below,
        /// including the frame event, runs off the UI thread. Exceptions, for example from a port
        /// closed during a read, are swallowed.
        /// </summary>
        private void m_port_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                int len = m_port.BytesToRead;
                if (len > 0)
                {
                    byte[] buf = new byte[len];
                    len = m_port.Read(buf, 0, len);
                    for (int i = 0; i < len; i++)
                    {
                        GetOneByte(buf[i]);
                    }
                }
            }
            catch(Exception)
            {
            }   
        }


        /// <summary>
        /// Example: the payload {0x01} gives the frame A5 05 01 F5 55. The check is A5^05^01^01^55
        /// = F5. The length byte keeps only the low 8 bits of len, and the receiver in this class
        /// accepts lengths from 1 to 49 only.
        /// </summary>
        public void WriteSerialData(byte[] buff, int len)
        {
            try
            {
                if (m_isOpen && len>0)
                {
                    byte[] frame = new byte[len+5];
                    byte check = 0;
                    frame[0] = 0xa5;
                    frame[1] = 5;
                    frame[2] = (byte)len;
                    frame[len + 3] = 0;
                    frame[len + 4] = 0x55;
                    for (int i = 0; i < len; i++ )
                    {
                        frame[i + 3] = buff[i];
                    }
                    // The check slot is still zero during this pass, so it adds nothing to the
                    // XOR. Writing the result there makes the XOR of the whole frame zero.
                    for (int i = 0; i < frame.Length; i++)
                    {
                        check ^= frame[i];
                    }
                    frame[len + 3] = check;
                    m_port.Write(frame, 0, frame.Length);
                }
            }
            catch 
            {
            }
        }


        /// <summary>
        /// Text is not framed with 0xA5. It goes out raw between "#?" and "?!", using the encoding
        /// chosen in ClassConfig. A null string throws inside the try and is swallowed.
        /// </summary>
        public void WriteStringData(string str)
        {
            try
            {
                if (m_isOpen && str.Length>0)
                {
                    str = "#?" + str+"?!";
                    byte[] Send = System.Text.Encoding.GetEncoding(ClassConfig.IsUseUtf_8 ?"UTF-8":"GB2312").GetBytes(str);
                    m_port.Write(Send, 0, Send.Length);
                }
            }
            catch
            {
            }
        }

    }
}
