/*
 * Reads two text files embedded in the assembly by manifest resource name. Each property access
 * opens the stream and reads the whole file again; nothing is cached.
 */
using System.IO;

namespace _3D_Telsavan.Properties
{
    /// <summary>
    /// 内嵌资源（ScriptNew.txt、Update.hex）
    /// </summary>
    internal class Resources
    {
        internal static string ScriptNew
        {
            get { return GetText("ScriptNew.txt"); }
        }

        /// <summary>
        /// 固件模板（占位：头、标记行、10002行待替换、尾）
        /// </summary>
        internal static string Update
        {
            get { return GetText("Update.hex"); }
        }

        private static string GetText(string name)
        {
            // GetManifestResourceStream returns null for an unknown name, and StreamReader then
            // throws ArgumentNullException, so a misnamed resource fails on first access.
            using (StreamReader reader = new StreamReader(typeof(Resources).Assembly.GetManifestResourceStream(name)))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
