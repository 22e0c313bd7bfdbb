// 替身：立方体仿真库（SimulatorDll）的简易实现，供帧预览和资源路径检查使用
using System;
using System.Collections.Generic;

namespace _3D_Telsavan
{
    public class SimulatorDll
    {
        // 世界中的一个立方体：位置、尺寸和体素
        private class Cube
        {
            public int X, Y, Z, L, H, W;
            public byte[] Buff;
        }
        private static List<Cube> m_cubes = new List<Cube>();

        public static void CleanCube() { m_cubes.Clear(); }

        public static void AddCube(int x, int y, int z, int length, int height, int width)
        {
            m_cubes.Add(new Cube { X = x, Y = y, Z = z, L = length, H = height, W = width, Buff = new byte[length * height * width] });
        }

        public static void GetCube(int index, byte[] buff, int len)
        {
            Array.Copy(m_cubes[index].Buff, buff, Math.Min(len, m_cubes[index].Buff.Length));
        }

        // 写一个世界体素：写进包含它的立方体，不在任何立方体内则丢弃
        private static void Put(int x, int y, int z, byte v)
        {
            foreach (var c in m_cubes)
            {
                if (x >= c.X && y >= c.Y && z >= c.Z && x < c.X + c.L && y < c.Y + c.H && z < c.Z + c.W)
                    c.Buff[(x - c.X) + (y - c.Y) * c.L + (z - c.Z) * c.L * c.H] = v;
            }
        }

        // 不给调色板时立方体显示默认的 16 种颜色，与图形编辑器"默认"所示相同（GraphEdit 的 m_defaultPalette）
        private static readonly byte[] m_defaultPalette = new byte[] { 0, 3, 12, 15, 0x30, 0x33, 60, 0x3f, 0, 1, 4, 5, 0x10, 0x11, 20, 0x15 };

        private static int Round(double d) { return (int)Math.Floor(d + 0.5); }

        public static void SetGraphFun(byte[] graph, byte[] palette, int x, int y, int z, uint axis, int angle, uint type)
        {
            int l = graph[24], h = graph[25], w = graph[26];
            int u = (int)(axis + 1) % 3, t = (int)(axis + 2) % 3;
            double a = angle * Math.PI / 180, cos = Math.Cos(a), sin = Math.Sin(a);
            double[] c = { (l - 1) / 2.0, (h - 1) / 2.0, (w - 1) / 2.0 };
            for (int k = 0; k < w; k++)
                for (int j = 0; j < h; j++)
                    for (int i = 0; i < l; i++)
                    {
                        byte v = graph[28 + i + j * l + k * l * h];
                        if (type == 1 && v == 0)
                            continue;
                        // 绕图形中心、沿所给轴旋转
                        double[] p = { i - c[0], j - c[1], k - c[2] };
                        double pu = p[u] * cos - p[t] * sin;
                        p[t] = p[u] * sin + p[t] * cos;
                        p[u] = pu;
                        Put(x + Round(p[0] + c[0]), y + Round(p[1] + c[1]), z + Round(p[2] + c[2]), palette == null ? m_defaultPalette[v] : palette[16 + v]);
                    }
        }

        // 球心和半径以百分之一体素为单位（PropertyBall 按此存储）
        public static void DrawBallFun(int x, int y, int z, int r, byte colorOut, byte colorIn, uint isEmpty)
        {
            int n = r / 100 + 1;
            for (int i = x / 100 - n; i <= x / 100 + n; i++)
                for (int j = y / 100 - n; j <= y / 100 + n; j++)
                    for (int k = z / 100 - n; k <= z / 100 + n; k++)
                    {
                        int d = Round(Math.Sqrt((i * 100.0 - x) * (i * 100 - x) + (j * 100.0 - y) * (j * 100 - y) + (k * 100.0 - z) * (k * 100 - z)) / 100 - r / 100.0);
                        if (d == 0)
                            Put(i, j, k, colorOut);
                        else if (d < 0 && isEmpty != 1)
                            Put(i, j, k, colorIn);
                    }
        }

        public static void DrawTitleFun(byte[] graph, byte[] palette, byte[] index, int high, uint style, uint offset)
        {
            int l = graph[24], h = graph[25], w = graph[26], n = BitConverter.ToInt32(index, 16);
            int left = int.MaxValue, right = int.MinValue, front = int.MaxValue;
            foreach (var c in m_cubes)
            {
                left = Math.Min(left, c.X);
                right = Math.Max(right, c.X + c.L);
                front = Math.Min(front, c.Z);
            }
            // 各层并排成一条，在正面从 high 行起按 offset 列滚动：0 从右向左，1 从左向右
            int x0 = style == 0 ? right - (int)offset : left - n * l + (int)offset;
            for (int e = 0; e < n; e++)
            {
                if (index[20 + e] >= w)
                    continue;
                for (int j = 0; j < h; j++)
                    for (int i = 0; i < l; i++)
                    {
                        byte v = graph[28 + i + j * l + index[20 + e] * l * h];
                        Put(x0 + e * l + i, high + j, front, palette == null ? m_defaultPalette[v] : palette[16 + v]);
                    }
            }
        }

        // 把路径中每个 {表达式} 换成它的值（$ 为 index - start），结果以 GB2312 字节放入 buff；出错时 len 为 0
        public static void GetSourcePath(string path, int index, int start, byte[] buff, out int len)
        {
            len = 0;
            var name = new System.Text.StringBuilder();
            try
            {
                for (int p = 0; p < path.Length; p++)
                {
                    if (path[p] == '$')
                        return;
                    if (path[p] != '{')
                    {
                        name.Append(path[p]);
                        continue;
                    }
                    int end = path.IndexOf('}', p);
                    if (end < 0)
                        return;
                    string expr = path.Substring(p + 1, end - p - 1);
                    int pos = 0;
                    name.Append(Calc(expr, ref pos, index - start, 0));
                    if (pos != expr.Length)
                        return;
                    p = end;
                }
                var bytes = System.Text.Encoding.GetEncoding("gb2312").GetBytes(name.ToString());
                bytes.CopyTo(buff, 0);
                len = bytes.Length;
            }
            catch (Exception)
            {
                // 表达式有误
                len = 0;
            }
        }

        // 计算表达式：level 0 加减，1 乘除取余，2 数、$ 或括号；有误时抛出异常
        private static int Calc(string s, ref int p, int d, int level)
        {
            if (level == 2)
            {
                if (s[p] == '$')
                {
                    p++;
                    return d;
                }
                if (s[p] == '(')
                {
                    p++;
                    int v = Calc(s, ref p, d, 0);
                    if (s[p++] != ')')
                        throw new FormatException();
                    return v;
                }
                int start = p;
                while (p < s.Length && s[p] >= '0' && s[p] <= '9')
                    p++;
                return int.Parse(s.Substring(start, p - start));
            }
            int r = Calc(s, ref p, d, level + 1);
            while (p < s.Length && (level == 0 ? "+-" : "*/%").IndexOf(s[p]) >= 0)
            {
                char o = s[p++];
                int v = Calc(s, ref p, d, level + 1);
                r = o == '+' ? r + v : o == '-' ? r - v : o == '*' ? r * v : o == '/' ? r / v : r % v;
            }
            return r;
        }

        public static uint GetKeyChar(byte c) { return 0; }
        public static uint GetBuff(uint key, byte[] name, byte[] number, byte[] ret) { return 0; }
    }
}
