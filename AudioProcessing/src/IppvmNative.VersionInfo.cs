/*
 * Adds a version query that wraps the GetLibVersion result in a PackedRecord.
 */
namespace AudioProcessing
{
public partial class IppvmNative
{
static IppvmNative()
{
Lanteno.Security.SignatureVerification.VerifyCaller();
}

public static unsafe PackedRecord GetVersionInfo()
{
return (new PackedRecord(GetLibVersion()));
}
}
}
