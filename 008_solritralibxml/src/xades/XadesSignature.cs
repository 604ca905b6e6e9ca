/*
 * Serializable Signature subtype for XAdES signatures. It adds XObject, XadesObject and XBHObject,
 * serialized in that order by their Order values. Build renders the whole signature as indented
 * XML text.
 */
using solritra.lib.common.library;
using solritra.lib.xml.dsig;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace solritra.lib.xml.xades
{
    [XmlRoot("Signature", Namespace = "http://www.w3.org/2000/09/xmldsig#", IsNullable = true)]
    public class XadesSignature : Signature
    {
        [XmlElement("Object", Order = 256)]
        public XObject XObject { get; set; }
        [XmlElement("Object1", Order = 257)]
        public XadesObject XadesObject { get; set; }
        [XmlElement("Object", Order = 258)]
        public XBHObject XBHObject { get; set; }
        internal override string Build()
        {

            XmlWriterSettings settings = new XmlWriterSettings()
            {
                Indent = true,
                OmitXmlDeclaration = false,
                Encoding = Encoding.UTF8
            };

            // Only the empty prefix is bound, to the dsig namespace; unlike the office variant, no
            // xades prefix is declared at the root.
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            ns.Add("", "");
            ns.Add("", "http://www.w3.org/2000/09/xmldsig#");

            XmlSerializer xmlSerializer = new XmlSerializer(this.GetType());
            StringBuilder stringBuilder = new StringBuilder();
            XmlWriter xmlWriter = XmlWriter.Create(stringBuilder, settings);
            xmlSerializer.Serialize(xmlWriter, this, ns);
            return stringBuilder.ToString();
        }
    }
}
