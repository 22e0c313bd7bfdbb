/*
 * Computes the MD5 digest of a file into a caller's buffer and reports the file's length in bytes.
 */
using System.IO;
using System.Security.Cryptography;

namespace DebugTool
{
    public class ClassMd5
    {
        /// <summary>
        /// The 16 digest bytes are written at buff[startIndex] onward. Any exception, such as a
        /// missing file or a buffer too short to hold them, returns false with lenth set to 0.
        /// </summary>
        public static bool GetMd5(string fileName, ref byte[] buff, out int lenth, int startIndex)
        {
            try
            {
                FileStream get_file = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                MD5CryptoServiceProvider get_md5 = new MD5CryptoServiceProvider();

                byte[] hash_byte = get_md5.ComputeHash(get_file);

                lenth = (int)get_file.Length;

                get_file.Close();

                for(int i=0;i<hash_byte.Length;i++)
                {
                    buff[i+startIndex] = hash_byte[i];
                }
                return true;
            }
            catch
            {
            }
            lenth = 0;
            return false;
            
        }

    }
}
