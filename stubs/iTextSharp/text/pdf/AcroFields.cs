// Replacement for iTextSharp 5's iTextSharp.text.pdf.AcroFields (the signature-field look-ups),
// over iTextSharp.LGPLv2.Core's AcroFields.
extern alias lgpl;
using L = lgpl::iTextSharp.text.pdf;

namespace iTextSharp.text.pdf
{
    public class AcroFields
    {
        private readonly L.AcroFields f;

        internal AcroFields(L.AcroFields f)
        {
            this.f = f;
        }

        /// <summary>True when the name is a signature field that has no value yet.</summary>
        public bool DoesSignatureFieldExist(string name)
        {
            return f.GetBlankSignatureNames().Contains(name);
        }

        public Item GetFieldItem(string name)
        {
            var item = f.GetFieldItem(name);
            return item == null ? null : new Item(item);
        }

        public class Item
        {
            private readonly L.AcroFields.Item item;

            internal Item(L.AcroFields.Item item)
            {
                this.item = item;
            }

            public PdfDictionary GetWidget(int idx)
            {
                return new PdfDictionary(item.GetWidget(idx));
            }
        }
    }
}
