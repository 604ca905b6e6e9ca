/*
 * Defines SignedInfo, whose canonicalization method, signature method and references are
 * serialized in that order, and SignatureValue, whose Value becomes the element's text.
 */
using System.Collections.Generic;
using System.Xml;
using System.Security.Cryptography.Xml;
using lib.privatra.xades;
using System.Xml.Serialization;

namespace lib.privatra.dsig
{
    public class SignedInfo : DefautElement
    {
        [XmlElement(Order = 1)]
        public CanonicalizationMethod CanonicalizationMethod = new CanonicalizationMethod();
        [XmlElement(Order = 2)]
        public SignatureMethod SignatureMethod = new SignatureMethod();
        /// <summary>
        /// Each Reference is serialized as a repeated sibling element, with no wrapping list
        /// element.
        /// </summary>
        [XmlElement(Order = 3)]
        public List<Reference> Reference = new List<Reference>();
    }
    public class SignatureValue : DefautElement
    {
        [XmlText]
        public string Value;
    }
}
