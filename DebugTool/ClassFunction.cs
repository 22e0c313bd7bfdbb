/*
 * Formats received binary frames as hex lines and appends them to a text box. When called from
 * another thread, it moves the append onto the box's owning thread.
 */
using System;
using System.Windows.Forms;

namespace DebugTool
{
    class ClassFunction
    {
        private TextBox m_infoboxData;

        public ClassFunction(TextBox infodata)
        {
            m_infoboxData = infodata;
        }

        #region 串口数据显示界面的委托
        private delegate void InvokeCallbackReciveString(string str);
        #endregion

        #region 接收线程
        /// <summary>
        /// Example: buff {0x0A, 0xFF} with len 2 produces "DATA: 0A FF " followed by CRLF. Only the
        /// first len bytes are read.
        /// </summary>
        public void GetDataComm(byte[] buff, int len)
        {
            String str = "";
            str = "DATA: ";
            for (int i = 0; i < len; i++)
            {
                str += String.Format("{0:X2} ", buff[i]);
            }
            str += "\r\n";
            infoData_reciveString(str);
            return;
        }
        #endregion

        #region 显示数据区

        /// <summary>
        /// When called from a non-UI thread, Invoke runs this same method again on the owning
        /// thread and blocks until AppendText has finished.
        /// </summary>
        private void infoData_reciveString(string str)
        {

            if (m_infoboxData.InvokeRequired)
            {
                m_infoboxData.Invoke(new InvokeCallbackReciveString(infoData_reciveString), new object[] { str });
            }
            else
            {
                m_infoboxData.AppendText(str);
            }
        }
        #endregion
    }
}
