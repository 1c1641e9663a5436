using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using Lanteno.Core;
using Support;

using App;
namespace Lanteno.HardwareApi
{
	/// <summary>
	/// Base class that represents a range of possible values for state channels.
	/// </summary>
	[DataContract]
	public class ValueCollection<T> : ValueCollectionBase, ICollection<T> where T : IDataChangeNotifier
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="T:ValueCollection"/> class.
		/// </summary>
		public ValueCollection()
		{
		}
		
		/// <summary>
		/// See <see cref="ICollection&lt;T&gt;"/>
		/// </summary>
		public void Add(T item)
		{
			this.BackingCollection.Add(item);
		}

		/// <summary>
		/// See <see cref="ICollection&lt;T&gt;"/>
		/// </summary>
		public void Clear()
		{
			this.BackingCollection.Clear();
		}

		/// <summary>
		/// See <see cref="ICollection&lt;T&gt;"/>
		/// </summary>
		public bool Contains(T item)
		{
			return this.BackingCollection.Contains(item);
		}

		/// <summary>
		/// See <see cref="ICollection&lt;T&gt;"/>
		/// </summary>
		public void CopyTo(T[] array, int arrayIndex)
		{
			// Throws if array is too short for Count items starting at arrayIndex.
			Array.Copy(this.BackingCollection.ToArray(), 0, array, arrayIndex, this.BackingCollection.Count);
		}

		/// <summary>
		/// See <see cref="ICollection&lt;T&gt;"/>
		/// </summary>
		public bool IsReadOnly
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// See <see cref="ICollection&lt;T&gt;"/>
		/// </summary>
		public bool Remove(T item)
		{
			return this.BackingCollection.Remove(item);
		}

		/// <summary>
		/// See <see cref="ValueCollectionBase"/>.
		/// </summary>
		public new IEnumerator<T> GetEnumerator()
		{
			// Enumerates the backing collection through WeakCollectionEnumerator. The class uses
			// new rather than override, so which GetEnumerator runs depends on the static type of
			// the variable.
			return new ValueCollectionBase.WeakCollectionEnumerator<ObservableCollection<IDataChangeNotifier>, T>(this.BackingCollection);
		}

		/// <summary>
		/// Gets a value indicating if the this value collection can be cloned.
		/// </summary>
		public override bool CanClone
		{
			get
			{
				// The exact type is cloned item by item, so every item must be cloneable. A
				// subclass instead needs a copy constructor, found by
				// CloneExtensions.GetCopyConstructor.
				if (this.GetType().Equals(typeof(ValueCollection<T>)))
				{
					// An empty collection can be cloned, because Any over no items is false.
					return !this.BackingCollection.Any(stateChannelValue => !CloneExtensions.CanDeepClone(stateChannelValue));
				}
				return CloneExtensions.GetCopyConstructor(this) != null;
			}
		}

		/// <summary>
		/// Clones this instance..
		/// </summary>
		/// <returns>The clone of this instance..</returns>
		public override object Clone()
		{
			if (!this.CanClone)
			{
				throw new NotSupportedException(SR.TriedToCloneNonCloneableValueCollection);
			}
			if (this.GetType().Equals(typeof(ValueCollection<T>)))
			{
				ValueCollection<T> item = new ValueCollection<T>();
				// Each item is cast to ICloneable; an item that is not ICloneable throws
				// InvalidCastException here.
				foreach (ICloneable cloneableItem in this)
				{
					item.Add((T)CloneExtensions.DeepClone(cloneableItem));
				}
				return item;
			}
			// A subclass is copied through its own copy constructor, so the copy has the
			// subclass's runtime type.
			return CloneExtensions.GetCopyConstructor(this).Invoke(new object[] { this });
		}
	} // class ValueCollection
} // namespace Lanteno.HardwareApi
