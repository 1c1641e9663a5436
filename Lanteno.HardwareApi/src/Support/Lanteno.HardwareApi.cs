/*
 * Provides reflection helpers, event-argument types and weak-event wiring for channels, plus
 * serializable numeric ranges that convert between units. FactoryMethodAttribute.Create looks for
 * a public static method marked with the attribute and calls it with a DataFactory to build an
 * IDataManager. AutoInvokeAttribute runs the parameterless static methods marked with it.
 * ChannelMatchListener recomputes whether a channel matches a collection whenever events arrive,
 * and ChannelChangedEventManager routes a ChannelTag's PropertyChanging2 event to its
 * DeliverEvent. Range stores each value together with the unit selected when it was set and
 * converts it to the current unit on read; RangeDictionary keys NamedRange instances by ID.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Diagnostics;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows;
using System.Collections.Specialized;


using Lanteno.Core;
using Lanteno.HardwareApi;

namespace Support {
	[AttributeUsageAttribute(AttributeTargets.Method)]
	public class FactoryMethodAttribute : Attribute 
	{
		/// <summary>
		/// Built on the first call to Create and reused after that. It only sees attributes
		/// declared directly on the method, because inherit is false.
		/// </summary>
		static Func<MethodInfo, bool> _hasAttribute;
		public FactoryMethodAttribute() {}

		public static IDataManager Create(Type type, DataFactory factory){
			MethodInfo[] methods = type.GetMethods(BindingFlags.Static | BindingFlags.Public);
			if (_hasAttribute == null)
			{
				_hasAttribute = new Func<MethodInfo, bool>((candidate) =>
					candidate.GetCustomAttributes(typeof(FactoryMethodAttribute), false).Any()
				);
				
			}
			// If several methods carry the attribute, the first one returned wins, and reflection
			// does not guarantee the order of GetMethods.
			MethodInfo method = methods.Where(_hasAttribute).FirstOrDefault();

			string Err = "";
			if (method != null)
			{
				try
				{
					// The target must accept exactly one argument that a DataFactory can be passed
					// to. A wrong signature makes Invoke throw, and the catch below records that
					// message.
					var result = method.Invoke(null, new object[] {factory});
					// A non-null result that is not an IDataManager throws InvalidCastException,
					// which is caught below. A null result is returned as null.
					return (IDataManager) result;
				}
				catch (Exception ex)
				{
					// Exceptions thrown inside the invoked method arrive wrapped in
					// TargetInvocationException, so this holds the wrapper's message.
					Err = ex.Message;
				}
			}
			else
			{
				Err = "Type "  + type.Name + " does no have a ModelDetectorMethodAttribute.";
			}
			// Both failure paths end here: the error is traced and null is returned, so callers
			// must check for null rather than catch.
			Trace.WriteLine("Exception invoking device detector method: " + Err);
			
			return null;
		}
	}

	public class ConnectionEventArgs : EventArgs
	{
		private ToggleState _status;
		private SourceConnectionPoint _source;
		private SinkConnectionPoint _sink;

		public ConnectionEventArgs(SourceConnectionPoint source, SinkConnectionPoint sink, ToggleState status)
		{
			_source = source;
			_sink = sink;
			_status = status;
		}

		public ToggleState Status
		{
			get { return _status; }
		}
		public SourceConnectionPoint Source
		{
			get { return _source; }
		}
		public SinkConnectionPoint Sink
		{
			get { return _sink; }
		}
	}


	/// <summary>
	/// Pairs a caller-supplied TData payload with a live flag saying whether _channel currently
	/// matches _collection.
	/// </summary>
	public class ChannelMatchListener<TData> : NotifyPropertyChangingImpl, IWeakEventListener
	{
		private readonly Channel _channel;
		private readonly ChannelCollection _collection;
		private readonly TData _data;
		private bool _matches;

		public ChannelMatchListener(Channel channel, ChannelCollection collection, TData data)
		{
			_channel = channel;
			_collection = collection;
			_data = data;

			// Sets the initial value before subscribing, so no change notification is raised for
			// it.
			_matches = collection.Matches(channel);

			IWeakEventListener listener = this;

			CollectionChangedEventManager.AddListener(collection, listener);
			// The same listener is also registered for collection.AllChannels. Events from either
			// source go to ReceiveWeakEvent.
			BlockEventListener.AddListener(collection.AllChannels, this);
		}

		/// <summary>
		/// Ignores which manager, sender and args raised the event and simply re-evaluates the
		/// match. Returning true tells the manager the event was handled.
		/// </summary>
		public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
		{
			Matches = _collection.Matches(_channel);
			return true;
		}

		public TData Data
		{
			get
			{
				return _data;
			}
		}

		public bool Matches
		{
			get
			{
				return _matches;
			}
			private set
			{
				// Notifies only when the result actually changes, so repeated events that give the
				// same answer stay silent.
				if (value != _matches)
				{
					_matches = value;
					OnPropertyChanged(() => Matches);
				}
			}
		}
	}

	public class ChannelChangedEventArgs : EventArgs
	{
		private ChannelTag _channelTag;
		private ChannelMetadata _changedData;

		public ChannelTag ChannelTag
		{
			get
			{
				return _channelTag;
			}
			private set
			{
				_channelTag = value;
			}
		}

		public ChannelMetadata ChangedData
		{
			get
			{
				return _changedData;
			}
			private set
			{
				_changedData = value;
			}
		}

		public ChannelChangedEventArgs(ChannelTag channelTag, ChannelMetadata changedData)
		{
			ChannelTag = channelTag;
			ChangedData = changedData;
		}

	}


	public sealed class ChannelChangedEventManager : WeakEventManagerBase
	{
		public static void AddListener(ChannelTag source, IWeakEventListener listener)
		{
			// Registration goes through the shared manager instance for this type.
			WeakEventManagerBase.GetCurrentManager<ChannelChangedEventManager>().ProtectedAddListener(source, listener);
		}

		public static void RemoveListener(ChannelTag source, IWeakEventListener listener)
		{
			WeakEventManagerBase.GetCurrentManager<ChannelChangedEventManager>().ProtectedRemoveListener(source, listener);
		}

		protected override void StartListening(object source)
		{
			// Sources that are not a ChannelTag are ignored without error.
			ChannelTag tag = source as ChannelTag;
			if (tag != null)
				tag.PropertyChanging2 += new EventHandler<ChannelChangedEventArgs>(DeliverEvent);
		}

		protected override void StopListening(object source)
		{
			ChannelTag tag = source as ChannelTag;
			if (tag != null)
				tag.PropertyChanging2 -= new EventHandler<ChannelChangedEventArgs>(DeliverEvent);
		}
	}

	[AttributeUsageAttribute(AttributeTargets.Method)]
	class AutoInvokeAttribute : Attribute
	{
		public AutoInvokeAttribute()
		{

		}
		/// <summary>
		/// Invokes every static method, public or not, that is marked with AutoInvoke. Marked
		/// methods that take parameters are skipped silently. Exceptions propagate wrapped in
		/// TargetInvocationException.
		/// </summary>
		public static void InvokeAttributedMethods(Type type)
		{
			var methods = type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
			foreach (MethodInfo method in methods)
			{
				object[] attributes = method.GetCustomAttributes(typeof(AutoInvokeAttribute), false);
				if (attributes.Length > 0)
				{
					if (method.GetParameters().Length == 0)
					{
						method.Invoke(null, new object[0]);
					}
				}
			}
		}
	}

	public static class ConversionExtensions
	{
		public static IItemCollection<IChannelHolder> AsObservableSequence(this IChannelCollection collection)
		{
			// An implicit reference conversion, so the same instance is returned and nothing is
			// copied.
			IItemCollection<IChannelHolder> sequence = collection;
			return sequence;
		}
	}
}
namespace Lanteno.HardwareApi
{
	using Support;

	using App;
	[DataContractAttribute]
	public class RangeDictionary : NameImpl
	{
		private Dictionary<string,NamedRange> _ranges;

		public RangeDictionary(string Name)
		{
			this.Name = Name;
			// DataContractSerializer does not run constructors, so after deserialization Ranges
			// holds the serialized dictionary.
			Ranges = new Dictionary<string,NamedRange>();
		}

		[DataMemberAttribute(Name="Ranges")]
		public Dictionary<string,NamedRange> Ranges
		{
			get
			{
				return _ranges;
			}
			private set
			{
				_ranges = value;
			}
		}

		public void AddRange(string ID, string name, float minimum, float maximum)
		{
			// Dictionary.Add throws ArgumentException for a duplicate ID and ArgumentNullException
			// for a null ID.
			Ranges.Add(ID, new NamedRange(name, minimum, maximum));
		}
	}

	/// <summary>
	/// Each of the four values is stored raw, along with the unit that was selected when it was
	/// written. Getters convert it to the selector's current unit.
	/// </summary>
	[DataContractAttribute]
	public class Range<T, U> : NotifyPropertyChangedBase where T : struct, IComparable where U : struct
	{
		[DataMemberAttribute(Name = "Minimum")]
		private T _minimum;
		[DataMemberAttribute(Name = "MinimumUnit")]
		private U _minimumUnit;
		[DataMemberAttribute(Name = "Maximum")]
		private T _maximum;
		[DataMemberAttribute(Name = "MaximumUnit")]
		private U _maximumUnit;
		[DataMemberAttribute(Name = "LargeChange")]
		private T _largeChange;
		[DataMemberAttribute(Name = "LargeChangeUnit")]
		private U _largeChangeUnit;
		[DataMemberAttribute(Name = "SmallChange")]
		private T _smallChange;
		[DataMemberAttribute(Name = "SmallChangeUnit")]
		private U _smallChangeUnit;
		[DataMemberAttribute(Name = "UnitSelector")]
		private readonly IUnitSelector<T, U> _unitSelector;

		public Range(T min, T max, T smallChange, T largeChange, IUnitSelector<T, U> unitSelector)
		{
			_minimum = min;
			_maximum = max;
			_smallChange = smallChange;
			_largeChange = largeChange;
			_unitSelector = unitSelector;
			// All four values start out tagged with the unit selected at construction.
			_minimumUnit = _unitSelector.SelectedUnit;
			_maximumUnit = _unitSelector.SelectedUnit;
			_smallChangeUnit = _unitSelector.SelectedUnit;
			_largeChangeUnit = _unitSelector.SelectedUnit;
			_unitSelector.PropertyChanged += new PropertyChangedEventHandler(OnUnitSelectorPropertyChanged);
		}

		public Range(Range<T, U> source)
		{
			_minimum = source._minimum;
			_maximum = source._maximum;
			_smallChange = source._smallChange;
			_largeChange = source._largeChange;
			_minimumUnit = source._minimumUnit;
			_maximumUnit = source._maximumUnit;
			_smallChangeUnit = source._smallChangeUnit;
			_largeChangeUnit = source._largeChangeUnit;

			// The copy gets its own new selector instead of sharing the source's, so changing
			// units on the copy leaves the original untouched. Selector types without a
			// parameterless constructor cannot be cloned.
			var constructor = CloneExtensions.GetParameterlessConstructor(source._unitSelector);
			if (constructor == null)
				throw new NotSupportedException("This UnitSelector type has no default constructor and the Range could not be cloned.");

			_unitSelector = (IUnitSelector<T, U>)constructor.Invoke(new object[0]);
			_unitSelector.SelectedUnit = source._unitSelector.SelectedUnit;
			_unitSelector.PropertyChanged += new PropertyChangedEventHandler(OnUnitSelectorPropertyChanged);
		}

		private void OnUnitSelectorPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only a unit switch matters here. Raw values stay the same, but all four resolved
			// readings may change, so all four are announced.
			if (e.PropertyName.Equals("SelectedUnit"))
			{
				OnPropertyChanged(() => Minimum);
				OnPropertyChanged(() => Maximum);
				OnPropertyChanged(() => SmallChange);
				OnPropertyChanged(() => LargeChange);
			}
		}

		public T Minimum
		{
			get
			{
				// For example, a Minimum of 5 written while unit A was selected is read back after
				// switching to unit B as Resolve(5, A, B).
				return _unitSelector.Resolve(_minimum, _minimumUnit, _unitSelector.SelectedUnit);
			}
			set
			{
				// Compares against the raw stored number. Assigning an equal number leaves the
				// stored unit as it was, even if a different unit is now selected.
				if (!_minimum.Equals(value))
				{
					_minimum = value;
					_minimumUnit = _unitSelector.SelectedUnit;
					OnPropertyChanged(() => Minimum);
				}
			}
		}

		public T Maximum
		{
			get
			{
				return _unitSelector.Resolve(_maximum, _maximumUnit, _unitSelector.SelectedUnit);
			}
			set
			{
				if (!_maximum.Equals(value))
				{
					_maximum = value;
					_maximumUnit = _unitSelector.SelectedUnit;
					OnPropertyChanged(() => Maximum);
				}
			}
		}

		public T LargeChange
		{
			get
			{
				return _unitSelector.Resolve(_largeChange, _largeChangeUnit, _unitSelector.SelectedUnit);
			}
			set
			{
				if (!_largeChange.Equals(value))
				{
					_largeChange = value;
					_largeChangeUnit = _unitSelector.SelectedUnit;
					OnPropertyChanged(() => LargeChange);
				}
			}
		}

		public T SmallChange
		{
			get
			{
				return _unitSelector.Resolve(_smallChange, _smallChangeUnit, _unitSelector.SelectedUnit);
			}
			set
			{
				if (!_smallChange.Equals(value))
				{
					_smallChange = value;
					_smallChangeUnit = _unitSelector.SelectedUnit;
					OnPropertyChanged(() => SmallChange);
				}
			}
		}

		public IUnitSelector<T, U> UnitSelector
		{
			get
			{
				return _unitSelector;
			}
		}

		/// <summary>
		/// The deserializer skips constructors, so the subscription to the deserialized selector
		/// has to be attached again here.
		/// </summary>
		[OnDeserialized]
		void OnDeserialized(StreamingContext SC)
		{
			_unitSelector.PropertyChanged += new PropertyChangedEventHandler(OnUnitSelectorPropertyChanged);
		}
	}

	/// <summary>
	/// A unitless float range with a name. Both SmallChange and LargeChange start at 0.1.
	/// </summary>
	[DataContractAttribute]
	public class NamedRange : Range<float, NoUnit>
	{
		[DataMemberAttribute(Name = "Name")]
		private string _name;

		public NamedRange(string Name, float min, float max) : base(min, max, 0.1f, 0.1f, new UnitlessUnitSelector<float>())
		{
			this.Name = Name;
		}

		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				// Raises a notification only when the name actually differs.
				if (_name != value)
				{
					_name = value;
					OnPropertyChanged(() => Name);
				}
			}
		}
	}
}
