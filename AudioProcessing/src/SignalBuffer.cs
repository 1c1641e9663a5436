/*
 * Represents a signal whose samples all equal one float value, described only by a length,
 * sampling rate, buffer kind and evenness flag. Sample arrays are created only on request, by
 * GetSamples or CopySamplesTo, through the native Set routine. When isConstant is set at
 * construction, every setter throws InvalidOperationException. Otherwise a setter that changes a
 * value raises a property-change notification and then a buffer-change notification. Assigning the
 * current value raises neither.
 */
using System;
using Lanteno.Dsp2;
using Lanteno.Security;

namespace AudioProcessing
{

    /// <summary>
    /// The default implementation of a constant buffer.
    /// </summary>
    public class SignalBuffer : BufferChangedBase, ISignal<float>, IBufferDescriptor, IChangeNotifier
    {
        #region Fields - One-Dimensional data
        /// <summary>
        /// The single value that every sample takes, repeated across length.
        /// </summary>
        private float bufferValue;
        private float samplingRate;
        /// <summary>
        /// Readonly, so a buffer created as constant stays constant for its whole life. The two
        /// shorter constructors always pass false.
        /// </summary>
        private readonly bool isConstant;
        private BufferKind bufferType;
        private int length;
        private bool isEven;
        #endregion

        #region ctor
        /// <summary>
        /// Create a constant buffer using defaults.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="template"></param>
        public SignalBuffer(float value, ISignal<float> template)
            : this(value,
                   template.Length,
                   template.SamplingRate,
                   template.BufferType,
                   template.IsEven,
                   false)
        {
        }

        /// <summary>
        /// Create a constant buffer, using alternative defaults
        /// </summary>
        /// <param name="value"></param>
        /// <param name="length"></param>
        public SignalBuffer(float value, int length)
            : this(value,
                   length,
                   48000,
                   BufferKind.Dynamic,
                   true,
                   false)
        {
        }

        /// <summary>
        /// Create a constant buffer, specifying all parameters.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="length"></param>
        /// <param name="samplingRate"></param>
        /// <param name="bufferType"></param>
        /// <param name="isEven"></param>
        /// <param name="isConstant"></param>
		public SignalBuffer(float value, int length,
                                                float samplingRate, BufferKind bufferType,
                                                bool isEven, bool isConstant)
        {
            // No argument is validated here. A negative length fails only later, when new
            // float[length] in ToArray throws OverflowException.
            this.bufferValue = value;
            this.length = length;
            this.samplingRate = samplingRate;
            this.bufferType = bufferType;
            this.isEven = isEven;
            this.isConstant = isConstant;
        }
        #endregion

        /// <summary>
        /// Runs once, before the type is first used. An exception here makes every later use of the
        /// type fail with a TypeInitializationException.
        /// </summary>
        static SignalBuffer()
        {
            SignatureVerification.VerifyCaller();
        }

        #region Properties
        public float Value
        {
            get { return bufferValue; }
            set
            {
                if (isConstant)
                    throw new InvalidOperationException(StringResources.GetString(664));

                // Equals is used here rather than !=, so assigning NaN over NaN counts as no
                // change and raises nothing. The other setters compare with != or value equality.
                if (!value.Equals(bufferValue))
                {
                    bufferValue = value;

                    // The property-change notification is raised before the buffer-change
                    // notification in every setter.
                    RaisePropertyChanged(StringResources.GetString(304));
                    RaiseBufferChanged();
                }
            }
        }

        public float SamplingRate
        {
            get { return samplingRate; }
            set
            {
                if (isConstant)
                    throw new InvalidOperationException(StringResources.GetString(664));

                // Because != is used, assigning NaN while the rate is already NaN still raises
                // both notifications.
                if (value != samplingRate)
                {
                    samplingRate = value;

                    RaisePropertyChanged(StringResources.GetString(759));
                    RaiseBufferChanged();
                }
            }
        }

        public bool IsConstant
        {
            get { return isConstant; }
        }

        public BufferKind BufferType
        {
            get { return bufferType; }
            set
            {
                if (isConstant)
                    throw new InvalidOperationException(StringResources.GetString(664));

                if (value != bufferType)
                {
                    bufferType = value;

                    RaisePropertyChanged(StringResources.GetString(784));
                    RaiseBufferChanged();
                }
            }
        }

        public int Length
        {
            get { return length; }
            set
            {
                if (isConstant)
                    throw new InvalidOperationException(StringResources.GetString(664));

                // Length changes only the described size; no array is held, so nothing is
                // reallocated.
                if (value != length)
                {
                    length = value;

                    RaisePropertyChanged(StringResources.GetString(805));
                    RaiseBufferChanged();
                }
            }
        }

        public bool IsEven
        {
            get { return isEven; }
            set
            {
                if (isConstant)
                    throw new InvalidOperationException(StringResources.GetString(664));

                if (value != isEven)
                {
                    isEven = value;

                    RaisePropertyChanged(StringResources.GetString(818));
                    RaiseBufferChanged();
                }
            }
        }
        #endregion

        #region Methods

        #region Array methods
        /// <summary>
        /// Returns a new array on each call. For example, a value of 0.5 with a length of 4 gives
        /// {0.5, 0.5, 0.5, 0.5}.
        /// </summary>
        public float[] GetSamples()
        {
            return ToArray(bufferValue,
                                                    length);
        }

        public static float[] ToArray(float value, int length)
        {
            // The new array starts zeroed, and Fill then overwrites all length elements.
            float[] result = new float[length];
            Fill(value, result, length);
            return result;
        }

        /// <summary>
        /// Writes min(length, destination.Length) elements. For example, a length of 3 copied into
        /// a 5-element array sets indexes 0 to 2 and leaves 3 and 4 unchanged.
        /// </summary>
        public void CopySamplesTo(float[] destination)
        {
            Fill(bufferValue,
                                                                    destination,
                                                                    length);
        }
        #endregion


        #region Value Methods


        #region  Functions of one value.
        /// <summary>
        /// Fill the array with the value.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="destination"></param>
        /// <param name="count"></param>
        public static unsafe void Fill(float value, float[] destination, int count)
        {
            // Pinning stops the garbage collector from moving the array while native code writes
            // through the pointer.
            fixed (float* target = destination)
            {
                // The count is capped at the array length, so a count larger than the array fills
                // only the whole array.
                ErrorCode status = IppLibrary.Set(value, target, Math.Min(count, destination.Length));
            }
        }

        /// <summary>
        /// Starting at offset, fill the array with the value.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="destination"></param>
        /// <param name="offset"></param>
        /// <param name="count"></param>
        public static unsafe void Fill(float value, float[] destination, int offset, int count)
        {
            fixed (float* target = destination)
            {
                // Fills min(count, destination.Length - offset) elements from offset onward. For
                // example, a 10-element array with offset 7 and count 5 fills indexes 7 to 9.
                ErrorCode status = IppLibrary.Set(value, target + offset, Math.Min(count, destination.Length-offset));
            }
        }
        #endregion


        #endregion

        #endregion

    }
}
