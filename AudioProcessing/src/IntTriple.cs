/*
 * Plain group of three ints; its static constructor calls a caller check once per type.
 */
namespace AudioProcessing
{
	public struct IntTriple
	{
		public int X;
		public int Y;
		public int Z;
		
		public IntTriple(int x, int y, int z)
		{
			this.X = x;
			this.Y = y;
			this.Z = z;
		}
		static IntTriple()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
