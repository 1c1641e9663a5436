/*
 * Plain pair of doubles; its static constructor calls a caller check once per type.
 */
namespace AudioProcessing
{
	public struct DoublePair
	{
		public double X;
		public double Y;
		
		public DoublePair(double x, double y)
		{
			this.X = x;
			this.Y = y;
		}
		static DoublePair()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
