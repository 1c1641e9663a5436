using System;

namespace Calibration
{
    /// <summary>
    /// A licence for one device serial, valid from IssueDate until ExpiryDate. The key that signs
    /// licence texts is not part of this tree, so no text can be verified: Parse refuses every text,
    /// and CalibrationController.CheckLicense turns that into a licence error (e_LANTENO_BAD_LICENSE,
    /// or e_LANTENO_SYSTEM_TIME while the hidden texts read blank).
    /// </summary>
    internal sealed class LicenseInfo
    {
        private readonly string serial;

        private LicenseInfo(string serial, DateTime issueDate, DateTime expiryDate)
        {
            this.serial = serial;
            IssueDate = issueDate;
            ExpiryDate = expiryDate;
        }

        internal DateTime IssueDate { get; private set; }

        internal DateTime ExpiryDate { get; private set; }

        /// <summary>
        /// Throws for every text: a null text (no licence given) and any other text alike, because
        /// no text can be checked without the signing key.
        /// </summary>
        internal static LicenseInfo Parse(string text)
        {
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }
            throw new FormatException();
        }

        internal bool Matches(string deviceSerial)
        {
            return serial != null && serial.Equals(deviceSerial, StringComparison.OrdinalIgnoreCase);
        }
    }
}
