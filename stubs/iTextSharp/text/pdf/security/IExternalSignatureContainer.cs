// Replacement for iTextSharp 5's iTextSharp.text.pdf.security.IExternalSignatureContainer.
using System.IO;

namespace iTextSharp.text.pdf.security
{
    public interface IExternalSignatureContainer
    {
        byte[] Sign(Stream data);

        void ModifySigningDictionary(PdfDictionary signDic);
    }
}
