/*
 * Plain pair of shorts; its static constructor calls a caller check once per type.
 */
namespace AudioProcessing
{
	public struct ShortPair
	{
		public short X;
		public short Y;
		
		public ShortPair(short x, short y)
		{
			this.X = x;
			this.Y = y;
		}
		static ShortPair()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
