/*
 * Plain pair of signed bytes; its static constructor calls a caller check once per type.
 */
namespace AudioProcessing
{
	public struct SBytePair
	{
		public sbyte X;
		public sbyte Y;
		
		public SBytePair(sbyte x, sbyte y)
		{
			this.X = x;
			this.Y = y;
		}
		static SBytePair()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
