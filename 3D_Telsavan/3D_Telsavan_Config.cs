/*
 * Describes the version stamp written at the head of each project file, along with the
 * program-wide constants and a file-change event. A Save_Version is created with the current
 * FileVersion, FileType and today's date. On load, GetVersionNum parses its version string into a
 * major and a minor number, and IsVersionValid, IsVersionLess and IsVersionGreater compare those
 * numbers with another version string. Config.FileChange raises the static m_fileChange event so
 * that listeners can react to edits.
 */
using System;

namespace _3D_Telsavan
{
    [Serializable]
    public class Save_Version
    {
        public string version;
        public string type;
        public string date;

        /// <summary>
        /// Accepts only text made of exactly two dot-separated unsigned integers, with major at
        /// least 1. For example "1.03" yields major 1 and minor 3, so "1.3" compares equal to it
        /// and "1.10" counts as newer. Parse failures are swallowed and return false, possibly with
        /// major already set.
        /// </summary>
        private bool GetVersionNum(string ver, out uint major, out uint minor)
        {
            major = 0;
            minor = 0;
            var vers = ver.Split(new char[]{'.'},StringSplitOptions.RemoveEmptyEntries);
            if (vers.Length == 2)
            {
                try
                {
                    major = uint.Parse(vers[0]);
                    minor = uint.Parse(vers[1]);
                    if (major >= 1)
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
            uint major, minor;
            return GetVersionNum(version, out major, out minor);
        }

        /// <summary>
        /// 判断以前版本的文件
        /// </summary>
        public bool IsVersionLess(string ver)
        {
            uint major, minor;
            uint otherMajor, otherMinor;
            // Both strings must parse; if either is invalid the result is false, so an unreadable
            // version is not reported as older.
            if (GetVersionNum(ver, out otherMajor, out otherMinor) && GetVersionNum(version, out major, out minor))
            {
                if (major < otherMajor)
                {
                    return true;
                }
                else if (major == otherMajor && minor < otherMinor)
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
            uint major, minor;
            uint otherMajor, otherMinor;

            if (GetVersionNum(ver, out otherMajor, out otherMinor) && GetVersionNum(version, out major, out minor))
            {
                if (major > otherMajor)
                {
                    return true;
                }
                else if (major == otherMajor && minor > otherMinor)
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
            // Only the date part is kept, so the stored time is midnight; the text format follows
            // the current culture.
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
            // Raising the event with no subscribers would throw, hence the null check.
            if (m_fileChange != null)
            {
                m_fileChange();
            }
        }
    }
}
