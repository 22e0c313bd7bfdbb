// 替身：三维渲染器（立方体视图）的简易实现，用斜投影画出所给立方体的每个体素，零值体素淡显
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace _3D_Telsavan.View
{
    public class ViewManager : Control
    {
        private List<SolidData> m_list = new List<SolidData>();

        public ViewManager()
        {
            DoubleBuffered = true;
            ResizeRedraw = true;
            BackColor = Color.Black;
        }

        public void SetGraphStruct(SolidData sd) { SetGraphStruct(new List<SolidData> { sd }); }

        public void SetGraphStruct(List<SolidData> list)
        {
            m_list = list;
            Invalidate();
        }

        public void UpdateGraph() { Invalidate(); }

        protected override void OnPaint(PaintEventArgs e)
        {
            // 世界范围
            int mx = 1, my = 1, mz = 1;
            foreach (var s in m_list)
            {
                mx = Math.Max(mx, s.X + s.Long);
                my = Math.Max(my, s.Y + s.Height);
                mz = Math.Max(mz, s.Z + s.Width);
            }
            // 斜投影：深度每层向右上偏移 (0.43, 0.25) 格，画面居中
            float w = mx + mz * 0.43f + 1, h = my + mz * 0.25f + 1, cell = Math.Min(Width / w, Height / h), dot = cell * 0.4f;
            float ox = (Width - w * cell) / 2, oy = Height - (Height - h * cell) / 2;
            for (int z = mz - 1; z >= 0; z--)
            {
                foreach (var s in m_list)
                {
                    int k = z - s.Z;
                    if (k < 0 || k >= s.Width)
                        continue;
                    for (int j = 0; j < s.Height; j++)
                        for (int i = 0; i < s.Long; i++)
                        {
                            byte v = s.Buff[i + j * s.Long + k * s.Long * s.Height];
                            float px = ox + (s.X + i + z * 0.43f + 0.5f) * cell, py = oy - (s.Y + j + z * 0.25f + 1.5f) * cell;
                            float sz = v == 0 ? dot / 3 : dot;
                            using (var b = new SolidBrush(v == 0 ? Color.FromArgb(48, 48, 48) : _3D_Telsavan.Controls.Palette.ByteToColor(v)))
                                e.Graphics.FillEllipse(b, px + (dot - sz) / 2, py + (dot - sz) / 2, sz, sz);
                        }
                }
            }
        }
    }
}
