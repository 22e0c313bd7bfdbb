namespace _3D_Telsavan
{
    public class SimulatorDll
    {
        public static void CleanCube() { }
        public static void AddCube(int x, int y, int z, int log, int height, int width) { }
        public static void GetCube(int index, byte[] buff, int len) { }
        public static void SetGraphFun(byte[] graph, byte[] palette, int x, int y, int z, uint axis, int angle, uint type) { }
        public static void DrawBallFun(int x, int y, int z, int r, byte colorOut, byte colorIn, uint isEmpty) { }
        public static void DrawTitleFun(byte[] graph, byte[] palette, byte[] index, int high, uint style, uint offset) { }
        public static void GetSourcePath(string path, int index, int start, byte[] buff, out int num) { num = 0; }
        public static uint GetKeyChar(byte c) { return 0; }
        public static uint GetBuff(uint key, byte[] name, byte[] number, byte[] ret) { return 0; }
    }
}
