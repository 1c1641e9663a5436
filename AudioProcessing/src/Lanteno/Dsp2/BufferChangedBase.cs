using System;
using System.Runtime.Serialization;
using System.Linq.Expressions;
using Lanteno.Core;
using Lanteno.Security;
using AudioProcessing;

namespace Lanteno.Dsp2
{
	/// <summary>
	/// Base class that notifies subscribers when its buffer has changed.
	/// </summary>
	[DataContract]
	public class BufferChangedBase : NotifyPropertyChangedBase, IChangeNotifier
	{
		static BufferChangedBase()
		{
			SignatureVerification.VerifyCaller();
		}

		#region Events

		/// <summary>
		/// Raised when the buffer has changed.
		/// </summary>
		public event EventHandler SamplesChanged;

		/// <summary>
		/// The handler is copied first, so a subscriber that unsubscribes from another thread
		/// between the check and the call cannot cause a null call.
		/// </summary>
		public void RaiseBufferChanged()
		{
			EventHandler handler = SamplesChanged;
			if (handler != null)
			{
				handler(this, new EventArgs());
			}
		}

		#endregion // Events
	}
}
