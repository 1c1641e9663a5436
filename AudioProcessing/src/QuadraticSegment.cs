/*
 * Evaluates a quadratic Bezier curve with control values P0, P1, P2 at positions normalized as (x
 * − start)/(end − start), writing into a slice of the output.
 */
using Lanteno.Security;

namespace AudioProcessing
{
	public class QuadraticSegment
	{
		public QuadraticSegment()
		{
		}

		static QuadraticSegment()
		{
			SignatureVerification.VerifyCaller();
		}

		public float P0 { get; set; }

		public float P1 { get; set; }

		public float P2 { get; set; }

		public unsafe void FillSegment(float[] input, int inputOffset, int length, float start, float end, float[] output, int outputOffset)
		{
			float[] position = new float[length];
			fixed (float* outputPtr = &output[outputOffset], inputPtr = &input[inputOffset], positionPtr = position)
			{
				IppLibrary.SubC(inputPtr, start, positionPtr, length);
				IppLibrary.DivC(end - start, positionPtr, length);
				// Uses power form (P0−2P1+P2)u² + 2(P1−P0)u + P0; at u=0.5 this gives
				// (P0+2P1+P2)/4.
				IppLibrary.Sqr(positionPtr, outputPtr, length);
				IppLibrary.MulC(this.P0 - 2f * this.P1 + this.P2, outputPtr, length);
				IppLibrary.AddProductC(positionPtr, 2f * (this.P1 - this.P0), outputPtr, length);
				IppLibrary.AddC(this.P0, outputPtr, length);
			}
		}
	}
}
