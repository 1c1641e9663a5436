/*
 * Plain pair of ints; its static constructor calls a caller check once.
 */
namespace AudioProcessing
{
	public struct IntPairC
	{
		public int X;
		public int Y;
		
		public IntPairC(int x, int y)
		{
			this.X = x;
			this.Y = y;
		}
		static IntPairC()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
