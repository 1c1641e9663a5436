using System;

namespace AudioProcessing
{
    public abstract partial class BinaryBufferBase<TInput1, TInput2, TOutput>
    {
        /// <summary>
        /// Writes the values built from the two signals into buffer, as far as both reach.
        /// </summary>
        protected virtual void BuildValues(ISignal<TInput1> signal1, ISignal<TInput2> signal2, TOutput[] buffer)
        {
            TOutput[] built = BuildValues(signal1, signal2);
            Array.Copy(built, buffer, Math.Min(built.Length, buffer.Length));
        }
    }
}
