using Lanteno.Security;

namespace AudioProcessing
{
    /// <summary>
    ///     Represents a class that will take samples out of an <see cref="ISignal{T}"/> at intervals.
    /// </summary>
    /// <typeparam name="T">
    ///     The language primative to get data from.
    /// </typeparam>
    public class DecimatedBuffer<T> : CachedBufferBase<T, T>
    {
        /// <summary>
        ///     The stride of each element to pass on.
        /// </summary>
        private readonly int _stride;

        /// <summary>
        ///     The beginning offset to read data from.
        /// </summary>
        private readonly int _strideOffset;

        /// <summary>
        ///     Initializes a new instance of the <see cref="DecimatedBuffer{T}"/> class.
        /// </summary>
        /// <param name="inner">
        ///     The buffer to get data from.
        /// </param>
        /// <param name="stride">
        ///     The stride of each element to pass on.
        /// </param>
        /// <param name="strideOffset">
        ///     The beginning offset to read data from.
        /// </param>
        public DecimatedBuffer(ISignal<T> inner, int stride, int strideOffset)
            : base(inner)
        {
            this._stride = stride;
            this._strideOffset = strideOffset;
        }

        static DecimatedBuffer()
        {
            SignatureVerification.VerifyCaller();
        }

        /// <summary>
        ///     Takes every stride-th sample starting at the offset.
        /// </summary>
        /// <param name="inner">
        ///     The buffer to get data from.
        /// </param>
        /// <returns></returns>
        protected override T[] BuildValues(ISignal<T> inner)
        {
            T[] samples = inner.GetSamples();
            // Output length is (n - offset) / stride, rounded up. For example, n = 10, offset 1,
            // stride 3 gives 3 samples, at indices 1, 4 and 7. Index 10 would be out of range
            // anyway.
            T[] retval = new T[(samples.Length - this._strideOffset + this._stride - 1) / this._stride];

            int outerIndex = 0;
            for (int innerIndex = this._strideOffset;
                innerIndex < samples.Length && outerIndex < retval.Length; innerIndex += this._stride)
            {
                retval[outerIndex] = samples[innerIndex];
                outerIndex++;
            }

            return retval;
        }

        /// <summary>
        ///     Gets the length of the buffer.
        /// </summary>
        public override int Length
        {
            // Must use the same formula as BuildValues so that the reported length matches the
            // built array.
            get { return (base.Length - this._strideOffset + this._stride - 1) / this._stride; }
        }
    }
}
