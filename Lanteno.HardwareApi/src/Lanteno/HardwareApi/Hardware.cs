using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Runtime.Serialization;
using Lanteno.Core;

namespace Lanteno.HardwareApi {
	
	using Support;

		using App;
	/// <summary>
	/// Describes the minimal API for a hardware device connected to the system.
	/// </summary>
	[DataContract]
	public abstract class Hardware
		: NotifyValueChangedImpl, IExtensibleDataObject {
		
		#region Properties and fields

		/// <summary>
		/// Name of the data property of a processing block.
		/// </summary>
		private static readonly string DataPropertyName
			= ExpressionExtensions.GetDynamicMemberName((IConnectionModel block) => block.Data);

		/// <summary>
		/// Set to true if the device is available on the system.
		/// </summary>
		public bool IsAvailable {
			get { return _isAvailable; }
			
			protected set {
				// The notification is raised only on a real change. The same pattern is used by
				// the state properties below.
				if (_isAvailable != value) {
					_isAvailable = value;
					OnPropertyChanged(() => this.IsAvailable);
				}
			}
		} private bool _isAvailable = true;

		/// <summary>
		/// Set to true if the device is online (i.e. we open a connection to it)
		/// </summary>
		public bool IsOnline {
			get { return _isOnline; }

			protected set {
				if (_isOnline != value) {
					_isOnline = value;
					OnPropertyChanged(() => this.IsOnline);
				}
			}
		} private bool _isOnline = false;

		/// <summary>
		/// Indicates whether the Lanteno system can control the device or not.
		/// </summary>
		public bool IsAudioControllable {
			get { return _isAudioControllable; }

			protected set {
				if (_isAudioControllable != value) {
					_isAudioControllable = value;
					OnPropertyChanged(() => this.IsAudioControllable);
				}
			}
		} [DataMember(Name = "IsAudioControllable")] private bool _isAudioControllable = false;

		/// <summary>
		/// Indicates whether the Lanteno system can run the processing in the
		/// device or not. To be able to run the processing
		/// <see cref="IsAudioControllable"/> must be set to true. In addition,
		/// it requires support from the device and access to the
		/// content that needs to be processed (e.g. in the case of a receiver,
		/// if the device does not have a fixed analog connection to the sources).
		/// </summary>
		public bool IsAudioRunnable {
			get { return _isAudioRunnable; }

			protected set {
				if (value != _isAudioRunnable) {
					_isAudioRunnable = value;
					OnPropertyChanged(() => this.IsAudioRunnable);
				}
			}
		} private bool _isAudioRunnable = false;

		/// <summary>
		/// Indicates whether the Lanteno system should run the processing in
		/// the device or not. To be able to run the processing
		/// <see cref="IsAudioRunnable"/> must be set to true.
		/// </summary>
		public bool IsAudioRunning {
			get { return _isAudioRunning; }

			protected set {
				if (value != _isAudioRunning) {
					_isAudioRunning = value;
					OnPropertyChanged(() => this.IsAudioRunning);
				}
			}
		} private bool _isAudioRunning = false;

		/// <summary>
		/// Retrieves the polling interval of the device in milliseconds.
		/// </summary>
		/// <returns>Null unless a subclass provides an interval.</returns>
		public virtual uint? GetPollingIntervalMs() { return null; }

		/// <summary>
		/// Indicates whether the device supports volume control.
		/// </summary>
		public abstract bool SupportsVolumeControl();

		/// <summary>
		/// Indicates whether the device supports power control.
		/// </summary>
		public abstract bool SupportsPowerControl();

		/// <summary>
		/// Indicates whether the device supports input selection.
		/// </summary>
		public abstract bool SupportsInputSelection();

		/// <summary>
		/// Indicates whether the device supports speaker setup.
		/// </summary>
		public abstract bool SupportsSpeakerSetup();

		/// <summary>
		/// Indicates whether the device supports room correction.
		/// </summary>
		public abstract bool SupportsRoomCorrection();

		/// <summary>
		/// Indicates whether the device supports firmware updates.
		/// </summary>
		public abstract bool SupportsFirmwareUpdate();

		/// <summary>
		/// Indicates whether the device supports network control.
		/// </summary>
		public abstract bool SupportsNetworkControl();

		/// <summary>
		/// Hardware vendor.
		/// </summary>
		public abstract string Vendor { get; protected set; }

		/// <summary>
		/// Hardware vendor model name.
		/// </summary>
		public abstract string Model { get; protected set; }

		/// <summary>
		/// Refreshes the state of the device.
		/// </summary>
		public abstract void Refresh();

		/// <summary>
		/// List of processing diagram managers supported by this device.
		/// A developer may add new managers as needed.
		/// </summary>
		[DataMember(Name = "SupportedProcessingDiagramManagers")]
		protected ObservableCollection<IDataManager>
			_supportedProcessingDiagramManagers
				= new ObservableCollection<IDataManager>();

		/// <summary>
		/// List of processing diagram managers supported by this device.
		/// A developer may add new managers as needed.
		/// </summary>
		public ReadOnlyObservableCollection<IDataManager>
			SupportedProcessingDiagramManagers {
				get {
					// Created lazily as a live read-only wrapper, so later changes to the inner
					// collection show through it.
					if (_supportedReadOnly == null) {
						_supportedReadOnly
							= new ReadOnlyObservableCollection<IDataManager>(
								_supportedProcessingDiagramManagers);
					}
					return _supportedReadOnly;
				}
		} private ReadOnlyObservableCollection<IDataManager> _supportedReadOnly = null;

		/// <summary>
		/// The processing diagram type supported by the hardware device.
		/// Device specific hardware will either use the type directly or
		/// create a type that derives from this type.
		/// </summary>
		protected Type ProcessingDiagramType {
			get { return _processingDiagramType; }

			set {
				// The supported managers are rebuilt only when the type really changes.
				if (_processingDiagramType != value) {
					_processingDiagramType = value;
					RebuildSupportedManagers("ProcessingDiagramType");
				}
			}
		} [DataMember(Name = "ProcessingDiagramType")] private Type _processingDiagramType;

		/// <summary>
		/// Do all the updates in the processing diagram manager when the
		/// device receives a change event for
		/// <see cref="ProcessingDiagramType"/>. The following is done:
		///  - Update SupportedProcessingDiagramManagers
		/// </summary>
		protected virtual void RebuildSupportedManagers(string prop) {
			// Existing managers are cleared before the new one is built, so the list holds at most
			// one entry from this base method.
			CollectionHelper.ClearItems<IDataManager>(_supportedProcessingDiagramManagers);

			// The factory may return null, in which case the list stays empty.
			var manager = FactoryMethodAttribute.Create(ProcessingDiagramType, null);
			if (manager != null) {
				_supportedProcessingDiagramManagers.Add(manager);
			}
		}

		/// <summary>
		/// Performs a check to the input argument to make sure it is supported.
		/// </summary>
		/// <param name="obj">Object to check.</param>
		/// <returns>True if the device can accept and handle the passed in input.
		/// False otherwise.</returns>
		/// <remarks>Subclasses should override this method to make a more
		/// extensive parameter validation" to determine that this object can
		/// be loaded using the implementation.</remarks>
		public virtual bool IsDiagramTypeCompatible(ProcessingDiagram obj) {
			// The runtime type must match exactly; a subclass of ProcessingDiagramType is rejected
			// unless an override relaxes this.
			return ProcessingDiagramType.Equals(obj.GetType());
		}

		/// <summary>
		/// Set of parameters that influence how audio data is processed by
		/// Lanteno. This can also be used by applications to store locally
		/// derived device configuration parameters.
		/// </summary>
		public ProcessingDiagram ProcessingDiagram {
			get { return _processingDiagram; }

			set {
				// Reference equality is used on purpose: assigning the same instance does nothing,
				// while an equal but distinct diagram is still swapped in and rewired.
				if (!ReferenceEquals(_processingDiagram, value)) {
					// Validate before touching any state, so a rejected diagram leaves the old one
					// attached with its handlers intact.
					if (value != null && !IsDiagramTypeCompatible(value)) {
						throw new NotSupportedException("ProcessingDiagram not supported by this device.");
					}

					// Handlers must come off the old diagram and its blocks first; otherwise the
					// device would keep reacting to a diagram it no longer owns.
					if (_processingDiagram != null) {
						_processingDiagram.DataChanged -= this.HandleProcessingDiagramDataChanged;
						RemoveProcessingBlocksValueChanged();
					}

					_processingDiagram = value;
					OnPropertyChanged(() => this.ProcessingDiagram);

					if (_processingDiagram != null) {
						_processingDiagram.DataChanged += this.HandleProcessingDiagramDataChanged;
						AddProcessingBlocksValueChanged();
					}

					// Runs on every real replacement, including replacement with null, and only
					// after the new diagram's handlers are attached.
					NotifyDiagramReplaced();
				}
			}
		} [DataMember(Name = "ProcessingDiagram")] ProcessingDiagram _processingDiagram = null;

		private void HandleProcessingDiagramDataChanged(object sender, ValueChangedEventArgs e) {
			RaiseValueChanged(sender, e);
			// Changes bubbled up from anything other than the current diagram are forwarded but
			// not handled as device changes.
			if (sender == (object)this.ProcessingDiagram) {
				// A block change found anywhere in the chain wins over a diagram-level change, so
				// HandleDiagramChanged runs only when no BlockChangeArgs is present.
				BlockChangeArgs blockChange = FindBlockChange(e);
				if (blockChange != null) {
					HandleBlockChanged(blockChange);
					return;
				}
				HandleDiagramChanged(e);
			}
		}

		/// <summary>
		/// Walks the Inner chain to its end and keeps the last BlockChangeArgs seen, i.e. the
		/// innermost one. Returns null for a chain with none.
		/// </summary>
		private BlockChangeArgs FindBlockChange(ValueChangedEventArgs e) {
			BlockChangeArgs result = null;
			// The loop does not stop at the first match on purpose; an outer block change wrapping
			// an inner one yields the inner.
			for (ValueChangedEventArgs current = e; current != null; current = current.Inner) {
				BlockChangeArgs blockChange = current as BlockChangeArgs;
				if (blockChange != null) {
					result = blockChange;
				}
			}
			return result;
		}

		void RemoveProcessingBlocksValueChanged() {
			if (_processingDiagram != null) {
				foreach (var processingBlock in _processingDiagram.Blocks) {
					processingBlock.PropertyChanged -= this.HandleProcessingBlockPropertyChanged;
				}
				((INotifyCollectionChanged)_processingDiagram.Blocks).CollectionChanged -= this.HandleProcessingBlocksCollectionChanged;
			}
		}

		void AddProcessingBlocksValueChanged() {
			if (_processingDiagram != null) {
				foreach (var processingBlock in _processingDiagram.Blocks) {
					processingBlock.PropertyChanged += this.HandleProcessingBlockPropertyChanged;
				}
				((INotifyCollectionChanged)_processingDiagram.Blocks).CollectionChanged += this.HandleProcessingBlocksCollectionChanged;
			}
		}

		void HandleProcessingBlocksCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
			// A Reset action supplies no OldItems, so blocks cleared that way keep their
			// subscription.
			if (e.OldItems != null) {
				foreach (IConnectionModel oldItem in e.OldItems) {
					oldItem.PropertyChanged -= this.HandleProcessingBlockPropertyChanged;
				}
			}
			if (e.NewItems != null) {
				foreach (IConnectionModel newItem in e.NewItems) {
					newItem.PropertyChanged += this.HandleProcessingBlockPropertyChanged;
				}
			}
		}

		private void HandleProcessingBlockPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
			// Only a change to the Data property is forwarded. A null PropertyName, which by
			// convention means all properties, is not forwarded.
			if (DataPropertyName.Equals(e.PropertyName)) {
				// If the sender is not an IConnectionModel, the handler receives null.
				HandleBlockDataChanged(sender as IConnectionModel);
			}
		}

		/// <summary>
		/// Override this method to handle changes to the processing diagram
		/// that do not concern a single block.
		/// </summary>
		/// <param name="e">Change information.</param>
		protected abstract void HandleDiagramChanged(ValueChangedEventArgs e);

		/// <summary>
		/// Override this method to handle changes to diagram blocks.
		/// </summary>
		/// <param name="e">Block change information.</param>
		protected abstract void HandleBlockChanged(BlockChangeArgs e);

		/// <summary>
		/// This is called whenever a new <see cref="IConnectionModel.Data"/> object
		/// has been assigned to a <see cref="IConnectionModel"/>. New values should
		/// be updated on the hardware device.
		/// </summary>
		/// <param name="block">Processing block with the new
		/// <see cref="IConnectionModel.Data"/> object.</param>
		protected abstract void HandleBlockDataChanged(IConnectionModel block);

		/// <summary>
		/// This is called after changing a <see cref="ProcessingDiagram"/>
		/// as a result of user selection, loading a diagram from file/network
		/// or derived internally by Lanteno. The above activities are triggered
		/// by writing to <see cref="ProcessingDiagram"/>.
		/// This method must <i>not</i> recursively re-assign
		/// <see cref="ProcessingDiagram"/> or there will be an infinite loop.
		/// </summary>
		protected abstract void NotifyDiagramReplaced();

		#endregion

		#region IExtensibleDataObject Members

		/// <summary>
		/// Extension data kept during serialization round trips.
		/// </summary>
		public ExtensionDataObject ExtensionData {
			get { return _extensionData; }
			set { _extensionData = value; }
		} private ExtensionDataObject _extensionData;
		#endregion

		#region Firmware versions

		/// <summary>
		/// Version dictionary where the key is some label for the version while
		/// the value is the version information.
		/// </summary>
		public Dictionary<string, Version> VersionDictionary {
			get { return _versionDictionary; }
			private set { _versionDictionary = value; }
		} private Dictionary<string, Version> _versionDictionary;
		#endregion

		#region Device configuration parameters

		/// <summary>
		/// List of parameters that influence how audio data is processed by
		/// Lanteno.
		/// </summary>
		[DataMember(Name = "DeviceConfigurationParameters")]
		public ValueCollection DeviceConfigurationParameters {
			get { return _deviceConfigurationParameters; }
			private set { _deviceConfigurationParameters = value; }
		} ValueCollection _deviceConfigurationParameters;
		#endregion

		#region Constructors

		/// <summary>
		/// The diagram field is written directly so no change notification or NotifyDiagramReplaced
		/// call happens during construction.
		/// </summary>
		public Hardware() {
			this._processingDiagram = null;
			// This assignment goes through the setter, which calls the virtual
			// RebuildSupportedManagers before a derived constructor has run.
			this.ProcessingDiagramType = typeof (ProcessingDiagram);
			this.VersionDictionary = new Dictionary<string, Version>();
			this.DeviceConfigurationParameters = new ValueCollection();
		}
		#endregion

		/// <summary>
		/// This method is called after the object has been completely deserialized.
		/// It restores the transient state and reattaches the event handlers of
		/// the processing diagram.
		/// </summary>
		/// <param name="context">StreamingContext instance used during deserialization.</param>
		[OnDeserialized]
		void OnDeserialized(StreamingContext context) {
			// VersionDictionary is not a data member, so the serializer leaves it null. The
			// dictionary is recreated empty, and versions are not restored.
			this.VersionDictionary = new Dictionary<string, Version>();
			// Constructors and field initializers are skipped during deserialization, so the
			// default of true is set again here.
			this._isAvailable = true;

			// Event subscriptions are not serialized; a restored diagram has to be rewired or
			// block changes would go unseen. NotifyDiagramReplaced is not called on restore.
			if (this._processingDiagram != null) {
				this._processingDiagram.DataChanged += this.HandleProcessingDiagramDataChanged;
				AddProcessingBlocksValueChanged();
			}
		}
	}
}
