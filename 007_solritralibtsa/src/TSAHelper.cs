/*
 * Adds a document-level time stamp to a PDF held in memory and returns the new bytes. It opens the
 * PDF with an iText signer in append mode and hands it the custom TSA client, which fetches a
 * SHA-256 token.
 */
using System.IO;
using System.Security.Cryptography.X509Certificates;
using iText.Kernel.Pdf;
using iText.Signatures;
using iText.Kernel.Crypto;
using iText.Commons.Digest;
using Org.BouncyCastle.Tsp;
using solritra.lib.common.library;
namespace solritra.lib.tsa
{
    public class TSAHelper
    {
        public static byte[] AddDocumentTimeStamp(byte[] pdfBytes,  solritra.lib.common.library.SignRequest signRequest)
        {
            // 1. Load PDF
            using (MemoryStream srcStream = new MemoryStream(pdfBytes))
            using (MemoryStream output = new MemoryStream())
            {
                PdfReader reader = new PdfReader(srcStream);
                // Append mode adds the time stamp as an incremental update, so existing signatures
                // and revisions keep their byte ranges.
                PdfSigner signer = new PdfSigner(reader, output, new StampingProperties().UseAppendMode());


                // 2. Call timestamp authority
                ITSAClient tsa = new TSAClientCustom("SHA-256", signRequest);
                
                // "DocTSA" names the signature field the time stamp is written into.
                signer.Timestamp(tsa, "DocTSA");                

                return output.ToArray();
            }
        }
    }
}
