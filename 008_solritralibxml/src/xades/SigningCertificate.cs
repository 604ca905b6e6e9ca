/*
 * Each X509 entry in Cert serializes as its own Cert element, with no wrapper.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace solritra.lib.xml.xades
{
    public class SigningCertificate
    {
        [XmlElement(Order = 1)]
        public List<X509> Cert { get; set; } = new List<X509>();
    }
}
