/*
 * Plain group of six ints, set in argument order X, Y, Z, U, V, W; its static constructor calls a
 * caller check once per type.
 */
namespace AudioProcessing
{
	public struct IntSextet
	{
		public int X;
		public int Y;
		public int Z;
		public int U;
		public int V;
		public int W;
		public IntSextet(int x, int y, int z, int u, int v, int w)
		{
			this.X = x;
			this.Y = y;
			this.Z = z;
			this.U = u;
			this.V = v;
			this.W = w;
		}
		static IntSextet()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
