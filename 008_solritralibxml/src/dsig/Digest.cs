using solritra.lib.xml.xades;
using System;
using System.Xml.Serialization;

namespace solritra.lib.xml.dsig
{
    /// <summary>
    /// Class Digest
    /// </summary>

    public class Digest : DefautElement
    {
        /// <summary>
        /// These are written in declaration order, DigestMethod then DigestValue, both in the XML
        /// signature namespace.
        /// </summary>
        [XmlElement(Namespace = "http://www.w3.org/2000/09/xmldsig#")]
        public solritra.lib.xml.xades.DigestMethod DigestMethod = new solritra.lib.xml.xades.DigestMethod();
        [XmlElement(Namespace = "http://www.w3.org/2000/09/xmldsig#")]
        public String DigestValue;
    }
}
