/*
 * Tests the compile step against a project held in the static Cartoon.Instance, which each
 * project-level test replaces before compiling. FullProject extends ProjectFileTests.SampleProject
 * with a SetGraph element on frames 0–3 and a title element on frames 4–9. Both use the project's
 * first graph, together with its first palette and first index. The tests check the image layout
 * and the Intel HEX firmware file built from it, the padding of a large index section, script
 * bytecode, graph compression round trips, and how CheckAll and CompileFirmware name the group and
 * cartoon of an error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using _3D_Telsavan;
using _3D_Telsavan.Compile;
using Xunit;
using CompileAll = _3D_Telsavan.Compile.Compile;

public class CompileTests
{
    static Cartoon FullProject()
    {
        Cartoon cartoon = ProjectFileTests.SampleProject();
        // Sets m_isUse on the first cartoon of group index 1, the cartoon whose script the error
        // test later breaks.
        cartoon.m_cartoonGroups[1][0].m_isUse = true;
        string graph = cartoon.m_graph[0].Name;
        FrameElement setGraph = new FrameElement { m_t = FrameElement.ElementType.SetGraph };
        setGraph.m_properties.Add(new FrameGraph { m_startIndex = 0, m_endIndex = 3, graphName = graph, palleteName = cartoon.m_palette[0].Name });
        FrameElement title = new FrameElement { m_t = FrameElement.ElementType.TitleStyle };
        title.m_properties.Add(new FrameTitle { m_startIndex = 4, m_endIndex = 9, graphName = graph, indexName = cartoon.m_index[0].Name });
        cartoon.m_cartoonGroups[0][0].m_frames.m_element.Add(setGraph);
        cartoon.m_cartoonGroups[0][0].m_frames.m_element.Add(title);
        return cartoon;
    }

    [Fact]
    public void FirmwareHexCarriesTheImageWithItsHeaderAndSections()
    {
        Cartoon.Instance = FullProject();
        byte[] image;
        string error;
        Assert.True(CompileAll.CompileAllToArray(out image, out error), error);
        // Deleting first makes sure the file read below is the one this CompileFirmware call
        // wrote, not one left over from an earlier run.
        File.Delete("Update.hex");
        Assert.True(CompileAll.CompileFirmware(out error), error);

        // The image opens with four fixed bytes, followed by a table of eight (offset, length)
        // Int32 pairs at 4 + i*8 and 8 + i*8.
        Assert.Equal(new byte[] { 0x65, 0x87, 0x34, 0x12 }, new[] { image[0], image[1], image[2], image[3] });
        // 0x44 = 68 = 4 header bytes + 8 pairs × 8 bytes, so the first section starts right after
        // the table; each next section starts where the previous one ended, and the last must end
        // exactly at the image length.
        int offset = 0x44;
        for (int i = 0; i < 8; i++)
        {
            Assert.Equal(offset, BitConverter.ToInt32(image, 4 + i * 8));
            offset += BitConverter.ToInt32(image, 8 + i * 8);
        }
        Assert.Equal(image.Length, offset);

        Assert.Equal((byte)':', File.ReadAllBytes("Update.hex")[0]);
        string[] lines = File.ReadAllLines("Update.hex");
        // An extended linear address record (type 4) setting the upper address bits to 0x0800; its
        // checksum F2 is 0x100 minus 02+00+00+04+08+00 = 0x0E.
        Assert.Equal(":020000040800F2", lines[0]);
        // The end-of-file record: type 1 with no data.
        Assert.Equal(":00000001FF", lines[lines.Length - 1]);
        List<byte> data = new List<byte>();
        uint high = 0, address = 0, first = 0;
        foreach (string line in lines)
        {
            // After the ':' each line is hex pairs: byte count, two address bytes, record type,
            // data, checksum.
            byte[] record = new byte[(line.Length - 1) / 2];
            for (int i = 0; i < record.Length; i++)
            {
                record[i] = Convert.ToByte(line.Substring(1 + i * 2, 2), 16);
            }
            byte sum = 0;
            foreach (byte b in record)
            {
                sum += b;
            }
            // Byte addition wraps, so every byte of a valid record, checksum included, sums to 0
            // mod 256.
            Assert.Equal(0, sum);
            if (record[3] == 4)
            {
                // The record's two data bytes become bits 31–16 of the addresses of the data
                // records that follow.
                high = (uint)(record[4] << 24 | record[5] << 16);
            }
            else if (record[3] == 0)
            {
                // Data records must follow one another with no gap or overlap; the first one fixes
                // the start address, which is asserted below to be 0x0800B000.
                uint at = high | (uint)(record[1] << 8 | record[2]);
                if (data.Count == 0)
                {
                    first = address = at;
                }
                Assert.Equal(address, at);
                address += record[0];
                for (int i = 0; i < record[0]; i++)
                {
                    data.Add(record[4 + i]);
                }
            }
        }
        Assert.Equal(0x0800B000u, first);
        // The data of all records, concatenated, must equal the image byte for byte.
        Assert.Equal(image, data.ToArray());
    }

    [Fact]
    public void IndexOverSixtyFourKIsPaddedToFourBytes()
    {
        Cartoon.Instance = FullProject();
        // 0x10001 bytes is not a whole number of 4-byte units: the fourth table entry's length, at
        // 8 + 3*8, is expected to be 20 plus the data rounded up to 0x10004.
        Cartoon.Instance.m_index[0].Buff = new byte[0x10001];
        byte[] image;
        string error;
        Assert.True(CompileAll.CompileAllToArray(out image, out error), error);
        Assert.Equal(16 + 4 + 0x10004, BitConverter.ToInt32(image, 8 + 3 * 8));
    }

    [Fact]
    public void ScriptCompilesToBytecode()
    {
        CartoonScript empty = new CartoonScript();
        CartoonScript wait = new CartoonScript();
        wait.m_scriptText = "event OnLoop()\r\n{\r\n  Wait(10);\r\n}\r\n";
        List<byte> emptyCode, waitCode;
        string error;
        Assert.True(CompileAll.CompileScript("a", ref empty, out emptyCode, out error), error);
        Assert.True(CompileAll.CompileScript("b", ref wait, out waitCode, out error), error);
        // Bytecode length is a multiple of 4, and the Wait(10) loop yields more bytes than a
        // script with no text.
        Assert.Equal(0, waitCode.Count % 4);
        Assert.True(waitCode.Count > emptyCode.Count);
    }

    [Fact]
    public void GraphCompressesByItsColoursAndDecodesBack()
    {
        GraphData graph = new GraphData();
        graph.Buff[100] = 7;
        Compress.CompressType type;
        // A fresh graph with only voxel 100 set is expected to pick Continue_8, and DeCode with
        // sizes 8, 8, 8 must rebuild the buffer exactly.
        byte[] code = Compress.Encode(graph, out type);
        Assert.Equal(Compress.CompressType.Continue_8, type);
        byte[] back = new byte[graph.Buff.Length];
        Assert.True(Compress.DeCode(8, 8, 8, type, code, 0, code.Length, ref back));
        Assert.Equal(graph.Buff, back);

        for (int i = 0; i < graph.Buff.Length; i++)
        {
            // Cycling 0, 1, 2 through every voxel is expected to switch the encoder to Normal_4,
            // again with an exact round trip.
            graph.Buff[i] = (byte)(i % 3);
        }
        code = Compress.Encode(graph, out type);
        Assert.Equal(Compress.CompressType.Normal_4, type);
        Assert.True(Compress.DeCode(8, 8, 8, type, code, 0, code.Length, ref back));
        Assert.Equal(graph.Buff, back);
    }

    [Fact]
    public void CheckAndBuildReportMissingSourceAndScriptErrorByGroupAndCartoon()
    {
        Cartoon.Instance = FullProject();
        ((FrameGraph)Cartoon.Instance.m_cartoonGroups[0][0].m_frames.m_element[1].m_properties[0]).graphName = "none";
        string error;
        Assert.False(CompileAll.CheckAll(out error));
        // An error reads as the 1-based group number, ':', the cartoon name, '|' and then the
        // message; here the not-found text names the graph source and "none".
        Assert.Equal("1:" + Language.SourceCartoon + "_1|" + string.Format(Language.Compile_NotFound, Language.SourceGraph, "none"), error);
        Assert.False(CompileAll.CompileFirmware(out error));
        // CompileFirmware reaches the same check and reports the same group prefix.
        Assert.StartsWith("1:", error);

        Cartoon.Instance = FullProject();
        // An unclosed call in the script of group index 1 is expected to be reported with prefix
        // "2:" and Script_Error4.
        Cartoon.Instance.m_cartoonGroups[1][0].m_script.m_scriptText = "event OnLoop()\r\n{\r\n  Wait(;\r\n}\r\n";
        Assert.False(CompileAll.CheckAll(out error));
        Assert.StartsWith("2:" + Language.SourceCartoon + "_1|" + Language.Script_Error4, error);
    }
}
