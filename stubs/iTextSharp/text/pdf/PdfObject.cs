// Replacement for iTextSharp 5's iTextSharp.text.pdf.PdfObject: a view of an
// iTextSharp.LGPLv2.Core object, which holds the data and writes it.
extern alias lgpl;
using L = lgpl::iTextSharp.text.pdf;

namespace iTextSharp.text.pdf
{
    public class PdfObject
    {
        internal readonly L.PdfObject o;

        internal PdfObject(L.PdfObject o)
        {
            this.o = o;
        }

        public bool IsNumber()
        {
            return o.IsNumber();
        }

        public override bool Equals(object obj)
        {
            return obj is PdfObject p && o.Equals(p.o);
        }

        public override int GetHashCode()
        {
            return o.GetHashCode();
        }

        /// <summary>The view of the kind that iTextSharp 5 gives for the object.</summary>
        internal static PdfObject _wrap(L.PdfObject o)
        {
            switch (o)
            {
                case null: return null;
                case L.PdfName n: return new PdfName(n);
                case L.PdfNumber n: return new PdfNumber(n);
                case L.PdfString s: return new PdfString(s);
                case L.PdfLiteral l: return new PdfLiteral(l);
                case L.PdfArray a: return new PdfArray(a);
                case L.PdfIndirectReference r: return new PdfIndirectReference(r);
                case L.PdfDictionary d: return new PdfDictionary(d);
                default: return new PdfObject(o);
            }
        }
    }
}
