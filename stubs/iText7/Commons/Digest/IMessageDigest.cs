// Replacement for iText 7's iText.Commons.Digest.IMessageDigest (not served here): the members
// PdfSigner uses to digest the signed byte ranges.
namespace iText.Commons.Digest
{
    public interface IMessageDigest
    {
        void Update(byte[] buf, int off, int len);

        byte[] Digest();
    }
}
