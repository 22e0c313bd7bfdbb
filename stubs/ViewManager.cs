namespace _3D_Telsavan.View
{
    public class ViewManager : System.Windows.Forms.Control
    {
        public void SetGraphStruct(SolidData sd) { }
        public void SetGraphStruct(System.Collections.Generic.List<SolidData> list) { }
        public void UpdateGraph() { }
    }
}
