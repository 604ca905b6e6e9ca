/*
 * The SignedInfo block, serialized as canonicalization method, then signature method, then
 * references.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace solritra.lib.xml.dsig
{
    /// <summary>
    /// Class SignedInfo
    /// </summary>

    public class SignedInfo : DefautElement
    {
        [XmlElement(Order = 1)]
        public CanonicalizationMethod CanonicalizationMethod = new CanonicalizationMethod();

        [XmlElement(Order = 2)]
        public SignatureMethod SignatureMethod = new SignatureMethod();

        [XmlElement(Order = 3)]
        public List<Reference> Reference = new List<Reference>();

        /// <summary>
        /// Both lists are written as Reference elements, so the timestamp references always follow
        /// every regular reference.
        /// </summary>
        [XmlElement("Reference", Order = 4)]
        public List<ReferenceTimeStamp> ReferenceTimeStamp = new List<ReferenceTimeStamp>();
    }
}
