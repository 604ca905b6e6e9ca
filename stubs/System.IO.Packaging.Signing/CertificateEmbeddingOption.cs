// Replacement for WindowsBase's System.IO.Packaging.CertificateEmbeddingOption (package digital
// signatures throw NotImplementedException on Mono): where the signer certificate is kept.
namespace System.IO.Packaging
{
    public enum CertificateEmbeddingOption
    {
        // In the KeyInfo of the signature part.
        InSignaturePart
    }
}
