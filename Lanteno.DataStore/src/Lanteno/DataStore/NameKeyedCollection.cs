using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using App;

namespace Lanteno.DataStore
{
    /// <summary>
    /// A collection of named items keyed by their names. An item renamed while in the collection is
    /// filed under its new name; a rename to a name another item holds is refused (it throws
    /// before the name changes).
    /// </summary>
    public class NameKeyedCollection<T> : KeyedCollection<String, T> where T : INamedItem
    {
        public NameKeyedCollection()
        {
        }

        protected override String GetKeyForItem(T item)
        {
            return item.Name;
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            Watch(item, true);
        }

        protected override void SetItem(int index, T item)
        {
            Watch(this[index], false);
            base.SetItem(index, item);
            Watch(item, true);
        }

        protected override void RemoveItem(int index)
        {
            Watch(this[index], false);
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (T item in this)
            {
                Watch(item, false);
            }
            base.ClearItems();
        }

        private void Watch(T item, bool watch)
        {
            INotifyPropertyChanging notifier = item as INotifyPropertyChanging;
            if (notifier == null)
            {
                return;
            }
            if (watch)
            {
                notifier.PropertyChanging += OnItemNameChanging;
            }
            else
            {
                notifier.PropertyChanging -= OnItemNameChanging;
            }
        }

        private void OnItemNameChanging(object sender, PropertyChangingEventArgs e)
        {
            PropertyChangingValueArgs args = e as PropertyChangingValueArgs;
            if (args != null && e.PropertyName == "Name")
            {
                ChangeItemKey((T)sender, (String)args.NewValue);
            }
        }
    }
}
