using System.Windows.Forms;

namespace _3D_Telsavan.Forms
{
    public class FormModifyPostion : Form
    {
        public delegate bool ModifyPostion(int start, int lenth);
        public event ModifyPostion m_modifyPostion;

        public FormModifyPostion(int start, int lenth)
        {
        }
    }
}
