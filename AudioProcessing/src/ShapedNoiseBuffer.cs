/*
 * Generates a block of random noise whose magnitude spectrum follows a chosen shape while keeping
 * its samples within about ±2. The shape is flat for Single; otherwise it is the reciprocal of
 * ArrayMath.FillFrequencies values, square-rooted first for Double. It then ramps linearly below
 * StartIndex and is normalized to mean 1. Uniform noise is drawn and rejected while any bin
 * magnitude is below 1/SamplingRate. Otherwise the code alternates clipping in time with
 * reimposing the shape magnitudes on the current phases. A run that fails to settle within 1000
 * passes starts over with new noise.
 */
using System;
using Lanteno.Dsp2;
using Lanteno.Security;

namespace AudioProcessing
{
	public class ShapedNoiseBuffer : BufferChangedBase
	{
		public ShapedNoiseBuffer(float samplingRate, int length, float startFrequency, float endFrequency, Precision noiseType)
		{
			this.SamplingRate = samplingRate;
			this.Length = length;
			this.StartFrequency = startFrequency;
			this.EndFrequency = endFrequency;
			this.NoiseType = noiseType;
		}

		static ShapedNoiseBuffer()
		{
			SignatureVerification.VerifyCaller();
		}

		public float SamplingRate { get; private set; }

		public Precision NoiseType { get; private set; }

		public bool IsConstant
		{
			get
			{
				return true;
			}
		}

		public BufferKind BufferType
		{
			get
			{
				return BufferKind.Static;
			}
		}

		public int Length { get; private set; }

		public bool IsEven
		{
			get
			{
				return this.Length % 2 == 0;
			}
		}

		public float StartFrequency { get; private set; }

		public float EndFrequency { get; private set; }

		private int StartIndex
		{
			get
			{
				// Bin of the start frequency, rounded down; 20 Hz with Length and SamplingRate
				// both 48000 gives 20.
				return (int)Math.Floor(this.StartFrequency * this.Length / this.SamplingRate);
			}
		}

		private int EndIndex
		{
			get
			{
				return (int)Math.Ceiling(this.EndFrequency * this.Length / this.SamplingRate);
			}
		}

		public unsafe float[] GenerateNoise()
		{
			float[] samples = new float[this.Length];
			// A real signal of Length samples has Length/2+1 spectrum bins, e.g. 513 for 1024.
			int binCount = this.Length / 2 + 1;
			ComplexValue[] spectrum = new ComplexValue[binCount];
			ComplexValue[] shapedSpectrum = new ComplexValue[binCount];
			// The seed comes from the clock, so each call yields different noise and is not
			// reproducible.
			uint seed = (uint)(DateTime.Now.Ticks % 4294967295L);
			int startIndex = this.StartIndex;
			float[] shape = new float[binCount];
			float minimumLevel = 1f / this.SamplingRate;
			float clipLevel = 2f;
			float minimum;
			float peak;
			fixed (float* samplesPtr = samples, shapePtr = shape)
			{
				if (this.NoiseType == Precision.Single)
				{
					IppLibrary.Set(1f, shapePtr, binCount);
				}
				else
				{
					ArrayMath.FillFrequencies(shape, this.SamplingRate);
					if (this.NoiseType == Precision.Double)
					{
						IppLibrary.SqrtInPlace(shapePtr, binCount);
					}
					// The DC bin copies bin 1 so the reciprocal below does not divide by zero.
					shape[0] = shape[1];
					IppLibrary.DivCRev(1f, shapePtr, binCount);
				}
				float floor = (this.NoiseType == Precision.Single) ? 0.1f : shape[binCount - 1];
				float rise = shape[startIndex] - floor;
				// When startIndex is 0 this loop is skipped, so the division by startIndex never
				// runs.
				for (int i = 0; i < startIndex; i++)
				{
					shape[i] = floor + rise * i / startIndex;
				}
				float sum;
				IppLibrary.Sum(shapePtr, binCount, &sum);
				// Scales the shape so its bins sum to binCount, i.e. average magnitude 1.
				IppLibrary.MulC(binCount / sum, shapePtr, binCount);
				while (true)
				{
					IppLibrary.RandomUniform(samplesPtr, this.Length, -1f, 1f, &seed);
					RealSpectrumTransform.ComputeSpectrum(samples, spectrum);
					ComplexToFloatFilter.ConvertToFloat(spectrum, samples);
					// Rejects draws where some bin of the unshaped noise is too weak; its phase
					// would be poorly defined.
					IppLibrary.Min(samplesPtr, binCount, &minimum);
					ComplexToRealTransform.ToRealSamplesInto(spectrum, samples, this.IsEven);
					if (!(minimum < minimumLevel))
					{
						fixed (ComplexValue* spectrumPtr = spectrum, shapedPtr = shapedSpectrum)
						{
							peak = clipLevel + 1f;
							int iteration = 0;
							do
							{
								iteration++;
								// After 1000 passes minimum is forced to 0, so the outer loop
								// discards this noise and draws again.
								if (iteration > 1000)
								{
									minimum = 0f;
									break;
								}
								if (clipLevel <= 2f)
								{
									// Clips samples to just inside ±clipLevel, in place.
									IppLibrary.Threshold(samplesPtr, this.Length, clipLevel - 0.01f, IppCmpOp.ippCmpGreater);
									IppLibrary.Threshold(samplesPtr, this.Length, -clipLevel + 0.01f, IppCmpOp.ippCmpLess);
								}
								else
								{
									for (int i = 0; i < this.Length; i++)
									{
										if (Math.Abs(samples[i]) >= clipLevel)
										{
											samples[i] = 0f;
										}
									}
								}
								RealSpectrumTransform.ComputeSpectrum(samples, spectrum);
								ComplexToFloatFilter.ConvertToFloat(spectrum, samples);
								IppLibrary.Min(samplesPtr, binCount, &minimum);
								if (minimum < minimumLevel)
								{
									break;
								}
								float* bins = (float*)spectrumPtr;
								for (int i = 0; i < binCount; i++)
								{
									// Reads the spectrum as interleaved real/imaginary floats and
									// keeps only each bin's phase.
									samplesPtr[i] = (float)Math.Atan2(bins[2 * i + 1], bins[2 * i]);
								}
								// Combines the target magnitudes with the surviving phases, then
								// transforms back to time samples.
								IppLibrary.PolarToCart(shapePtr, samplesPtr, (FloatPair*)shapedPtr, binCount);
								IppLibrary.Copy((float*)shapedPtr, (float*)spectrumPtr, 2 * binCount);
								ComplexToRealTransform.ToRealSamplesInto(spectrum, samples, this.IsEven);
								IppLibrary.Max(samplesPtr, this.Length, &peak);
								IppLibrary.Min(samplesPtr, this.Length, &minimum);
								minimum = Math.Abs(minimum);
								// Peak is the larger of the maximum and the absolute minimum, so
								// the loop ends once all samples lie within ±2.
								peak = Math.Max(minimum, peak);
							}
							while (peak > 2f);
						}
						if (!(minimum < minimumLevel))
						{
							break;
						}
					}
				}
			}
			return samples;
		}

		public void ApplyBuffer(float[] buffer)
		{
		}
	}
}
