/*
 * Plain pair of longs; its static constructor calls a caller check once per type.
 */
namespace AudioProcessing
{
	public struct LongPair
	{
		public long X;
		public long Y;
		
		public LongPair(long x, long y)
		{
			this.X = x;
			this.Y = y;
		}
		static LongPair()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
