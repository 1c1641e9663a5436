/*
 * Turns a nonzero native status into an exception that keeps the code. The constructor is private,
 * so ThrowIfError is the one way to raise it.
 */
using System;

namespace AudioProcessing
{
	public class IppStatusException : Exception
	{
		private readonly ErrorCode status;
		private IppStatusException(ErrorCode errorCode)
            : base()
		{
			status = errorCode;
		}
		static IppStatusException()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
		public ErrorCode Status
		{
			get
			{
				return status;
			}
		}
		public static void ThrowIfError(ErrorCode errorCode)
		{
			// Zero means success; any other value, negative or positive, throws.
			if (errorCode != 0)
			{
				throw new IppStatusException(errorCode);
			}
		}
	}
}
