using System.Windows.Forms;

namespace _3D_Telsavan.Forms
{
    public class FormWord : Form
    {
        public string m_word = "";

        public FormWord()
        {
        }
    }
}
