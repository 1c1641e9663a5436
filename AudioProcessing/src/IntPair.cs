/*
 * Plain pair of ints; its static constructor calls a caller check once.
 */
namespace AudioProcessing
{
	public struct IntPair
	{
		public int X;
		public int Y;
		
		public IntPair(int x, int y)
		{
			this.X = x;
			this.Y = y;
		}
		static IntPair()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
