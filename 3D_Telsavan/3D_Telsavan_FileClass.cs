/*
 * Holds the serializable data model for a 3D editor. There are named objects (a 16-byte palette, a
 * resizable 3D byte grid, a byte index buffer and a positioned grid), debug cuboids whose exact
 * dimensions select a cube type, and animation records that store frame elements with per-element
 * properties. CartoonElement bundles frames with a script. CartoonElementSave2 copies a list of
 * them into private serializable records, and its TransCartoon rebuilds a fresh list from those
 * records. CartoonElementSave only converts older records back into a list.
 */
using System;
using System.Collections.Generic;

namespace _3D_Telsavan
{
    /// <summary>
    /// 链接系列类的基类
    /// </summary>
    [Serializable]
    public class MyObject
    {
        /// <summary>
        /// Backing field for Name; subclasses assign it directly in their constructors, either from
        /// a given name or from DefaultName.
        /// </summary>
        protected string m_name;

        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        /// <summary>
        /// Fallback name used by parameterless constructors and by SourceList.AddObject when
        /// renaming on a clash; subclasses may override it.
        /// </summary>
        public virtual String DefaultName
        {
            get { return Language.Source; }
        }
    }

    /// <summary>
    /// 调色板数据
    /// </summary>
    [Serializable]
    public class PaletteData : MyObject
    {
        /// <summary>
        /// Fixed at 16 bytes for every palette; the array itself cannot be replaced, only its
        /// contents changed.
        /// </summary>
        private byte[] m_buff = new byte[16];
        public byte[] Buff { get { return m_buff; } }

        public PaletteData()
        {
            m_name = DefaultName;
        }
        public PaletteData(string name)
        {
            m_name = name;
        }
    }

    /// <summary>
    /// 图形数据
    /// </summary>
    [Serializable]
    public class GraphData : MyObject
    {
        /// <summary>
        /// Grid dimensions: m_long is the x extent, m_height the y extent and m_width the z extent,
        /// matching the indexing in ResetSize.
        /// </summary>
        private int m_long;
        private int m_width;
        private int m_height;

        //保存的数据
        private byte[] m_buff;

        /// <summary>
        /// Buff is read-only as a reference, but callers can write its bytes; its length always
        /// equals Long * Width * Height after ResetSize.
        /// </summary>
        public int Long { get { return m_long; } }
        public int Width { get { return m_width; } }
        public int Height { get { return m_height; } }
        public byte[] Buff { get { return m_buff; } }

        /// <summary>
        /// Parameterless construction gives a default-named 8x8x8 grid of 512 zero bytes.
        /// </summary>
        public GraphData()
        {
            m_name = DefaultName;
            ResetSize(8, 8, 8);
        }
        /// <summary>
        /// Arguments come in the order length, height, width, which is not the order of the
        /// Width/Height properties.
        /// </summary>
        public GraphData(string name, int length, int height, int width)
        {
            m_name = name;
            ResetSize(length, height, width);
        }

        /// <summary>
        /// 传入x,y,z的坐标
        /// </summary>
        public void ResetSize(int length, int height, int width)
        {
            // Each copy extent is the smaller of old and new size per axis, so shrinking crops and
            // growing pads with zeros. On the first call from a constructor all old sizes are 0,
            // so nothing is copied.
            var copyLong = ((m_long > length) ? (length) : (m_long));
            var copyHeight = ((m_height > height) ? (height) : (m_height));
            var copyWidth = ((m_width > width) ? (width) : (m_width));

            var oldBuff = m_buff;
            var oldLong = m_long;
            // Old z-stride must be computed before the fields are overwritten; using the new sizes
            // here would read the old buffer at wrong offsets.
            var oldLayerSize = (m_height * m_long);

            m_long = length;
            m_width = width;
            m_height = height;

            int size = m_long * m_width * m_height;
            m_buff = null;
            m_buff = new byte[size];

            // Skips copying when any overlap extent is zero, which also covers a first-time
            // allocation where oldBuff is still null.
            if (copyLong * copyHeight * copyWidth > 0 && oldBuff != null)
            {
                for (int x = 0; x < copyLong; x++)
                {
                    for (int y = 0; y < copyHeight; y++)
                    {
                        for (int z = 0; z < copyWidth; z++)
                        {
                            // Layout is x-fastest, then y, then z. Example: going from 8x8x8 to
                            // 4x8x8 gives copyLong 4, and voxel (1,2,3) moves from old index
                            // 1+16+192=209 to new index 1+8+96=105.
                            m_buff[x + y * m_long + z * (m_long * m_height)] = oldBuff[x + y * oldLong + z * oldLayerSize];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills every cell with the same byte; an empty grid (any dimension 0) is left unchanged.
        /// </summary>
        public void Clear(byte color)
        {
            for (int i = 0; i < Buff.Length; i++)
            {
                Buff[i] = color;
            }
        }

        /// <summary>
        /// Copies only when all three dimensions match exactly. Otherwise it silently does nothing
        /// and dat keeps its contents.
        /// </summary>
        public void CopyTo(GraphData dat, byte[] palette = null)
        {
            if (m_long == dat.m_long && m_height == dat.m_height && m_width == dat.m_width)
            {
                if (palette == null)
                {
                    Array.Copy(m_buff, dat.m_buff, m_buff.Length);
                }
                else
                {
                    // With a palette, each byte is used as an index into it, so the palette must
                    // be longer than the largest byte value present or an IndexOutOfRangeException
                    // is thrown.
                    for (int i = 0; i < m_buff.Length; i++)
                    {
                        dat.m_buff[i] = palette[m_buff[i]];
                    }

                }
            }
        }
    }

    /// <summary>
    /// 索引数据
    /// </summary>
    [Serializable]
    public class IndexData : MyObject
    {
        /// <summary>
        /// Length is set at construction (4 by default) and can be replaced wholesale through the
        /// Buff setter.
        /// </summary>
        private byte[] m_buff;

        public byte[] Buff
        {
            get
            {
                return m_buff;
            }
            set
            {
                m_buff = value;
            }
        }

        public IndexData()
        {
            m_name = DefaultName;
            m_buff = new byte[4];
        }
        public IndexData(string name, int len)
        {
            m_name = name;
            m_buff = new byte[len];
        }
    }

    /// <summary>
    /// A GraphData with a position; the position is separate from the grid size and ResetSize does
    /// not change it.
    /// </summary>
    public class SolidData:GraphData
    {
        private int m_x;
        private int m_y;
        private int m_z;
        public int X {get{return m_x;}}
        public int Y {get{return m_y;}}
        public int Z {get{return m_z;}}

        /// <summary>
        /// The base parameterless constructor runs first, so this instance is an 8x8x8
        /// default-named grid at the origin.
        /// </summary>
        public SolidData()
        {
            ResetLocation(0, 0, 0);
        }
        /// <summary>
        /// Passes an empty name to the base, unlike the parameterless form, which uses DefaultName.
        /// </summary>
        public SolidData(int x, int y, int z, int length, int height, int width)
            : base("", length, height, width)
        {
            ResetLocation(x, y, z);
        }

        public void ResetLocation(int x, int y, int z)
        {
            m_x = x;
            m_y = y;
            m_z = z;
        }
    }
}

namespace _3D_Telsavan
{
    /// <summary>
    /// 调试立方体类
    /// </summary>
    [Serializable]
    public class DebugSolid
    {
        /// <summary>
        /// T_null is returned for any size combination not listed; the member names spell the size
        /// checked in CType.
        /// </summary>
        public enum CubeType
        {
            T_null = 0,
            T_8_8_8,
            T_8_16_8,
            T_16_16_16,
            T_8_32_8,
        }

        public enum CubeDir
        {
            D_Bottom = 0,
            D_Top,
        }

        public int X;
        public int Y;
        public int Z;
        public int Long = 8;
        public int Width = 8;
        public int Height = 8;
        public CubeDir Dir;

        /// <summary>
        /// Derived each time from the current sizes, so changing Long, Height or Width changes the
        /// result. For example, 8/16/8 gives T_8_16_8, but 16/8/16 falls through to T_null because
        /// only the exact four combinations match.
        /// </summary>
        public CubeType CType 
        {
            get
            {
                if (Long == 8 && Height == 8 && Width == 8)
                {
                    return CubeType.T_8_8_8;
                }
                else if (Long == 8 && Height == 16 && Width == 8)
                {
                    return CubeType.T_8_16_8;
                }
                else if (Long == 16 && Height == 16 && Width == 16)
                {
                    return CubeType.T_16_16_16;
                }
                else if (Long == 8 && Height == 32 && Width == 8)
                {
                    return CubeType.T_8_32_8;
                }
                else
                {
                    return CubeType.T_null;
                }
            }
        }

        public DebugSolid()
        {
        }
        /// <summary>
        /// Stores the values as given without checking them, so any size is accepted even if CType
        /// then reports T_null.
        /// </summary>
        public DebugSolid(int x, int y, int z, int length, int height, int width, CubeDir dir)
        {
            X = x;
            Y = y;
            Z = z;
            Long = length;
            Height = height;
            Width = width;
            Dir = dir;
        }

        /// <summary>
        /// 传入x,y,z的坐标
        /// </summary>
        public void ResetLocation(int x, int y, int z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        /// <summary>
        /// Only the size changes; position and Dir stay the same.
        /// </summary>
        public void ResetSize(int length, int height, int width)
        {
            Long = length;
            Height = height;
            Width = width;
        }
    }
}

namespace _3D_Telsavan
{
    /// <summary>
    /// 动画一帧的基类
    /// </summary>
    [Serializable]
    public class FrameProperty
    {
        /// <summary>
        /// Start and end index bound the range a property applies to; nothing here checks that
        /// start is not after end.
        /// </summary>
        public int m_startIndex;
        public int m_endIndex;
    }

    /// <summary>
    /// 字体的绘制信息
    /// </summary>
    [Serializable]
    public class FrameTitle : FrameProperty
    {
        public enum PlayStyle
        {
            DIR_1 = 0,
            DIR_2,
        }

        public string graphName = "";
        public string palleteName = "";
        public string indexName = "";
        public int high;
        public PlayStyle style;
    }
    
    /// <summary>
    /// 球的绘制信息
    /// </summary>
    [Serializable]
    public class FrameBall : FrameProperty
    {
        public int x;
        public int y;
        public int z;
        public int startRadius;
        public int endRadius;
        public byte colorIn;
        public byte colorOut;
        /// <summary>
        /// Defaults to true for a newly created ball.
        /// </summary>
        public bool isEmpty = true;
    }

    /// <summary>
    /// 图形的绘制信息
    /// </summary>
    [Serializable]
    public class FrameGraph : FrameProperty
    {
        public enum RotateAxis
        {
            X = 0,
            Y,
            Z,
        }

        public enum GraphType
        {
            Set = 0,
            Mix,
        }

        public string graphName = "";
        public string palleteName = "";

        public int startX;
        public int startY;
        public int startZ;

        public int endX;
        public int endY;
        public int endZ;

        public short startAngle;
        public short endAngle;

        public RotateAxis axis;
        public GraphType graphType;

        public FrameGraph()
        {
        }
    }

    /// <summary>
    /// 动画的一个元素(图形、球、字符)
    /// </summary>
    [Serializable]
    public class FrameElement
    {
        public enum ElementType
        {
            SetGraph=0,
            DrawBall,
            TitleStyle,
        }

        /// <summary>
        /// The type tag and the property list are independent fields, so nothing here enforces that
        /// the list's subclasses match m_t.
        /// </summary>
        public ElementType m_t;
        public List<FrameProperty> m_properties = new List<FrameProperty>();

        public void CopyTo(ref FrameElement ele)
        { 
        }
    }

    /// <summary>
    /// 动画的帧类
    /// </summary>
    [Serializable]
    public class CartoonFrames
    {
        /// <summary>
        /// Defaults for a new animation: 10 frames, a delay of 100 and a loop count of 1, with no
        /// elements.
        /// </summary>
        public int m_frameCount = 10;
        public int m_delay = 100;
        public int m_loop = 1;
        public List<FrameElement> m_element = new List<FrameElement>();
    }
}

namespace _3D_Telsavan
{
    /// <summary>
    /// 动画的脚本类
    /// </summary>
    public class CartoonScript
    {
        public bool m_isRtf = false;
        public bool m_isCompile = false;
        public string m_scriptText = Properties.Resources.ScriptNew;
        /// <summary>
        /// A new script starts from the resource text ScriptNew and is marked neither compiled nor
        /// RTF.
        /// </summary>
        public Script.ScriptDescribe m_des = new Script.ScriptDescribe();
    }

    /// <summary>
    /// 动画的元素类
    /// </summary>
    public class CartoonElement : MyObject
    {
        /// <summary>
        /// Stored as an int by CartoonElementSave2 and cast back on load, so the enum's numeric
        /// values must stay stable for saved data to round-trip.
        /// </summary>
        public CartoonType m_type;
        public int m_audioType;
        public int m_audioTime;
        public override string DefaultName
        {
            get
            {
                return Language.SourceCartoon;
            }
        }
        public bool m_isUse = true;

        /// <summary>
        /// Both members are created fresh for every element so that new elements never share frames
        /// or scripts.
        /// </summary>
        public CartoonFrames m_frames = new CartoonFrames();
        public CartoonScript m_script = new CartoonScript();

        public CartoonElement()
        {
            m_name = DefaultName;
        }
        public CartoonElement(string name)
        {
            m_name = name;
        }

    }


    /// <summary>
    /// 保险箱
    /// </summary>
    [Serializable]
    public class CartoonElementSave
    {
        /***********************************
         * 用于兼容第一个版本的动画数据结构
         * ********************************/
        [Serializable]
        class Element
        {
            public string m_name;
            public string m_scriptText;
            public bool m_isRtf;
            public bool m_useScript;
            public bool m_isUse;
            public CartoonFrames m_frames;
        }
        /// <summary>
        /// Records in the earlier layout, which has no audio fields and a bool flag in place of a
        /// type.
        /// </summary>
        List<Element> m_list = new List<Element>();

        /// <summary>
        /// Replaces the caller's reference with a new list instead of filling the existing one.
        /// Duplicate names are renamed by AddObject using the element's DefaultName with a numeric
        /// suffix.
        /// </summary>
        public void TransCartoon(ref SourceList<CartoonElement> cartoon)
        {
            cartoon = new SourceList<CartoonElement>();
            foreach (var item in m_list)
            {
                CartoonElement ele = new CartoonElement(item.m_name);
                ele.m_script.m_scriptText = item.m_scriptText;
                ele.m_script.m_isRtf = item.m_isRtf;
                // The old bool maps to only two types: Script when set and Normal otherwise.
                if (item.m_useScript)
                {
                    ele.m_type = CartoonType.Script;
                }
                else
                {
                    ele.m_type = CartoonType.Normal;
                }

                // The old layout has no audio data, so both audio fields are reset to 0.
                ele.m_audioTime = 0;
                ele.m_audioType = 0;
                // The same CartoonFrames instance is assigned, not duplicated, so the loaded
                // element and the record share it.
                ele.m_frames = item.m_frames;
                ele.m_isUse = item.m_isUse;
                cartoon.AddObject(ele);
            }
        }
    }

    /// <summary>
    /// 保险箱
    /// </summary>
    [Serializable]
    public class CartoonElementSave2
    {
        [Serializable]
        class Element
        {
            public string m_name;
            public string m_scriptText;
            public bool m_isRtf;
            public int m_cartoonType;
            public int m_audioTime;
            public int m_audioType;
            public bool m_isUse;
            public CartoonFrames m_frames;

            /// <summary>
            /// Copies the fields of the element and its script into flat serializable fields;
            /// m_frames is taken by reference.
            /// </summary>
            public Element(CartoonElement ele)
            {
                m_name = ele.Name;
                m_scriptText = ele.m_script.m_scriptText;
                m_isRtf = ele.m_script.m_isRtf;
                m_cartoonType = (int)ele.m_type;
                m_audioTime = ele.m_audioTime;
                m_audioType = ele.m_audioType;
                m_isUse = ele.m_isUse;
                m_frames = ele.m_frames;
            }
        }
        List<Element> m_list = new List<Element>();

        /// <summary>
        /// Takes a snapshot in list order; elements added to the source list later are not
        /// included.
        /// </summary>
        public CartoonElementSave2(SourceList<CartoonElement> cartoon)
        {
            foreach (var item in cartoon)
            {
                m_list.Add(new Element(item));
            }
        }
        /// <summary>
        /// The inverse of the constructor: rebuilds elements in stored order into a new list
        /// assigned to the caller's reference.
        /// </summary>
        public void TransCartoon(ref SourceList<CartoonElement> cartoon)
        {
            cartoon = new SourceList<CartoonElement>();
            foreach (var item in m_list)
            {
                CartoonElement ele = new CartoonElement(item.m_name);
                ele.m_script.m_scriptText = item.m_scriptText;
                ele.m_script.m_isRtf = item.m_isRtf;
                ele.m_type = (CartoonType)item.m_cartoonType;
                ele.m_audioTime = item.m_audioTime;
                ele.m_audioType = item.m_audioType;
                ele.m_frames = item.m_frames;
                ele.m_isUse = item.m_isUse;
                cartoon.AddObject(ele);
            }
        }
    }
}
