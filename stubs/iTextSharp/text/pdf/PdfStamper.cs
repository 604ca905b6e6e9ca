// Replacement for iTextSharp 5's iTextSharp.text.pdf.PdfStamper (append mode is the one used),
// over iTextSharp.LGPLv2.Core's PdfStamper.
extern alias lgpl;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using L = lgpl::iTextSharp.text.pdf;

namespace iTextSharp.text.pdf
{
    public class PdfStamper
    {
        protected PdfStamperImp stamper;
        protected bool hasSignature;

        public PdfStamper(PdfReader reader, Stream os, char pdfVersion, bool append)
        {
            var s = new L.PdfStamper(reader.r, os, pdfVersion, append);
            var imp = (L.PdfStamperImp)typeof(L.PdfStamper).GetField("Stamper", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(s);
            stamper = new PdfStamperImp(imp, reader);
        }

        public IDictionary<string, string> MoreInfo { get; set; }

        /// <summary>
        /// iTextSharp 5 merges the LTV verification data added to the stamper here; none can be
        /// added through this replacement, so there is nothing to merge.
        /// </summary>
        internal void MergeVerification()
        {
        }
    }
}
