/*
 * Edits one FrameTitle in place through a panel of combo boxes and a text box. The constructor
 * labels the controls from Language, fills the graph, index and palette lists from
 * Cartoon.Instance, and shows the title's current values. It attaches handlers only after that, so
 * the initial fill reports no change. Name boxes commit on every text change, the style box on
 * selection, and the height box on Enter or loss of focus; each commit writes into m_title and
 * calls Config.FileChange.
 */
using System;
using System.Windows.Forms;

namespace _3D_Telsavan.Controls
{
    public partial class PropertyTitle : UserControl
    {
        private FrameTitle m_title;

        public PropertyTitle(FrameTitle title)
        {
            this.InitializeComponent();
            m_title = title;

            labelGraph.Text = Language.SourceGraph + Language.LabelName + ":";
            labelPalette.Text = Language.SourcePalette + Language.LabelName + ":";
            labelIndex.Text = Language.SourceIndex + Language.LabelName + ":";
            labelStyle.Text = Language.LabelStyle + ":";
            labelHigh.Text = Language.LabelHigh + ":";

            comboBoxStyle.Items.Add(Language.EditStyle_1);
            comboBoxStyle.Items.Add(Language.EditStyle_2);
            // Style items are added in the order of the PlayStyle values, since the list position
            // is cast to and from that enum.
            comboBoxStyle.SelectedIndex = (int)m_title.style;
            textBoxHigh.Text = title.high.ToString();

            foreach (GraphData d in Cartoon.Instance.m_graph)
            {
                comboBoxGraph.Items.Add(d.Name);
                comboBoxGraph.AutoCompleteCustomSource.Add(d.Name);
            }
            // Set through Text so a stored name missing from the list still appears.
            comboBoxGraph.Text = m_title.graphName;

            foreach (IndexData d in Cartoon.Instance.m_index)
            {
                comboBoxIndex.Items.Add(d.Name);
                comboBoxIndex.AutoCompleteCustomSource.Add(d.Name);
            }
            // Same as the graph box: a stored index name is shown even if no IndexData carries it.
            comboBoxIndex.Text = m_title.indexName;


            // Position 0 is Default and stands for an empty palleteName, matching
            // comboBoxPalette_TextChanged.
            comboBoxPalette.Items.Add(Language.Default);
            comboBoxPalette.AutoCompleteCustomSource.Add(Language.Default);
            foreach (PaletteData d in Cartoon.Instance.m_palette)
            {
                comboBoxPalette.Items.Add(d.Name);
                comboBoxPalette.AutoCompleteCustomSource.Add(d.Name);
            }
            if (m_title.palleteName == "")
            {
                comboBoxPalette.SelectedIndex = 0;
            }
            else
            {
                comboBoxPalette.Text = m_title.palleteName;
            }
            // Handlers come last so the values loaded above do not trigger Config.FileChange.
            comboBoxGraph.TextChanged += new EventHandler(comboBoxGraph_TextChanged);
            comboBoxPalette.TextChanged += new EventHandler(comboBoxPalette_TextChanged);
            comboBoxIndex.TextChanged +=new EventHandler(comboBoxIndex_TextChanged);
            comboBoxStyle.SelectedIndexChanged += new EventHandler(comboBoxStyle_SelectedIndexChanged);
            textBoxHigh.LostFocus +=new EventHandler(textBoxHigh_LostFocus);
            textBoxHigh.KeyPress+=new KeyPressEventHandler(textBoxHigh_KeyPress);
        }
        /// <summary>
        /// Parses as a 16-bit short and widens to int, so only -32768 to 32767 survives; anything
        /// else, including empty text, becomes 0, and the box is rewritten with that value. "120"
        /// stays 120, while "70000" becomes 0.
        /// </summary>
        private void UpdateHigh()
        {
            int high = 0;
            try
            {
                high = short.Parse(textBoxHigh.Text);
            }
            catch
            {
            }
            m_title.high = high;
            textBoxHigh.Text = high.ToString();
        }

        /// <summary>
        /// Enter (KeyChar '\r') commits the height the same way as losing focus.
        /// </summary>
        private void textBoxHigh_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                UpdateHigh();
                Config.FileChange();
            }
        }

        private void textBoxHigh_LostFocus(object sender, EventArgs e)
        {
            this.UpdateHigh();
            Config.FileChange();
        }

        private void comboBoxStyle_SelectedIndexChanged(object sender, EventArgs e)
        {
            m_title.style = (FrameTitle.PlayStyle)comboBoxStyle.SelectedIndex;
            Config.FileChange();
        }

        private void comboBoxIndex_TextChanged(object sender, EventArgs e)
        {
            m_title.indexName = comboBoxIndex.Text;
            Config.FileChange();
        }

        /// <summary>
        /// The Default entry at position 0 is stored as an empty name; any other text is stored as
        /// typed.
        /// </summary>
        private void comboBoxPalette_TextChanged(object sender, EventArgs e)
        {
            if (comboBoxPalette.SelectedIndex == 0)
            {
                m_title.palleteName = "";
            }
            else
            {
                m_title.palleteName = comboBoxPalette.Text;
            }
            Config.FileChange();
        }

        private void comboBoxGraph_TextChanged(object sender, EventArgs e)
        {
            m_title.graphName = comboBoxGraph.Text;
            Config.FileChange();
        }

        
    }
}
