/*
 * Shows one frame as a grid of clickable cells and lets the user paint cells with a chosen palette
 * index. The frame bytes live in a PannelData that the owner passes in through SetData. Every edit
 * writes into that same object and then raises m_dataChanged: once per drag stroke for painting,
 * and once per menu action. InitLeds builds one rectangle per cell from m_x and m_y, used for both
 * drawing and hit-testing. The right-click menu fills, recolours, copies, pastes or draws a
 * character from bitmap font files, and wheel notches are forwarded through m_wheel.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using _3D_Telsavan.Forms;
using System.Text;
namespace _3D_Telsavan.Controls
{
    public class MatrixControl : UserControl
    {
        /// <summary>
        /// The order must match the order items are added in the constructor, because the click
        /// handler and MouseDown find items by casting these values to indexes into m_menu.Items.
        /// </summary>
        private enum MeunType
        {
            Set,
            Change,
            Copy,
            Paste,
            Word
        }
        /// <summary>
        /// Serializable so Copy can put it on the clipboard and Paste can read it back. buff is
        /// row-major with row 0 at the bottom of the grid, so cell (column, row) sits at row * m_x
        /// + column.
        /// </summary>
        [Serializable]
        public class PannelData
        {
            public byte[] buff;
            public int m_x = 16; //长度
            public int m_y = 16; //高度
            public PannelData()
            {
                buff = new byte[m_x * m_y];
            }
            //重调大小
            public void Resize(int x, int y)
            {
                m_x = x;
                m_y = y;
                // A fresh zeroed buffer replaces the old one, so existing pixels are dropped, not
                // cropped.
                buff = new byte[x * y];
            }
            //拷贝数据
            public void CopyTo(PannelData another) 
            {
                // When the sizes differ nothing is copied and no error is raised; Paste compares
                // sizes itself first.
                if (m_x == another.m_x && m_y == another.m_y)
                {
                    Array.Copy(buff, another.buff, m_x*m_y);
                }
            }
            //清色
            public void Clear(byte color) 
            {
                for (int i = 0; i < buff.Length; i++)
                {
                    buff[i] = color;
                }
            }
            //获取新对象
            public PannelData GetNewObject()
            {
                // Makes an independent copy: the default 16x16 object is resized to this size so
                // CopyTo's size check passes.
                PannelData p = new PannelData();
                p.Resize(m_x, m_y);
                CopyTo(p);
                return p;
            }
        }
        public delegate void DataChanged();
        /// <summary>
        /// Palette index that painting, Set, Change and DrawWord write into cells; Change and
        /// DrawWord treat 0 as unlit.
        /// </summary>
        public byte m_selectColor = 0;//选择的颜色
        private readonly Color m_backColor = Color.NavajoWhite;
        private int m_eleWidth = 10;
        private int m_eleHeight = 10;
        private Rectangle[] rects = null;
        /// <summary>
        /// Set when a left-button stroke changes at least one cell, so MouseUp raises m_dataChanged
        /// once per stroke rather than once per cell.
        /// </summary>
        private bool m_isChange = false;
        private int m_thisWidth = 1;
        private int m_thisHeight = 1;
        private const int m_distanceX = 1;
        private const int m_distanceY = 1;
        private byte[] m_palette;
        /// <summary>
        /// Grid size used for layout, kept separately from datBuff's own m_x/m_y, which the menu
        /// checks instead.
        /// </summary>
        private int m_x = 16;
        private int m_y = 16;
        /// <summary>
        /// The default 16x16 buffer gives the constructor's InitLeds, and any paint before SetData,
        /// 256 cells to work with.
        /// </summary>
        private PannelData datBuff = new PannelData();//使之不会为空
        public event DataChanged m_dataChanged;
        private ContextMenuStrip m_menu = new ContextMenuStrip();
        private IContainer components = null;


        public MatrixControl()
        {
            InitializeComponent();
            this.BorderStyle = BorderStyle.FixedSingle;
            this.InitLeds();
            m_menu.Items.Add(Language.MenuSet);
            m_menu.Items.Add(Language.MenuChangeColor);
            m_menu.Items.Add(Language.MenuCopy);
            m_menu.Items.Add(Language.MenuPaste);
            m_menu.Items.Add(Language.MenuWord);
            m_menu.ItemClicked += new ToolStripItemClickedEventHandler(m_menu_ItemClicked);
            this.Paint += new PaintEventHandler(MatrixControl_Paint);//重绘LED面板
            this.SizeChanged += new EventHandler(MatrixControl_SizeChanged);//在修改Size属性时更新一下控件样式
            this.MouseMove += new MouseEventHandler(MatrixControl_MouseMove);
            this.MouseDown += new MouseEventHandler(MatrixControl_MouseDown);
            this.MouseUp += new MouseEventHandler(MatrixControl_MouseUp);
            this.MouseWheel += new MouseEventHandler(MatrixControl_MouseWheel);
            this.MouseEnter += new EventHandler(MatrixControl_MouseEnter);

        }
        void m_menu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem.Equals(m_menu.Items[(int)MeunType.Set]))
            {
                for (int i = 0; i < datBuff.buff.Length; i++)
                {
                    datBuff.buff[i] = m_selectColor;
                }
                OnPaint();
                if (m_dataChanged != null)
                {
                    m_dataChanged();
                }
            }
            else if (e.ClickedItem.Equals(m_menu.Items[(int)MeunType.Change]))
            {
                // Only lit cells are recoloured: with colour 7, cells 0,3,5 become 0,7,7.
                for (int i = 0; i < datBuff.buff.Length; i++)
                {
                    if (datBuff.buff[i] != 0)
                    {
                        datBuff.buff[i] = m_selectColor;
                    }
                }
                OnPaint();
                if (m_dataChanged != null)
                {
                    m_dataChanged();
                }
            }
            else if (e.ClickedItem.Equals(m_menu.Items[(int)MeunType.Copy]))
            {
                // A copy of the PannelData goes on the clipboard under a custom format name,
                // which Paste and MouseDown look for.
                Clipboard.SetData("3D_MatrixControl", datBuff.GetNewObject());
            }
            else if (e.ClickedItem.Equals(m_menu.Items[(int)MeunType.Paste]))
            {
                Object obj = Clipboard.GetData("3D_MatrixControl");
                if (obj != null)
                {
                    PannelData dat = (PannelData)obj;
                    if (dat.m_x == datBuff.m_x && dat.m_y == datBuff.m_y)
                    {
                        dat.CopyTo(datBuff);
                        OnPaint();
                        if (m_dataChanged != null)
                        {
                            m_dataChanged();
                        }
                    }
                }
            }
            else if (e.ClickedItem.Equals(m_menu.Items[(int)MeunType.Word]))
            {
                // Text drawing is offered only for 8x16 and 16x16 frames, the two layouts DrawWord
                // handles; MouseDown enables the menu item by the same rule.
                if (datBuff.m_x == 16 || datBuff.m_x == 8)
                {
                    if (datBuff.m_y == 16)
                    {
                        FormWord frm = new FormWord();
                        if (frm.ShowDialog() == DialogResult.OK)
                        {
                            if (frm.m_word.Length > 0)
                            {
                                // GB2312 gives one byte per ASCII character and two high-bit bytes
                                // per Chinese character; DrawWord reads only the first one or two
                                // bytes.
                                byte[] buff = Encoding.GetEncoding("gb2312").GetBytes(frm.m_word);
                                if (DrawWord(buff))
                                {
                                    OnPaint();
                                    if (m_dataChanged != null)
                                    {
                                        m_dataChanged();
                                    }
                                }
                            }

                        }
                    }
                }
            }
        }
        /// <summary>
        /// Draws the first glyph of the GB2312 bytes into datBuff and returns true when something
        /// was drawn. An ASCII glyph is 16 bytes from res2.dat, one byte per row from top to
        /// bottom, with bit 0x80 as the leftmost pixel. A Chinese glyph is 32 bytes from res.dat,
        /// two bytes per row. Font row 0 goes to grid row 15, because buff's row 0 is the bottom
        /// row.
        /// </summary>
        private bool DrawWord(byte[] byt)
        {
            if (byt.Length == 0)
            {
                return false;
            }
            if (byt[0] < 128)
            {
                //字母就是自己
                int idx = byt[0] * 16;
                // Each ASCII glyph starts at code*16, so 'A' (65) starts at byte 1040; idx is
                // reused further down as a column offset.
                FileStream fs = new FileStream("res\\res2.dat", FileMode.Open, FileAccess.Read);
                fs.Seek(idx, SeekOrigin.Begin);
                byte[] glyph = new byte[16];
                fs.Read(glyph, 0, glyph.Length);
                fs.Close();
                if (datBuff.m_x == 8 && datBuff.m_y == 16)
                {
                    datBuff.Clear(0);
                    for (int y = 0; y < 8; y++)
                    {

                        for (int k = 0; k < 16; k++)
                        {
                            if((glyph[k] & (0x80 >> y))!=0)
                            {
                                // Because y stays below 8, y | row << 3 equals row*8 + y.
                                datBuff.buff[y | (15 - k) << 3] = m_selectColor;
                            }
                            else
                            {
                                datBuff.buff[y | (15 - k) << 3] = 0; ;
                            }
                        }
                    }
                    return true;
                }
                else if (datBuff.m_x == 16 && datBuff.m_y == 16)
                {
                    // idx becomes the left column of an 8-pixel letter: 0 when a second ASCII
                    // letter will fill columns 8-15, otherwise 4, which centres a lone letter in
                    // columns 4-11.
                    datBuff.Clear(0);
                    if (byt.Length >= 2)
                    {
                        if (byt[1] < 128)//半角进入的话，要偏左
                        {
                            idx = 0;
                        }
                        else
                        {
                            idx = 4;
                        }
                    }
                    else
                    {
                        idx = 4;
                    }
                    for (int y = 0; y < 8; y++)
                    {

                        for (int k = 0; k < 16; k++)
                        {
                            if ((glyph[k] & (0x80 >> y)) != 0)
                            {
                                // y + idx is at most 11, so OR-ing it with row << 4 gives row*16 +
                                // column without touching the row bits.
                                datBuff.buff[y + idx | (15 - k) << 4] = m_selectColor;
                            }
                            else
                            {
                                datBuff.buff[y + idx | (15 - k) << 4] = 0; ;
                            }
                        }
                    }

                    if (byt.Length >= 2)//如果还有第二字节，判断如果是字母就输出
                    {
                        if (byt[1] < 128)//半角
                        {
                            // The second letter is read at its own offset and drawn into columns 8
                            // to 15.
                            idx = byt[1] * 16;
                            fs = new FileStream("res\\res2.dat", FileMode.Open, FileAccess.Read);
                            fs.Seek(idx, SeekOrigin.Begin);
                            fs.Read(glyph, 0, glyph.Length);
                            fs.Close();
                            for (int y = 0; y < 8; y++)
                            {

                                for (int k = 0; k < 16; k++)
                                {
                                    if ((glyph[k] & (0x80 >> y)) != 0)
                                    {
                                        datBuff.buff[y+8 | (15-k)<<4] = m_selectColor;
                                    }
                                    else
                                    {
                                        datBuff.buff[y + 8 | (15 - k) << 4] = 0; ;
                                    }
                                }
                            }
                        }
                    }

                    return true;
                }
            }
            else//由于只有gb2312的大陆全角汉字，就在GB18030处理
            {
                if (datBuff.m_x == 16 && datBuff.m_y == 16)
                {
                    // GB2312 codes form rows of 94 starting at 0xA1, with 32 bytes per glyph:
                    // bytes 0xB0 0xA1 give (15*94 + 0)*32 = 45120.
                    int idx = ((byt[0] - 0xA1) * 94 + (byt[1] - 0xA1)) * 32;//只用gb2312
                    FileStream fs = new FileStream("res\\res.dat", FileMode.Open, FileAccess.Read);
                    fs.Seek(idx, SeekOrigin.Begin);
                    byte[] glyph = new byte[32];
                    fs.Read(glyph, 0, glyph.Length);
                    fs.Close();
                    for (int k = 0; k < 16; k++)
                    {
                        for (int m = 0; m < 16; m++)
                        {
                            // Byte m*2 holds the left eight pixels of font row m and byte m*2+1
                            // the right eight, most significant bit leftmost. k counts from the
                            // right, so k=0 reads bit 0 of the right byte and lands in column 15.
                            if ((glyph[m * 2 + (1-k/8)] & (1 << (k % 8))) !=0)
                            {
                                datBuff.buff[(15 - k) | (15 - m) << 4] = m_selectColor;
                            }
                            else
                            {
                                datBuff.buff[(15 - k) | (15 - m) << 4] = 0; ;
                            }
                        }
                    }
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// With a palette, a cell byte selects an entry, so cell 3 shows m_palette[3]; without one,
        /// the byte itself is converted. The palette needs an entry for every byte value present in
        /// the frame.
        /// </summary>
        private Color IndexToColor(int index)
        {
            if(m_palette!=null)
            {
                return Palette.ByteToColor(m_palette[index]);
            }
            else
            {
                return Palette.ByteToColor((byte)index);
            }
        }
        private void MatrixControl_MouseEnter(object sender, EventArgs e)
        {
            // Taking focus on hover lets wheel events, which Windows Forms sends to the focused
            // control, reach the grid without a click.
            this.Focus();
        }
        private void MatrixControl_MouseWheel(object sender, MouseEventArgs e)
        {
            // Only whole notches count: Delta 120 gives 1 and is sent as -1, and partial deltas
            // below 120 give 0 and are dropped.
            int delta = e.Delta / 120;
            if (delta != 0)
            {
                if (m_wheel != null)
                {
                    m_wheel(-delta);
                }
            }
        }
        void MatrixControl_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (m_isChange)
                {
                    m_isChange = false;
                    if (m_dataChanged != null)
                    {
                        m_dataChanged();
                    }
                }
            }
        }

        void MatrixControl_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // The flag is reset so it reflects only this stroke; MouseMove then hit-tests and
                // paints the clicked cell.
                m_isChange = false;
                MatrixControl_MouseMove(sender, e);
            }
            else if (e.Button == MouseButtons.Right)
            {
                if (Clipboard.GetData("3D_MatrixControl") != null)
                {
                    m_menu.Items[(int)MeunType.Paste].Enabled = true;
                }
                else
                {
                    m_menu.Items[(int)MeunType.Paste].Enabled = false;
                }
                if (datBuff.m_x == 16 || datBuff.m_x == 8)
                {
                    if (datBuff.m_y == 16)
                    {
                        m_menu.Items[(int)MeunType.Word].Enabled = true;
                    }
                    else 
                    {
                        m_menu.Items[(int)MeunType.Word].Enabled = false;
                    }
                }
                else
                {
                    m_menu.Items[(int)MeunType.Word].Enabled = false;
                }
                m_menu.Show(this.PointToScreen(e.Location));
            }
        }
        void MatrixControl_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Linear hit-test over cells that don't overlap; clicks in the 2-pixel gaps
                // between cells hit nothing.
                for (int i = 0; i < datBuff.buff.Length; i++)
                {
                    if (rects[i].Contains(e.Location))
                    {
                        // Cells that already hold the colour are skipped, which avoids a repaint
                        // on every move and keeps strokes that change nothing from raising
                        // m_dataChanged.
                        if (datBuff.buff[i] != m_selectColor)
                        {
                            m_isChange = true;
                            datBuff.buff[i] = m_selectColor;
                            OnPaint();
                        }
                        break;
                    }
                }
            }
        }
        void MatrixControl_SizeChanged(object sender, EventArgs e)
        {
            OnSize();
        }
        void MatrixControl_Paint(object sender, PaintEventArgs e)
        {
            OnPaint(e.Graphics);
        }
        public void SetData(PannelData dat,byte[] palette)
        {
            // A reference is kept rather than a copy, so edits change the caller's PannelData
            // directly.
            datBuff = dat;
            m_palette = palette;
            OnPaint();
        }
        private void SetSize()
        {
            int max = Math.Max(m_x, m_y);
            if (max <= 16)
            {
                m_eleWidth = 10;
                m_eleHeight = 10;
            }
            else if (max <= 32)
            {
                m_eleWidth = 10;
                m_eleHeight = 10;
            }
            else
            {
                m_eleWidth = 10;
                m_eleHeight = 10;
            }
            // Each cell takes its width plus a 2-pixel gap, plus one pixel of border: 16 columns
            // of 10-pixel cells give (10+2)*16+1 = 193 pixels.
            m_thisWidth = (m_eleWidth + 2) * m_x + 1;
            m_thisHeight = (m_eleHeight + 2) * m_y + 1;
        }
        public void ResetSize(int x,int y)
        {
            // datBuff isn't resized here, and InitLeds sizes rects from datBuff, so the buffer in
            // place needs m_x*m_y cells.
            m_x = x;
            m_y = y;
            InitLeds();
            OnPaint();
        }
        private void InitLeds()
        {
            int i, j;
            rects = new Rectangle[datBuff.buff.Length];
            SetSize();
            for (i = 0; i < m_x; i++)
            {
                int iLeft = m_distanceX + (m_eleWidth + 2) * i;
                for (j = 0; j < m_y; j++)
                {
                    // Rows are laid out from the bottom up: with 16 rows, row 0 has top 1+12*15 =
                    // 181.
                    int iTop = m_distanceY + (m_eleHeight + 2) * (m_y - j - 1);
                    rects[j * m_x + i] = new Rectangle(iLeft, iTop, m_eleWidth, m_eleHeight);
                }
            }
            OnSize();
        }
        //修改控件整体大小
        private void OnSize()
        {
            this.Size = new Size(m_thisWidth, m_thisHeight);
        }
        //绘制面板
        public void OnPaint()
        {
            // Draws immediately through CreateGraphics so edits show without waiting for a Paint
            // message; while hidden, the control redraws through Paint once shown.
            if (this.Visible)
            {
                using (Graphics g = this.CreateGraphics())
                {
                    OnPaint(g);
                }
            }
        }
        void OnPaint(Graphics g)
        {
            try
            {
                // The whole frame is composed off-screen and copied in one DrawImage, so the
                // background fill never appears on screen alone.
                Bitmap buffer = new Bitmap(this.Size.Width, this.Size.Height);
                Graphics bufferGraphics = Graphics.FromImage(buffer);
                Rectangle rectWhole = new Rectangle(0, 0, buffer.Width, buffer.Height);
                //刷新背景
                using (Brush back = new SolidBrush(m_backColor))
                {
                    bufferGraphics.FillRectangle(back, rectWhole);
                }
                for (int i = 0; i < datBuff.buff.Length; i++)
                {
                    Brush brush = new SolidBrush(IndexToColor(datBuff.buff[i]));
                    bufferGraphics.FillRectangle(brush, rects[i]);
                    brush.Dispose();
                }
                // One red divider every 8 columns, (m_x-1)/8 lines in all; for 16 columns it sits
                // at 97-2 = 95, in the gap left of column 8.
                for (int i = 1; i < (m_x - 1) / 8 + 1; i++)
                {
                    int lineX = rects[i * 8].Left - 2;
                    bufferGraphics.DrawLine(Pens.Red, lineX, 0, lineX, buffer.Height);
                }
                for (int i = 1; i < (m_y - 1) / 8 + 1; i++)
                {
                    // rects.Length - m_x*8*i is the first cell of row m_y - 8i. For 16 rows and
                    // i=1 that is cell 128, row 8, whose bottom at 95 lies between rows 8 and 7.
                    int lineY = rects[rects.Length - m_x * i * 8].Bottom;
                    bufferGraphics.DrawLine(Pens.Red, 0, lineY, buffer.Width, lineY);
                }
                g.DrawImage(buffer, rectWhole);
                bufferGraphics.Dispose();
                buffer.Dispose();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        public event MouseWheelChangedEvent m_wheel;
        public delegate void MouseWheelChangedEvent(int value);

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code 

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
        #endregion
    }
}
