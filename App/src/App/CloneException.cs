using System;

namespace App
{
	using Lanteno.Core;

	/// <summary>
	/// Exception that may be thrown when checking an object for a clone.
	/// </summary>
	public class CloneException : Exception
	{
		#region Private Fields

		/// <summary>
		/// The cloneable that caused the exception.
		/// </summary>
		private ICloneable _cloneable;

		#endregion Private Fields

		#region Public Constructors

		/// <summary>
		/// Clone Exception Constructor
		/// </summary>
		/// <param name="cloneable">The cloneable that caused the exception.</param>
		public CloneException(ICloneable cloneable)
			: this(cloneable, null, null)
		{
		}

		/// <summary>
		/// Clone Exception Constructor
		/// </summary>
		/// <param name="cloneable">The cloneable that caused the exception.</param>
		/// <param name="message">A message about the exception.</param>
		public CloneException(ICloneable cloneable, string message)
			: this(cloneable, message, null)
		{
		}

		/// <summary>
		/// Clone Exception Constructor
		/// </summary>
		/// <param name="cloneable">The cloneable that caused the exception</param>
		/// <param name="message">a message about the exception</param>
		/// <param name="inner">The exception that is the cause of the current exception</param>
		public CloneException(ICloneable cloneable, string message, Exception inner) : base(message, inner)
		{
			// Cloneable may be null. The shorter constructors pass a null message and a null inner
			// exception.
			this.Cloneable = cloneable;
		}

		#endregion Public Constructors

		#region Public Properties

		/// <summary>
		/// Gets or sets the Cloneable that caused the exception.
		/// </summary>
		public ICloneable Cloneable
		{
			get 
			{ 
				return _cloneable;
			}

			// Only derived types can set this, so code outside the hierarchy cannot change the
			// source object after construction. Reading it may return null if no cloneable was
			// supplied.
			protected set 
			{ 
				_cloneable = value;
			}
		}

		#endregion Public Properties
	}
}
