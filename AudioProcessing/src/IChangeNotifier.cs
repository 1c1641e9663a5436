using System;

namespace AudioProcessing
{
	/// <summary>
	/// A buffer that tells its listeners when its samples have changed.
	/// </summary>
	public interface IChangeNotifier
	{
		event EventHandler SamplesChanged;
	}
}
