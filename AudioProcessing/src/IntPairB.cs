/*
 * Plain pair of ints; its static constructor calls a caller check once.
 */
namespace AudioProcessing
{
	public struct IntPairB
	{
		public int X;
		public int Y;
		
		public IntPairB(int x, int y)
		{
			this.X = x;
			this.Y = y;
		}
		static IntPairB()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
