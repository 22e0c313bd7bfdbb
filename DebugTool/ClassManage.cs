/*
 * Connects the serial link to the two text boxes and to an update session run through ClassUpdate.
 * Received frames go to the update session while m_isUpdate is set, and to the hex display
 * otherwise. Received text always goes to m_infoboxChar. m_isEnd is true until Start opens a port
 * and becomes true again after Stop(false). While it is true, every callback returns at once. Data
 * that the update session wants to send reaches the port only while an update is running.
 */
using System.Windows.Forms;

namespace DebugTool
{
    class ClassManage
    {
        #region 串口数据显示界面的委托
        private delegate void InvokeCallGetChar(string str);
        #endregion
        private ClassCommunication m_comm = new ClassCommunication();
        private ClassFunction m_fun;
        private ClassUpdate m_update;
        private TextBox m_infoboxData;
        private TextBox m_infoboxChar;
        private ProgressBar m_progressBar;
        /// <summary>
        /// Starts true, so callbacks ignore traffic until Start succeeds.
        /// </summary>
        private bool m_isEnd=true;
        /// <summary>
        /// Set by ButtonFunction when m_update.Start succeeds. Cleared by ButtonFunction, by
        /// Stop(false) and by the completion callback.
        /// </summary>
        private bool m_isUpdate;

        public delegate void StatusChanged(bool isUpdate);
        public event StatusChanged m_statusChanged;

        public ClassManage(TextBox infodata,TextBox infochar,ProgressBar progressBarUpdate)
        {
            m_infoboxData = infodata;
            m_infoboxChar = infochar;
            m_progressBar = progressBarUpdate;

            m_comm.m_recviveData += new ClassCommunication.ReciveDataFun(GetDataComm);
            m_comm.m_recviveChar += new ClassCommunication.ReciveCharFun(GetCharComm);
            m_fun = new ClassFunction(m_infoboxData);
            m_update = new ClassUpdate(m_progressBar);
            m_update.m_sendChar += new ClassUpdate.SendCharFun(m_update_m_sendChar);
            m_update.m_sendData += new ClassUpdate.SendDataFun(m_update_m_sendData);
            m_update.m_UpdateOK+=new ClassUpdate.UpdateStatus(m_update_m_UpdateOK);
        }

        /// <summary>
        /// isOK is ignored. Any completion ends update mode and reports false to subscribers.
        /// </summary>
        void m_update_m_UpdateOK(bool isOK)
        {
            if (m_isEnd)
            {
                return;
            }
            m_isUpdate = false;
            if (m_statusChanged != null)
            {
                m_statusChanged(false);
            }
        }

        public bool IsUpdate()
        {
            return m_isUpdate;
        }

        void m_update_m_sendData(byte[] buff, int len)
        {
            if (m_isEnd)
            {
                return;
            }
            if(m_isUpdate)
            {
                m_comm.WriteSerialData(buff, len);
            }
        }

        void m_update_m_sendChar(string buff)
        {
            if (m_isEnd)
            {
                return;
            }
            if(m_isUpdate)
            {
                m_comm.WriteStringData(buff);
            }
        }

        public bool TrySerial()
        {
            return m_comm.Try();
        }

        public bool isEnding()
        {
            return m_isEnd;
        }

        /// <summary>
        /// Stop(true) only closes the port and leaves m_isEnd and the update state unchanged.
        /// Stop(false) ends the session and cancels an active update but leaves the port open, so a
        /// later Start reuses it.
        /// </summary>
        public void Stop(bool closePort)
        {
            if(closePort)
            {
                m_comm.Stop();
            }
            else
            {
                m_isEnd=true;
                if (m_isUpdate)
                {
                    m_update.Stop();
                    m_isUpdate = false;
                    if (m_statusChanged != null)
                    {
                        m_statusChanged(false);
                    }
                }
            }
        }

        /// <summary>
        /// m_isEnd is cleared whenever OpenSerial reports success, including when a port was
        /// already open.
        /// </summary>
        public bool Start(string port, int baud, ref string info)
        {
            if (m_comm.OpenSerial(port, baud,ref info))
            {
                m_isEnd = false;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Unlike the update callbacks, this sends without checking m_isEnd or m_isUpdate. It
        /// relies on ClassCommunication's own open check.
        /// </summary>
        public void SendChar(string str)
        {
            m_comm.WriteStringData(str);
        }

        public void SendData(byte[] buff, int len)
        {
            m_comm.WriteSerialData(buff,len);
        }

        #region 接收线程
        /// <summary>
        /// Called from the receive path, which may be a serial thread. The frame buffer passed in
        /// is reused for the next frame.
        /// </summary>
        private void GetDataComm(byte[] buff, int len)
        {
            if (m_isEnd)
            {
                return;
            }
            if(m_isUpdate)
            {
                m_update.RecvieData(buff, len);
            }
            else
            {
                m_fun.GetDataComm(buff, len);
            }
        }
        #endregion
        #region 显示数据区
        private void GetCharComm(string buff)
        {
            if (m_isEnd)
            {
                return;
            }
            // Invoke runs this method again on the UI thread, where m_isEnd is checked once more
            // before the append.
            if (m_infoboxChar.InvokeRequired)
            {
                m_infoboxChar.Invoke(new InvokeCallGetChar(GetCharComm), new object[] { buff });
            }
            else
            {
                m_infoboxChar.AppendText(buff);
            }
        }
        #endregion

        #region 更新文件
        /// <summary>
        /// Acts as a toggle. A running update is stopped and false is reported. Otherwise an update
        /// is started with fileName, and the event reports whether it started, so it fires with
        /// false when the start fails.
        /// </summary>
        public void ButtonFunction(string fileName)
        {
            if (m_isUpdate)
            {
                m_update.Stop();
                m_isUpdate = false;
                if (m_statusChanged != null)
                {
                    m_statusChanged(false);
                }
            }
            else
            {
                if(m_update.Start(fileName))
                {
                    m_isUpdate = true;
                }
                if (m_statusChanged != null)
                {
                    m_statusChanged(m_isUpdate);
                }
            }
        }
        #endregion
    }
}
