/*
 * Keeps an observable most-recently-used list. Touch moves an existing item, or inserts a new one,
 * to the front. It then trims items from the end until the count fits MaxItems.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Windows.Threading;

namespace Lanteno.Core
{
    [Serializable]
    public class MostRecentlyUsed<T>
        : System.Collections.ObjectModel.ObservableCollection<T>
    {
        private int _maxItems;

        public MostRecentlyUsed()
        {

        }

        public int MaxItems
        {
            get
            {
                // Zero counts as unset, so the first read stores and returns 8.
                if (_maxItems == 0)
                    _maxItems = 8;
                return _maxItems;
            }
            set
            {
                _maxItems = value;
                // Lowering the limit drops the oldest entries at once. For example, 8 items with a
                // limit of 5 leaves the first 5.
                while (this.Count > _maxItems)
                    this.RemoveAt(this.Count - 1);
            }
        }

        public void Touch(T item)
        {
            if (this.Contains(item) == true)
                this.Move(this.IndexOf(item), 0);
            else
                this.Insert(0, item);

            int maxItems = this.MaxItems;

            while (this.Count > maxItems)
                this.RemoveAt(this.Count - 1);
        }
    }
}
