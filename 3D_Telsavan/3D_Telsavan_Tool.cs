using System;

namespace _3D_Telsavan
{
    [Serializable]
    public class Save_Version
    {
        public string version;
        public string type;
        public string date;

        private bool GetVersionNum(string ver, out uint v1, out uint v2)
        {
            v1 = 0;
            v2 = 0;
            var vers = ver.Split(new char[]{'.'},StringSplitOptions.RemoveEmptyEntries);
            if (vers.Length == 2)
            {
                try
                {
                    v1 = uint.Parse(vers[0]);
                    v2 = uint.Parse(vers[1]);
                    if (v1 >= 1)
                    {
                        return true;
                    }
                }
                catch
                { 
                }
            }
            return false;
        }

        public bool IsVersionValid()
        {
            uint ver1, ver2;
            return GetVersionNum(version, out ver1, out ver2);
        }

        /// <summary>
        /// 判断以前版本的文件
        /// </summary>
        public bool IsVersionLess(string ver)
        {
            uint ver1, ver2;
            uint ver3, ver4;
            if (GetVersionNum(ver, out ver3, out ver4) && GetVersionNum(version, out ver1, out ver2))
            {
                if (ver1 < ver3)
                {
                    return true;
                }
                else if (ver1 == ver3 && ver2 < ver4)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 判断以后版本的文件
        /// </summary>
        public bool IsVersionGreater(string ver)
        {
            uint ver1, ver2;
            uint ver3, ver4;

            if (GetVersionNum(ver, out ver3, out ver4) && GetVersionNum(version, out ver1, out ver2))
            {
                if (ver1 > ver3)
                {
                    return true;
                }
                else if (ver1 == ver3 && ver2 > ver4)
                {
                    return true;
                }
            }
            return false;
        }

        public Save_Version()
        {
            version = Config.FileVersion;
            type = Config.FileType;
            DateTime dt = DateTime.Now;
            dt = dt.Date;
            date = dt.ToString();
        }
    }

    public class Config
    {
        /// <summary>
        /// 软件版本
        /// </summary>
        public const string ExeVersion = "1.21";

        /// <summary>
        /// 工程文件后缀
        /// </summary>
        public const string FileSuffix = "gc";

        /// <summary>
        /// 工程文件-类型
        /// </summary>
        public const string FileType = "3D_General";

        /// <summary>
        /// 工程文件-软件版本
        /// </summary>
        public const string FileVersion = "1.03";

        /// <summary>
        /// 是否启用内容加密
        /// </summary>
        public const bool IsEnableEncrypt = true;

        /// <summary>
        /// 是否启用最小内存模式
        /// </summary>
        public const bool IsMinOutput = false;

        /// <summary>
        /// 启用输出ARM汇编文件
        /// </summary>
        public const bool IsOutAsm = false;

        /// <summary>
        /// 启用输出C语言数组文件
        /// </summary>
        public const bool IsOutArray = false;

        /// <summary>
        /// 单帧最大帧数
        /// </summary>
        public const int AudioFrameCount = 64;

        /// <summary>
        /// 文件变化委托
        /// </summary>
        public delegate void FileChangeEvent();
        /// <summary>
        /// 文件变化事件
        /// </summary>
        public static event FileChangeEvent m_fileChange;
        public static void FileChange()
        {
            if (m_fileChange != null)
            {
                m_fileChange();
            }
        }
    }
}
