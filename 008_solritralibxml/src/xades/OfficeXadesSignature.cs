/*
 * Serializable Signature subtype for office-document signatures. It adds three Object elements,
 * ordered office object, details object, then XAdES object. Build renders the whole signature as
 * indented XML text with namespace prefixes set. GetManifate indexes the office manifest's
 * references by URI.
 */
using solritra.lib.common.library;
using solritra.lib.xml.dsig;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace solritra.lib.xml.xades
{
    [XmlRoot("Signature", Namespace = "http://www.w3.org/2000/09/xmldsig#", IsNullable = true)]
    public class OfficeXadesSignature : Signature
    {
        [XmlElement("Object", Order = 254)]
        public OfficeObject OfficeObject { get; set; }
        [XmlElement("Object", Order = 255)]
        public OfficeDetailsObject OfficeDetailsObject { get; set; }
        [XmlElement("Object", Order = 256)]
        public XadesObject XadesObject { get; set; }
        /// <summary>
        /// Requires OfficeObject and its Manifest to be set; Dictionary.Add throws if two
        /// references share a URI or a URI is null.
        /// </summary>
        internal Dictionary<string, Reference> GetManifate()
        {
            var result = new Dictionary<string, Reference>();
            foreach (var item in OfficeObject.Manifest.Reference)
            {
                result.Add(item.URI, item);
            }
            return result;
        }
        internal override string Build()
        {

            XmlWriterSettings settings = new XmlWriterSettings()
            {
                Indent = true,
                OmitXmlDeclaration = false,
                Encoding = Encoding.UTF8
            };

            // The second empty-prefix entry replaces the first, so dsig elements are written
            // unprefixed. XAdES and package-signature elements get the xades, xades141 and mdssi
            // prefixes.
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            ns.Add("", "");
            ns.Add("", "http://www.w3.org/2000/09/xmldsig#");
            ns.Add("xades", "http://uri.etsi.org/01903/v1.3.2#");
            ns.Add("xades141", "http://uri.etsi.org/01903/v1.4.1#");
            ns.Add("mdssi", "http://schemas.openxmlformats.org/package/2006/digital-signature");
            XmlSerializer xmlSerializer = new XmlSerializer(this.GetType());
            StringBuilder stringBuilder = new StringBuilder();
            XmlWriter xmlWriter = XmlWriter.Create(stringBuilder, settings);
            xmlSerializer.Serialize(xmlWriter, this, ns);
            return stringBuilder.ToString();
        }
    }
}
