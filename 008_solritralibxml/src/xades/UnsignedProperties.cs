/*
 * XAdES UnsignedProperties element that serializes itself and returns the result as a node of an
 * existing signature's document. GetXml relies on the private Build, which writes the element with
 * the xades prefix.
 */
using solritra.lib.xml.dsig;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace solritra.lib.xml.xades
{
    [XmlRootAttribute("UnsignedProperties", Namespace = "http://uri.etsi.org/01903/v1.3.2#", IsNullable = true)]
    public class UnsignedProperties : DefautElement
    {
        /// <summary>
        /// Root name and namespace come from XmlRoot; the empty-prefix entry stops XmlSerializer
        /// from adding its default xsi and xsd declarations.
        /// </summary>
        string Build()
        {

            XmlWriterSettings settings = new XmlWriterSettings()
            {
                Indent = true,
                OmitXmlDeclaration = false,
                Encoding = Encoding.UTF8
            };

            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            ns.Add("", "");
            ns.Add("xades", "http://uri.etsi.org/01903/v1.3.2#");

            XmlSerializer xmlSerializer = new XmlSerializer(this.GetType());
            StringBuilder stringBuilder = new StringBuilder();
            XmlWriter xmlWriter = XmlWriter.Create(stringBuilder, settings);
            xmlSerializer.Serialize(xmlWriter, this, ns);

            return stringBuilder.ToString();
        }
        /// <summary>
        /// signature is used only for its owner document; the imported copy is not inserted
        /// anywhere, so the caller must append it.
        /// </summary>
        public XmlElement GetXml(XmlElement signature)
        {
            XmlDocument newDoc = new XmlDocument();
            newDoc.LoadXml(Build());
            return (signature.OwnerDocument.ImportNode(newDoc.DocumentElement, true) as XmlElement);
        }

        public UnsignedSignatureProperties UnsignedSignatureProperties { get; set; } = new UnsignedSignatureProperties();
    }
}
