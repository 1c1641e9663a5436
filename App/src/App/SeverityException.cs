using System;

namespace App
{
	using Lanteno.Core;

	/// <summary>
	/// Severity Exception is used throughout the DLL to associate exceptions meaning that an application can catch
	/// one type of exception dedicated by the DLL regardless of what the source is and take appropriate action.
	/// </summary>
	public class SeverityException : Exception
	{
		#region Private Fields

		/// <summary>
		/// The exception severity.
		/// </summary>
		private SeverityException.SeverityLevel _severity;

		#endregion Private Fields

		#region Public Constructors

		/// <summary>
		/// Severity Exception Constructor
		/// </summary>
		/// <param name="message">A message about the exception.</param>
		/// <param name="severity">The severity rating of the exception.</param>
		public SeverityException(string message, SeverityException.SeverityLevel severity ) : base (message)
		{
			// Severity is not validated, so any value cast to SeverityLevel is stored, including
			// values outside the defined members.
			this.Severity = severity;
		}

		#endregion Public Constructors

		#region Public Properties

		/// <summary>
		/// Gets or sets the exception severity.
		/// </summary>
		public SeverityException.SeverityLevel Severity 
		{
			get 
			{ 
				return _severity;
			}

			// The public setter lets a handler raise or lower the severity after the exception has
			// been thrown. The levels are numbered Information 0, Warning 1 and Error 2, so
			// comparing the numbers ranks them.
			set 
			{ 
				_severity = value;
			} 
		}

		#endregion Public Properties
		/// <summary>
		/// Exception severity level enumerator.
		/// </summary>
		public enum SeverityLevel
		{
            /// <summary>
            /// The exception is informational only.
            /// </summary>
            Information = 0,

			/// <summary>
			/// The DLL will throw an exception with a medium severity and above.
			/// </summary>
			Warning = 1,

            /// <summary>
            /// The DLL will throw an exception with a high severity only.
            /// </summary>
            Error = 2,
		}
	}
}
