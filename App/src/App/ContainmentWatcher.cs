/*
 * Tracks whether one target value is present in a collection and keeps a Contains flag current as
 * that collection changes. The constructor rejects null arguments, takes an initial snapshot, and
 * registers with CollectionChangedEventManager, so the collection holds the watcher only weakly.
 * Each collection notification arrives in ReceiveWeakEvent, which rescans and assigns Contains;
 * its setter raises a property-changed notification only when the answer flips.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using System.Collections.Specialized;


namespace App
{
    public class ContainmentWatcher<T> : Lanteno.Core.NotifyPropertyChangedBase, IWeakEventListener
    {
        public ContainmentWatcher( T value, IEnumerable<T> items )
        {
            if ( value == null || items == null )
            {
                throw new ArgumentNullException();
            }

            this.target = value;
            this.items = items;
            // Set on the field rather than the property, so no notification fires during
            // construction.
            this.contains = this.items.Contains( Target );

            var notifyCollectionChanged = items as INotifyCollectionChanged;

            if ( notifyCollectionChanged == null )
            {
                throw new ArgumentException("items does not implement INotifyCollectionChanged weak event-pattern, acces to this Code may be inconsitency.");
            }

            CollectionChangedEventManager.AddListener( notifyCollectionChanged, this );
        }

        private readonly IEnumerable<T> items;
        private readonly T target;
        private bool contains;

      
        public T Target
        {
            get
            {
                return this.target;
            }
        }

        public bool Contains
        {
            get
            {
                return this.contains;
            }

            set
            {
                // Rescans often repeat the old answer, for example adding an unrelated item while
                // the target is present; this guard keeps those silent.
                if ( this.contains != value )
                {
                    this.contains = value;
                    this.RaisePropertyChangedFor( () => Contains );
                }
            }
        }

        public bool ReceiveWeakEvent( Type managerType, object sender, EventArgs e )
        {
            if ( typeof( CollectionChangedEventManager ).Equals( managerType ) )
            {
                if ( items.Equals( sender ) )
                {
                    this.Contains = this.items.Contains( Target );

                    return true;
                }
            }

            return false;
        }
    }
}
