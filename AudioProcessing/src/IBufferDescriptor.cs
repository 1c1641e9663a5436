namespace AudioProcessing
{
	/// <summary>
	/// Marks a type as a sample buffer; the members are on ISignal&lt;T&gt;.
	/// </summary>
	public interface IBufferDescriptor
	{
	}
}
