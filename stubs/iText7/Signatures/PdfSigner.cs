// Replacement for iText 7's iText.Signatures.PdfSigner (not served here): Timestamp adds a
// document timestamp (/DocTimeStamp, /SubFilter /ETSI.RFC3161) in an invisible new field, through
// iTextSharp.LGPLv2.Core's PdfStamper.CreateSignature, PreClose and Close.
using System;
using System.IO;
using System.util;
using iText.Commons.Digest;
using iText.Kernel.Pdf;
using iTextSharp.text;
using iTextSharp.text.pdf;
using PdfReader = iText.Kernel.Pdf.PdfReader;

namespace iText.Signatures
{
    public class PdfSigner
    {
        private readonly PdfReader reader;
        private readonly Stream outputStream;
        private readonly StampingProperties properties;

        public PdfSigner(PdfReader reader, Stream outputStream, StampingProperties properties)
        {
            this.reader = reader;
            this.outputStream = outputStream;
            this.properties = properties;
        }

        /// <summary>
        /// Writes the timestamp token of the tsa for the digest of the whole new file but its
        /// /Contents. The field must not exist yet; a token larger than the estimate fails.
        /// </summary>
        public void Timestamp(ITSAClient tsa, string signatureName)
        {
            var pdf = new iTextSharp.text.pdf.PdfReader(reader.bytes);
            PdfStamper stamper = PdfStamper.CreateSignature(pdf, outputStream, '\0', null, properties.appendMode);
            PdfSignatureAppearance appearance = stamper.SignatureAppearance;
            appearance.SetVisibleSignature(new Rectangle(0, 0, 0, 0), 1, signatureName);
            var dic = new PdfDictionary(new PdfName("DocTimeStamp"));
            dic.Put(PdfName.Filter, PdfName.AdobePpklite);
            dic.Put(PdfName.Subfilter, new PdfName("ETSI.RFC3161"));
            appearance.CryptoDictionary = dic;

            int estimate = tsa.GetTokenSizeEstimate();
            var exclusion = new NullValueDictionary<PdfName, int>();
            exclusion[PdfName.Contents] = estimate * 2 + 2;
            appearance.PreClose(exclusion);

            IMessageDigest digest = tsa.GetMessageDigest();
            Stream data = appearance.RangeStream;
            byte[] buf = new byte[8192];
            int n;
            while ((n = data.Read(buf, 0, buf.Length)) > 0)
                digest.Update(buf, 0, n);
            byte[] token = tsa.GetTimeStampToken(digest.Digest());
            if (token.Length > estimate)
                throw new IOException("Not enough space");

            byte[] contents = new byte[estimate];
            Array.Copy(token, contents, token.Length);
            var update = new PdfDictionary();
            update.Put(PdfName.Contents, new PdfString(contents).SetHexWriting(true));
            appearance.Close(update);
        }
    }
}
