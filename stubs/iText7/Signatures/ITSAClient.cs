// Replacement for iText 7's iText.Signatures.ITSAClient (not served here).
using iText.Commons.Digest;

namespace iText.Signatures
{
    public interface ITSAClient
    {
        int GetTokenSizeEstimate();

        IMessageDigest GetMessageDigest();

        byte[] GetTimeStampToken(byte[] imprint);
    }
}
