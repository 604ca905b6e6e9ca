// Replacement for iTextSharp 5's iTextSharp.text.pdf.PdfName (the names the libraries use).
extern alias lgpl;
using L = lgpl::iTextSharp.text.pdf;

namespace iTextSharp.text.pdf
{
    public class PdfName : PdfObject
    {
        public static readonly PdfName ACROFORM = new PdfName("AcroForm");
        public static readonly PdfName NEEDAPPEARANCES = new PdfName("NeedAppearances");
        public static readonly PdfName AP = new PdfName("AP");
        public static readonly PdfName BYTERANGE = new PdfName("ByteRange");
        public static readonly PdfName CONTENTS = new PdfName("Contents");
        public static readonly PdfName DATA = new PdfName("Data");
        public static readonly PdfName DOCMDP = new PdfName("DocMDP");
        public static readonly PdfName LOCK = new PdfName("Lock");
        public static readonly PdfName REFERENCE = new PdfName("Reference");
        public static readonly PdfName ROOT = new PdfName("Root");
        public static readonly PdfName SIGREF = new PdfName("SigRef");
        public static readonly PdfName TRANSFORMMETHOD = new PdfName("TransformMethod");
        public static readonly PdfName TRANSFORMPARAMS = new PdfName("TransformParams");
        public static readonly PdfName ADOBE_PPKLITE = new PdfName("Adobe.PPKLite");
        public static readonly PdfName ADBE_PKCS7_DETACHED = new PdfName("adbe.pkcs7.detached");
        public static readonly PdfName ETSI_CADES_DETACHED = new PdfName("ETSI.CAdES.detached");
        public static readonly PdfName FILTER = new PdfName("Filter");
        public static readonly PdfName SUBFILTER = new PdfName("SubFilter");
        public static readonly PdfName F = new PdfName("F");
        public static readonly PdfName N = new PdfName("N");
        public static readonly PdfName P = new PdfName("P");
        public static readonly PdfName TYPE = new PdfName("Type");
        public static readonly PdfName V = new PdfName("V");

        public PdfName(string name) : base(new L.PdfName(name))
        {
        }

        internal PdfName(L.PdfName o) : base(o)
        {
        }
    }
}
