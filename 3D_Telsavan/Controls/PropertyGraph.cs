/*
 * Presents one FrameGraph's settings as an editable panel and writes each edit straight back into
 * that object. The constructor labels the controls from Language, loads the choice lists from
 * Cartoon.Instance's graph and palette collections, and shows the frame's current values. Only
 * then does it attach the event handlers, so loading does not itself report a change. Combo boxes
 * commit on every text or selection change. The text boxes commit when Enter is pressed or focus
 * leaves, parse through GetAngle or TransLocation, and rewrite the box with the value actually
 * stored; every commit ends with Config.FileChange.
 */
using System;
using System.Windows.Forms;

namespace _3D_Telsavan.Controls
{
    public partial class PropertyGraph : UserControl
    {
        /// <summary>
        /// Target of every handler below; all edits are assigned into this object's fields.
        /// </summary>
        private FrameGraph m_frameGraph;

        public PropertyGraph(FrameGraph frameGraph)
        {
            this.InitializeComponent();
            m_frameGraph = frameGraph;

            labelStartLocation.Text = Language.LabelStart + Language.LabelLocation + ":";
            labelEndLocation.Text = Language.LabelEnd + Language.LabelLocation + ":";
            labelGraph.Text = Language.SourceGraph + Language.LabelName + ":";
            labelPalette.Text = Language.SourcePalette + Language.LabelName + ":";
            labelAxis.Text = Language.LabelAxis + ":";
            labelStartAngle.Text = Language.LabelStart + Language.LabelAngle + ":";
            labelEndAngle.Text = Language.LabelEnd + Language.LabelAngle + ":";
            labelGraphType.Text = Language.LabelGraphType + ":";

            comboBoxAxis.Items.Add("X");
            comboBoxAxis.Items.Add("Y");
            comboBoxAxis.Items.Add("Z");
            // Items are added in X, Y, Z order so that a list position equals the RotateAxis value
            // cast to int, which both this line and comboBoxAxis_SelectedIndexChanged rely on.
            comboBoxAxis.SelectedIndex = (int)m_frameGraph.axis;


            comboBoxGraphType.Items.Add(Language.Default);
            comboBoxGraphType.Items.Add(Language.EditColorMix);
            // Default sits at position 0 and EditColorMix at 1 to line up with the GraphType
            // values; the handler casts the index back the same way.
            comboBoxGraphType.SelectedIndex = (int)m_frameGraph.graphType;

            // Each name goes both into the items and into the autocomplete source, because the
            // designer sets AutoCompleteSource to CustomSource for this box.
            foreach (GraphData d in Cartoon.Instance.m_graph)
            {
                comboBoxGraph.Items.Add(d.Name);
                comboBoxGraph.AutoCompleteCustomSource.Add(d.Name);
            }
            // Text is set rather than SelectedIndex, so a stored name that is not in the list is
            // still shown as typed.
            comboBoxGraph.Text = m_frameGraph.graphName;


            // Position 0 is reserved for Default, which stands for an empty palleteName; palette
            // names follow from position 1.
            comboBoxPalette.Items.Add(Language.Default);
            comboBoxPalette.AutoCompleteCustomSource.Add(Language.Default);
            foreach (PaletteData d in Cartoon.Instance.m_palette)
            {
                comboBoxPalette.Items.Add(d.Name);
                comboBoxPalette.AutoCompleteCustomSource.Add(d.Name);
            }
            // An empty name selects the Default entry, and comboBoxPalette_TextChanged maps
            // position 0 back to an empty name, so the round trip is kept.
            if (m_frameGraph.palleteName == "")
            {
                comboBoxPalette.SelectedIndex = 0;
            }
            else
            {
                comboBoxPalette.Text = m_frameGraph.palleteName;
            }

            
            // Locations are shown as "x, y, z", the same comma form TransLocation reads back.
            textBoxStartLocation.Text = string.Format("{0}, {1}, {2}", 
                    m_frameGraph.startX, m_frameGraph.startY, m_frameGraph.startZ);
            textBoxEndLocation.Text = string.Format("{0}, {1}, {2}",
                    m_frameGraph.endX, m_frameGraph.endY, m_frameGraph.endZ);
            textBoxStartAngle.Text = m_frameGraph.startAngle.ToString();
            textBoxEndAngle.Text = m_frameGraph.endAngle.ToString();

            // Handlers are attached only after every control holds its initial value, so the
            // assignments above neither write back into the frame nor call Config.FileChange.
            comboBoxGraph.TextChanged += new EventHandler(comboBoxGraph_TextChanged);
            comboBoxPalette.TextChanged += new EventHandler(comboBoxPalette_TextChanged);
            textBoxStartLocation.LostFocus +=new EventHandler(textBoxStartLocation_LostFocus);
            textBoxStartLocation.KeyPress+=new KeyPressEventHandler(textBoxStartLocation_KeyPress);
            textBoxEndLocation.LostFocus += new EventHandler(textBoxEndLocation_LostFocus);
            textBoxEndLocation.KeyPress+=new KeyPressEventHandler(textBoxEndLocation_KeyPress);
            textBoxStartAngle.KeyPress+=new KeyPressEventHandler(textBoxStartAngle_KeyPress);
            textBoxStartAngle.LostFocus+=new EventHandler(textBoxStartAngle_LostFocus);
            textBoxEndAngle.KeyPress+=new KeyPressEventHandler(textBoxEndAngle_KeyPress);
            textBoxEndAngle.LostFocus+=new EventHandler(textBoxEndAngle_LostFocus);
            comboBoxAxis.SelectedIndexChanged += new EventHandler(comboBoxAxis_SelectedIndexChanged);
            comboBoxGraphType.SelectedIndexChanged += new EventHandler(comboBoxGraphType_SelectedIndexChanged);

        }

        private void comboBoxGraphType_SelectedIndexChanged(object sender, EventArgs e)
        {
            m_frameGraph.graphType = (FrameGraph.GraphType)comboBoxGraphType.SelectedIndex;
            Config.FileChange();
        }

        private void comboBoxAxis_SelectedIndexChanged(object sender, EventArgs e)
        {
            m_frameGraph.axis = (FrameGraph.RotateAxis)comboBoxAxis.SelectedIndex;
            Config.FileChange();
        }

        /// <summary>
        /// Parses a signed 16-bit angle; any failure, such as empty text, letters or a value
        /// outside -32768 to 32767, yields 0. For example "90" gives 90, while "40000" overflows
        /// and gives 0.
        /// </summary>
        private short GetAngle(string text)
        {
            short angle = 0;
            try
            {
                angle = short.Parse(text);
            }
            catch
            {
            }
            return angle;
        }
        /// <summary>
        /// Commits on leaving the box and rewrites it with the stored value, so rejected input
        /// visibly turns into 0.
        /// </summary>
        private void textBoxEndAngle_LostFocus(object sender, EventArgs e)
        {
            m_frameGraph.endAngle = this.GetAngle(textBoxEndAngle.Text);
            textBoxEndAngle.Text = m_frameGraph.endAngle.ToString();
            Config.FileChange();
        }

        /// <summary>
        /// Enter arrives as KeyChar '\r' and commits exactly as losing focus does; other keys are
        /// left to the text box.
        /// </summary>
        private void textBoxEndAngle_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                m_frameGraph.endAngle = GetAngle(textBoxEndAngle.Text);
                textBoxEndAngle.Text = m_frameGraph.endAngle.ToString();
                Config.FileChange();
            }
        }

        /// <summary>
        /// Start-angle counterpart of the two end-angle handlers above.
        /// </summary>
        private void textBoxStartAngle_LostFocus(object sender, EventArgs e)
        {
            m_frameGraph.startAngle = this.GetAngle(textBoxStartAngle.Text);
            textBoxStartAngle.Text = m_frameGraph.startAngle.ToString();
            Config.FileChange();
        }

        private void textBoxStartAngle_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                m_frameGraph.startAngle = GetAngle(textBoxStartAngle.Text);
                textBoxStartAngle.Text = m_frameGraph.startAngle.ToString();
                Config.FileChange();
            }
        }
        /// <summary>
        /// Splits on commas and parses the first three pieces independently; int.Parse accepts
        /// surrounding spaces, a missing or bad piece becomes 0, and extra pieces are ignored. "10,
        /// 20, 30" gives 10, 20, 30; "5" gives 5, 0, 0 because parts[1] throws and is caught; "a,7"
        /// gives 0, 7, 0.
        /// </summary>
        private void TransLocation(string text, out int x, out int y, out int z)
        {
            string[] parts = text.Split(new char[] { ','});
            // Each out parameter is set before its try block because it must be assigned even when
            // that parse throws.
            x = 0;
            y = 0;
            z = 0;
            try
            {
                x = int.Parse(parts[0]);
            }
            catch
            {
            }
            try
            {
                y = int.Parse(parts[1]);
            }
            catch
            {
            }
            try
            {
                z = int.Parse(parts[2]);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Stores the parsed end point and rewrites the box in the canonical "x, y, z" form, so
        /// "1,2" is shown back as "1, 2, 0".
        /// </summary>
        private void TransEndLocation()
        {
            int x, y, z;
            this.TransLocation(textBoxEndLocation.Text, out x, out y, out z);
            m_frameGraph.endX = x;
            m_frameGraph.endY = y;
            m_frameGraph.endZ = z;
            textBoxEndLocation.Text = string.Format("{0}, {1}, {2}",
                    x, y, z);
        }

        /// <summary>
        /// Enter commits the end point the same way as losing focus.
        /// </summary>
        private void textBoxEndLocation_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                TransEndLocation();
                Config.FileChange();
            }
        }

        private void textBoxEndLocation_LostFocus(object sender, EventArgs e)
        {
            TransEndLocation();
            Config.FileChange();
        }

        /// <summary>
        /// Start-point counterpart of TransEndLocation; the two handlers below call it.
        /// </summary>
        private void TransStartLocation()
        {
            int x, y, z;
            this.TransLocation(textBoxStartLocation.Text, out x, out y, out z);
            m_frameGraph.startX = x;
            m_frameGraph.startY = y;
            m_frameGraph.startZ = z;
            textBoxStartLocation.Text = string.Format("{0}, {1}, {2}",
                    x, y, z);
            
        }
        private void textBoxStartLocation_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                TransStartLocation();
                Config.FileChange();
            }
        }

        private void textBoxStartLocation_LostFocus(object sender, EventArgs e)
        {
            TransStartLocation();
            Config.FileChange();
        }

        /// <summary>
        /// Fires on typing as well as on selection. While the Default entry is selected, the frame
        /// gets an empty name; otherwise it gets the box's current text, even if that text names no
        /// palette.
        /// </summary>
        private void comboBoxPalette_TextChanged(object sender, EventArgs e)
        {
            if (comboBoxPalette.SelectedIndex == 0)
            {
                m_frameGraph.palleteName = "";
            }
            else
            {
                m_frameGraph.palleteName = comboBoxPalette.Text;
            }
            Config.FileChange();
        }

        /// <summary>
        /// Every keystroke or selection stores the current text as the graph name and reports a
        /// change; the name is not checked against the list.
        /// </summary>
        private void comboBoxGraph_TextChanged(object sender, EventArgs e)
        {
            m_frameGraph.graphName = comboBoxGraph.Text;
            Config.FileChange();
        }
    }
}
