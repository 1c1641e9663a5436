/*
 * Plain pair of unsigned shorts; its static constructor calls a caller check once per type.
 */
namespace AudioProcessing
{
	public struct UShortPair
	{
		public ushort X;
		public ushort Y;
		
		public UShortPair(ushort x, ushort y)
		{
			this.X = x;
			this.Y = y;
		}
		static UShortPair()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
