/*
 * Validates the cartoon project held in Cartoon.Instance and packs it into one little-endian
 * binary image. The image can be returned as a byte array, written as a C array text file, or
 * placed inside an Intel HEX firmware template. Every compile path runs CheckAll first, which
 * checks scripts and confirms that each graph, palette and index name used by in-use frame
 * elements fits a 16-byte field and resolves. The builders then serialize the config, palettes,
 * graphs, indexes and four cartoon groups behind a 0x44-byte header that records each section's
 * offset and length in that same order. IntToList, ShortToList, StringToList and BytesToList fix
 * the field layout and pad variable data to 4-byte boundaries.
 */
namespace _3D_Telsavan.Compile
{
    using _3D_Telsavan;
    using _3D_Telsavan.Properties;
    using _3D_Telsavan.Script;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using System.Windows.Forms;

    /// <summary>
    /// All members are static and read the project through Cartoon.Instance, so each result
    /// reflects the project's state at the moment of the call.
    /// </summary>
    public class Compile
    {
        /// <summary>
        /// Address given to the first data record in PaddingHex; each later record's address is 16
        /// higher.
        /// </summary>
        private const uint Buff_Start = 0x800B000;
        /// <summary>
        /// Capacity in bytes of the image; it also sizes the C array declared in ArrayData.txt, and
        /// 0x27100 bytes fill exactly 0x2710 records of 16 bytes.
        /// </summary>
        private const uint Max_Buff = 0x27100;
        /// <summary>
        /// Limit that the total image size is checked against, and the denominator of the usage
        /// ratio; for example, a 0x13880-byte image gives 0.5.
        /// </summary>
        private const uint Real_Max = Max_Buff;

        /// <summary>
        /// Walks every group and element in order and stops at the first failure, setting errorText
        /// to 'group:element|message' with groups numbered from 1. Elements whose m_isUse is false
        /// are skipped, and errorText is empty on success.
        /// </summary>
        public static bool CheckAll(out string errorText)
        {
            string scriptError = "";
            errorText = "";
            for (int i = 0; i < Cartoon.Instance.m_cartoonGroups.Length; i++)
            {
                SourceList<CartoonElement> group = Cartoon.Instance.m_cartoonGroups[i];
                string groupName = (i + 1).ToString();
                for (int j = 0; j < group.Count; j++)
                {
                    CartoonElement el = group[j];
                    if (el.m_isUse)
                    {
                        if (el.m_type == CartoonType.Script)
                        {
                            // The element's script field is passed by reference because
                            // CheckScript may rewrite its stored text and flags.
                            if (!CheckScript(ref el.m_script, out scriptError))
                            {
                                errorText = groupName + ":" + el.Name + "|" + scriptError;
                                return false;
                            }
                        }
                        else
                        {
                            // Normal and audio elements are checked through the resources their
                            // frame properties name; only SetGraph and TitleStyle properties carry
                            // such names, so other element types pass without checks.
                            foreach (FrameElement element in el.m_frames.m_element)
                            {
                                for (int k = 0; k < element.m_properties.Count; k++)
                                {
                                    if (element.m_t == FrameElement.ElementType.SetGraph)
                                    {
                                        // Properties of a SetGraph element are expected to be
                                        // FrameGraph instances, and the cast throws if one is not.
                                        FrameGraph graph = (FrameGraph) element.m_properties[k];
                                        if (!CheckSourceGraph(graph.graphName, groupName, el.Name, ref errorText))
                                        {
                                            return false;
                                        }
                                        if (!CheckSourcePallete(graph.palleteName, groupName, el.Name, ref errorText))
                                        {
                                            return false;
                                        }
                                    }
                                    else if (element.m_t == FrameElement.ElementType.TitleStyle)
                                    {
                                        // A TitleStyle property names an index as well as a graph
                                        // and palette, so it gets a third check.
                                        FrameTitle title = (FrameTitle) element.m_properties[k];
                                        if (!CheckSourceGraph(title.graphName, groupName, el.Name, ref errorText))
                                        {
                                            return false;
                                        }
                                        if (!CheckSourcePallete(title.palleteName, groupName, el.Name, ref errorText))
                                        {
                                            return false;
                                        }
                                        if (!CheckSourceIndex(title.indexName, groupName, el.Name, ref errorText))
                                        {
                                            return false;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            errorText = "";
            return true;
        }

        /// <summary>
        /// Does nothing when m_isCompile is already set, so a script that passed is not checked
        /// again. Otherwise it makes sure the text is RTF, lets ScriptCheckCode.ChangeText work on
        /// it and on m_des, stores the text back and records the outcome in m_isCompile.
        /// </summary>
        public static bool CheckScript(ref CartoonScript script, out string errorText)
        {
            if (!script.m_isCompile)
            {
                ScriptCheckCode checker = new ScriptCheckCode();
                string text = "";
                if (script.m_isRtf)
                {
                    text = script.m_scriptText;
                }
                else
                {
                    // Plain text is turned into RTF by loading it into a RichTextBox and reading
                    // the Rtf property; m_isRtf is then set so later calls use the stored text as
                    // it is.
                    RichTextBox box = new RichTextBox {
                        Text = script.m_scriptText
                    };
                    text = box.Rtf;
                    script.m_isRtf = true;
                }
                // text and m_des are passed by reference, so whatever ChangeText leaves in them
                // becomes the script's stored state even when it fails.
                bool success = checker.ChangeText(ref text, ref script.m_des);
                // Storing the result here means a failed script is checked again on the next call,
                // while a passing one is skipped.
                script.m_isCompile = success;
                script.m_scriptText = text;
                if (!success)
                {
                    errorText = checker.ErrorInfo;
                    return false;
                }
            }
            errorText = "";
            return true;
        }

        /// <summary>
        /// Runs three checks in order (encoded length, path type, presence in the project) and
        /// formats errorText with the resource kind and name at the first one that fails.
        /// </summary>
        private static bool CheckSourceGraph(string graphName, string groupName, string eleName, ref string errorText)
        {
            // Length is measured in gb2312 bytes, the same encoding StringToList writes, because
            // the name must fit a 16-byte field that keeps at least one zero byte; 15 bytes pass
            // and 16 fail.
            byte[] bytes = Encoding.GetEncoding("gb2312").GetBytes(graphName);
            string prefix = groupName + ":" + eleName + "|";
            if (bytes.Length >= 0x10)
            {
                errorText = prefix + string.Format(Language.Compile_ErrorLenth, Language.SourceGraph, graphName);
                return false;
            }
            // Names containing '$' are computed names judged through the simulator DLL and are not
            // looked up in m_graph.
            SourcePathType pathType = GetPathType(graphName);
            if (pathType == SourcePathType.Invalid)
            {
                errorText = prefix + string.Format(Language.Compile_ErrorCalc, Language.SourceGraph, graphName);
                return false;
            }
            // Only plain names must already exist in the project's graph list.
            if ((pathType == SourcePathType.Path) && (Cartoon.Instance.m_graph.Find(graphName) == null))
            {
                errorText = prefix + string.Format(Language.Compile_NotFound, Language.SourceGraph, graphName);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Applies the same three checks as CheckSourceGraph, but looks names up in m_index; unlike
        /// palettes, an empty index name is not skipped and goes through all three checks.
        /// </summary>
        private static bool CheckSourceIndex(string indexName, string groupName, string eleName, ref string errorText)
        {
            byte[] bytes = Encoding.GetEncoding("gb2312").GetBytes(indexName);
            string prefix = groupName + ":" + eleName + "|";
            if (bytes.Length >= 0x10)
            {
                errorText = prefix + string.Format(Language.Compile_ErrorLenth, Language.SourceIndex, indexName);
                return false;
            }
            SourcePathType pathType = GetPathType(indexName);
            if (pathType == SourcePathType.Invalid)
            {
                errorText = prefix + string.Format(Language.Compile_ErrorCalc, Language.SourceIndex, indexName);
                return false;
            }
            if ((pathType == SourcePathType.Path) && (Cartoon.Instance.m_index.Find(indexName) == null))
            {
                errorText = prefix + string.Format(Language.Compile_NotFound, Language.SourceIndex, indexName);
                return false;
            }
            return true;
        }

        /// <summary>
        /// An empty palette name is accepted without any check; any other name goes through the
        /// same three checks as a graph name, against m_palette.
        /// </summary>
        private static bool CheckSourcePallete(string palleteName, string groupName, string eleName, ref string errorText)
        {
            if (palleteName != "")
            {
                byte[] bytes = Encoding.GetEncoding("gb2312").GetBytes(palleteName);
                string prefix = groupName + ":" + eleName + "|";
                if (bytes.Length >= 0x10)
                {
                    errorText = prefix + string.Format(Language.Compile_ErrorLenth, Language.SourcePalette, palleteName);
                    return false;
                }
                SourcePathType pathType = GetPathType(palleteName);
                if (pathType == SourcePathType.Invalid)
                {
                    errorText = prefix + string.Format(Language.Compile_ErrorCalc, Language.SourcePalette, palleteName);
                    return false;
                }
                if ((pathType == SourcePathType.Path) && (Cartoon.Instance.m_palette.Find(palleteName) == null))
                {
                    errorText = prefix + string.Format(Language.Compile_NotFound, Language.SourcePalette, palleteName);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Builds the full image in memory once CheckAll passes. An exception while building,
        /// including a script compile failure thrown by GetCartoonList, becomes errorText, and buff
        /// is null whenever false is returned.
        /// </summary>
        public static bool CompileAllToArray(out byte[] buff, out string errorText)
        {
            if (CheckAll(out errorText))
            {
                try
                {
                    // Cartoon sections are built before the resource sections, so a script compile
                    // error is reported before any resource is serialized.
                    List<byte> cartoon1List = GetCartoonList(0);
                    List<byte> cartoon2List = GetCartoonList(1);
                    List<byte> cartoon3List = GetCartoonList(2);
                    List<byte> cartoon4List = GetCartoonList(3);
                    List<byte> configList = GetConfig();
                    List<byte> paletteList = GetPaletteList();
                    List<byte> graphList = GetGraphList();
                    List<byte> indexList = GetIndexList();
                    List<byte> headerList = new List<byte>();
                    // The header is 0x44 bytes: one 4-byte marker plus an offset and a length for
                    // each of eight sections (4 + 8 × 8 = 68), so the first section starts right
                    // after it.
                    int offset = 0x44;
                    // Every pair of IntToList calls after the marker writes one section's offset
                    // and then its length; offsets accumulate, so a 16-byte config puts the
                    // palette at 0x54.
                    IntToList(ref headerList, 0x12348765);
                    IntToList(ref headerList, offset);
                    IntToList(ref headerList, configList.Count);
                    offset += configList.Count;
                    IntToList(ref headerList, offset);
                    IntToList(ref headerList, paletteList.Count);
                    offset += paletteList.Count;
                    IntToList(ref headerList, offset);
                    IntToList(ref headerList, graphList.Count);
                    offset += graphList.Count;
                    IntToList(ref headerList, offset);
                    IntToList(ref headerList, indexList.Count);
                    offset += indexList.Count;
                    IntToList(ref headerList, offset);
                    IntToList(ref headerList, cartoon1List.Count);
                    offset += cartoon1List.Count;
                    IntToList(ref headerList, offset);
                    IntToList(ref headerList, cartoon2List.Count);
                    offset += cartoon2List.Count;
                    IntToList(ref headerList, offset);
                    IntToList(ref headerList, cartoon3List.Count);
                    offset += cartoon3List.Count;
                    IntToList(ref headerList, offset);
                    IntToList(ref headerList, cartoon4List.Count);
                    // Sections are appended in exactly the order the header lists them; changing
                    // one order without the other breaks every offset.
                    List<byte> imageList = new List<byte>();
                    imageList.AddRange(headerList);
                    imageList.AddRange(configList);
                    imageList.AddRange(paletteList);
                    imageList.AddRange(graphList);
                    imageList.AddRange(indexList);
                    imageList.AddRange(cartoon1List);
                    imageList.AddRange(cartoon2List);
                    imageList.AddRange(cartoon3List);
                    imageList.AddRange(cartoon4List);
                    buff = imageList.ToArray();
                    return true;
                }
                catch (Exception exception)
                {
                    errorText = exception.Message;
                }
            }
            buff = null;
            return false;
        }

        /// <summary>
        /// Uses the same checks and layout as CompileAllToArray, but rejects an image larger than
        /// Real_Max and writes the bytes as a C array initializer to ArrayData.txt in the current
        /// directory. On success errorText holds the formatted usage message rather than an error.
        /// </summary>
        public static bool CompileArrayToFile(out string errorText)
        {
            if (CheckAll(out errorText))
            {
                StreamWriter writer = null;
                try
                {
                    List<byte> cartoon1List = GetCartoonList(0);
                    List<byte> cartoon2List = GetCartoonList(1);
                    List<byte> cartoon3List = GetCartoonList(2);
                    List<byte> cartoon4List = GetCartoonList(3);
                    List<byte> configList = GetConfig();
                    List<byte> paletteList = GetPaletteList();
                    List<byte> graphList = GetGraphList();
                    List<byte> indexList = GetIndexList();
                    List<byte> headerList = new List<byte>();
                    int offset = 0x44;
                    IntToList(ref headerList, 0x12348765);
                    IntToList(ref headerList, offset);
                    IntToList(ref headerList, configList.Count);
                    offset += configList.Count;
                    IntToList(ref headerList, offset);
                    IntToList(ref headerList, paletteList.Count);
                    offset += paletteList.Count;
                    IntToList(ref headerList, offset);
                    IntToList(ref headerList, graphList.Count);
                    offset += graphList.Count;
                    IntToList(ref headerList, offset);
                    IntToList(ref headerList, indexList.Count);
                    offset += indexList.Count;
                    IntToList(ref headerList, offset);
                    IntToList(ref headerList, cartoon1List.Count);
                    offset += cartoon1List.Count;
                    IntToList(ref headerList, offset);
                    IntToList(ref headerList, cartoon2List.Count);
                    offset += cartoon2List.Count;
                    IntToList(ref headerList, offset);
                    IntToList(ref headerList, cartoon3List.Count);
                    offset += cartoon3List.Count;
                    IntToList(ref headerList, offset);
                    IntToList(ref headerList, cartoon4List.Count);
                    // After this addition, offset equals the total image size, header included.
                    offset += cartoon4List.Count;
                    double usage = ((double) offset) / Real_Max;
                    // The size error and the success message both receive the usage ratio computed
                    // just above.
                    if (offset > Real_Max)
                    {
                        errorText = string.Format(Language.Compile_Size, usage);
                        return false;
                    }
                    writer = new StreamWriter("ArrayData.txt");
                    // The array is declared with Max_Buff elements whatever the real image length
                    // is; C fills the elements not listed with zero.
                    writer.Write("u8 CartoonDatas[" + Max_Buff + "] = {\r\n");
                    // Each section is written as lines of sixteen '0xNN, ' items under a // label,
                    // and the counter restarts for each section so every section begins on its own
                    // line.
                    int bytesPerLine = 0x10;
                    int bytesOnLine = 0;
                    string sectionText = "//Head\r\n";
                    foreach (byte value in headerList)
                    {
                        // The line break is added before the seventeenth byte rather than after
                        // the sixteenth, so no section ends with an empty line.
                        if (bytesOnLine >= bytesPerLine)
                        {
                            sectionText = sectionText + "\r\n";
                            bytesOnLine = 0;
                        }
                        sectionText = sectionText + string.Format("0x{0:X2}, ", value);
                        bytesOnLine++;
                    }
                    writer.Write(sectionText);
                    bytesOnLine = 0;
                    sectionText = "\r\n//Config\r\n";
                    foreach (byte value in configList)
                    {
                        if (bytesOnLine >= bytesPerLine)
                        {
                            sectionText = sectionText + "\r\n";
                            bytesOnLine = 0;
                        }
                        sectionText = sectionText + string.Format("0x{0:X2}, ", value);
                        bytesOnLine++;
                    }
                    writer.Write(sectionText);
                    bytesOnLine = 0;
                    sectionText = "\r\n//Palette\r\n";
                    foreach (byte value in paletteList)
                    {
                        if (bytesOnLine >= bytesPerLine)
                        {
                            sectionText = sectionText + "\r\n";
                            bytesOnLine = 0;
                        }
                        sectionText = sectionText + string.Format("0x{0:X2}, ", value);
                        bytesOnLine++;
                    }
                    writer.Write(sectionText);
                    bytesOnLine = 0;
                    sectionText = "\r\n//Graph\r\n";
                    foreach (byte value in graphList)
                    {
                        if (bytesOnLine >= bytesPerLine)
                        {
                            sectionText = sectionText + "\r\n";
                            bytesOnLine = 0;
                        }
                        sectionText = sectionText + string.Format("0x{0:X2}, ", value);
                        bytesOnLine++;
                    }
                    writer.Write(sectionText);
                    bytesOnLine = 0;
                    sectionText = "\r\n//Index\r\n";
                    foreach (byte value in indexList)
                    {
                        if (bytesOnLine >= bytesPerLine)
                        {
                            sectionText = sectionText + "\r\n";
                            bytesOnLine = 0;
                        }
                        sectionText = sectionText + string.Format("0x{0:X2}, ", value);
                        bytesOnLine++;
                    }
                    writer.Write(sectionText);
                    bytesOnLine = 0;
                    sectionText = "\r\n//Cartoon1\r\n";
                    foreach (byte value in cartoon1List)
                    {
                        if (bytesOnLine >= bytesPerLine)
                        {
                            sectionText = sectionText + "\r\n";
                            bytesOnLine = 0;
                        }
                        sectionText = sectionText + string.Format("0x{0:X2}, ", value);
                        bytesOnLine++;
                    }
                    writer.Write(sectionText);
                    bytesOnLine = 0;
                    sectionText = "\r\n//Cartoon2\r\n";
                    foreach (byte value in cartoon2List)
                    {
                        if (bytesOnLine >= bytesPerLine)
                        {
                            sectionText = sectionText + "\r\n";
                            bytesOnLine = 0;
                        }
                        sectionText = sectionText + string.Format("0x{0:X2}, ", value);
                        bytesOnLine++;
                    }
                    writer.Write(sectionText);
                    bytesOnLine = 0;
                    sectionText = "\r\n//Cartoon3\r\n";
                    foreach (byte value in cartoon3List)
                    {
                        if (bytesOnLine >= bytesPerLine)
                        {
                            sectionText = sectionText + "\r\n";
                            bytesOnLine = 0;
                        }
                        sectionText = sectionText + string.Format("0x{0:X2}, ", value);
                        bytesOnLine++;
                    }
                    writer.Write(sectionText);
                    bytesOnLine = 0;
                    sectionText = "\r\n//Cartoon4\r\n";
                    foreach (byte value in cartoon4List)
                    {
                        if (bytesOnLine >= bytesPerLine)
                        {
                            sectionText = sectionText + "\r\n";
                            bytesOnLine = 0;
                        }
                        sectionText = sectionText + string.Format("0x{0:X2}, ", value);
                        bytesOnLine++;
                    }
                    writer.Write(sectionText);
                    // The comma left after the last byte is allowed in a C initializer list.
                    writer.Write("\r\n};\r\n");
                    writer.Flush();
                    writer.Close();
                    errorText = string.Format(Language.Compile_Output, usage);
                    return true;
                }
                catch (Exception exception)
                {
                    // The writer is closed on failure so the file handle is released; an error
                    // from that close is ignored so the first message is kept.
                    errorText = exception.Message;
                    if (writer != null)
                    {
                        try { writer.Close(); } catch { }
                    }
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds the image as the other compile methods do and enforces Real_Max. It then writes
        /// Update.hex, placing the image's HEX records between the head and tail lines taken from
        /// the embedded Resources.Update template.
        /// </summary>
        public static bool CompileFirmware(out string errorText)
        {
            if (CheckAll(out errorText))
            {
                try
                {
                    List<byte> cartoon1List = GetCartoonList(0);
                    List<byte> cartoon2List = GetCartoonList(1);
                    List<byte> cartoon3List = GetCartoonList(2);
                    List<byte> cartoon4List = GetCartoonList(3);
                    List<byte> configList = GetConfig();
                    List<byte> paletteList = GetPaletteList();
                    List<byte> graphList = GetGraphList();
                    List<byte> indexList = GetIndexList();
                    List<byte> headerList = new List<byte>();
                    int offset = 0x44;
                    IntToList(ref headerList, 0x12348765);
                    IntToList(ref headerList, offset);
                    IntToList(ref headerList, configList.Count);
                    offset += configList.Count;
                    IntToList(ref headerList, offset);
                    IntToList(ref headerList, paletteList.Count);
                    offset += paletteList.Count;
                    IntToList(ref headerList, offset);
                    IntToList(ref headerList, graphList.Count);
                    offset += graphList.Count;
                    IntToList(ref headerList, offset);
                    IntToList(ref headerList, indexList.Count);
                    offset += indexList.Count;
                    IntToList(ref headerList, offset);
                    IntToList(ref headerList, cartoon1List.Count);
                    offset += cartoon1List.Count;
                    IntToList(ref headerList, offset);
                    IntToList(ref headerList, cartoon2List.Count);
                    offset += cartoon2List.Count;
                    IntToList(ref headerList, offset);
                    IntToList(ref headerList, cartoon3List.Count);
                    offset += cartoon3List.Count;
                    IntToList(ref headerList, offset);
                    IntToList(ref headerList, cartoon4List.Count);
                    offset += cartoon4List.Count;
                    double usage = ((double) offset) / Real_Max;
                    if (offset > Real_Max)
                    {
                        errorText = string.Format(Language.Compile_Size, usage);
                        return false;
                    }
                    List<byte> imageList = new List<byte>();
                    imageList.AddRange(headerList);
                    imageList.AddRange(configList);
                    imageList.AddRange(paletteList);
                    imageList.AddRange(graphList);
                    imageList.AddRange(indexList);
                    imageList.AddRange(cartoon1List);
                    imageList.AddRange(cartoon2List);
                    imageList.AddRange(cartoon3List);
                    imageList.AddRange(cartoon4List);
                    string head = "";
                    string tail = "";
                    // ParseHexHeadAndTail fails when the template has no marker line or ends
                    // before the dropped block is passed; that case gives a generic message.
                    if (ParseHexHeadAndTail(out head, out tail))
                    {
                        // If writing fails, PaddingHex has already set errorText, and control
                        // falls through to return false.
                        if (PaddingHex(imageList, head, tail, ref errorText))
                        {
                            errorText = string.Format(Language.Compile_Output, usage);
                            return true;
                        }
                    }
                    else
                    {
                        errorText = "System error!";
                    }
                }
                catch (Exception exception)
                {
                    errorText = exception.Message;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks the script first, then compiles m_des into 32-bit words and writes each one as
        /// four little-endian bytes, so the list length is a multiple of 4. list is null whenever
        /// false is returned.
        /// </summary>
        public static bool CompileScript(string name, ref CartoonScript script, out List<byte> list, out string errorText)
        {
            if (CheckScript(ref script, out errorText))
            {
                CompileScript compiler = new CompileScript();
                List<uint> code = null;
                if (compiler.Compile(script.m_des, out code, out errorText))
                {
                    list = new List<byte>();
                    foreach (uint word in code)
                    {
                        // The cast to int keeps all 32 bits, so words at or above 0x80000000 are
                        // written unchanged.
                        IntToList(ref list, (int) word);
                    }
                    return true;
                }
            }
            list = null;
            return false;
        }

        /// <summary>
        /// Serializes the in-use elements of one group, numbered 0 to 3. Each becomes a record
        /// holding a 4-byte total length, a 4-byte field with the element type in its first byte,
        /// and the body; unused elements leave no record.
        /// </summary>
        private static List<byte> GetCartoonList(int group)
        {
            List<byte> list = new List<byte>();
            SourceList<CartoonElement> elements = Cartoon.Instance.m_cartoonGroups[group];
            for (int j = 0; j < elements.Count; j++)
            {
                List<byte> body = null;
                string scriptError;
                CartoonElement element = elements[j];
                if (element.m_isUse)
                {
                    if (element.m_type == CartoonType.Script)
                    {
                        if (!CompileScript(element.Name, ref element.m_script, out body, out scriptError))
                        {
                            // The message has the same 'group:element|text' shape as CheckAll's,
                            // and the compile methods turn it into errorText in their catch
                            // blocks.
                            throw new Exception(((group + 1)).ToString() + ":" + element.Name + "|" + scriptError);
                        }
                    }
                    else if (element.m_type == CartoonType.Normal)
                    {
                        // Normal and audio elements share the frame layout and differ only in the
                        // two leading values: frame count and loop, or audio time and audio type.
                        GetCartoonFrame(ref element.m_frames, element.m_frames.m_frameCount, element.m_frames.m_loop, out body);
                    }
                    else if (element.m_type == CartoonType.Audio)
                    {
                        GetCartoonFrame(ref element.m_frames, element.m_audioTime, element.m_audioType, out body);
                    }
                    // The length counts the 8 bytes of the length and type fields plus the body,
                    // so a 24-byte body gives 32.
                    IntToList(ref list, body.Count + 8);
                    BytesToList(ref list, new byte[] { (byte) element.m_type, 0, 0, 0 });
                    BytesToList(ref list, body.ToArray());
                }
            }
            return list;
        }

        /// <summary>
        /// Layout is 7 key bytes and one count byte, then 8 bytes per display entry (X, Y and Z as
        /// 16-bit values, then Dir and CType as single bytes), so three entries make 32 bytes.
        /// </summary>
        private static List<byte> GetConfig()
        {
            List<byte> list = new List<byte>();
            CartoonConfig config = Cartoon.Instance.m_config;
            list.Add((byte) config.m_key1);
            list.Add((byte) config.m_key2);
            list.Add((byte) config.m_key3);
            list.Add((byte) config.m_key4);
            list.Add((byte) config.m_key5);
            list.Add((byte) config.m_key6);
            list.Add((byte) config.m_key7);
            list.Add((byte) config.m_displayList.Count);
            foreach (DebugSolid solid in config.m_displayList)
            {
                ShortToList(ref list, (short) solid.X, (short) solid.Y);
                // This overload writes Z as a 16-bit value and packs Dir and CType into the next
                // two bytes, keeping each entry at 8 bytes.
                ShortToList(ref list, (short) solid.Z, (byte) solid.Dir, (byte) solid.CType);
            }
            return list;
        }

        /// <summary>
        /// Writes an 8-byte frame header (a 32-bit value, then a 16-bit value and m_delay as 16
        /// bits) followed by every frame element; elements with no properties add nothing.
        /// </summary>
        private static void GetCartoonFrame(ref CartoonFrames cartoon, int frameOrTime, int loopOrType, out List<byte> list)
        {
            list = new List<byte>();
            IntToList(ref list, frameOrTime);
            ShortToList(ref list, (short) loopOrType, (short) cartoon.m_delay);
            foreach (FrameElement element in cartoon.m_element)
            {
                GetElement(element, ref list);
            }
        }

        /// <summary>
        /// An element with properties becomes a block holding its byte size, its type and one
        /// fixed-size record per property; an element without properties is left out entirely.
        /// </summary>
        private static void GetElement(FrameElement ele, ref List<byte> list)
        {
            if (ele.m_properties.Count != 0)
            {
                // Size starts at 8 for the size and type fields. A SetGraph property takes 0x38
                // bytes: 4 index bytes, two 16-byte names and five pairs of 16-bit values (4 + 32
                // + 20 = 56).
                int size = 8;
                if (ele.m_t == FrameElement.ElementType.SetGraph)
                {
                    size += 0x38 * ele.m_properties.Count;
                }
                else if (ele.m_t == FrameElement.ElementType.DrawBall)
                {
                    // A DrawBall property takes 20 bytes: indexes, then x and y, z and start
                    // radius, end radius and the empty flag, then the two colour bytes and two
                    // zero bytes.
                    size += 20 * ele.m_properties.Count;
                }
                else if (ele.m_t == FrameElement.ElementType.TitleStyle)
                {
                    // A TitleStyle property is also 56 bytes: 4 index bytes, three 16-byte names
                    // and one pair of 16-bit values.
                    size += 0x38 * ele.m_properties.Count;
                }
                IntToList(ref list, size);
                IntToList(ref list, (int) ele.m_t);
                for (int i = 0; i < ele.m_properties.Count; i++)
                {
                    FrameProperty property = ele.m_properties[i];
                    // Every property record starts with its start and end indexes as 16-bit
                    // values.
                    ShortToList(ref list, (short) property.m_startIndex, (short) property.m_endIndex);
                    if (ele.m_t == FrameElement.ElementType.SetGraph)
                    {
                        FrameGraph graph = (FrameGraph) property;
                        StringToList(ref list, graph.graphName);
                        StringToList(ref list, graph.palleteName);
                        ShortToList(ref list, (short) graph.startX, (short) graph.endX);
                        ShortToList(ref list, (short) graph.startY, (short) graph.endY);
                        ShortToList(ref list, (short) graph.startZ, (short) graph.endZ);
                        ShortToList(ref list, graph.startAngle, graph.endAngle);
                        ShortToList(ref list, (short) graph.axis, (short) graph.graphType);
                    }
                    else if (ele.m_t == FrameElement.ElementType.DrawBall)
                    {
                        FrameBall ball = (FrameBall) property;
                        ShortToList(ref list, (short) ball.x, (short) ball.y);
                        ShortToList(ref list, (short) ball.z, (short) ball.startRadius);
                        // isEmpty is stored as a 16-bit 1 or 0.
                        ShortToList(ref list, (short) ball.endRadius, ball.isEmpty ? ((short) 1) : ((short) 0));
                        list.Add(ball.colorIn);
                        list.Add(ball.colorOut);
                        // The two zero bytes round the ball record up to 20 bytes.
                        list.Add(0);
                        list.Add(0);
                    }
                    else if (ele.m_t == FrameElement.ElementType.TitleStyle)
                    {
                        FrameTitle title = (FrameTitle) property;
                        StringToList(ref list, title.graphName);
                        StringToList(ref list, title.palleteName);
                        StringToList(ref list, title.indexName);
                        ShortToList(ref list, (short) title.high, (short) title.style);
                    }
                }
            }
        }

        /// <summary>
        /// Compresses each graph with Compress.Encode and writes a 16-byte name, the record size,
        /// the compressed length, four single bytes (Long, Height, Width and compression type) and
        /// the data padded to a multiple of 4.
        /// </summary>
        private static List<byte> GetGraphList()
        {
            List<byte> list = new List<byte>();
            foreach (GraphData data in Cartoon.Instance.m_graph)
            {
                Compress.CompressType type;
                byte[] buffer = Compress.Encode(data, out type);
                // The record size is the padded data length plus 0x1C for the 28 bytes before the
                // data (16 + 4 + 4 + 4); 10 compressed bytes give 12 + 28 = 40.
                int count = (buffer.Length + 3) & 0xfffffc;
                count += 0x1c;
                StringToList(ref list, data.Name);
                IntToList(ref list, count);
                // Unlike the record size, this length is taken before padding.
                IntToList(ref list, buffer.Length);
                list.Add((byte) data.Long);
                list.Add((byte) data.Height);
                list.Add((byte) data.Width);
                list.Add((byte) type);
                BytesToList(ref list, buffer);
            }
            return list;
        }

        /// <summary>
        /// Each index is written as a 16-byte name, its buffer length, then the buffer padded to a
        /// multiple of 4; the stored length leaves out the padding.
        /// </summary>
        private static List<byte> GetIndexList()
        {
            List<byte> list = new List<byte>();
            foreach (IndexData data in Cartoon.Instance.m_index)
            {
                StringToList(ref list, data.Name);
                IntToList(ref list, data.Buff.Length);
                BytesToList(ref list, data.Buff);
            }
            return list;
        }

        /// <summary>
        /// Palette records have no length field, only a 16-byte name and the padded buffer.
        /// </summary>
        private static List<byte> GetPaletteList()
        {
            List<byte> list = new List<byte>();
            foreach (PaletteData data in Cartoon.Instance.m_palette)
            {
                StringToList(ref list, data.Name);
                BytesToList(ref list, data.Buff);
            }
            return list;
        }

        /// <summary>
        /// A name without '$' is a plain path. A name with '$' is passed to
        /// SimulatorDll.GetSourcePath with a 256-byte output buffer; a positive reported length
        /// marks it computed, and zero or less marks it invalid.
        /// </summary>
        private static SourcePathType GetPathType(string path)
        {
            if (path.IndexOf('$') >= 0)
            {
                int length;
                byte[] src = new byte[0x100];
                SimulatorDll.GetSourcePath(path, 0, 0, src, out length);
                if (length > 0)
                {
                    return SourcePathType.Calc;
                }
                return SourcePathType.Invalid;
            }
            return SourcePathType.Path;
        }

        /// <summary>
        /// Little-endian, low byte first: 0x00000044 becomes 44 00 00 00.
        /// </summary>
        private static void IntToList(ref List<byte> list, int value)
        {
            list.Add((byte) (value & 0xff));
            list.Add((byte) ((value >> 8) & 0xff));
            list.Add((byte) ((value >> 0x10) & 0xff));
            list.Add((byte) ((value >> 0x18) & 0xff));
        }

        /// <summary>
        /// Turns the image into Intel HEX data records of 16 bytes starting at Buff_Start, adding
        /// an extended linear address record whenever the running address enters a new 64 KB block.
        /// It then writes the head, the records and the tail to Update.hex.
        /// </summary>
        private static bool PaddingHex(List<byte> byts, string head, string tail, ref string errorText)
        {
            uint address = Buff_Start;
            string records = "";
            string record = "";
            byte checksum = 0;
            byte[] buffer = new byte[0x10];
            int index = 0;
            foreach (byte value in byts)
            {
                // A new record begins here: its text holds the low 16 bits of the address and
                // record type 00, and the checksum is seeded with the byte count 0x10 and both
                // address bytes.
                if (index == 0)
                {
                    ushort lowAddress = (ushort) address;
                    record = "";
                    // After the first record, a low address of zero means the address has entered
                    // a new 64 KB block, such as 0x08010000, so a type 04 record for 0x0801 is
                    // written before the data record.
                    if ((lowAddress == 0) && (address != Buff_Start))
                    {
                        records = records + WriteExtendedAddress(address);
                    }
                    record = record + string.Format("{0:X4}", lowAddress);
                    record = record + "00";
                    checksum = (byte) (0x10 + ((byte) (lowAddress >> 8)));
                    checksum = (byte) (checksum + ((byte) lowAddress));
                }
                buffer[index++] = value;
                checksum = (byte) (checksum + value);
                record = record + string.Format("{0:X2}", value);
                if (index == 0x10)
                {
                    // The checksum is the two's complement of the byte sum, so all bytes of the
                    // record including the checksum add up to zero modulo 256.
                    checksum = (byte) ((1 + ((byte) ~checksum)) & 0xff);
                    record = record + string.Format("{0:X2}\r\n", checksum);
                    // The ':10' prefix, a byte count of 16, is added only once a record is
                    // complete, because a short final record needs a different count.
                    records = records + ":10" + record;
                    index = 0;
                    checksum = 0;
                    address += 0x10;
                }
            }
            // For a short final record the checksum was seeded with 0x10, so it is corrected to
            // the real count; with 5 leftover bytes it subtracts 16, adds 5, and the count is
            // written as '05'.
            if (index != 0)
            {
                checksum = (byte) (checksum - 0x10 + index);
                checksum = (byte) (1 + ((byte) ~checksum));
                record = record + string.Format("{0:X2}\r\n", checksum);
                records = records + ":" + string.Format("{0:X2}", index) + record;
            }
            // 0x8032100 equals Buff_Start plus Max_Buff, the end of the image area.
            uint endAddress = 0x8032100;
            if ((endAddress % 0xffff0000) != (address % 0xffff0000))
            {
                records = records + WriteExtendedAddress(endAddress);
            }
            FileStream stream = null;
            try
            {
                // OpenOrCreate does not shorten an existing file, so the SetLength(0) call below
                // truncates it before anything is written.
                stream = new FileStream("Update.hex", FileMode.OpenOrCreate);
                StreamWriter writer = new StreamWriter(stream, Encoding.ASCII);
                stream.SetLength(0L);
                // The records take the place of the template block that ParseHexHeadAndTail
                // dropped.
                writer.Write(head);
                writer.Write(records);
                writer.Write(tail);
                // Closing the writer also closes the underlying stream.
                writer.Close();
                stream.Close();
                return true;
            }
            catch (Exception exception)
            {
                errorText = exception.ToString();
                if (stream != null)
                {
                    try { stream.Close(); } catch { }
                }
                return false;
            }
        }

        /// <summary>
        /// Splits the embedded template into the head (every line before the marker line), a
        /// dropped block, and the tail (every line after that block). It returns true only when the
        /// tail was reached, and any exception gives false.
        /// </summary>
        private static bool ParseHexHeadAndTail(out string head, out string tail)
        {
            head = "";
            tail = "";
            try
            {
                string text = Resources.Update;
                int section = 0;
                uint linesToSkip = 0x2710;
                linesToSkip += 2;
                StringReader reader = new StringReader(text);
                while (true)
                {
                    string line = reader.ReadLine();
                    if (line == null)
                    {
                        break;
                    }
                    if (section == 0)
                    {
                        // The marker is a line of exactly 0x2B characters with '0065873412'
                        // starting at index 7; the marker line itself goes into neither the head
                        // nor the tail.
                        if ((line.Length == 0x2b) && (line.IndexOf("0065873412") == 7))
                        {
                            section++;
                        }
                        else
                        {
                            head = head + line + "\r\n";
                        }
                    }
                    else if (section == 1)
                    {
                        // The counter starts at 0x2710 + 2 = 10002, so that many lines after the
                        // marker are dropped, and the last of them moves the state on to the tail.
                        if ((linesToSkip = linesToSkip - 1) == 0)
                        {
                            section++;
                        }
                    }
                    else if (section == 2)
                    {
                        tail = tail + line + "\r\n";
                    }
                }
                reader.Close();
                if (section == 2)
                {
                    return true;
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Writes two 16-bit values little-endian, 4 bytes in all; (1, -1) gives 01 00 FF FF.
        /// </summary>
        private static void ShortToList(ref List<byte> list, short value1, short value2)
        {
            list.Add((byte) (value1 & 0xff));
            list.Add((byte) ((value1 >> 8) & 0xff));
            list.Add((byte) (value2 & 0xff));
            list.Add((byte) ((value2 >> 8) & 0xff));
        }

        /// <summary>
        /// Keeps the same 4-byte width as the other overload: one 16-bit value followed by two
        /// single bytes.
        /// </summary>
        private static void ShortToList(ref List<byte> list, short value1, byte value2, byte value3)
        {
            list.Add((byte) (value1 & 0xff));
            list.Add((byte) ((value1 >> 8) & 0xff));
            list.Add(value2);
            list.Add(value3);
        }

        /// <summary>
        /// Always writes exactly 16 bytes: the gb2312 bytes of the string, cut to at most 15, then
        /// zeros, so at least one zero byte ends the field; 'ab' gives 2 bytes and 14 zeros.
        /// </summary>
        private static void StringToList(ref List<byte> list, string str)
        {
            byte[] bytes = Encoding.GetEncoding("gb2312").GetBytes(str);
            int length = bytes.Length;
            if (length >= 0x10)
            {
                length = 15;
            }
            int index = 0;
            while (index < length)
            {
                list.Add(bytes[index]);
                index++;
            }
            while (index < 0x10)
            {
                list.Add(0);
                index++;
            }
        }

        /// <summary>
        /// Builds an Intel HEX type 04 record holding the upper 16 bits of the address, with the
        /// checksum sum starting from 6 (byte count 2 plus type 4). For 0x08010000 the sum is 6 +
        /// 0x08 + 0x01 = 0x0F, giving :020000040801F1.
        /// </summary>
        private static string WriteExtendedAddress(uint address)
        {
            ushort highAddress = (ushort) (address >> 0x10);
            string record = ":02000004";
            byte checksum = (byte) ((6 + ((byte) (highAddress >> 8))) + ((byte) highAddress));
            checksum = (byte) ((1 + ~checksum) & 0xff);
            return (record + string.Format("{0:X4}{1:X2}\r\n", highAddress, checksum));
        }

        /// <summary>
        /// Copies the buffer and pads it with zeros up to the next multiple of 4, so 5 bytes become
        /// 8 and 8 stay 8, which keeps the following fields 4-byte aligned.
        /// </summary>
        private static void BytesToList(ref List<byte> list, byte[] buff)
        {
            int length = buff.Length;
            int paddedLength = (length + 3) & ~3;
            int index = 0;
            while (index < length)
            {
                list.Add(buff[index]);
                index++;
            }
            while (index < paddedLength)
            {
                list.Add(0);
                index++;
            }
        }

        /// <summary>
        /// Result of GetPathType: a Path name must be found in the project lists, a Calc name is
        /// accepted without lookup, and an Invalid name is rejected.
        /// </summary>
        private enum SourcePathType
        {
            Path,
            Calc,
            Invalid
        }
    }
}
