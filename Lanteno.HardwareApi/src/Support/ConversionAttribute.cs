using System;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using System.Collections.ObjectModel;
using System.Diagnostics;

namespace Support
{
	/// <summary>
	/// Place on a public method; Type names the source type on static converters or the target type
	/// on instance converters.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class ConversionAttribute : System.Attribute
	{
		public ConversionAttribute(System.Type target)
		{
			this.Type = target;
		}
		public System.Type Type { get; private set; }
		public static object ExecuteSafely(ConversionCall conversion)
		{
			if (conversion == null)
				throw new ArgumentNullException();
			try
			{
				return conversion.Invoke();
			}
			catch (Exception e)
			{
				// Any failure, including an exception thrown inside the conversion method, is
				// logged and turned into null, so a null result can mean either failure or a
				// conversion that returned null.
				Trace.WriteLine(ResourceStrings.GetString(5008) + e.Message, ResourceStrings.GetString(5057));
				return null;
			}
		}
		/// <summary>
		/// Attempt to find a conversion for a given a converter type and value
		/// </summary>
		/// <param name="converter">The converting type</param>
		/// <param name="value">The value to be converted</param>
		/// <returns>null if no conversion found, otherwise the call that performs the conversion.</returns>
		public static ConversionCall FindConversion(Type converter, object value)
		{
			if (value == null)
				throw new ArgumentNullException();
			
			//Grab the type of the passed object.
			Type valueType  = value.GetType();
			
			//Grab the type passed in by the converter.
			Type conversionType = converter;

			//Construct a null method info, this will be populated with the type if we actually get a conversion
			MethodInfo methodInfo = null;
			
			//Search the converter type for a static conversion method.
			foreach(MethodInfo method in converter.GetMethods(BindingFlags.Public | BindingFlags.Static))
			{
				// Only attributes declared directly on the method count, and the type must equal
				// the value's runtime type exactly; base types and interfaces of the value never
				// match.
				foreach(ConversionAttribute conversion in
					method.GetCustomAttributes(typeof(ConversionAttribute), false))
				{
					if(conversion.Type.Equals(valueType))
					{
						methodInfo = method;
						break;
					}
				}
				if(methodInfo != null)
					break;
			}
			
			//If we couldnt find a conversion method we'll look in the value that comes in 
			//As it may have a conversion method that converts to the converter type
			if (methodInfo == null)
			{
				// Fallback search on the value's own type looks at public instance methods whose
				// attribute names the converter type as the target.
				foreach (MethodInfo method in valueType.GetMethods(BindingFlags.Public | BindingFlags.Instance))
				{
					foreach (ConversionAttribute conversion in
						method.GetCustomAttributes(typeof(ConversionAttribute), false))
					{
						if (conversion.Type.Equals(converter))
						{
							methodInfo = method;
							conversionType = valueType;
							break;
						}
					}
					if (methodInfo != null)
						break;
				}
			}		
				
			if(methodInfo != null)
			{
				// conversionType is switched to valueType only by the fallback, so this tells
				// which search found the method.
				if(conversionType.Equals(converter))
				{
					// Static path: the method must take (ConversionMode, value) and return a bool
					// for Check; any other result, including a non-bool, means no conversion.
					object check = methodInfo.Invoke(null, new object[]
								              {ConversionMode.Check, value});
					if (check is bool && (bool)check)
						return new ConversionCall(null, methodInfo,
						                                             new ReadOnlyCollection<object>(
						                                             	new object[] 
								              {ConversionMode.Convert, value}));
					else
						return null;
				}
				else
				{
					// Instance path: the value converts itself, so the method takes only the mode
					// and is invoked on the value.
					object check = methodInfo.Invoke(value, new object[]
								              {ConversionMode.Check});
					if (check is bool && (bool)check)
						return new ConversionCall(value, methodInfo,
						                                             new ReadOnlyCollection<object>(
						                                             	new object[] 
								              {ConversionMode.Convert}));					                                             
					else
						return null;
				}
			}
			return null;
		}
		public static ProcessingException CreateInvalidConversion(Type value, Type converter)
		{
			return new ProcessingException(
				string.Format(ResourceStrings.GetString(5068), value.Name, converter.Name));
		}
	public class ConversionCall
	{
		public object ConversionInstance { get; private set; }
		public MethodInfo MethodInfo { get; private set; }
		public IEnumerable<object> Arguments { get; private set; }

		/// <summary>
		/// Construct a conversion container
		/// </summary>
		/// <param name="conversionInstance">The target of the conversion to occur</param>
		/// <param name="methodInfo">The method itself</param>
		/// <param name="arguments">The arguments of the method</param>
		public ConversionCall(object conversionInstance, MethodInfo methodInfo, IEnumerable<object> arguments)
		{
			if (methodInfo == null || arguments == null)
				throw new System.ArgumentNullException();
			// A null instance is allowed only for static methods; an instance method needs its
			// target.
			if(conversionInstance == null)
				if(!methodInfo.IsStatic)
					throw new System.ArgumentException(ResourceStrings.GetString(5198));
			this.ConversionInstance = conversionInstance;
			this.MethodInfo = methodInfo;
			this.Arguments = arguments;
		}
		/// <summary>
		/// Execute the conversion
		/// </summary>
		public object Invoke()
		{
			// Arguments are copied to a fresh array on every call, so one ConversionCall can be
			// invoked more than once.
			return this.MethodInfo.Invoke(this.ConversionInstance, this.Arguments.ToArray());
		}
	}
		public enum ConversionMode
		{
			Check,
			Convert
		}
	}
}
