// Stand-in for the non-generic sets of Iesi.Collections (ISet, ListSet), which the served
// Iesi.Collections 4.x packages no longer hold: a set kept in insertion order.
using System.Collections;

namespace Iesi.Collections
{
    public interface ISet
    {
        bool Contains(object o);
    }

    public class ListSet : ArrayList, ISet
    {
        public ListSet(ICollection initialValues)
        {
            foreach (object o in initialValues)
                if (!Contains(o)) Add(o);
        }
    }
}
