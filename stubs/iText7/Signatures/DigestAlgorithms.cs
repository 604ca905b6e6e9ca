// Replacement for iText 7's iText.Signatures.DigestAlgorithms (not served here): digest names
// ("SHA-256", "SHA256", ...) to OIDs and digests through BouncyCastle.
using iText.Commons.Digest;
using Org.BouncyCastle.Security;

namespace iText.Signatures
{
    public static class DigestAlgorithms
    {
        /// <summary>The OID of a digest name, or null for an unknown name.</summary>
        public static string GetAllowedDigest(string name)
        {
            return DigestUtilities.GetObjectIdentifier(name)?.Id;
        }

        public static IMessageDigest GetMessageDigest(string hashAlgorithm)
        {
            return new DigestBC(DigestUtilities.GetDigest(hashAlgorithm));
        }
    }
}
