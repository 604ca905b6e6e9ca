// Replacement for iTextSharp 5's iTextSharp.text.pdf.PdfReader: reading is done by
// iTextSharp.LGPLv2.Core; the bytes are kept for the text extraction (PdfPig).
extern alias lgpl;
using L = lgpl::iTextSharp.text.pdf;

namespace iTextSharp.text.pdf
{
    public class PdfReader
    {
        internal readonly L.PdfReader r;
        internal readonly byte[] bytes;

        public PdfReader(byte[] pdfIn)
        {
            bytes = pdfIn;
            r = new L.PdfReader(pdfIn);
        }

        public PdfDictionary Catalog
        {
            // Each read wraps the catalog in a new view, unlike iTextSharp 5, which returns the
            // one object it holds; compare with Equals, not by reference.
            get { return new PdfDictionary(r.Catalog); }
        }

        public PdfDictionary Trailer
        {
            get { return new PdfDictionary(r.Trailer); }
        }

        public int NumberOfPages
        {
            get { return r.NumberOfPages; }
        }

        /// <summary>The page's box; pages are numbered from 1.</summary>
        public Rectangle GetPageSize(int index)
        {
            var size = r.GetPageSize(index);
            return new Rectangle(size.Left, size.Bottom, size.Right, size.Top);
        }

        public static PdfObject GetPdfObject(PdfObject obj, PdfObject parent)
        {
            return PdfObject._wrap(L.PdfReader.GetPdfObject(obj?.o, parent?.o));
        }

        public static PdfObject GetPdfObjectRelease(PdfObject obj)
        {
            return PdfObject._wrap(L.PdfReader.GetPdfObjectRelease(obj?.o));
        }

        public void Close()
        {
            r.Close();
        }
    }
}
