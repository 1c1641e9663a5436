using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using System.Windows;
using App;

namespace Lanteno.Core
{
	/// <summary>
	/// Notify Property Changed Base is a class representation and implementation of the
	/// INotifyPropertyChanged interface. Use this to derive your classes from, this avoids
	/// implementing the INotifyPropertyChanged interface yourself.
	/// </summary>
	[DataContract]
	public class NotifyPropertyChangedBase : INotifyPropertyChanged
	{
		#region Public Constructors

		/// <summary>
		/// Notify Property Changed Base default constructor initializes the base class.
		/// </summary>
		public NotifyPropertyChangedBase()
		{
		}

		#endregion Public Constructors

		#region Public Events

		/// <summary>
		/// Occurs when an property on the class is changed. This event is used to support
		/// the Model View ViewModel (MVVM) pattern.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		#endregion Public Events

		#region Protected Methods

		/// <summary>
		/// RaisePropertyChanged will fire the PropertyChanged event and communicate
		/// that one of the properties on 'this' has changed.
		/// </summary>
		/// <param name="propertyName">The name of the property that has just been changed.</param>
		protected void RaisePropertyChanged(string propertyName)
		{
			// Calls overloaded RaisePropertyChanged method to trigger the property change.
			NotifyPropertyChangedBase.RaisePropertyChanged(this.PropertyChanged, propertyName, this);
		}

		/// <summary>
		/// Convenience overloaded method for the lambda expression.
		/// </summary>
		/// <typeparam name="TValue">The delegate value may be accessed with by an arbitrary type parameter.</typeparam>
		/// <param name="lambda">The lambda expression.</param>
		protected void RaisePropertyChangedFor<TValue>(Expression<Func<TValue>> lambda)
		{
			// Calls overloaded RaisePropertyChanged method to trigger the property change with a lambda expression.
			this.RaisePropertyChanged(ExpressionExtensions.GetDynamicMemberName(lambda));
		}

		/// <summary>
		/// The name under which derived classes in the other assemblies raise a change by lambda.
		/// </summary>
		protected void OnPropertyChanged<TValue>(Expression<Func<TValue>> lambda)
		{
			this.RaisePropertyChangedFor(lambda);
		}

		/// <summary>
		/// The name under which derived classes in the other assemblies raise a change by name.
		/// </summary>
		protected void OnPropertyChanged(string propertyName)
		{
			this.RaisePropertyChanged(propertyName);
		}

		#endregion Protected Methods

		#region Public Methods

		/// <summary>
		/// RaisePropertyChangedFor will invoke the PropertyChanged event that is attached 
		/// to the object as sender and communicate that a property on the 'sender' has changed.
		/// </summary>
		/// <typeparam name="TValue">The delegate value may be accessed with by an arbitrary type parameter.</typeparam>
		/// <param name="handler">A property changed event handler which contains an invocation list.</param>
		/// <param name="lambda">The lambda expression.</param>
		/// <param name="sender">The object that is responsible for triggering the property change and stands as the sender.</param>
		public static void RaisePropertyChangedFor<TValue>(PropertyChangedEventHandler handler, Expression<Func<TValue>> lambda, object sender)
		{
			// Calls overloaded RaisePropertyChanged method to trigger the property change with a lambda expression.
			NotifyPropertyChangedBase.RaisePropertyChanged(handler, ExpressionExtensions.GetDynamicMemberName(lambda), sender);
		}

		/// <summary>
		/// RaisePropertyChanged will invoke the PropertyChanged event that is attached 
		/// to the object as sender and communicate that a property on the 'sender' has changed.
		/// </summary>
		/// <param name="handler">A property changed event handler which contains an invocation list.</param>
		/// <param name="propertyName">The name of the changed property.</param>
		/// <param name="sender">The object that is responsible for triggering the property change and stands as the sender.</param>
		public static void RaisePropertyChanged(PropertyChangedEventHandler handler, string propertyName, object sender)
		{
			// Check to see if the handler is null if so then no need to wire-up.
			PropertyChangedEventHandler myHandler = handler;
			// The handler is a by-value parameter, so the delegate tested for null is the same one
			// invoked, even if subscribers change meanwhile. propertyName is passed through
			// unchecked. A null or empty name is raised as is, and WPF bindings treat that as a
			// change to every property.
			if (myHandler != null)
			{
				// Invoke the handler and pass the sender and event arguments for the property changed event to
				// handler information.
				myHandler(sender, new PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion Public Methods
	}
}
