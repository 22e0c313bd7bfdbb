using System.Windows.Forms;

namespace _3D_Telsavan.Forms
{
    public class FormRename : Form
    {
        public string m_name;

        public FormRename(string name)
        {
        }
    }
}
