/*
 * Packs a voxel byte buffer into one of three layouts and unpacks it again. Encode builds a sorted
 * palette of the distinct byte values; with more than 16 of them it stores the raw bytes.
 * Otherwise it maps each voxel to its palette index, tries run-length coding (Compress_C), and
 * falls back to bit packing (Compress_N) when the runs are not shorter. Both coded forms start
 * with a one-byte palette count followed by the palette. DeCode picks the matching reader from the
 * CompressType stored alongside the data, plus the dimensions and the byte range.
 */
using System.Collections.Generic;

namespace _3D_Telsavan.Compile
{
    public class Compress
    {
        /// <summary>
        /// Order matters here: each Continue_ value sits three places after its Normal_
        /// counterpart, which Encode relies on when it adds 3. The number in each name is how many
        /// voxels fit in one packed byte.
        /// </summary>
        public enum CompressType
        {
            NoCompress,
            Normal_2,
            Normal_4,
            Normal_8,

            Continue_2,
            Continue_4,
            Continue_8
        };

        /// <summary>
        /// Writes the count byte and then the palette; the return value is the header size, used as
        /// the offset where packed data begins.
        /// </summary>
        private static int Copy_Palette(byte[] palette, ref byte[] buff)
        {
            buff[0] = (byte)palette.Length;

            System.Array.Copy(palette, 0, buff, 1, palette.Length);
            return palette.Length + 1;
        }

        private static int Copy_Palette(byte[] palette, ref List<byte> buff)
        {
            buff.Add((byte)palette.Length);
            for (int i = 0; i < palette.Length; i++)
            {
                buff.Add(palette[i]);
            }

            return palette.Length + 1;
        }

        /// <summary>
        /// Returns the distinct values among the first lenth bytes, sorted ascending; a value's
        /// position in this array is the index stored in the coded data.
        /// </summary>
        private static byte[] GetPalette(byte[] buff, int lenth)
        {
            List<byte> list = new List<byte>();
            for (int i = 0; i < lenth; i++)
            {
                if (list.Contains(buff[i]) == false)
                {
                    list.Add(buff[i]);
                }
            }

            list.Sort();
            return list.ToArray();
        }

        /// <summary>
        /// Falls back to index 0 for a value that is not in the palette.
        /// </summary>
        private static int GetPaletteIndex(byte[] palette, byte value)
        {
            for (int i = 0; i < palette.Length; i++)
            {
                if (palette[i] == value)
                {
                    return i;
                }
            }

            return 0;
        }

        /// <summary>
        /// A run shorter than 2^(7-datBit) fits in one byte: the count in the upper bits, the
        /// palette index in the low datBit bits, and bit 7 clear. Longer runs take two bytes: first
        /// the high count bits with bit 7 set, then the low count bits beside the index. With
        /// datBit 4, a run of 20 of index 3 gives 0x81 then 0x43, which UnCompress_C turns back
        /// into (1&lt;&lt;4)|4 = 20. A zero count writes nothing.
        /// </summary>
        private static void C_AddBuff(byte lastColor, int count, ref List<byte> list, int datBit)
        {
            if (count > 0)
            {
                if (count < System.Math.Pow(2, 7 - datBit))
                {
                    list.Add((byte)((count << datBit) | lastColor));
                }
                else
                {
                    list.Add((byte)((count >> (8 - datBit)) | 128));
                    list.Add((byte)((count << datBit) | lastColor));
                }
            }
        }

        /// <summary>
        /// Expects at least one voxel, since sou[0] is read before the loop.
        /// </summary>
        private static byte[] Compress_C(byte[] palette, byte[] sou, int lenth, int datBit)
        {
            List<byte> list = new List<byte>();
            Copy_Palette(palette, ref list);

            byte lastColor = sou[0];
            int count = 1;

            for (int i = 1; i < lenth; i++)
            {
                if (sou[i] == lastColor)
                {
                    count++;
                    // Runs are cut at 2^(15-datBit)-1, the largest count the two-byte form can
                    // hold (2047 for datBit 4); after the flush the count restarts from 0.
                    if (count == (int)System.Math.Pow(2, 15 - datBit) - 1)
                    {
                        C_AddBuff((byte)GetPaletteIndex(palette, lastColor), count, ref list, datBit);
                        count = 0;
                    }
                }
                else
                {
                    C_AddBuff((byte)GetPaletteIndex(palette, lastColor), count, ref list, datBit);
                    lastColor = sou[i];
                    count = 1;
                }
            }

            // Flushes the final run, which the loop itself never writes.
            C_AddBuff((byte)GetPaletteIndex(palette, lastColor), count, ref list, datBit);
            return list.ToArray();
        }

        /// <summary>
        /// Packs 8/datBit indices per byte, with the first voxel in the lowest bits. With datBit 2
        /// and 10 voxels, two full bytes hold eight voxels and a third holds the remaining two in
        /// its low four bits.
        /// </summary>
        private static byte[] Compress_N(byte[] palette, byte[] sou, int lenth, int datBit)
        {
            int datNum = 8 / datBit;

            byte[] res = new byte[palette.Length + 1 + (lenth + datNum - 1) / datNum];
            int index = Copy_Palette(palette, ref res);


            int i = 0;
            byte buff = 0;
            for (; i < lenth / datNum; i++)
            {
                buff = 0;
                for (int j = 0; j < datNum; j++)
                {
                    buff |= (byte)(GetPaletteIndex(palette, sou[i * datNum + j]) << (j * datBit));
                }

                res[index + i] = buff;
            }
            //补全
            if (lenth % datNum != 0)
            {
                buff = 0;
                for (int j = 0; j < lenth % datNum; j++)
                {
                    buff |= (byte)(GetPaletteIndex(palette, sou[i * datNum + j]) << (j * datBit));
                }

                res[index + i] = buff;
            }

            return res;
        }

        /// <summary>
        /// 编码
        /// </summary>
        /// <param name="dat">原始数据</param>
        /// <param name="compressType">编码方式</param>
        /// <returns>编码数据</returns>
        public static byte[] Encode(GraphData dat, out CompressType compressType)
        {
            compressType = CompressType.NoCompress;
            byte[] resDat = null;
            // The voxel count is the product of the three dimensions; only that many bytes of
            // dat.Buff are read.
            int lenth = dat.Long * dat.Height * dat.Width;

            byte[] palette = GetPalette(dat.Buff, lenth);
            if (palette.Length <= 16)
            {
                int datBit = 0;
                if (palette.Length <= 2)
                {
                    datBit = 1;
                    compressType = CompressType.Normal_8;
                }
                else if (palette.Length <= 4)
                {
                    datBit = 2;
                    compressType = CompressType.Normal_4;
                }
                else
                {
                    datBit = 4;
                    compressType = CompressType.Normal_2;
                }

                int datNum = 8 / datBit;

                resDat = Compress_C(palette, dat.Buff, lenth, datBit);
                // The run-length result, palette header included, is kept only when it is shorter
                // than the packed data size lenth/datNum.
                if (resDat.Length >= lenth / datNum)
                {
                    resDat = null;
                    resDat = Compress_N(palette, dat.Buff, lenth, datBit);
                }
                else
                {
                    compressType += 3;
                }
            }
            else
            {
                // Raw data is padded with zero bytes up to a multiple of 4; for example, 10 voxels
                // give a 12-byte array.
                int realLenth = (int)((lenth + 3) & 0xFFFFFFFC);
                resDat = new byte[realLenth];
                System.Array.Copy(dat.Buff, resDat, lenth);
            }

            return resDat;
        }

        /// <summary>
        /// Reads the count byte and that many palette entries, moving offset past both.
        /// </summary>
        private static byte[] ReadPalette(byte[] sou, ref int offset)
        {
            int palLenth = sou[offset];
            byte[] palette = new byte[palLenth];
            System.Array.Copy(sou, offset + 1, palette, 0, palLenth);
            offset += palLenth + 1;

            return palette;
        }

        private static void MemerySet(ref byte[] buff, int offset, int len, byte value)
        {
            for (int i = 0; i < len; i++)
            {
                buff[offset + i] = value;
            }
        }

        /// <summary>
        /// 解压缩C
        /// </summary>
        /// <param name="sou">源数据</param>
        /// <param name="offset">偏移</param>
        /// <param name="datLenth">数据长度</param>
        /// <param name="dst">目标数据</param>
        /// <param name="datBit">datBit</param>
        /// <returns></returns>
        private static bool UnCompress_C(byte[] sou, int offset, int datLenth, ref byte[] dst, int datBit)
        {
            byte[] palette = ReadPalette(sou, ref offset);
            datLenth -= palette.Length + 1;

            // datLenth now counts the coded bytes after the palette. A two-byte run also advances
            // i, so the loop stops at the end of the coded range.
            int len = 0;
            int index = 0;
            int uMax = (int)System.Math.Pow(2, datBit) - 1;
            for (int i = 0; i < datLenth; i++)
            {
                byte value = sou[offset++];
                if ((value & 0x80) != 0)
                {
                    byte value1 = sou[offset++];
                    // Rebuilds the count from the seven high bits of the first byte and the upper
                    // bits of the second, inverting C_AddBuff.
                    len = ((value & 0x7f) << (8 - datBit)) | (value1 >> datBit);
                    MemerySet(ref dst, index, len, palette[value1 & uMax]);
                    i++;
                }
                else
                {
                    len = value >> datBit;
                    MemerySet(ref dst, index, len, palette[value & uMax]);
                }

                index += len;
            }

            return true;
        }

        /// <summary>
        /// 解压缩非C
        /// </summary>
        /// <param name="sou">原数据</param>
        /// <param name="offset">偏移</param>
        /// <param name="datLenth">数据长</param>
        /// <param name="dst">目标数据</param>
        /// <param name="datBit">datBit</param>
        /// <returns></returns>
        private static bool UnCompress_N(byte[] sou, int offset, int datLenth, ref byte[] dst, int datBit)
        {
            byte[] palette = ReadPalette(sou, ref offset);
            // Subtracting the palette header plus one leaves the bytes that the loop fully
            // unpacks; the final byte is read afterwards.
            datLenth -= palette.Length + 2;

            int index = 0;
            byte value;

            int datNum = 8 / datBit;
            int maxVa = (int)System.Math.Pow(2, datBit) - 1;
            for (int i = 0; i < datLenth; i++)
            {
                value = sou[offset++];
                for (int j = 0; j < datNum; j++)
                {
                    dst[index++] = palette[value & maxVa];
                    value >>= datBit;
                }
            }
            // The last byte may be only partly filled; the dst.Length check stops once dst is
            // full, so its padding bits are ignored.
            value = sou[offset++];
            for (int j = 0; j < datNum; j++)
            {
                if (index >= dst.Length)
                {
                    break;
                }

                dst[index++] = palette[value & maxVa];
                value >>= datBit;
            }

            return true;
        }

        /// <summary>
        /// x, y and z give the expected voxel count; raw data is copied only when datLenth equals
        /// that count. Any exception while decoding, such as an index outside sou, dst or the
        /// palette, is caught and reported as false.
        /// </summary>
        public static bool DeCode(int x, int y, int z, CompressType t, byte[] sou, int offset, int datLenth, ref byte[] dst)
        {
            int lenth = x * y * z;
            try
            {
                switch (t)
                {
                    case CompressType.NoCompress:
                        if (lenth == datLenth)
                        {
                            System.Array.Copy(sou, offset, dst, 0, lenth);
                            return true;
                        }

                        break;
                    case CompressType.Normal_2:
                        return UnCompress_N(sou, offset, datLenth, ref dst, 4);
                    case CompressType.Normal_4:
                        return UnCompress_N(sou, offset, datLenth, ref dst, 2);
                    case CompressType.Normal_8:
                        return UnCompress_N(sou, offset, datLenth, ref dst, 1);
                    case CompressType.Continue_2:
                        return UnCompress_C(sou, offset, datLenth, ref dst, 4);
                    case CompressType.Continue_4:
                        return UnCompress_C(sou, offset, datLenth, ref dst, 2);
                    case CompressType.Continue_8:
                        return UnCompress_C(sou, offset, datLenth, ref dst, 1);
                }
            }
            catch
            {
            }

            return false;
        }
    }
}
