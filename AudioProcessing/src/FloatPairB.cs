/*
 * Plain pair of floats; its static constructor calls a caller check once per type.
 */
namespace AudioProcessing
{
	public struct FloatPairB
	{
		public float X;
		public float Y;
		
		public FloatPairB(float x, float y)
		{
			this.X = x;
			this.Y = y;
		}
		static FloatPairB()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
