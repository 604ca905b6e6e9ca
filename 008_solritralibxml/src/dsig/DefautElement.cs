/*
 * Base class for the signature element types. It holds the XML attributes they share, which the
 * serializer writes only when set. SetId and GetId route an element id to either the lowercase id
 * attribute or the capitalised Id attribute, according to the static idType.
 */
using System;

namespace solritra.lib.xml.dsig
{
    /// <summary>
    /// Class DefautElement
    /// </summary>

    public class DefautElement
    {
        internal static String xades = "http://uri.etsi.org/01903/v1.3.2#";
        internal static String xades141 = "http://uri.etsi.org/01903/v1.4.1#";
        internal static String mdssi = "http://schemas.openxmlformats.org/package/2006/digital-signature";
        /// <summary>
        /// This value is shared by every instance and is internal, so changing it anywhere in the
        /// assembly switches SetId and GetId for all elements at once; only the exact value "id"
        /// selects the lowercase attribute.
        /// </summary>
        internal static String idType = "Id";
        [System.Xml.Serialization.XmlAttribute("id")]
        public String id;
        [System.Xml.Serialization.XmlAttribute("Id")]
        public String Id;
        [System.Xml.Serialization.XmlAttribute("Target")]
        public String Target;
        [System.Xml.Serialization.XmlAttribute("Algorithm")]
        public String Algorithm;
        [System.Xml.Serialization.XmlAttribute("URI")]
        public String URI;
        [System.Xml.Serialization.XmlAttribute("Type")]
        public String Type;
        [System.Xml.Serialization.XmlAttribute("MimeType")]
        public String MimeType;
        /// <summary>
        /// Hàm set giá trị cho elementID
        /// </summary>
        /// <param name="idVlaue">String</param>
        public void SetId(String idVlaue)
        {
            // Any idType other than "id", including "Id" and null, goes to the Id attribute, so
            // with the current value SetId("S1") produces Id="S1".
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

        /// <summary>
        /// Hàm lấy giá trị theo thuộc tính
        /// </summary>
        public String GetId()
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
