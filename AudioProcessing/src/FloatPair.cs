/*
 * Plain pair of floats; its static constructor calls a caller check once per type.
 */
namespace AudioProcessing
{
	public struct FloatPair
	{
		public float X;
		public float Y;
		
		public FloatPair(float x, float y)
		{
			this.X = x;
			this.Y = y;
		}
		static FloatPair()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
