// Replacement for iTextSharp 5's iTextSharp.text.pdf.PdfDictionary.
extern alias lgpl;
using L = lgpl::iTextSharp.text.pdf;

namespace iTextSharp.text.pdf
{
    public class PdfDictionary : PdfObject
    {
        internal L.PdfDictionary d
        {
            get { return (L.PdfDictionary)o; }
        }

        public PdfDictionary() : base(new L.PdfDictionary())
        {
        }

        internal PdfDictionary(L.PdfDictionary o) : base(o)
        {
        }

        public void Put(PdfName key, PdfObject value)
        {
            d.Put((L.PdfName)key.o, value?.o);
        }

        public PdfObject Get(PdfName key)
        {
            // Gives a new view on each call, where iTextSharp 5 returns the stored object itself.
            return _wrap(d.Get((L.PdfName)key.o));
        }

        public void Remove(PdfName key)
        {
            d.Remove((L.PdfName)key.o);
        }

        public PdfDictionary GetAsDict(PdfName key)
        {
            L.PdfDictionary v = d.GetAsDict((L.PdfName)key.o);
            return v == null ? null : new PdfDictionary(v);
        }
    }
}
