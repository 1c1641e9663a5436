using System;

namespace Support {
	/// <summary>
	/// Signals a hardware error.
	/// </summary>
	public class HardwareException
		: Exception {

		/// <summary>
		/// Signals a hardware error.
		/// </summary>
		public HardwareException()
			: base("Not support") {
		}

		/// <summary>
		/// Signals a hardware error.
		/// </summary>
		public HardwareException(string message)
			: base(message) {
		}
	}
}
