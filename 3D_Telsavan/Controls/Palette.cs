/*
 * A fixed-size WinForms control that draws an 8×8 grid of colour swatches and lets the user pick
 * one with the left mouse button. Each swatch's colour comes from a byte in the table, or from the
 * swatch's own index when there is no table. That byte is decoded as two bits per RGB channel. A
 * click on a different swatch updates the selection, redraws the grid and raises m_dataChanged. A
 * click on the already selected swatch raises m_dataNotChangeed instead. Drawing happens in an
 * off-screen bitmap, either during the Paint event or on demand through CreateGraphics.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace _3D_Telsavan.Controls
{
    public class Palette : System.Windows.Forms.UserControl
    {
        // 调色板操作事件的回调
        public delegate void DataChanged();

        #region 构造函数及其辅助
        // 默认及固定元素矩形大小
        const int m_eleWidth = 10;
        const int m_eleHeight = 10;
        // 默认元素矩形间距
        const int m_distanceX = 2;
        const int m_distanceY = 2;
        // 控件固定的宽度、高度
        const int m_thisWidth = 114;
        const int m_thisHeight = 114;
        // 默认调色板颜色
        readonly Color m_backColor = Color.NavajoWhite;

        /// <summary>
        /// 颜色表：8*8矩形区域的颜色基（当前调色板）
        /// </summary>
        private byte[] m_table = null;
        /// <summary>
        /// 当前调色板每个颜色的矩形坐标
        /// </summary>
        private Rectangle[] m_rects = new Rectangle[64];
        /// <summary>
        /// 调色板当前选取的颜色
        /// </summary>
        private int m_selectIndex;
        // 使用当前调色板
        public Palette(byte[] table = null, byte select = 0)
        {
            InitializeComponent();
            m_table = table;
            m_selectIndex = select;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            // 初始化元素矩形区域
            InitRects();
            // The handlers are attached below, after this line, so this first resize runs no
            // SizeChanged handler.
            this.Size = new Size(m_thisWidth, m_thisHeight);

            this.SizeChanged += new System.EventHandler(this.PaletteControl_SizeChanged);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.PaletteControl_Paint);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PaletteControl_MouseDown);
        }
        // 初始化元素矩形区域
        void InitRects()
        {
            Rectangle rect = new Rectangle();
            int rectIndex = 0;
            for (int i = 0; i < 8; i++)
            {
                for (int j = 0; j < 8; j++)
                {
                    rect = new Rectangle();
                    // Swatches are stored row by row, so i = 1, j = 3 becomes index 11 at X = 2 +
                    // 12 × 3 = 38, Y = 2 + 12 × 1 = 14.
                    rect.X = m_distanceX + ((m_eleWidth + m_distanceX) * j);
                    rect.Y = m_distanceY + ((m_eleHeight + m_distanceY) * i);
                    rect.Width = m_eleWidth;
                    rect.Height = m_eleHeight;
                    m_rects[rectIndex++] = rect;
                }
            }
        }
        // 重绘调色板
        public void Reset(byte[] table)
        {
            m_table = table;
            // Reset always moves the selection back to swatch 0 and raises m_dataChanged, even
            // when the same table is passed in again.
            m_selectIndex = 0;
            OnPaint();
            // 回调通知调色板已被改变
            if (m_dataChanged != null)
                m_dataChanged();
        }
        #endregion

        #region 调色板与游戏的交互事件回调
        /// <summary>
        /// 颜色被更改
        /// </summary>
        public event Palette.DataChanged m_dataChanged;
        /// <summary>
        /// 颜色未被更改，仅仅点击了当前颜色
        /// </summary>
        public event Palette.DataChanged m_dataNotChangeed;
        // 当前选择的颜色的调色板颜色索引
        public byte SelectColor
        {
            get
            {
                return (byte)m_selectIndex;
            }
            set
            {
                // Only redraws when the value changes. Unlike a click, setting it raises neither
                // event.
                if (m_selectIndex != value)
                {
                    m_selectIndex = value;
                    OnPaint();
                }
            }
        }
        #endregion

        #region 调色板绘制行为
        // 绘制事件
        void PaletteControl_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            OnPaint(e.Graphics);
        }
        // 重绘调色板
        public void OnPaint()
        {
            // A hidden control is not drawn here; its Paint event draws it once it is shown.
            if (this.Visible)
                using (Graphics g = this.CreateGraphics())
                    OnPaint(g);
        }
        // 调色板元素颜色（byte---Color）
        public static Color ByteToColor(byte dat)
        {
            // Example: dat = 45 (binary 101101) gives r = 2 × 255 / 3 = 170, g = 3 → 255, b = 1 →
            // 85. Bits above the low six are ignored.
            int r = ((dat >> 4) & 0x3) * 255 / 3;
            int g = ((dat >> 2) & 0x3) * 255 / 3;
            int b = ((dat) & 0x3) * 255 / 3;
            return Color.FromArgb(r, g, b);
        }

        // 通过矩形区域的索引获取矩形颜色
        Color IndexToColor(int index)
        {
            // Without a table, each swatch's index serves as its colour byte, so the 64 swatches
            // show the values 0 to 63.
            if (m_table != null)
                return ByteToColor(m_table[index]);
            else
                return ByteToColor((byte)index);
        }
        // 真正的绘制
        void OnPaint(Graphics g)
        {
            // 双缓冲区
            Bitmap dblBuffer = new Bitmap(this.Size.Width, this.Size.Height);
            // Everything is drawn into the bitmap first and then copied to g in one DrawImage
            // call.
            Graphics dblGraphic = Graphics.FromImage(dblBuffer);
            Rectangle allRect = new Rectangle(0, 0, dblBuffer.Width, dblBuffer.Height);
            // 绘制调色板背景
            using (SolidBrush brush = new SolidBrush(m_backColor))
                dblGraphic.FillRectangle(brush, allRect);
            // 绘制调色板元素
            if (m_table != null)
            {
                for (int i = 0; i < m_table.Length; i++)
                {
                    using (SolidBrush brush = new SolidBrush(IndexToColor(i)))
                        dblGraphic.FillRectangle(brush, m_rects[i]);
                }
            }
            else
            {
                for (int i = 0; i < m_rects.Length; i++)
                {
                    using (SolidBrush brush = new SolidBrush(IndexToColor(i)))
                        dblGraphic.FillRectangle(brush, m_rects[i]);
                }
            }
            // 绘制选择的颜色
            Pen pen = new Pen(Color.Black, 1.5f);
            pen.DashStyle = DashStyle.Custom;
            pen.DashPattern = new float[] { 1, 1 };
            // The outline runs from 2 pixels before the swatch to 1 pixel past it, so it sits in
            // the gaps. For swatch 0 at (2,2,10,10) it becomes (0,0,13,13).
            Rectangle rect = m_rects[m_selectIndex];
            rect.X -= 2;
            rect.Y -= 2;
            rect.Width += 3;
            rect.Height += 3;
            dblGraphic.DrawRectangle(pen, rect);
            // 输出调色板
            g.DrawImage(dblBuffer, allRect);
            pen.Dispose();
            dblGraphic.Dispose();
            dblBuffer.Dispose();
        }
        #endregion

        #region 控件响应事件
        // 控件大小不变
        void PaletteControl_SizeChanged(object sender, System.EventArgs e)
        {
            // Puts back the fixed size after any resize, so the layout computed in InitRects stays
            // valid.
            Size = new Size(m_thisWidth, m_thisHeight);
        }
        #endregion

        #region 调色板响应事件
        // 调色板矩形区域点击事件
        void PaletteControl_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // 只对左键响应
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                // Uses the same count as the drawing loop, so only swatches that are drawn respond
                // to clicks.
                int colorCount = m_table != null ? m_table.Length : m_rects.Length;
                // 循环查找被点击的颜色
                for (int i = 0; i < colorCount; i++)
                {
                    // 点击的颜色被找到了
                    if (m_rects[i].Contains(e.Location))
                    {
                        // 点击的颜色和旧的颜色不一样，才进行相应回调
                        if (m_selectIndex != i)
                        {
                            // The index is stored and the grid redrawn before the callback, so
                            // handlers that read SelectColor see the new colour.
                            m_selectIndex = i;
                            OnPaint();
                            if (m_dataChanged != null)
                                m_dataChanged();
                        }
                        // 点击的颜色和当前颜色一样，回调通知不改变颜色
                        else if (m_dataNotChangeed != null)
                            m_dataNotChangeed();
                    }
                }
            }
        }
        #endregion

        #region 组件资源管理
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            // Owned components are released only on an explicit dispose, not when called from a
            // finaliser.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region 构造辅助
        /// <summary>
        /// Creates the container that Dispose releases and sets font-based automatic scaling.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
        #endregion
    }
}
