using System.Windows.Forms;

namespace _3D_Telsavan.Forms
{
    public class FormScript : Form
    {
        

        public FormScript(string name, CartoonScript script)
        {
        }
    }
}
