/*
 * Plain group of four ints, set in argument order; its static constructor calls a caller check
 * once per type.
 */
namespace AudioProcessing
{
	public struct IntQuad
	{
		public int X;
		public int Y;
		public int Z;
		public int W;
		
		public IntQuad(int x, int y, int z, int w)
		{
			this.X = x;
			this.Y = y;
			this.Z = z;
			this.W = w;
		}
		static IntQuad()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
