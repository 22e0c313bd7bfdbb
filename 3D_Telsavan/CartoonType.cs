/*
 * Lists the three kinds of cartoon: normal, script and audio.
 */
namespace _3D_Telsavan
{
    public enum CartoonType
    {
        Normal,
        Script,
        Audio
    }
}
