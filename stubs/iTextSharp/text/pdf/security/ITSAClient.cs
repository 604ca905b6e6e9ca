// Replacement for iTextSharp 5's iTextSharp.text.pdf.security.ITSAClient (iTextSharp 5 is not served here).
using Org.BouncyCastle.Crypto;

namespace iTextSharp.text.pdf.security
{
    public interface ITSAClient
    {
        int GetTokenSizeEstimate();

        IDigest GetMessageDigest();

        byte[] GetTimeStampToken(byte[] imprint);
    }
}
