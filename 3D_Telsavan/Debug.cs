/*
 * Drives the cube preview through the native simulator and the main view. m_list mirrors the
 * project's display cubes: Refresh rebuilds it, DebugInit registers each cube with SimulatorDll,
 * RunOneFrame sends one frame's graph, ball and title drawing calls, and UpdateList reads the
 * resulting voxels back into each SolidData. The GraphData overload of SetMainView shows a single
 * graph instead. m_lastObject records what the view was last given, so SetGraphStruct pushes a new
 * structure only when it changes, and UpdateGraph redraws an unchanged one.
 */
using System.Collections.Generic;

namespace _3D_Telsavan
{
    public class Debug
    {
        /// <summary>
        /// Shared by both SetMainView overloads; it holds either the last GraphData or m_list, so
        /// switching between modes forces SetGraphStruct.
        /// </summary>
        private static object m_lastObject = null;
        private static object m_lastSolid = null;
        private static int m_lastX = 0;
        private static int m_lastY = 0;
        private static int m_lastZ = 0;
        /// <summary>
        /// Must be assigned before any SetMainView call.
        /// </summary>
        public static _3D_Telsavan.View.ViewManager m_mainView;
        private static List<SolidData> m_list = new List<SolidData>();

        /// <summary>
        /// Builds one SolidData per DebugSolid in the current project's display list, copying its
        /// position and size.
        /// </summary>
        public static List<SolidData> Get3DBuff()
        {
            var list = new List<SolidData>();
            foreach (DebugSolid item in Cartoon.Instance.m_config.m_displayList)
            {
                SolidData sd = new SolidData(item.X, item.Y, item.Z, item.Long, item.Height, item.Width);
                list.Add(sd);
            }

            return list;
        }

        public static void Refresh()
        {
            m_list = null;
            m_list = Get3DBuff();
        }

        /// <summary>
        /// Fills solid.Buff from simulator cube number index; the cubes are numbered in the order
        /// DebugInit added them.
        /// </summary>
        public static void UpdateList(ref SolidData solid, int index = 0)
        {
            SimulatorDll.GetCube(index, solid.Buff, solid.Buff.Length);
        }

        public static void UpdateList(ref List<SolidData> list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                SolidData solid = list[i];
                UpdateList(ref solid, i);
            }
        }

        public static void SetMainView(GraphData dat, byte[] palette)
        {
            // Rebuilds when the graph object or any dimension changes, since the solid's size must
            // match; otherwise the cached solid is refilled and redrawn in place.
            if (m_lastObject != dat || m_lastX != dat.Long || m_lastY != dat.Height || m_lastZ != dat.Width)
            {
                m_lastObject = dat;
                m_lastX = dat.Long;
                m_lastY = dat.Height;
                m_lastZ = dat.Width;
                SolidData sd = new SolidData(0, 0, 0, dat.Long, dat.Height, dat.Width);
                dat.CopyTo(sd, palette);
                m_lastSolid = sd;
                m_mainView.SetGraphStruct(sd);
                return;
            }

            dat.CopyTo((SolidData)m_lastSolid, palette);
            m_mainView.UpdateGraph();
        }

        private static byte[] GetGraphData(GraphData dat)
        {
            var size = dat.Long * dat.Height * dat.Width;
            // Uses a 28-byte header with Long, Height and Width in bytes 24 to 26 (each truncated
            // to a byte), then the data from byte 28, with the size rounded up to a multiple of 4.
            // An 8x8x8 graph gives 512 + 28 = 540 bytes.
            var len = ((size + 3) & 0xFFFFFC) + 28;
            var buff = new byte[len];
            buff[24] = (byte)dat.Long;
            buff[25] = (byte)dat.Height;
            buff[26] = (byte)dat.Width;
            System.Array.Copy(dat.Buff, 0, buff, 28, size);
            return buff;
        }

        private static byte[] GetIndexData(IndexData dat)
        {
            // Uses a 20-byte header with the data length stored little-endian in bytes 16 to 19,
            // then the data from byte 20.
            var matrixBuff = new byte[dat.Buff.Length + 20];
            matrixBuff[16] = (byte)((dat.Buff.Length) & 0xff);
            matrixBuff[17] = (byte)((dat.Buff.Length >> 8) & 0xff);
            matrixBuff[18] = (byte)((dat.Buff.Length >> 16) & 0xff);
            matrixBuff[19] = (byte)((dat.Buff.Length >> 24) & 0xff);
            System.Array.Copy(dat.Buff, 0, matrixBuff, 20, dat.Buff.Length);
            return matrixBuff;
        }

        public static void DebugInit(List<SolidData> list)
        {
            // Clears and re-adds every cube so that simulator cube numbers match positions in
            // list.
            SimulatorDll.CleanCube();
            for (int i = 0; i < list.Count; i++)
            {
                var solid = list[i];
                SimulatorDll.AddCube(solid.X, solid.Y, solid.Z, solid.Long, solid.Height, solid.Width);
            }
        }

        /// <summary>
        /// Asks the simulator for the source name to use at frame index of a property starting at
        /// start. The answer is gb2312 text of up to 256 bytes, or an empty string when the
        /// simulator returns no length.
        /// </summary>
        private static string GetSourceNewName(string sourceName, int index, int start)
        {
            var buff = new byte[256];
            var len = 0;
            SimulatorDll.GetSourcePath(sourceName, index, start, buff, out len);
            if (len > 0)
            {
                return System.Text.Encoding.GetEncoding("gb2312").GetString(buff, 0, len);
            }
            else
            {
                return "";
            }
        }

        private static void RunOneFrame(FrameElement ele, int index)
        {
            foreach (FrameProperty item in ele.m_properties)
            {
                // Property ranges are inclusive at both ends.
                if (item.m_startIndex <= index && index <= item.m_endIndex)
                {
                    int range = item.m_endIndex - item.m_startIndex;
                    if (ele.m_t == FrameElement.ElementType.SetGraph)
                    {
                        FrameGraph fp = (FrameGraph)item;
                        var graph = Cartoon.Instance.m_graph.Find(GetSourceNewName(fp.graphName, index, item.m_startIndex)) as GraphData;
                        if (graph != null)
                        {
                            var palette = Cartoon.Instance.m_palette.Find(GetSourceNewName(fp.palleteName, index, item.m_startIndex)) as PaletteData;
                            var graphBuff = GetGraphData(graph);
                            byte[] paletteBuff;
                            if (palette == null)
                            {
                                paletteBuff = null;
                            }
                            else
                            {
                                // The palette goes into a 32-byte block at offset 16, taking the
                                // first 16 bytes of palette.Buff; with no palette, null is passed.
                                paletteBuff = new byte[32];
                                System.Array.Copy(palette.Buff, 0, paletteBuff, 16, 16);
                            }

                            int x, y, z, angle;
                            // Endpoints use the stored values exactly; between them each value is
                            // interpolated linearly with integer division. For start 0 and end 10
                            // over frames 0 to 4, frame 1 gives 0 + 10*1/4 = 2. A single-frame
                            // range takes the first branch, so range 0 is never divided by.
                            if (index == fp.m_startIndex)
                            {
                                x = fp.startX;
                                y = fp.startY;
                                z = fp.startZ;
                                angle = fp.startAngle;
                            }
                            else if (index == fp.m_endIndex)
                            {
                                x = fp.endX;
                                y = fp.endY;
                                z = fp.endZ;
                                angle = fp.endAngle;
                            }
                            else
                            {
                                int offset = index - fp.m_startIndex;
                                x = fp.startX + (fp.endX - fp.startX) * offset / range;
                                y = fp.startY + (fp.endY - fp.startY) * offset / range;
                                z = fp.startZ + (fp.endZ - fp.startZ) * offset / range;
                                angle = fp.startAngle + (fp.endAngle - fp.startAngle) * offset / range;
                            }


                            SimulatorDll.SetGraphFun(graphBuff, paletteBuff, x, y, z, (uint)fp.axis, angle, (uint)fp.graphType);
                        }
                    }
                    else if (ele.m_t == FrameElement.ElementType.DrawBall)
                    {
                        FrameBall fb = (FrameBall)item;

                        int r;
                        if (index == fb.m_startIndex)
                        {
                            r = fb.startRadius;
                        }
                        else if (index == fb.m_endIndex)
                        {
                            r = fb.endRadius;
                        }
                        else
                        {
                            int offset = index - fb.m_startIndex;
                            r = fb.startRadius + (fb.endRadius - fb.startRadius) * offset / range;
                        }

                        // isEmpty is passed as 1 for true and 0 for false.
                        SimulatorDll.DrawBallFun(fb.x, fb.y, fb.z, r, fb.colorOut, fb.colorIn, (uint)(fb.isEmpty ? (1) : (0)));
                    }
                    else if (ele.m_t == FrameElement.ElementType.TitleStyle)
                    {
                        FrameTitle ft = (FrameTitle)item;
                        var graph = Cartoon.Instance.m_graph.Find(GetSourceNewName(ft.graphName, index, item.m_startIndex)) as GraphData;
                        var matrix = Cartoon.Instance.m_index.Find(GetSourceNewName(ft.indexName, index, item.m_startIndex)) as IndexData;
                        // A title needs both its graph and its index matrix; the palette stays
                        // optional.
                        if (graph != null && matrix != null)
                        {
                            var palette = Cartoon.Instance.m_palette.Find(GetSourceNewName(ft.palleteName, index, item.m_startIndex)) as PaletteData;
                            var graphBuff = GetGraphData(graph);
                            var matrixBuff = GetIndexData(matrix);
                            byte[] paletteBuff;
                            if (palette == null)
                            {
                                paletteBuff = null;
                            }
                            else
                            {
                                paletteBuff = new byte[32];
                                System.Array.Copy(palette.Buff, 0, paletteBuff, 16, 16);
                            }

                            // The number of frames elapsed since the property began, passed to the
                            // simulator.
                            int offset = index - ft.m_startIndex;

                            SimulatorDll.DrawTitleFun(graphBuff, paletteBuff, matrixBuff, ft.high, (uint)ft.style, (uint)offset);
                        }
                    }
                 }
            }
        }

        /// <summary>
        /// Order matters: the cubes are reset from m_list, every element draws frame index into
        /// them, and their voxels are read back before the view is updated.
        /// </summary>
        public static void SetMainView(List<FrameElement> list, int index)
        {
             DebugInit(m_list);
            foreach (FrameElement item in list)
            {
                RunOneFrame(item, index);
            }
            UpdateList(ref m_list);

            // After Refresh has replaced m_list, or after the graph overload has run, the view is
            // given the new list; otherwise it only redraws.
            if (m_lastObject != m_list)
            {
                m_lastObject = m_list;
                m_mainView.SetGraphStruct(m_list);
                return;
            }
            m_mainView.UpdateGraph();
        }

    }
}
