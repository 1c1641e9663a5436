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
        /// Takes samples of the same element type that GetSamples returns, so one buffer can be
        /// read back and written again.
        /// </summary>
        void SetSamples22222222222222222222222222222222(T[] samples);
    }
}
