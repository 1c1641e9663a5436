// Stand-in for WPF's System.Windows.ResourceDictionary (PresentationFramework): keyed resources.
using System.Collections;

namespace System.Windows
{
    public class ResourceDictionary
    {
        private readonly Hashtable items = new Hashtable();

        public bool Contains(object key)
        {
            return items.Contains(key);
        }

        public object this[object key]
        {
            get { return items[key]; }
            set { items[key] = value; }
        }
    }
}
