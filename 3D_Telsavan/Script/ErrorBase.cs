namespace _3D_Telsavan.Script
{
    /// <summary>
    /// 脚本描述错误基类
    /// </summary>
    public class ErrorBase
    {
        public int startIndex;      //开始下标
        public int lenth;           //长度
        public int line;            //行
        public string description = "";  //错误描述

        /// <summary>
        /// 依据语素进行初始化
        /// </summary>
        /// <param name="pIndex">位置</param>
        /// <param name="pLenth">长度</param>
        /// <param name="pLine">行</param>
        /// <param name="pDescription">描述</param>
        public void InitBase(int pIndex, int pLenth, int pLine, string pDescription )
        {
            startIndex = pIndex;
            lenth = pLenth;
            line = pLine;
            description = pDescription;
        }

        /// <summary>
        /// 依据语素进行初始化
        /// </summary>
        /// <param name="ele"></param>
        public void InitBase(ClassParticiple.ElementString ele)
        {
            startIndex = ele.m_index;
            lenth = ele.m_str.Length;
            line = ele.m_line;
            description = ele.m_str;
        }

        /// <summary>
        /// 依据类型，进行相似拷贝
        /// </summary>
        /// <param name="ele"></param>
        public void InitBase(ErrorBase ele)
        {
            startIndex = ele.startIndex;
            lenth = ele.lenth;
            line = ele.line;
            description = ele.description;
        }
    }
}
