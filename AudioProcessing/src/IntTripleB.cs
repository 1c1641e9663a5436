/*
 * Plain group of three ints; its static constructor calls a caller check once per type.
 */
namespace AudioProcessing
{
	public struct IntTripleB
	{
		public int X;
		public int Y;
		public int Z;
		public IntTripleB(int x, int y, int z)
		{
			this.X = x;
			this.Y = y;
			this.Z = z;
		}
		static IntTripleB()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
