/*
 * Holds the process-wide text encoding flag: while it is false, serial text uses GB2312.
 */
namespace DebugTool
{
    public class ClassConfig
    {
        public static bool IsUseUtf_8;

        static ClassConfig()
        {
        }
    }
}
