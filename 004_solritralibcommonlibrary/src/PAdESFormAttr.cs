/*
 * Attribute placed on PAdESForm enum members to record a form name, a description, and whether
 * that form uses a timestamp authority and revocation data; Load reads it back for a given enum
 * value through reflection.
 */
using System;

namespace solritra.lib.common.library
{
    /// <summary>
    /// ENG: Class AdES forms attribute of document
    /// </summary>
    public class PAdESFormAttr : Attribute
    {
        public PAdESFormAttr()
        {
        }
        public PAdESFormAttr(string form, string description, bool tsa, bool revocation)
        {
            this.form = form;
            this.description = description;
            this.tsa = tsa;
            this.revocation = revocation;
        }

        public String form { get; }
        public String description { get; }
        public Boolean tsa { get; }
        public Boolean revocation { get; }
        /// <summary>
        /// Finds the enum field by its name and yields null when that member carries no
        /// PAdESFormAttr.
        /// </summary>
        public static PAdESFormAttr Load(PAdESForm form)
        {
            return (PAdESFormAttr) Attribute.GetCustomAttribute(typeof(PAdESForm).GetField(Enum.GetName(typeof(PAdESForm), form)), typeof(PAdESFormAttr));
        }
    }
}
