/*
 * Contract for a list of MyObject items addressed by name: lookup, deletion, creation, renaming,
 * adding and moving up or down.
 */
namespace _3D_Telsavan
{
    internal interface ISourceList
    {
        MyObject Find(string name);
        void Delete(string name);
        MyObject NewObject();
        bool Rename(string oldName, string newName);
        bool AddObject(MyObject obj);
        int MoveUp(string name);
        int MoveDown(string name);
    }
}
