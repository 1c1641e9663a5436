/*
 * Plain pair of floats; its static constructor calls a caller check once per type.
 */
namespace AudioProcessing
{
	public struct FloatPairC
	{
		public float X;
		public float Y;
		
		public FloatPairC(float x, float y)
		{
			this.X = x;
			this.Y = y;
		}
		static FloatPairC()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
