// Replacement for iTextSharp 5's iTextSharp.text.pdf.security.MakeSignature (external container).
extern alias lgpl;
using System.Collections.Generic;
using System.IO;
using L = lgpl::iTextSharp.text.pdf;

namespace iTextSharp.text.pdf.security
{
    public static class MakeSignature
    {
        /// <summary>
        /// Writes the signature dictionary (Reason, Location, M and the container's Filter and
        /// SubFilter) with Contents reserved for estimatedSize bytes, then the container's
        /// signature over the ByteRange into it.
        /// </summary>
        public static void SignExternalContainer(PdfSignatureAppearance sap, IExternalSignatureContainer externalSignatureContainer, int estimatedSize)
        {
            var sig = new L.PdfSignature(null, null);
            sig.Reason = sap.Reason;
            sig.Location = sap.Location;
            sig.Date = new L.PdfDate(sap.SignDate);
            var dic = new PdfDictionary(sig);
            externalSignatureContainer.ModifySigningDictionary(dic);
            sap.CryptoDictionary = dic;
            var exc = new Dictionary<PdfName, int>();
            exc[PdfName.CONTENTS] = estimatedSize * 2 + 2;
            sap.PreClose(exc);
            byte[] encodedSig = externalSignatureContainer.Sign(sap.GetRangeStream());
            if (estimatedSize < encodedSig.Length)
                throw new IOException("Not enough space");
            byte[] paddedSig = new byte[estimatedSize];
            System.Array.Copy(encodedSig, 0, paddedSig, 0, encodedSig.Length);
            var dic2 = new PdfDictionary();
            dic2.Put(PdfName.CONTENTS, new PdfString(paddedSig).SetHexWriting(true));
            sap.Close(dic2);
        }
    }
}
