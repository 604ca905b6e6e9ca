/*
 * Base class for signature XML elements, holding their shared attributes. SetId and GetId use the
 * static idType setting to choose the lowercase id or the capital Id attribute, so every derived
 * element makes the same choice.
 */
using System;
using System.Xml.Serialization;
namespace lib.privatra.dsig
{
    public class DefautElement
    {
        internal static string xades = "http://uri.etsi.org/01903/v1.3.2#";
        internal static string xades141 = "http://uri.etsi.org/01903/v1.4.1#";
        internal static string mdssi = "http://schemas.openxmlformats.org/package/2006/digital-signature";
        /// <summary>
        /// Selects the identifier attribute for SetId and GetId: "id" uses the lowercase field, and
        /// any other value, including "Id", uses the capital one.
        /// </summary>
        internal static string idType = "Id";
        /// <summary>
        /// XmlSerializer writes each of these attributes only when its field is non-null, so unset
        /// ones are left out.
        /// </summary>
        [XmlAttribute("id")]
        public string id;
        [XmlAttribute("Id")]
        public string Id;
        [XmlAttribute("Target")]
        public string Target;
        [XmlAttribute("Algorithm")]
        public string Algorithm;
        [XmlAttribute("URI")]
        public string URI;
        [XmlAttribute("Type")]
        public string Type;
        [XmlAttribute("MimeType")]
        public string MimeType;
        public void SetId(string idVlaue)
        {
            switch (idType)
            {
                case "id":
                    this.id = idVlaue;
                    break;
                case "Id":
                    this.Id = idVlaue;
                    break;
                default:
                    this.Id = idVlaue;
                    break;
            }

        }

        public string GetId()
        {
            switch (idType)
            {
                case "id":
                    return this.id;
                case "Id":
                    return this.Id;
                default:
                    return this.Id;
            }

        }

    }
}
