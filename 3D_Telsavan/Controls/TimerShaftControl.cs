/*
 * Draws and edits a frame timeline: a column of row names on the left, a ruler of numbered frame
 * columns along the top, and on each row a list of spans that cover runs of frames. Mouse handlers
 * funnel into OnMosueEvent with a status code, which hit-tests the point and hands off to frame,
 * row or span selection, to ElementMove for edge and body drags, or to the two context menus.
 * These paths share the selection fields and the row list, repaint through OnPaint, and report
 * changes to the host through the public events. The host supplies rows with SetList, and the
 * control edits that list in place.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace _3D_Telsavan.Controls
{
    public partial class TimerShaftControl : UserControl
    {
        /// <summary>
        /// One span on a row's timeline, covering frames m_startIndex up to but not including
        /// m_startIndex + m_lenth. Serializable is needed because whole rows, spans included, go
        /// onto the clipboard through the Copy item, so anything held in m_obj has to be
        /// serializable as well.
        /// </summary>
        [Serializable]
        public class ElementProperty
        {
            /// <summary>
            /// Zero-based first frame; drawn at x = LeftLinePosition + m_startIndex * Element_X
            /// before scrolling.
            /// </summary>
            public int m_startIndex;
            /// <summary>
            /// Number of frames covered; the edit paths in this control never set it below 1.
            /// </summary>
            public int m_lenth;
            /// <summary>
            /// Copied from the owning row's m_t when a span is added through the menu.
            /// </summary>
            public MenuType1 m_t;
            /// <summary>
            /// Not read or written by this control.
            /// </summary>
            public object m_obj;
        }

        /// <summary>
        /// One timeline row: a name drawn in the left column and its spans. Hit testing, the drag
        /// clamps in ElementMove and the Max item all work from neighbouring list positions, so the
        /// spans of a row are kept in ascending start order without overlap.
        /// </summary>
        [Serializable]
        public class SingleFunction
        {
            /// <summary>
            /// Initialised so a new row starts with no spans and can be indexed straight away.
            /// </summary>
            public List<ElementProperty> m_properties = new List<ElementProperty>();
            public string m_name;
            /// <summary>
            /// Row kind, set from the menu item that created the row; spans added to the row
            /// inherit it.
            /// </summary>
            public MenuType1 m_t;
            public object m_obj;
        }

        /// <summary>
        /// Raised after the new row is already in the list, sized and drawn.
        /// </summary>
        public delegate void AddNewElementEvent(ref SingleFunction single);
        public delegate void DeleteElementEvent(SingleFunction single);
        /// <summary>
        /// Receives the row index before the control swaps that row with its neighbour.
        /// </summary>
        public delegate void MoveElementEvent(int index);
        /// <summary>
        /// index is the list position where the new span was inserted.
        /// </summary>
        public delegate void AddNewPropertyEvent(SingleFunction single, int index, ref ElementProperty pro);
        public delegate void DeletePropertyEvent(SingleFunction single, ElementProperty pro);
        public delegate void SelectPropertyEvent(ElementProperty pro);
        public delegate void SelectFrameEvent(int index);
        /// <summary>
        /// Raised on a left double click with the selected span's start and length;
        /// ModifyCurrentPostion accepts a new pair in the same form.
        /// </summary>
        public delegate void ModifyPostion(int start, int lenth);

        /// <summary>
        /// X, in unscrolled content pixels, of the divider between the name column and frame 0.
        /// </summary>
        private const int LeftLinePosition = 80;
        /// <summary>
        /// Extra blank width added after the last frame when UpdateSize computes the scrollable
        /// width.
        /// </summary>
        private const int RightLinePosition = 100;
        /// <summary>
        /// Height of the header ruler; rows start below it, and presses at or above it go to frame
        /// selection.
        /// </summary>
        private const int TopLinePosition = 20;
        /// <summary>
        /// Left indent of row names.
        /// </summary>
        private const int RightWordPosition = 4;
        /// <summary>
        /// Pixel width of one frame column; OnPaint also uses it as the interval (every 10th frame)
        /// for numbered ruler ticks.
        /// </summary>
        private const int Element_X = 10;
        /// <summary>
        /// Pixel height of one row.
        /// </summary>
        private const int Element_Y = 15;
        /// <summary>
        /// Pixels inside a span's left or right edge that count as an edge grab; OnPaint also uses
        /// it to nudge name text down.
        /// </summary>
        private const int MouseMoveSub = 2;

        /// <summary>
        /// Fills for the selected name, unselected and selected spans, the header band, and the
        /// selected-frame marker.
        /// </summary>
        private readonly Brush LeftSelectColor = Brushes.Green;
        private readonly Brush RightDefaultColor = Brushes.Wheat;
        private readonly Brush RightSelectColor = Brushes.Blue;
        private readonly Brush TopColor = Brushes.SpringGreen;
        private readonly Color FrameSelectColor = Color.Red;

        /// <summary>
        /// Number of frame columns; spans must end at or before it.
        /// </summary>
        private int m_frameCount = 10;
        /// <summary>
        /// Index of the selected row name, or -1; decides which left-menu items are enabled.
        /// </summary>
        private int m_leftSelect = -1;
        /// <summary>
        /// Selected frame column, or -1 for none.
        /// </summary>
        private int m_frameSelect = -1;
        /// <summary>
        /// Rows being edited; after SetList this is the caller's own list object, changed in place.
        /// </summary>
        private List<SingleFunction> m_elements = new List<SingleFunction>();
        /// <summary>
        /// Span currently selected on the right, or null.
        /// </summary>
        private ElementProperty m_rightSelect;
        /// <summary>
        /// Row index of the last timeline hit.
        /// </summary>
        private int m_rightSelectRow;
        /// <summary>
        /// Index in that row's span list of the hit span, or the insertion position when the click
        /// landed in a gap.
        /// </summary>
        private int m_rightSelectLine;

        /// <summary>
        /// Mouse X at the press that started a drag; moves are measured from it.
        /// </summary>
        private int m_rightSelectPoint;
        /// <summary>
        /// Start and length of the span at press time; drags recompute from these, so repeated
        /// MouseMove calls do not compound. m_backupSelectIndex also holds the clicked frame for
        /// the Add item.
        /// </summary>
        private int m_backupSelectIndex;
        private int m_backupSelectLenth;

        /// <summary>
        /// Left-column menu; its item order must match MenuType1 because items are looked up by the
        /// enum value cast to int.
        /// </summary>
        private ContextMenuStrip m_menu1 = new ContextMenuStrip();
        /// <summary>
        /// Span menu; its item order must match MenuType2 for the same reason.
        /// </summary>
        private ContextMenuStrip m_menu2 = new ContextMenuStrip();

        /// <summary>
        /// Visible drawing area (control size minus the scroll bars) and full content size, both
        /// set by UpdateSize.
        /// </summary>
        private Size m_displaySize;
        private Size m_realSize;

        /// <summary>
        /// Current left-button gesture: 0 none, 1 left-edge drag, 2 right-edge drag, 3 whole-span
        /// move, 4 frame selection in the header. Reset to 0 on mouse up.
        /// </summary>
        private int m_lastEvent;

        public event AddNewElementEvent m_addNewElement;
        public event DeleteElementEvent m_deleteElement;
        public event MoveElementEvent m_moveUpElement;
        public event MoveElementEvent m_moveDownElement;
        public event AddNewPropertyEvent m_addNewProperty;
        public event DeletePropertyEvent m_deleteProperty;
        public event SelectPropertyEvent m_selectProperty;
        /// <summary>
        /// Raised whenever a span's start or length changes, including the truncation done by
        /// FrameCount.
        /// </summary>
        public event SelectPropertyEvent m_moveProperty;
        public event SelectFrameEvent m_selectFrame;
        public event ModifyPostion m_modifyPostion;

        /// <summary>
        /// Builds both context menus; each Add entry's text joins Language.MenuAdd with the kind
        /// text, in MenuType1 order.
        /// </summary>
        public TimerShaftControl()
        {
            InitializeComponent();

            m_menu1.Items.Add(Language.MenuAdd + " " + Language.MenuGraphFun);
            m_menu1.Items.Add(Language.MenuAdd + " " + Language.MenuBallFun);
            m_menu1.Items.Add(Language.MenuAdd + " " + Language.MenuTitleFun);
            m_menu1.Items.Add(Language.MenuMoveUp);
            m_menu1.Items.Add(Language.MenuMoveDown);
            m_menu1.Items.Add(Language.MenuCopy);
            m_menu1.Items.Add(Language.MenuPaste);
            m_menu1.Items.Add(Language.MenuDelete);
            m_menu1.ItemClicked += new ToolStripItemClickedEventHandler(m_menu1_ItemClicked);

            m_menu2.Items.Add(Language.MenuAdd);
            m_menu2.Items.Add(Language.MenuDelete);
            m_menu2.Items.Add(Language.MenuMax);
            m_menu2.ItemClicked += new ToolStripItemClickedEventHandler(m_menu2_ItemClicked);
        }

        /// <summary>
        /// Replaces the row list by reference and sets the frame count without trimming spans,
        /// recomputing scroll ranges or repainting, and leaves the selection fields as they were.
        /// Scroll range and drawing follow on the next resize, FrameCount change or menu edit.
        /// </summary>
        public void SetList(List<SingleFunction> list, int frameCount)
        {
            m_elements = list;
            m_frameCount = frameCount;
        }

        /// <summary>
        /// Write-only; setting the current value does nothing. Shrinking trims every row: spans
        /// starting at or past the new count are removed and reported to m_deleteProperty, and a
        /// span crossing the end is cut and reported to m_moveProperty. Example, 20 to 12 with
        /// spans [2,5), [8,14), [15,18): [15,18) is removed, [8,14) becomes [8,12), and the walk
        /// stops. Growing or shrinking, the span selection is cleared and reported as null.
        /// </summary>
        public int FrameCount
        {
            set
            {
                if (m_frameCount != value)
                {
                    if (m_frameCount > value)
                    {
                        m_frameCount = value;
                        for (int i = 0; i < m_elements.Count; i++)
                        {
                            // Walks backwards so removals do not shift entries not yet visited,
                            // and stops at the first span that fits, since earlier spans in an
                            // ordered row end before it.
                            for (int j = m_elements[i].m_properties.Count - 1; j >= 0; j--)
                            {
                                ElementProperty pro = m_elements[i].m_properties[j];
                                if (pro.m_startIndex >= m_frameCount)
                                {
                                    m_elements[i].m_properties.Remove(pro);
                                    if (m_deleteProperty != null)
                                    {
                                        m_deleteProperty(m_elements[i], pro);
                                    }
                                    continue;
                                }
                                // This span ends within the new count, so nothing earlier in the
                                // row needs changing.
                                if (pro.m_startIndex + pro.m_lenth <= m_frameCount)
                                {
                                    break;
                                }
                                // Span straddles the new end: cut it so start + length equals the
                                // count; its start is below the count here, so the length stays
                                // positive.
                                pro.m_lenth = m_frameCount - pro.m_startIndex;
                                if (m_moveProperty != null)
                                {
                                    m_moveProperty(pro);
                                }                           
                                break;
                            }
                        }
                    }
                    else
                    {
                        m_frameCount = value;
                    }
                    // A selected frame past the new end is dropped.
                    if (m_frameSelect >= m_frameCount)
                    {
                        m_frameSelect = -1;
                    }
                    m_rightSelect = null;
                    UpdateSize();
                    OnPaint();
                    if (m_selectProperty != null)
                    {
                        m_selectProperty(m_rightSelect);
                    }
                }
            }
        }

        #region 鼠标消息函数方法
        /// <summary>
        /// Maps a control x to a frame column and selects it. The content x (x plus scroll) must
        /// lie at or right of the divider and x must be non-negative; the first column whose right
        /// edge lies past x wins. Example with no scroll: x = 95 fails i = 1 (edge 90) and matches
        /// i = 2 (edge 100), giving frame 1. Repaints and raises m_selectFrame only when the frame
        /// changes; past the last column it returns false and keeps the previous frame.
        /// </summary>
        private bool GetFrameSelect(int x)
        {
            int valueX = hScrollBar1.Value;
            if ((x + valueX >= LeftLinePosition) && (x >= 0))
            {
                for (int i = 1; i <= m_frameCount; i++)
                {
                    int newX = LeftLinePosition - valueX + Element_X * i;
                    if (x < newX)
                    {
                        if (i - 1 != m_frameSelect)
                        {
                            m_frameSelect = i - 1;
                            OnPaint();
                            if (m_selectFrame != null)
                            {
                                m_selectFrame(m_frameSelect);
                            }
                        }
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Selects a row when the point falls inside the measured rectangle of its name text; blank
        /// space to the right of a name does not count. A miss returns false and keeps the previous
        /// selection. The Graphics from CreateGraphics is used only for MeasureString and is
        /// disposed on both exits.
        /// </summary>
        private bool GetLeftSelect(Point point)
        {
            int valueX = hScrollBar1.Value - hScrollBar1.Minimum;
            int valueY = vScrollBar1.Value - vScrollBar1.Minimum;
            int itemIndex = 0;

            Graphics _graphics = this.CreateGraphics();
            foreach (SingleFunction sf in m_elements)
            {
                int newX = RightWordPosition - valueX;
                int newY = TopLinePosition + (Element_Y * itemIndex) - valueY;
                SizeF size = _graphics.MeasureString(sf.m_name, this.Font);
                RectangleF drawRect = new RectangleF(newX, newY, size.Width, size.Height);
                if (drawRect.Contains(point.X, point.Y))
                {
                    _graphics.Dispose();
                    if (itemIndex != m_leftSelect)
                    {
                        m_leftSelect = itemIndex;
                        OnPaint();
                    }
                    return true;
                }
                itemIndex++;
            }
            _graphics.Dispose();
            return false;
        }

        /// <summary>
        /// Handles a right press in the timeline area. The row is the first one whose bottom edge
        /// is at or below the point. In that row it finds either a span containing X (select it,
        /// enable Delete and Max) or the first span starting right of X (a gap, enable Add). Past
        /// every span, Add depends on the clicked frame. A point below the last row shows no menu.
        /// </summary>
        private void ElementRightDown(Point point)
        {
            int valueX = hScrollBar1.Value - hScrollBar1.Minimum;
            int valueY = vScrollBar1.Value - vScrollBar1.Minimum;

            for (int i = 0; i < m_elements.Count; i++)
            {
                if (point.Y <= TopLinePosition + (Element_Y * (i + 1)) - valueY)
                {
                    int j;
                    for (j = 0; j < m_elements[i].m_properties.Count; j++)
                    {
                        ElementProperty pro = m_elements[i].m_properties[j];
                        int newX = pro.m_startIndex * Element_X + LeftLinePosition - valueX;
                        int newX2 = newX + pro.m_lenth * Element_X;

                        if (point.X >= newX)
                        {
                            if (point.X <= newX2)
                            {
                                if (pro != m_rightSelect)
                                {
                                    m_rightSelect = pro;
                                    OnPaint();
									if (m_selectProperty != null)
                                    {
                                        m_selectProperty(pro);
                                    }
                                }
                                m_rightSelectRow = i;
                                m_rightSelectLine = j;
                                m_menu2.Items[(int)MenuType2.Add].Enabled = false;
                                m_menu2.Items[(int)MenuType2.Delete].Enabled = true;
                                m_menu2.Items[(int)MenuType2.Max].Enabled = true;
                                m_menu2.Show(this.PointToScreen(point));
                                return;
                            }
                        }
                        else
                        {
                            // X lies left of span j, so the gap is before it; a new span would go
                            // at index j, keeping the list ordered.
                            m_rightSelectRow = i;
                            m_rightSelectLine = j;
                            // Frame under the cursor: with no scroll, X = 125 gives (125 - 80) /
                            // 10 = 4.
                            m_backupSelectIndex = ((point.X - LeftLinePosition + valueX) / Element_X);
                            m_menu2.Items[(int)MenuType2.Add].Enabled = true;
                            m_menu2.Items[(int)MenuType2.Delete].Enabled = false;
                            m_menu2.Items[(int)MenuType2.Max].Enabled = false;
                            m_menu2.Show(this.PointToScreen(point));
                            return;
                        }
                    }
                    // X is right of every span, so j equals the span count and inserting there
                    // appends.
                    m_rightSelectRow = i;
                    m_rightSelectLine = j;
                    m_backupSelectIndex = ((point.X - LeftLinePosition + valueX) / Element_X);
                    // A click right of the last frame column gives an index at or past
                    // m_frameCount, which is not offered for Add.
                    m_menu2.Items[(int)MenuType2.Add].Enabled = m_backupSelectIndex < m_frameCount;
                    m_menu2.Items[(int)MenuType2.Delete].Enabled = false;
                    m_menu2.Items[(int)MenuType2.Max].Enabled = false;
                    m_menu2.Show(this.PointToScreen(point));
                    break;
                }
            }
        }

        /// <summary>
        /// Hit-tests every span rectangle. With isDown it records row, list index, press X and the
        /// span's start and length for ElementMove, selects the span, and returns the grab kind: 1
        /// within MouseMoveSub pixels of the left edge, 2 of the right edge, else 3. Example, no
        /// scroll, span start 3 length 2 covers X 110 to 129: X 111 gives 1, 129 gives 2, 120 gives
        /// 3. Without isDown it only sets a resize or move cursor and returns 0.
        /// </summary>
        private int ElementDown(Point point, bool isDown)
        {
            int valueX = hScrollBar1.Value - hScrollBar1.Minimum;
            int valueY = vScrollBar1.Value - vScrollBar1.Minimum;

            int j = 0;
            for (int i = 0; i < m_elements.Count; i++)
            {
                j = 0;
                foreach (ElementProperty pro in m_elements[i].m_properties)
                {
                    int newX = LeftLinePosition - valueX + pro.m_startIndex * Element_X;
                    int newY = TopLinePosition + (Element_Y * i) - valueY;
                    Rectangle rect = new Rectangle(newX, newY, pro.m_lenth * Element_X, Element_Y);
                    if (rect.Contains(point))
                    {
                        if (isDown)
                        {
                            m_rightSelectRow = i;
                            m_rightSelectLine = j;
                            m_rightSelectPoint = point.X;
                            m_backupSelectIndex = pro.m_startIndex;
                            m_backupSelectLenth = pro.m_lenth;
                            if (pro != m_rightSelect)
                            {
                                m_rightSelect = pro;
                                OnPaint();
                                if (m_selectProperty != null)
                                {
                                    m_selectProperty(pro);
                                }
                            }
                            if (point.X <= rect.X + MouseMoveSub)
                            {
                                return 1;
                            }
                            if (point.X >= rect.Right - MouseMoveSub)
                            {
                                return 2;
                            }
                            return 3;
                        }
                        if (point.X <= rect.X + MouseMoveSub)
                        {
                            this.Cursor = Cursors.SizeWE;
                        }
                        else if (point.X >= rect.Right - MouseMoveSub)
                        {
                            this.Cursor = Cursors.SizeWE;
                        }
                        else
                        {
                            this.Cursor = Cursors.VSplit;
                        }
                        return 0;
                    }
                    j++;
                }
            }
            // A hover over no span restores the default cursor; a press on no span returns 0 and
            // leaves the cursor alone.
            if (isDown == false)
            {
                this.Cursor = Cursors.Default;
            }
            return 0;
        }

        /// <summary>
        /// Applies a left-button drag to m_rightSelect from the press-time values; the pixel offset
        /// becomes whole frames by integer division, which truncates toward zero, so -25 px is -2
        /// frames. Limits come from the adjacent list entries of the same row and the frame count.
        /// Repaints and raises m_moveProperty only when the span changes; status 0 changes nothing.
        /// </summary>
        private void ElementMove(Point point, int status)
        {
            int sub = (point.X - m_rightSelectPoint) / Element_X;
            // Left edge: the end (press start + length) stays fixed, and start is clamped between
            // the previous span's end and end - 1. Example, span [5,9) dragged -2 frames with
            // nothing to its left: start 3, length 6.
            if (status == 1)
            {
                int left = 0;
                if (m_rightSelectLine > 0)
                {
                    left = m_elements[m_rightSelectRow].m_properties[m_rightSelectLine - 1].m_startIndex 
                        + m_elements[m_rightSelectRow].m_properties[m_rightSelectLine - 1].m_lenth;
                }
                int newIndex = m_backupSelectIndex + sub;
                if (newIndex < left)
                {
                    newIndex = left;
                }
                else if (newIndex >= m_backupSelectIndex + m_backupSelectLenth)
                {
                    newIndex = m_backupSelectIndex + m_backupSelectLenth - 1;
                }
                if (newIndex != m_rightSelect.m_startIndex)
                {
                    m_rightSelect.m_startIndex = newIndex;
                    m_rightSelect.m_lenth = m_backupSelectIndex + m_backupSelectLenth - m_rightSelect.m_startIndex;
                    OnPaint();
                    if (m_moveProperty != null)
                    {
                        m_moveProperty(m_rightSelect);
                    }
                }
            }
            else if (status == 2)
            {
                // Right edge: right is first the next span's start or the count, then turned into
                // the longest length allowed from the press start. Example, span [5,9) before a
                // span at 12: limit 7; dragging +4 frames asks for 8 and is clamped to 7. Length
                // never drops below 1.
                int right = m_frameCount;
                int count = m_elements[m_rightSelectRow].m_properties.Count;
                if (count - 1 > m_rightSelectLine)
                {
                    right = m_elements[m_rightSelectRow].m_properties[m_rightSelectLine + 1].m_startIndex;                   
                }
                right -= m_backupSelectIndex;

                int newLenth = m_backupSelectLenth + sub;
                if (newLenth > right)
                {
                    newLenth = right;
                }
                else if (newLenth < 1)
                {
                    newLenth = 1;
                }
                if (newLenth != m_rightSelect.m_lenth)
                {
                    m_rightSelect.m_lenth = newLenth;
                    OnPaint();
                    if (m_moveProperty != null)
                    {
                        m_moveProperty(m_rightSelect);
                    }
                }
            }
            else if (status == 3)
            {
                // Whole span: length is kept, and start is clamped so the span stays inside the
                // gap between its neighbours, or between 0 and the frame count at the ends.
                int left = 0;
                if (m_rightSelectLine > 0)
                {
                    left = m_elements[m_rightSelectRow].m_properties[m_rightSelectLine - 1].m_startIndex
                        + m_elements[m_rightSelectRow].m_properties[m_rightSelectLine - 1].m_lenth;
                }
                int right = m_frameCount;
                int count = m_elements[m_rightSelectRow].m_properties.Count;
                if (count - 1 > m_rightSelectLine)
                {
                    right = m_elements[m_rightSelectRow].m_properties[m_rightSelectLine + 1].m_startIndex;
                }

                int newIndex = m_backupSelectIndex + sub;
                if (newIndex < left)
                {
                    newIndex = left;
                }
                else if (newIndex + m_backupSelectLenth > right)
                {
                    newIndex = right - m_backupSelectLenth;
                }
                if (newIndex != m_rightSelect.m_startIndex)
                {
                    m_rightSelect.m_startIndex = newIndex;
                    OnPaint();
                    if (m_moveProperty != null)
                    {
                        m_moveProperty(m_rightSelect);
                    }
                }
            }
        }

        /// <summary>
        /// Dispatches mouse input. status: 0 press, 1 release, 2 move with the left button held, 3
        /// move without it, 4 left double click; isLeft is false only for right press and release.
        /// Presses are routed by area: the header (left only) selects a frame, the name column
        /// selects a row or opens m_menu1, the timeline starts a span gesture or opens m_menu2.
        /// m_lastEvent keeps the press result so later moves know what to drag.
        /// </summary>
        private void OnMosueEvent(Point point, bool isLeft, int status)
        {
            int valueX = hScrollBar1.Value;
            if (status == 0)
            {
                // Header area; a right press here does nothing.
                if (point.Y <= TopLinePosition)
                {
                    if (isLeft)
                    {
                        if (GetFrameSelect(point.X) == true)
                        {
                            // Marks a header drag so the following moves keep choosing frames.
                            m_lastEvent = 4;
                        }
                        return;
                    }
                }
                else
                {
                    // The point lies left of the divider in content coordinates, which is the name
                    // column.
                    if (point.X + valueX < LeftLinePosition)
                    {
                        if (isLeft)
                        {
                            GetLeftSelect(point);
                            return;
                        }
                        // Row-dependent items are enabled only with a selected row; the Add items
                        // stay enabled.
                        if (m_leftSelect < 0)
                        {
                            m_menu1.Items[(int)MenuType1.Delete].Enabled = false;
                            m_menu1.Items[(int)MenuType1.MoveUp].Enabled = false;
                            m_menu1.Items[(int)MenuType1.MoveDown].Enabled = false;
                            m_menu1.Items[(int)MenuType1.Copy].Enabled = false;
                        }
                        else
                        {
                            m_menu1.Items[(int)MenuType1.Delete].Enabled = true;
                            m_menu1.Items[(int)MenuType1.MoveUp].Enabled = true;
                            m_menu1.Items[(int)MenuType1.MoveDown].Enabled = true;
                            m_menu1.Items[(int)MenuType1.Copy].Enabled = true;
                        }
                        // Paste is offered only when the clipboard holds a row under the format
                        // name that the Copy item writes.
                        object obj = Clipboard.GetData("3D_TimerShaft");
                        if (obj is SingleFunction)
                        {
                            m_menu1.Items[(int)MenuType1.Paste].Enabled = true;
                        }
                        else
                        {
                            m_menu1.Items[(int)MenuType1.Paste].Enabled = false;
                        }
                        m_menu1.Show(this.PointToScreen(point));
                        return;
                    }
                    else
                    {
                        if (isLeft)
                        {
                            // A result of 1 to 3 starts an edge or move drag; 0 means the press
                            // hit no span.
                            m_lastEvent = ElementDown(point, true);
                            return;
                        }
                        ElementRightDown(point);
                        return;
                    }
                }
            }
            else
            {
                if (status == 1)
                {
                    // Release ends any drag, for either button.
                    m_lastEvent = 0;
                    return;
                }
                else if (status == 2)
                {
                    if (isLeft)
                    {
                        if (m_lastEvent == 4)
                        {
                            GetFrameSelect(point.X);
                            return;
                        }
                        // With m_lastEvent at 0, ElementMove changes nothing.
                        ElementMove(point, m_lastEvent);
                        return;
                    }
                }
                else if (status == 3)
                {
                    if (isLeft)
                    {
                        // Hover updates the cursor only.
                        ElementDown(point, false);
                        return;
                    }
                }
                else if (status == 4)
                {
                    if (isLeft)
                    {
                        // Reports the selected span's current position; nothing is raised without
                        // a selection or a handler.
                        if (m_rightSelect != null && m_modifyPostion != null)
                        {
                            m_modifyPostion(m_rightSelect.m_startIndex, m_rightSelect.m_lenth);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the selected span to the given start and length when length is positive, the range
        /// lies inside 0 to m_frameCount, a span is selected, and no other span in its row
        /// overlaps. Returns true for an unchanged match or a successful change, false otherwise.
        /// </summary>
        public bool ModifyCurrentPostion(int start, int lenth)
        {
            if ((start >= 0) && (lenth > 0) && (start + lenth <= m_frameCount) && (m_rightSelect != null))
            {
                if ((m_rightSelect.m_startIndex == start) && (m_rightSelect.m_lenth == lenth))
                {
                    return true;
                }
                int end = start + lenth;
                foreach (ElementProperty ep in m_elements[m_rightSelectRow].m_properties)
                {
                    if (ep == m_rightSelect)
                    {
                        continue;
                    }
                    int pepEnd = ep.m_startIndex + ep.m_lenth;
                    // Spans are half-open: [3,6) against [6,8) has 3 < 8 but 6 > 6 fails, so they
                    // only touch and the change is allowed.
                    if ((start < pepEnd) && (end > ep.m_startIndex))
                    {
                        return false;
                    }
                }
                m_rightSelect.m_startIndex = start;
                m_rightSelect.m_lenth = lenth;
                OnPaint();
                if (m_moveProperty != null)
                {
                    m_moveProperty(m_rightSelect);
                }
                return true;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Recomputes the visible area and content size and configures the scroll bars. Content
        /// width is divider plus padding plus one column per frame, height is header plus one row
        /// per element: 10 frames and 3 rows give 80 + 100 + 100 = 280 by 20 + 45 = 65. When
        /// content fits, a bar is disabled and reset to 0; otherwise Maximum is the content size
        /// and LargeChange the visible size, so the value reaches up to Maximum - LargeChange + 1.
        /// </summary>
        private void UpdateSize()
        {                                   
            m_displaySize.Width = this.Width - vScrollBar1.Width;
            m_displaySize.Height = this.Height - hScrollBar1.Height;

            int newWidth = LeftLinePosition + RightLinePosition;
            int newHeight = TopLinePosition;

            newHeight += m_elements.Count * Element_Y;
            newWidth += m_frameCount * Element_X;

            m_realSize.Width = newWidth;
            m_realSize.Height = newHeight;
            
            if (m_displaySize.Width >= m_realSize.Width)
            {
                hScrollBar1.Enabled = false;
                hScrollBar1.Value = 0;
            }
            else
            {
                hScrollBar1.Enabled = true;
                hScrollBar1.Maximum = m_realSize.Width;
                hScrollBar1.LargeChange = m_displaySize.Width;
            }

            if (m_displaySize.Height >= m_realSize.Height)
            {
                vScrollBar1.Enabled = false;
                vScrollBar1.Value = 0;
            }
            else
            {
                vScrollBar1.Enabled = true;
                vScrollBar1.Maximum = m_realSize.Height;
                vScrollBar1.LargeChange = m_displaySize.Height;
            }
        }

        /// <summary>
        /// Keeps scroll ranges in step with the control size; OnPaint draws nothing until this or
        /// another UpdateSize call sets positive sizes.
        /// </summary>
        private void TimerShaftControl_SizeChanged(object sender, EventArgs e)
        {
            UpdateSize();
        }

        /// <summary>
        /// Redraws straight away outside a Paint event, after state changes and scrolling.
        /// </summary>
        private void OnPaint()
        {
            Graphics _graphics = this.CreateGraphics();
            OnPaint(_graphics);
            _graphics.Dispose();
        }

        private void TimerShaftControl_Paint(object sender, PaintEventArgs e)
        {
            OnPaint(e.Graphics);
        }

        /// <summary>
        /// Composes the whole view in an off-screen bitmap the size of the visible area and copies
        /// it to g in one DrawImage call. Order matters: names, span blocks and row lines first,
        /// then the header band painted over anything scrolled up beneath it, then the frame marker
        /// and ruler ticks on top, and the divider last. Every position subtracts the scroll bar
        /// values.
        /// </summary>
        private void OnPaint(Graphics g)
        {
            // Sizes stay zero until UpdateSize has run, and a Bitmap cannot be created with a zero
            // width or height.
            if ((m_realSize.Width <= 0) || (m_realSize.Height <= 0) || (m_displaySize.Width <= 0) || (m_displaySize.Height <= 0))
            {
                return;
            }

            int valueX = hScrollBar1.Value;
            int valueY = vScrollBar1.Value;

            Bitmap _bitmap = new Bitmap(m_displaySize.Width, m_displaySize.Height);
            Graphics _graphics = Graphics.FromImage(_bitmap);
            _graphics.FillRectangle(Brushes.White, new Rectangle(0, 0, _bitmap.Width, _bitmap.Height));
            int itemIndex = 0;

            // 绘画左侧标题
            foreach (SingleFunction sf in m_elements)
            {
                int newX = RightWordPosition - valueX;
                // Text sits MouseMoveSub pixels below the row top.
                int newY = TopLinePosition + (Element_Y * itemIndex) - valueY + MouseMoveSub;
                if (m_leftSelect == itemIndex)
                {
                    SizeF size = g.MeasureString(sf.m_name, this.Font);
                    RectangleF drawRect = new RectangleF(newX, newY, size.Width, size.Height);
                    _graphics.FillRectangle(LeftSelectColor, drawRect);
                }
                _graphics.DrawString(sf.m_name, this.Font, Brushes.Black, newX, newY);
                itemIndex++;
            }

            // 绘画右侧信息
            itemIndex = 0;
            foreach (SingleFunction sf in m_elements)
            {
                foreach (ElementProperty ep in sf.m_properties)
                {
                    // Same geometry as the hit test in ElementDown, so what is drawn is what gets
                    // clicked.
                    int newX = LeftLinePosition - valueX + ep.m_startIndex * Element_X;
                    int newY = TopLinePosition + (Element_Y * itemIndex) - valueY;
                    Rectangle drawRect = new Rectangle(newX, newY, ep.m_lenth * Element_X, Element_Y);
                    if (ep == m_rightSelect)
                    {
                        _graphics.FillRectangle(RightSelectColor, drawRect);
                    }
                    else
                    {
                        _graphics.FillRectangle(RightDefaultColor, drawRect);
                    }
                    _graphics.DrawRectangle(Pens.Black, drawRect);
                }
                itemIndex++;
            }

            // 绘画侧边
            for (int i = 0; i < m_elements.Count; i++)
            {
                // Separator under each row, from the divider to the right edge.
                int newX = LeftLinePosition - valueX;
                int newY = TopLinePosition + (Element_Y * (i + 1)) - valueY;
                _graphics.DrawLine(Pens.Black, newX, newY, m_displaySize.Width, newY);
                itemIndex++;
            }

            // 绘画上边
            _graphics.FillRectangle(TopColor, 0, 0, m_displaySize.Width, TopLinePosition);
            _graphics.DrawLine(Pens.Black, 0, TopLinePosition, m_displaySize.Width, TopLinePosition);

            // 绘画拖动线条
            if (m_frameSelect >= 0)
            {
                // Selected frame: a filled column in the header plus a vertical line through the
                // column centre, half of Element_X in.
                int position = LeftLinePosition - valueX + m_frameSelect * Element_X;
                Rectangle rect = new Rectangle(position, 0, Element_X, TopLinePosition);
                using (SolidBrush brush = new SolidBrush(FrameSelectColor))
                using (Pen pen = new Pen(FrameSelectColor))
                {
                    _graphics.FillRectangle(brush, rect);
                    position += 5;
                    _graphics.DrawLine(pen, position, 0, position, m_displaySize.Height);
                }
            }
            // A ruler tick at the right edge of each frame column: every 10th frame gets the
            // tallest tick and a centred number, every 5th a medium tick, the rest a short one,
            // all ending on the header line.
            for (int i = 1; i <= m_frameCount; i++)
            {
                int newX = LeftLinePosition - valueX + Element_X * i;
                if ((i % Element_X) == 0)
                {
                    _graphics.DrawLine(Pens.Black, newX, Element_Y - 1, newX, TopLinePosition);
                    // A 10-point font is created and disposed for each label.
                    Font newfont = new Font(this.Font.FontFamily, 10);
                    SizeF size = g.MeasureString(i.ToString(), newfont);
                    _graphics.DrawString(i.ToString(), newfont, Brushes.Black, newX - (size.Width / 2), 0);
                    newfont.Dispose();
                }
                else if ((i % 5) == 0)
                {
                    _graphics.DrawLine(Pens.Black, newX, Element_Y + 1, newX, TopLinePosition);
                }
                else
                {
                    _graphics.DrawLine(Pens.Black, newX, Element_Y + 3, newX, TopLinePosition);
                }
            }

            // 绘画分割线
            using (Pen pen = new Pen(Color.Black, 3))
            {
                // Three-pixel divider between names and frames, drawn over everything else.
                _graphics.DrawLine(pen, LeftLinePosition - valueX, 0, LeftLinePosition - valueX, m_displaySize.Height);
            }

            // The bitmap and its Graphics are disposed after the copy.
            g.DrawImage(_bitmap, new Point(0, 0));
            _graphics.Dispose();
            _bitmap.Dispose();
        }

        /// <summary>
        /// OnPaint reads the scroll values directly, so a repaint is all scrolling needs.
        /// </summary>
        private void hScrollBar1_Scroll(object sender, ScrollEventArgs e)
        {
            OnPaint();
        }

        private void vScrollBar1_Scroll(object sender, ScrollEventArgs e)
        {
            OnPaint();
        }

        private void TimerShaftControl_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                OnMosueEvent(e.Location, true, 4);
            }
        }

        private void TimerShaftControl_MouseDown(object sender, MouseEventArgs e)
        {
            // Takes focus on any button press.
            this.Focus();
            if (e.Button == MouseButtons.Left)
            {
                OnMosueEvent(e.Location, true, 0);
                return;
            }
            if (e.Button == MouseButtons.Right)
            {
                OnMosueEvent(e.Location, false, 0);
            }
        }

        private void TimerShaftControl_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                OnMosueEvent(e.Location, true, 1);
                return;
            }
            if (e.Button == MouseButtons.Right)
            {
                OnMosueEvent(e.Location, false, 1);
            }
        }

        private void TimerShaftControl_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                OnMosueEvent(e.Location, true, 2);
                return;
            }
            // Moves without the left button, including with the right held, are treated as hover.
            OnMosueEvent(e.Location, true, 3);
        }

        #region 右键操作菜单步函数操作
        /// <summary>
        /// Indices into m_menu2.Items, in the order the constructor adds them.
        /// </summary>
        private enum MenuType2
        {
            Add,
            Delete,
            Max,
        }

        /// <summary>
        /// Indices into m_menu1.Items in constructor order; the three Add values also serve as row
        /// and span kinds in m_t.
        /// </summary>
        public enum MenuType1
        {
            AddGraph,
            AddBall,
            AddTitle,
            MoveUp,
            MoveDown,
            Copy,
            Paste,
            Delete,
        }

        /// <summary>
        /// Handles left-column menu choices. Each Add item appends a new empty row named and typed
        /// after the item, then resizes, repaints and raises m_addNewElement. Copy, Delete and the
        /// moves use m_leftSelect, and the menu enables Copy and Delete only when a row is
        /// selected.
        /// </summary>
        private void m_menu1_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            SingleFunction sf;
            if (e.ClickedItem.Equals(m_menu1.Items[(int)MenuType1.AddGraph]))
            {
                sf = new SingleFunction();
                sf.m_name = Language.MenuGraphFun2;
                sf.m_t = MenuType1.AddGraph;
                m_elements.Add(sf);
                UpdateSize();
                OnPaint();
                if (m_addNewElement != null)
                {
                    m_addNewElement(ref sf);
                }
                return;
            }
            if (e.ClickedItem.Equals(m_menu1.Items[(int)MenuType1.AddBall]))
            {
                sf = new SingleFunction();
                sf.m_name = Language.MenuBallFun2;
                sf.m_t = MenuType1.AddBall;
                m_elements.Add(sf);
                UpdateSize();
                OnPaint();
                if (m_addNewElement != null)
                {
                    m_addNewElement(ref sf);
                }
                return;
            }
            if (e.ClickedItem.Equals(m_menu1.Items[(int)MenuType1.AddTitle]))
            {
                sf = new SingleFunction();
                sf.m_name = Language.MenuTitleFun2;
                sf.m_t = MenuType1.AddTitle;
                m_elements.Add(sf);
                UpdateSize();
                OnPaint();
                if (m_addNewElement != null)
                {
                    m_addNewElement(ref sf);
                }
                return;
            }
            if (e.ClickedItem.Equals(m_menu1.Items[(int)MenuType1.Copy]))
            {
                sf = m_elements[m_leftSelect];
                // Stored under the same format name that the menu-opening code checks before
                // enabling Paste.
                Clipboard.SetData("3D_TimerShaft", sf);
                return;
            }
            if (e.ClickedItem.Equals(m_menu1.Items[(int)MenuType1.Paste]))
            {
                sf = Clipboard.GetData("3D_TimerShaft") as SingleFunction;
                if (sf != null)
                {
                    // The pasted row is appended at the end, not at the selection.
                    m_elements.Add(sf);
                    UpdateSize();
                    OnPaint();
                    if (m_addNewElement != null)
                    {
                        m_addNewElement(ref sf);
                    }
                    return;
                }
            }
            if (e.ClickedItem.Equals(m_menu1.Items[(int)MenuType1.Delete]))
            {
                // Both selections are cleared since later indices shift; the host receives the
                // null selection before the deletion.
                sf = m_elements[m_leftSelect];
                m_elements.RemoveAt(m_leftSelect);
                m_leftSelect = -1;
                m_rightSelect = null;
                UpdateSize();
                OnPaint();
                if (m_selectProperty != null)
                {
                    m_selectProperty(m_rightSelect);
                }
                if (m_deleteElement != null)
                {
                    m_deleteElement(sf);
                }
                return;
            }
            if (e.ClickedItem.Equals(m_menu1.Items[(int)MenuType1.MoveUp]))
            {
                // Nothing to do for the top row or with no selection; the move also needs a
                // m_moveUpElement handler.
                if (m_leftSelect <= 0)
                {
                    return;
                }
                if (m_moveUpElement == null)
                {
                    return;
                }
                // The host receives the old index before the local swap.
                m_moveUpElement(m_leftSelect);
                sf = m_elements[m_leftSelect];
                m_elements.RemoveAt(m_leftSelect);
                m_elements.Insert(m_leftSelect - 1, sf);
                m_leftSelect--;
                OnPaint();
                return;
            }
            if (e.ClickedItem.Equals(m_menu1.Items[(int)MenuType1.MoveDown]))
            {
                // Needs a selected row that is not the last one, and a handler.
                if (m_leftSelect < 0)
                {
                    return;
                }
                if (m_leftSelect >= m_elements.Count - 1)
                {
                    return;
                }
                if (m_moveDownElement == null)
                {
                    return;
                }
                m_moveDownElement(m_leftSelect);
                sf = m_elements[m_leftSelect];
                m_elements.RemoveAt(m_leftSelect);
                m_elements.Insert(m_leftSelect + 1, sf);
                m_leftSelect++;
                OnPaint();
                return;
            }            
        }

        /// <summary>
        /// Handles span menu choices using the row and list position stored by ElementRightDown.
        /// </summary>
        private void m_menu2_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem.Equals(m_menu2.Items[(int)MenuType2.Add]))
            {
                // Add: a one-frame span at the clicked frame, inserted at the gap position so the
                // row stays ordered; it takes the row's kind and is not selected.
                SingleFunction sf = m_elements[m_rightSelectRow];
                ElementProperty ep = new ElementProperty();
                ep.m_startIndex = m_backupSelectIndex;
                ep.m_lenth = 1;
                ep.m_t = sf.m_t;
                sf.m_properties.Insert(m_rightSelectLine, ep);
                OnPaint();
                if (m_addNewProperty != null)
                {
                    m_addNewProperty(sf, m_rightSelectLine, ref ep);
                }
                return;
            }
            if (e.ClickedItem.Equals(m_menu2.Items[(int)MenuType2.Delete]))
            {
                // Delete: removes the selected span, reports a null selection and then the
                // deletion, and clears the selection.
                ElementProperty ep = m_rightSelect;
                SingleFunction sf = m_elements[m_rightSelectRow];
                sf.m_properties.Remove(m_rightSelect);
                if (m_selectProperty != null)
                {
                    m_selectProperty(null);
                }
                if (m_deleteProperty != null)
                {
                    m_deleteProperty(sf, ep);
                }
                m_rightSelect = null;
                OnPaint();
                return;
            }
            if (e.ClickedItem.Equals(m_menu2.Items[(int)MenuType2.Max]))
            {
                // Max: grows the selected span to fill the gap between its neighbours, or to 0 and
                // the frame count at the ends. Example: neighbours [0,3) and [10,12) turn a
                // selected [5,7) into [3,10).
                ElementProperty ep = m_rightSelect;
                SingleFunction sf = m_elements[m_rightSelectRow];
                if (m_rightSelectLine - 1 < 0)
                {
                    ep.m_startIndex = 0;
                }
                else
                {
                    ep.m_startIndex = sf.m_properties[m_rightSelectLine - 1].m_startIndex
                        + sf.m_properties[m_rightSelectLine - 1].m_lenth;
                }
                if (m_rightSelectLine + 1 >= sf.m_properties.Count)
                {
                    ep.m_lenth = m_frameCount - ep.m_startIndex;
                }
                else
                {
                    ep.m_lenth = sf.m_properties[m_rightSelectLine + 1].m_startIndex - ep.m_startIndex;
                }
                OnPaint();
                if (m_moveProperty != null)
                {
                    m_moveProperty(m_rightSelect);
                }
                return;
            }
        }
        #endregion

    }
}
