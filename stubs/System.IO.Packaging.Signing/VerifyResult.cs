// Replacement for WindowsBase's System.IO.Packaging.VerifyResult (package digital signatures
// throw NotImplementedException on Mono): the outcome of PackageDigitalSignature.Verify.
namespace System.IO.Packaging
{
    public enum VerifyResult
    {
        Success,
        InvalidSignature,
        CertificateRequired,
        ReferenceNotFound
    }
}
