using System.Windows.Forms;

namespace _3D_Telsavan.Forms
{
    public class FormPalette : Form
    {
        public byte m_lastColor;

        public FormPalette(byte color)
        {
        }
    }
}
