using System.Runtime.InteropServices;

namespace AudioProcessing
{
	/// <summary>
	/// A single-precision complex number, laid out as two sequential floats (real, imaginary) so an
	/// array of it can be handed to native code as FloatPair (Ipp32fc).
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct ComplexValue
	{
		public float _real;
		public float _imag;

		public ComplexValue(float real, float imag)
		{
			this._real = real;
			this._imag = imag;
		}

		public static ComplexValue Multiply(ComplexValue a, ComplexValue b)
		{
			return new ComplexValue(a._real * b._real - a._imag * b._imag, a._real * b._imag + a._imag * b._real);
		}
	}
}
