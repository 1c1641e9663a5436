/*
 * Runs the caller signature check once, when the type is first used.
 */
using Lanteno.Security;

namespace MicrophoneStorage
{
  internal class SignatureGuard
  {
    static SignatureGuard()
    {
      SignatureVerification.VerifyCaller();
    }
  }
}
