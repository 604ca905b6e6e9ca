// Replacement for iText 7's BouncyCastle message digest (not served here): IMessageDigest over a
// BouncyCastle IDigest.
using iText.Commons.Digest;
using Org.BouncyCastle.Crypto;

namespace iText.Signatures
{
    internal class DigestBC : IMessageDigest
    {
        private readonly IDigest digest;

        internal DigestBC(IDigest digest)
        {
            this.digest = digest;
        }

        public void Update(byte[] buf, int off, int len)
        {
            digest.BlockUpdate(buf, off, len);
        }

        public byte[] Digest()
        {
            byte[] result = new byte[digest.GetDigestSize()];
            digest.DoFinal(result, 0);
            return result;
        }
    }
}
