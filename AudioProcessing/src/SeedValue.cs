namespace AudioProcessing
{
	/// <summary>
	/// The header field of AudioFrame and StreamMarker (Transliterator.cs); nothing reads it.
	/// </summary>
	public struct SeedValue
	{
	}
}
