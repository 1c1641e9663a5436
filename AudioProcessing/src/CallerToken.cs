namespace AudioProcessing
{
    /// <summary>
    /// Holds a single int Value; the static constructor runs VerifyCaller.
    /// </summary>
    public struct CallerToken
    {
        public int Value;

        static CallerToken()
        {
            Lanteno.Security.SignatureVerification.VerifyCaller();
        }
    }
}
