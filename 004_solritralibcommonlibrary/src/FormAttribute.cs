using System;

namespace solritra.lib.common.library
{
    /// <summary>
    /// ENG: Signature level of a document form: its name and what the level adds (timestamp,
    /// revocation data, archive timestamp); the family (XAdES, PAdES, CAdES) goes unread.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class FormAttribute : Attribute
    {
        public FormAttribute(string family, string name, bool tsa, bool revocation, bool lta)
        {
            this.name = name;
            this.tsa = tsa;
            this.revocation = revocation;
            this.lta = lta;
        }

        public string name;
        public bool tsa;
        public bool revocation;
        public bool lta;

        public static FormAttribute Load(OfficeForm form)
        {
            return (FormAttribute)GetCustomAttribute(typeof(OfficeForm).GetField(Enum.GetName(typeof(OfficeForm), form)), typeof(FormAttribute));
        }

        public static FormAttribute Load(XmlForm form)
        {
            return (FormAttribute)GetCustomAttribute(typeof(XmlForm).GetField(Enum.GetName(typeof(XmlForm), form)), typeof(FormAttribute));
        }

        public static FormAttribute Load(PdfForm form)
        {
            return (FormAttribute)GetCustomAttribute(typeof(PdfForm).GetField(Enum.GetName(typeof(PdfForm), form)), typeof(FormAttribute));
        }

        public override string ToString()
        {
            return name;
        }
    }
}
