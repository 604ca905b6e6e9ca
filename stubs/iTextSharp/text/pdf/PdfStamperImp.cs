// Replacement for iTextSharp 5's iTextSharp.text.pdf.PdfStamperImp: the writer of the
// incremental update, handed to iTextSharp.LGPLv2.Core's PdfStamperImp. Its non-public members
// keep the names that PdfSignatureAppearanceEx looks up.
extern alias lgpl;
using System.Collections.Generic;
using System.Reflection;
using iTextSharp.text.pdf.intern;
using L = lgpl::iTextSharp.text.pdf;

namespace iTextSharp.text.pdf
{
    public class PdfStamperImp
    {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        internal readonly L.PdfStamperImp w;
        internal PdfReader reader;

        internal PdfStamperImp(L.PdfStamperImp w, PdfReader reader)
        {
            this.w = w;
            this.reader = reader;
        }

        static object _call(object target, string name, System.Type[] types, params object[] args)
        {
            return target.GetType().GetMethod(name, All, null, types, null).Invoke(target, args);
        }

        public void MarkUsed(PdfObject obj)
        {
            _call(w, "MarkUsed", new[] { typeof(L.PdfObject) }, obj.o);
        }

        public PdfIndirectObject AddToBody(PdfObject obj)
        {
            return new PdfIndirectObject(w.AddToBody(obj.o));
        }

        public PdfIndirectObject AddToBody(PdfObject obj, PdfIndirectReference reference, bool inObjStm)
        {
            return new PdfIndirectObject(w.AddToBody(obj.o, (L.PdfIndirectReference)reference.o, inObjStm));
        }

        public PdfIndirectReference PdfIndirectReference
        {
            get { return new PdfIndirectReference(w.PdfIndirectReference); }
        }

        public int SigFlags
        {
            set { w.SigFlags = value; }
        }

        public PdfIndirectReference GetPageReference(int page)
        {
            return new PdfIndirectReference(w.GetPageReference(page));
        }

        internal AcroFields GetAcroFields()
        {
            return new AcroFields((L.AcroFields)typeof(L.PdfStamperImp).GetProperty("AcroFields", All).GetValue(w));
        }

        /// <summary>Adds the annotation (and its field) to the page; one field may go on several pages.</summary>
        internal void AddAnnotation(PdfAnnotation annot, int page)
        {
            _call(w, "AddAnnotation", new[] { typeof(L.PdfAnnotation), typeof(int) }, annot.o, page);
        }

        internal PdfVersionImp GetPdfVersion()
        {
            return new PdfVersionImp(reader.r.PdfVersion);
        }

        /// <summary>Writes the update (the body, xref and trailer) to the output.</summary>
        internal void Close(IDictionary<string, string> moreInfo)
        {
            var info = new lgpl::System.util.NullValueDictionary<string, string>();
            if (moreInfo != null)
                foreach (var kv in moreInfo) info[kv.Key] = kv.Value;
            _call(w, "Close", new[] { typeof(lgpl::System.util.INullValueDictionary<string, string>) }, info);
        }
    }
}
