// Replacement for iTextSharp 5's iTextSharp.text.pdf.PdfSignatureAppearance: the signature
// field's look (layers n0 and n2) and the two-step close of a signed revision. Its private
// fields keep iTextSharp 5's names and types, because PdfSignatureAppearanceEx reaches them by
// name; PreClose is the subclass's.
extern alias lgpl;
using System;
using System.Collections.Generic;
using System.IO;
using L = lgpl::iTextSharp.text.pdf;

namespace iTextSharp.text.pdf
{
    public abstract class PdfSignatureAppearance
    {
        private bool preClosed;
        private PdfStamperImp writer;
        private PdfStamper stamper;
        private Dictionary<PdfName, PdfLiteral> exclusionLocations;
        private PdfDictionary cryptoDictionary;
        private int certificationLevel;
        private long[] range;
        private byte[] bout;
        private ByteBuffer sigout;
        private Stream originalout;
        private int boutLen;
        private string tempFile;
        private FileStream raf;
        private readonly PdfTemplate[] app = new PdfTemplate[5];
        private PdfTemplate frm;

        public PdfSignatureAppearance(PdfStamperImp writer)
        {
            this.writer = writer;
            SignDate = DateTime.Now;
        }

        public string Reason { get; set; }
        public string Location { get; set; }
        public DateTime SignDate { get; set; }
        public string FieldName { get; private set; }
        public int Page { get; private set; } = 1;
        public Rectangle PageRect { get; private set; }
        public PdfSigLockDictionary FieldLockDict { get; set; }

        public PdfDictionary CryptoDictionary
        {
            get { return cryptoDictionary; }
            set { cryptoDictionary = value; }
        }

        public ByteBuffer Sigout
        {
            set { sigout = value; }
        }

        public Stream Originalout
        {
            set { originalout = value; }
        }

        public void SetStamper(PdfStamper stamper)
        {
            this.stamper = stamper;
        }

        public void SetVisibleSignature(Rectangle pageRect, int page, string fieldName)
        {
            PageRect = pageRect;
            Page = page;
            FieldName = fieldName;
        }

        public bool IsInvisible()
        {
            return PageRect == null || PageRect.Width == 0 || PageRect.Height == 0;
        }

        /// <summary>Layer 0 (background) or 2 (text and image) of the look, the size of the field.</summary>
        public PdfTemplate GetLayer(int layer)
        {
            if (app[layer] == null)
                app[layer] = new PdfTemplate(L.PdfTemplate.CreateTemplate(writer.w, PageRect.Width, PageRect.Height));
            return app[layer];
        }

        /// <summary>The field's normal appearance: layer 0 under layer 2 (empty when invisible).</summary>
        public PdfTemplate GetAppearance()
        {
            // A visible field whose layer 2 was never asked for stays without text here, unlike
            // iTextSharp 5, which draws a default description of the signature into that layer.
            if (frm == null)
            {
                frm = IsInvisible() ? new PdfTemplate(L.PdfTemplate.CreateTemplate(writer.w, 0, 0))
                    : new PdfTemplate(L.PdfTemplate.CreateTemplate(writer.w, PageRect.Width, PageRect.Height));
                foreach (PdfTemplate layer in app)
                    if (layer != null && !IsInvisible()) frm.t.AddTemplate(layer.t, 0, 0);
            }
            return frm;
        }

        public abstract void PreClose(Dictionary<PdfName, int> exclusionSizes);

        /// <summary>The signed bytes: every ByteRange part of the prepared revision.</summary>
        public Stream GetRangeStream()
        {
            // Copies the ranges only from bout in memory; iTextSharp 5 reads them from its
            // temporary file when one is in use, so tempFile and raf play no part here.
            var ms = new MemoryStream();
            for (int k = 0; k < range.Length; k += 2)
                ms.Write(bout, (int)range[k], (int)range[k + 1]);
            ms.Position = 0;
            return ms;
        }

        /// <summary>
        /// Writes the values of the reserved keys (e.g. Contents) into their places and the
        /// revision to the original output.
        /// </summary>
        public void Close(PdfDictionary update)
        {
            if (!preClosed)
                throw new DocumentException("PreClose must be called first.");
            foreach (L.PdfName key in update.d.Keys)
            {
                PdfLiteral lit;
                if (!exclusionLocations.TryGetValue(new PdfName(key), out lit))
                    throw new ArgumentException("The key " + key + " didn't reserve space in PreClose.");
                var bf = new MemoryStream();
                update.d.Get(key).ToPdf(null, bf);
                if (bf.Length > lit.PosLength)
                    throw new ArgumentException("The key " + key + " is too big. Is " + bf.Length + ", reserved " + lit.PosLength);
                Array.Copy(bf.ToArray(), 0, bout, lit.Position, bf.Length);
            }
            if (update.d.Size != exclusionLocations.Count)
                throw new ArgumentException("The update dictionary has less keys than required.");
            originalout.Write(bout, 0, boutLen);
            writer.reader.Close();
        }

        /// <summary>
        /// Adds the FieldMDP transform of a locked field (Lock dictionary) to the signature
        /// dictionary.
        /// </summary>
        private void AddFieldMDP(PdfDictionary crypto, PdfDictionary fieldLock)
        {
            var reference = new L.PdfDictionary();
            var transformParams = new L.PdfDictionary();
            transformParams.Merge(fieldLock.d);
            transformParams.Put(new L.PdfName("Type"), new L.PdfName("TransformParams"));
            transformParams.Put(new L.PdfName("V"), new L.PdfName("1.2"));
            reference.Put(new L.PdfName("TransformMethod"), new L.PdfName("FieldMDP"));
            reference.Put(new L.PdfName("Type"), new L.PdfName("SigRef"));
            reference.Put(new L.PdfName("TransformParams"), transformParams);
            reference.Put(new L.PdfName("Data"), writer.reader.r.Trailer.Get(new L.PdfName("Root")));
            var types = crypto.d.GetAsArray(new L.PdfName("Reference")) ?? new L.PdfArray();
            types.Add(reference);
            crypto.d.Put(new L.PdfName("Reference"), types);
        }
    }
}
