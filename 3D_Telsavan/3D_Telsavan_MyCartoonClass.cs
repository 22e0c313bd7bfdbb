/*
 * Keeps named MyObject subclasses in an ordered list and treats the name as the key for lookup,
 * reordering, deletion and renaming. Find is the shared lookup, and NewObject, AddObject and
 * Rename all call it to avoid duplicate names, adding numeric suffixes when needed. Cartoon
 * gathers the palette, graph and index lists, four lists of animation elements and a config
 * holding DebugSolid entries.
 */
using System;
using _3D_Telsavan.View;
using System.Collections.Generic;
using _3D_Telsavan.Script;
namespace _3D_Telsavan
{
    [Serializable]
    public class SourceList<T> : ISourceList where T:MyObject,new()
    {
        private List<T> m_list = new List<T>();

        /// <summary>
        /// Returning the List enumerator lets foreach iterate directly over the stored items in
        /// order.
        /// </summary>
        public List<T>.Enumerator GetEnumerator()
        {
            return m_list.GetEnumerator();
        }

        public T this[int index]
        {
            get { return m_list[index]; }
            set { m_list[index] = value; }
        }

        public int Count
        {
            get { return m_list.Count; }
        }

        public void Clear()
        {
            m_list.Clear();
        }

        /// <summary>
        /// 下移到数据列表
        /// </summary>
        public int MoveDown(string name)
        {
            // Matches the first item whose Name equals the given name exactly, including case.
            var index = m_list.FindIndex(delegate(T t)
                {
                    return t.Name == name;
                });

            // Gives -1 when the name is missing or the item is already last. Example: [a,b,c] with
            // MoveDown("a") becomes [b,a,c] and returns 0, the old index.
            if (index >= 0 && index < m_list.Count - 1)
            {
                var item = m_list[index];
                m_list.Remove(item);
                m_list.Insert(index + 1, item);

                return index;
            }
            return -1;
        }

        /// <summary>
        /// 上移到数据列表
        /// </summary>
        public int MoveUp(string name)
        {
            var index = m_list.FindIndex(delegate(T t)
            {
                return t.Name == name;
            });

            // A missing name gives index -1, so this one check rejects both a missing item and the
            // first item.
            if (index > 0)
            {
                var item = m_list[index];
                m_list.Remove(item);
                m_list.Insert(index - 1, item);

                return index;
            }
            return -1;
        }

        /// <summary>
        /// 查询是否有此数据
        /// </summary>
        public MyObject Find(string name)
        {
            // Returns the first match or null; the result is typed MyObject, so callers needing T
            // must cast.
            return m_list.Find(delegate(T t)
                {
                    return t.Name == name;
                });
        }

        /// <summary>
        /// 删除此数据
        /// </summary>
        public void Delete(string name)
        {
            MyObject item = Find(name);
            if(item != null)
            {
                m_list.Remove((T)item);
            }
        }

        /// <summary>
        /// 增加数据
        /// </summary>
        public MyObject NewObject()
        {
            // The loop starts at 1, so the first name tried is the default name plus "_1", then
            // "_2", and so on. It returns null only if every suffix up to 99998 is taken.
            T aObject = new T();
            for (int i = 1; i < 99999; i++)
            {
                var name = aObject.Name + ((i == 0) ? ("") : ("_" + i));
                if (Find(name) == null)
                {
                    aObject.Name = name;
                    m_list.Add(aObject);
                    return aObject;
                }
            }
            return null;
        }

        /// <summary>
        /// 重命名
        /// </summary>
        public bool Rename(string oldName, string newName)
        {
            // Names containing '$', '{' or '}' are refused.
            if (newName.IndexOf('$') < 0 && newName.IndexOf('{') < 0 && newName.IndexOf('}') < 0)
            {
                var item = Find(oldName);
                // Renaming to the current name fails, because Find(newName) then finds the item
                // itself.
                if (item != null && Find(newName) == null)
                {
                    item.Name = newName;
                    return true;
                }
            }
            
            return false;
        }

        public bool AddObject(MyObject obj)
        {
            // On a clash the new name is built from DefaultName, not from the object's own name.
            // obj must be a T or the cast throws InvalidCastException.
            if (Find(obj.Name) != null)
            {
                for (int i = 1; i < 99999; i++)
                {
                    var name = obj.DefaultName + ((i == 0) ? ("") : ("_" + i));
                    if (Find(name) == null)
                    {
                        obj.Name = name;
                        m_list.Add((T)obj);
                        return true;
                    }
                }
            }
            else
            {
                m_list.Add((T)obj);
                return true;
            }
            return false;
        }
    }

    [Serializable]
    public class CartoonConfig
    {
        public int m_key1 = 0;
        public int m_key2 = 0;
        public int m_key3 = 0;
        public int m_key4 = 0;
        public int m_key5 = 0;
        public int m_key6 = 0;
        public int m_key7 = 0;
        /// <summary>
        /// DebugSolid entries kept with the config rather than in a SourceList, so they have no
        /// name uniqueness rules.
        /// </summary>
        public List<DebugSolid> m_displayList = new List<DebugSolid>();
    }

    public class Cartoon
    {
        public static Cartoon Instance;
        public CartoonConfig m_config = new CartoonConfig();

        public SourceList<PaletteData> m_palette = new SourceList<PaletteData>();
        public SourceList<GraphData> m_graph = new SourceList<GraphData>();
        public SourceList<IndexData> m_index = new SourceList<IndexData>();

        /// <summary>
        /// Always four separate groups, each keeping its own names, so the same name may appear in
        /// different groups.
        /// </summary>
        public SourceList<CartoonElement>[] m_cartoonGroups = new SourceList<CartoonElement>[] {
                    new SourceList<CartoonElement>(),
                    new SourceList<CartoonElement>(),
                    new SourceList<CartoonElement>(),
                    new SourceList<CartoonElement>(),
                };
    }

}
