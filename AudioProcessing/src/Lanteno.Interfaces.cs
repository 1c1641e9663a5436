namespace AudioProcessing
{
    public interface ISpectralProcessor
    {
        /// <summary>
        /// Returns a two-dimensional result, so a caller must not assume it has the signal's length
        /// or a single row.
        /// </summary>
        float[,] Convolve(float[] signal, float[] kernel, float scale);

        float Coefficient { get; }

        void Reset();
    }

    public interface ISignal<T> : IBufferDescriptor, IChangeNotifier
    {
        float SamplingRate { get; }

        bool IsConstant { get; }

        BufferKind BufferType { get; }

        int Length { get; }

        bool IsEven { get; }

        T[] GetSamples();

        /// <summary>
        /// Copies the samples into the given array, of the same element type that GetSamples
        /// returns.
        /// </summary>
        void CopySamplesTo(T[] samples);
    }
}
