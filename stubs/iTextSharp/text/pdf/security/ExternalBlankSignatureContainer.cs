// Replacement for iTextSharp 5's iTextSharp.text.pdf.security.ExternalBlankSignatureContainer:
// reserves the signature with the given Filter/SubFilter and leaves Contents empty.
using System.IO;

namespace iTextSharp.text.pdf.security
{
    public class ExternalBlankSignatureContainer : IExternalSignatureContainer
    {
        private readonly PdfName filter;
        private readonly PdfName subFilter;

        public ExternalBlankSignatureContainer(PdfName filter, PdfName subFilter)
        {
            this.filter = filter;
            this.subFilter = subFilter;
        }

        public byte[] Sign(Stream data)
        {
            return new byte[0];
        }

        public void ModifySigningDictionary(PdfDictionary signDic)
        {
            signDic.Put(PdfName.FILTER, filter);
            signDic.Put(PdfName.SUBFILTER, subFilter);
        }
    }
}
