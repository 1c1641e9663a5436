/*
 * Wraps an arbitrary object as a frequency curve by finding an ICurveFilter for it: either the
 * object itself, or an instance of an adapter type registered for its type in a static table.
 * RegisterAdapter fills that table and ResolveAdapter looks it up and builds the adapter. The
 * constructor keeps the result, forwards Evaluate to it and re-raises its change notifications.
 * The table is shared by all instances, so a type must be registered before objects of that type
 * are wrapped.
 */
#define TRACE
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using Lanteno.Dsp2;

namespace AudioProcessing
{

	public class AdaptedFrequencyFunction : FrequencyFunctionBase, IWeakEventListener
	{
		/// <summary>
		/// Maps a source type to an adapter type whose constructor takes that source type, with one
		/// entry per source type.
		/// </summary>
		private static readonly Dictionary<Type, Type> adapters = new Dictionary<Type, Type>();

		private ICurveFilter filter;

		public AdaptedFrequencyFunction(object input)
		{
			filter = ResolveAdapter(input);
			// ResolveAdapter returns null only after logging a warning, and that null is turned
			// into NotSupportedException here.
			if (filter == null)
			{
				throw new NotSupportedException(StringResources.GetString(2941) + input.GetType().ToString() + StringResources.GetString(2980));
			}
			WeakListenerManager.AddListener(filter, this);
		}

		public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
		{
			OnChanged();
			return true;
		}

		public override float[] Evaluate(float[] frequencies, float sampleRate)
		{
			return filter.Evaluate(frequencies, sampleRate);
		}

		public static bool RegisterAdapter(Type sourceType, Type targetType)
		{
			// Rejects an adapter that has no public constructor taking exactly sourceType, so
			// ResolveAdapter can later construct it with a single argument.
			if (null == targetType.GetConstructor(new Type[1] { sourceType }))
			{
				throw new ArgumentException(StringResources.GetString(2682));
			}
			// A duplicate registration keeps the existing entry and reports false instead of
			// throwing.
			if (adapters.ContainsKey(sourceType))
			{
				return false;
			}
			adapters.Add(sourceType, targetType);
			return true;
		}

		public static ICurveFilter ResolveAdapter(object factoredObject)
		{
			if (factoredObject == null)
			{
				throw new ArgumentNullException(StringResources.GetString(2848));
			}
			if (factoredObject is ICurveFilter)
			{
				return factoredObject as ICurveFilter;
			}
			Type objectType = factoredObject.GetType();
			Type adapterType = null;
			bool found = false;
			// An exact type match wins over any base-type match.
			if (adapters.ContainsKey(objectType))
			{
				found = true;
				adapterType = adapters[objectType];
			}
			if (!found)
			{
				// Every entry whose key is a base class or interface of the object's type is
				// tested, and the last match in dictionary enumeration order is kept.
				foreach (KeyValuePair<Type, Type> item in adapters)
				{
					if (item.Key.IsAssignableFrom(objectType))
					{
						found = true;
						adapterType = item.Value;
					}
				}
			}
			if (found)
			{
				object adapted = adapterType.GetConstructor(new Type[1] { objectType }).Invoke(new object[1] { factoredObject });
				if (adapted is ICurveFilter)
				{
					return adapted as ICurveFilter;
				}
				// An adapter that is not itself a curve is resolved again, so adapters can chain:
				// with A registered to B and B to a filter type, an A yields that filter.
				return ResolveAdapter(adapted);
			}
			Trace.TraceWarning(StringResources.GetString(2941) + objectType.ToString() + StringResources.GetString(2980));
			return null;
		}
	}

}
