using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Xml;
using Lanteno.Core;
using Support;

namespace Lanteno.HardwareApi
{
	/// <summary>
	/// This represents all the processing that will be done in the preamp profile and can be used to represent all 
	/// the processing to be done on any number of channels..
	/// </summary>
	[DataContract]
	public class ProcessingDiagram : NotifyValueChangedImpl, IDataManagerHost
	{
		/// <summary>
		/// Serialized under a fixed name, so renaming the field does not change the stored form;
		/// changing the Name breaks reading earlier data.
		/// </summary>
		[DataMember(Name = "Blocks")]
		private ObservableCollection<IConnectionModel> _blocks;
		/// <summary>
		/// Not serialized; built lazily by Blocks, so after deserialization it is null and gets
		/// rebuilt over the deserialized _blocks.
		/// </summary>
		private ReadOnlyObservableCollection<IConnectionModel> _blocksReadOnly;
		/// <summary>
		/// Every entry here must also be in _blocks; SetBlockRemovable and AddBlock keep that rule.
		/// </summary>
		[DataMember(Name = "RemovableBlocks")]
		private ObservableCollection<IConnectionModel> _removableBlocks;
		private ReadOnlyObservableCollection<IConnectionModel> _removableBlocksReadOnly;
		[DataMember(Name = "IsEditable")]
		private bool _isEditable;

		/// <summary>
		/// Derived classes fill this through BackingAvailableBlockTypes; callers only see the
		/// read-only wrapper.
		/// </summary>
		[DataMember(Name = "BackingAvailableBlockTypes")]
		private ObservableCollection<IDeviceHolder> _backingAvailableBlockTypes;
		private ReadOnlyObservableCollection<IDeviceHolder> _availableBlockTypes;

		/// <summary>
		/// Backing delegate for the ConnectionPointChanged event. It is not serialized, so a
		/// deserialized diagram or clone starts with no subscribers.
		/// </summary>
		private EventHandler<ConnectionEventArgs> _connectionPointChanged;

		[DataMember(Name = "DataManager")]
		private IDataManager _dataManager;

		/// <summary>
		/// Default constructor - to create a derived class.
		/// </summary>
		public ProcessingDiagram()
		{
			// The serializer does not run constructors, so a deserialized diagram gets these
			// collections from the stream instead of from here.
			this._blocks = new ObservableCollection<IConnectionModel>();
			this._removableBlocks = new ObservableCollection<IConnectionModel>();
			this._backingAvailableBlockTypes = new ObservableCollection<IDeviceHolder>();
		}

		/// <summary>
		/// Gets the blocks in the diagram..
		/// </summary>
		public ReadOnlyObservableCollection<IConnectionModel> Blocks
		{
			get
			{
				// Created once and cached, so every caller shares one wrapper that reflects later
				// changes to _blocks.
				if(this._blocksReadOnly == null)
				{
					this._blocksReadOnly = new ReadOnlyObservableCollection<IConnectionModel>(this._blocks);
				}
				return this._blocksReadOnly;
			}
		}

		/// <summary>
		/// Gets the list of blocks removable by the user in the diagram..
		/// </summary>
		public ReadOnlyObservableCollection<IConnectionModel> RemovableBlocks
		{
			get
			{
				if(this._removableBlocksReadOnly == null)
				{
					this._removableBlocksReadOnly = new ReadOnlyObservableCollection<IConnectionModel>(this._removableBlocks);
				}
				return this._removableBlocksReadOnly;
			}
		}

		/// <summary>
		/// Sets if the block is user removable..
		/// </summary>
		/// <param name="block">The block.</param>
		/// <param name="removable">True if removable.</param>
		protected void SetBlockRemovable(IConnectionModel block, bool removable)
		{
			// Only blocks already in the diagram can be marked; otherwise RemovableBlocks could
			// hold blocks missing from Blocks.
			if(!this.Blocks.Contains(block))
			{
				throw new Exception(SR.ProcessingDiagramBlockMemberNonExist);
			}
			if(removable)
			{
				// The Contains checks make repeat calls harmless: marking twice adds no duplicate,
				// and unmarking a block that is not removable does nothing.
				if(!this._removableBlocks.Contains(block))
				{
					this._removableBlocks.Add(block);
				}
			}
			else
			{
				if(this._removableBlocks.Contains(block))
				{
					bool result = this._removableBlocks.Remove(block);
				}
			}
		}

		/// <summary>
		/// A value indicating if the diagram is editable or not..
		/// N.B. The diagram needs to be editable to be able to use <see cref="ProcessingDiagram.AddBlock"/>, <see cref="ProcessingDiagram.RemoveBlock"/>.
		/// N.B. Although this exposes a way to allow the diagram to be edited it is up to the derived class whether it allows the diagram to be edited
		/// based on certain modifications.
		/// </summary>
		public bool IsEditable
		{
			get
			{
				return this._isEditable;
			}
			protected internal set
			{
				// Raises PropertyChanged only on a real change; setting the same value is silent.
				if(value != this._isEditable)
				{
					this._isEditable = value;
					this.OnPropertyChanged(() => this.IsEditable);
				}
			}
		}

		/// <summary>
		/// Gets the reference to the collection of available block types..
		/// </summary>
		protected ObservableCollection<IDeviceHolder> BackingAvailableBlockTypes
		{
			get
			{
				return this._backingAvailableBlockTypes;
			}
		}

		/// <summary>
		/// Gets the list of available block types..
		/// </summary>
		public ReadOnlyObservableCollection<IDeviceHolder> AvailableBlockTypes
		{
			get
			{
				if(this._availableBlockTypes == null)
				{
					this._availableBlockTypes = new ReadOnlyObservableCollection<IDeviceHolder>(this._backingAvailableBlockTypes);
				}
				return this._availableBlockTypes;
			}
		}

		/// <summary>
		/// Generates a block..
		/// </summary>
		/// <param name="availableBlockType">The available block type..</param>
		/// <returns>The block to add to the diagram.</returns>
		public virtual IConnectionModel CreateBlock(IDeviceHolder availableBlockType)
		{
			// Throws NullReferenceException if availableBlockType is null; derived classes may
			// override this to build blocks another way.
			return availableBlockType.GetConnections();
		}

		/// <summary>
		/// Adds a block to the diagram..
		/// </summary>
		/// <param name="block">The block to add.</param>
		/// <param name="userRemovableBlock">Specify true to be able to remove the block from the diagram.</param>
		public virtual void AddBlock(IConnectionModel block, bool userRemovableBlock)
		{
			// A block may appear only once, so each event handler is hooked up exactly once per
			// block.
			if(this.Blocks.Contains(block))
			{
				throw new NotSupportedException(SR.ProcessingDiagramTriedToAddExistingBlock);
			}
			this._blocks.Add(block);
			if(userRemovableBlock)
			{
				this._removableBlocks.Add(block);
			}
			// Forwards the block's data changes as this diagram's ValueChanged; RemoveBlock and
			// OnDeserialized must match this subscription.
			block.DataChanged += this.Block_DataDirtied;
			// Subscribe to the collection first, then hook the sinks that already exist; sinks
			// added later are hooked by SinkConnectionPoints_CollectionChanged.
			if(block.SinkConnectionPoints != null)
			{
				((INotifyCollectionChanged)block.SinkConnectionPoints).CollectionChanged += this.SinkConnectionPoints_CollectionChanged;
				this.HandleSinkConnectionChanged(Enumerable.Empty<SinkConnectionPoint>(), block.SinkConnectionPoints);
			}
		}

		/// <summary>
		/// Removes a user removable block..
		/// </summary>
		/// <param name="block">The block to remove.</param>
		/// <remarks>N.B. All the source and sink connection points of the block will be removed from the diagram.</remarks>
		public virtual void RemoveBlock(IConnectionModel block)
		{
			if(block == null)
			{
				throw new ArgumentNullException();
			}
			// Only blocks marked removable can be removed; this also rejects blocks that are not
			// in the diagram.
			if(!this._removableBlocks.Contains(block))
			{
				throw new NotSupportedException(SR.ProcessingDiagramTriedToRemoveNonUserRemovableBlock);
			}
			
			// The block is refreshed and reset while it is still in the diagram, so change notices
			// it raises now still reach this diagram's listeners.
			block.Refresh();
			block.Reset();

			//  N.B remove the block..
			bool result = this._blocks.Remove(block);
			result = this._removableBlocks.Remove(block);
			// Each handler attached in AddBlock is detached here, so a removed block no longer
			// raises events through the diagram and the block does not keep a reference to it.
			block.DataChanged -= this.Block_DataDirtied;
			if(block.SinkConnectionPoints != null)
			{
				((INotifyCollectionChanged)block.SinkConnectionPoints).CollectionChanged -= this.SinkConnectionPoints_CollectionChanged;
				this.HandleSinkConnectionChanged(block.SinkConnectionPoints, Enumerable.Empty<SinkConnectionPoint>());
			}
		}

		private void Block_DataDirtied(object sender, ValueChangedEventArgs e)
		{
			this.RaiseValueChanged(sender, e);
		}

		/// <summary>
		/// Gets the block containing the source connection point that feeds the specified sink connection point..
		/// </summary>
		/// <param name="tag">The sink connection point to search for..</param>
		/// <returns>Null if not found, else the block.</returns>
		public IConnectionModel FindBlockBySource(SinkConnectionPoint tag)
		{
			foreach(IConnectionModel block in this._blocks)
			{
				foreach(SourceConnectionPoint sourceConnectionPoint in block.SourceConnectionPoints)
				{
					// Compares references. Returns the first block whose source feeds tag; a tag
					// with no source matches nothing.
					if(tag.Source == sourceConnectionPoint)
					{
						return block;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Gets the block containing the specified connection point..
		/// </summary>
		/// <param name="tag">The connection point to search for.</param>
		/// <returns>Null if not found, else the block containing the connection point.</returns>
		public IConnectionModel FindBlockByConnectionPoint(ConnectionPoint tag)
		{
			foreach(IConnectionModel block in this.Blocks)
			{
				// A connection point that is neither sink nor source never matches, so the result
				// is null.
				if(tag is SinkConnectionPoint)
				{
					if (block.SinkConnectionPoints.Contains(tag as SinkConnectionPoint))
					{
						return block;
					}
				}
				else if(tag is SourceConnectionPoint)
				{
					if (block.SourceConnectionPoints.Contains(tag as SourceConnectionPoint))
					{
						return block;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Handles the CollectionChanged event of the SinkConnectionPoints control..
		/// </summary>
		/// <param name="sender">Source of the event..</param>
		/// <param name="e"><see cref="NotifyCollectionChangedEventArgs"/> instance containing the event data..</param>
		private void SinkConnectionPoints_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			// A Reset notice has no OldItems, so nothing is unhooked for it. The empty arrays let
			// the handler run the same way for every action.
			SinkConnectionPoint[] oldItems = e.OldItems == null ? new SinkConnectionPoint[0] : e.OldItems.OfType<SinkConnectionPoint>().ToArray();
			SinkConnectionPoint[] newItems = e.NewItems == null ? new SinkConnectionPoint[0] : e.NewItems.OfType<SinkConnectionPoint>().ToArray();
			this.HandleSinkConnectionChanged(oldItems, newItems);
		}

		/// <summary>
		/// Handles the sink connection changed..
		/// </summary>
		/// <param name="oldSinkConnectionPoints">Old collections of sink connection points..</param>
		/// <param name="newSinkConnectionPoints">New collections of sink connection points..</param>
		private void HandleSinkConnectionChanged(IEnumerable<SinkConnectionPoint> oldSinkConnectionPoints, IEnumerable<SinkConnectionPoint> newSinkConnectionPoints)
		{
			// New sinks are hooked before old ones are unhooked. For a Replace that keeps the same
			// point, the point stays subscribed.
			foreach (SinkConnectionPoint newSinkConnectionPoint in newSinkConnectionPoints)
			{
				newSinkConnectionPoint.ConnectionPointChanged += this.ConnectionPoint_DataDirtied;
			}
			foreach (SinkConnectionPoint oldSinkConnectionPoint in oldSinkConnectionPoints)
			{
				oldSinkConnectionPoint.ConnectionPointChanged -= this.ConnectionPoint_DataDirtied;
			}
		}

		/// <summary>
		/// Handles the ConnectionPointChanged event of a sink connection point..
		/// </summary>
		/// <param name="sender">Source of the event..</param>
		/// <param name="e">The <see cref="ConnectionEventArgs"/> instance containing the event data..</param>
		private void ConnectionPoint_DataDirtied(object sender, ConnectionEventArgs e)
		{
			this.RaiseConnectionPointChanged(sender, e);
		}

		/// <summary>
		/// Called to handle connection point changes that have occurred in the sink connection points of the blocks contained within this diagram.
		/// </summary>
		/// <param name="sender">The connection point that changed.</param>
		/// <param name="e">Event parameters.</param>
		protected virtual void RaiseConnectionPointChanged(object sender, ConnectionEventArgs e)
		{
			// Copy the delegate first, so a handler removed on another thread between the check
			// and the call cannot cause a null call.
			EventHandler<ConnectionEventArgs> temp = this._connectionPointChanged;
			if (temp != null)
			{
				temp(this, e);
			}
		}

		/// <summary>
		/// Occurs when a sink connection point of a block in the diagram changes..
		/// </summary>
		public event EventHandler<ConnectionEventArgs> ConnectionPointChanged
		{
			add
			{
				// Lock-free add: retry the Combine until no other thread has changed the field
				// between the read and the swap.
				EventHandler<ConnectionEventArgs> oldValue;
				EventHandler<ConnectionEventArgs> current = this._connectionPointChanged;
				do
				{
					oldValue = current;
					EventHandler<ConnectionEventArgs> newValue = (EventHandler<ConnectionEventArgs>)Delegate.Combine(oldValue, value);
					current = Interlocked.CompareExchange(ref this._connectionPointChanged, newValue, oldValue);
				} while (current != oldValue);
			}
			// Same compare-and-swap loop as add, using Delegate.Remove.
			remove
			{
				EventHandler<ConnectionEventArgs> oldValue;
				EventHandler<ConnectionEventArgs> current = this._connectionPointChanged;
				do
				{
					oldValue = current;
					EventHandler<ConnectionEventArgs> newValue = (EventHandler<ConnectionEventArgs>)Delegate.Remove(oldValue, value);
					current = Interlocked.CompareExchange(ref this._connectionPointChanged, newValue, oldValue);
				} while (current != oldValue);
			}
		}

		/// <summary>
		/// Called after deserialization from the proxy, when the implementing class needs to re-hook up things the serializer cannot.
		/// </summary>
		/// <param name="context">The context of deserialization.</param>
		[OnDeserialized]
		private void OnDeserialized(StreamingContext context)
		{
			// Event subscriptions are not serialized, so every block and sink is hooked again
			// here. Unlike AddBlock, this assumes SinkConnectionPoints is never null.
			List<SinkConnectionPoint> sinkConnectionPoints = new List<SinkConnectionPoint>();
			foreach (IConnectionModel block in this._blocks)
			{
				block.DataChanged += this.Block_DataDirtied;
				((INotifyCollectionChanged)block.SinkConnectionPoints).CollectionChanged += this.SinkConnectionPoints_CollectionChanged;
				foreach (SinkConnectionPoint sinkConnectionPoint in block.SinkConnectionPoints)
				{
					sinkConnectionPoints.Add(sinkConnectionPoint);
				}
			}
			this.HandleSinkConnectionChanged(Enumerable.Empty<SinkConnectionPoint>(), sinkConnectionPoints);
		}

		/// <summary>
		/// Clones this instance..
		/// </summary>
		/// <returns>The clone of this instance..</returns>
		public ProcessingDiagram CloneDiagram()
		{
			// Deep copy by round trip. NetDataContractSerializer stores type information, so
			// derived diagram and block types come back as the same types.
			using (Stream stream = new MemoryStream())
			{
				XmlDictionaryWriter writer = XmlDictionaryWriter.CreateTextWriter(stream);
				NetDataContractSerializer serializer = new NetDataContractSerializer();
				serializer.WriteObject(stream, this);
				// Rewind to the start so ReadObject reads what was just written.
				long streamposn = stream.Seek(0, SeekOrigin.Begin);
				// OnDeserialized runs on the copy, so its blocks forward events to the copy.
				// Subscribers to this instance are not carried over.
				return (ProcessingDiagram)serializer.ReadObject(stream);
			}
		}

		/// <summary>
		/// Gets or sets the instance of the data manager..
		/// </summary>
		public IDataManager DataManager
		{
			get
			{
				return this._dataManager;
			}
			set
			{
				// Write-once: the first non-null value is kept, null is rejected, and any later
				// set throws.
				if (this._dataManager == null)
				{
					if (value == null)
					{
						throw new ArgumentNullException();
					}
					this._dataManager = value;
					this.OnPropertyChanged(() => this.DataManager);
				}
				else
				{
					throw new Exception(SR.ManagerIsInReadOnlyModeBecauseDiagramIsInitialized);
				}
			}
		}
	} // class ProcessingDiagram
} // namespace Lanteno.HardwareApi
