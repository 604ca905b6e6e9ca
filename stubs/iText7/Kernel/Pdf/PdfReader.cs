// Replacement for iText 7's iText.Kernel.Pdf.PdfReader (not served here): holds the PDF bytes
// that iText.Signatures.PdfSigner hands on to iTextSharp.LGPLv2.Core.
using System.IO;

namespace iText.Kernel.Pdf
{
    public class PdfReader
    {
        internal readonly byte[] bytes;

        public PdfReader(Stream stream)
        {
            var ms = new MemoryStream();
            stream.CopyTo(ms);
            bytes = ms.ToArray();
        }
    }
}
