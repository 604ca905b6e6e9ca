// Replacement for iTextSharp 5's iTextSharp.text.pdf.security.DigestAlgorithms: digest names
// ("SHA256", "SHA-256", ...) to BouncyCastle digests and OIDs.
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Security;

namespace iTextSharp.text.pdf.security
{
    public static class DigestAlgorithms
    {
        public static IDigest GetMessageDigest(string hashAlgorithm)
        {
            return DigestUtilities.GetDigest(hashAlgorithm);
        }

        /// <summary>The OID of the digest, or null when the name is unknown.</summary>
        public static string GetAllowedDigests(string name)
        {
            return DigestUtilities.GetObjectIdentifier(name)?.Id;
        }
    }
}
