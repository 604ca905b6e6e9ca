/*
 * Maps a dsig Reference, its Transforms and a standalone Digest for XmlSerializer, including the
 * relationship references that Office package signatures place inside a Transform.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace lib.privatra.dsig
{
    [XmlRoot("Reference", Namespace = "http://www.w3.org/2000/09/xmldsig#", IsNullable = true)]
    public class Reference : DefautElement
    {
        /// <summary>
        /// With no array attributes, the list is written as a Transforms wrapper holding one
        /// Transform element per entry.
        /// </summary>
        public List<Transform> Transforms;
        public xades.DigestMethod DigestMethod = new xades.DigestMethod();
        public string DigestValue;
    }

    public class Transform : DefautElement
    {
        [XmlElement(Namespace = "http://schemas.openxmlformats.org/package/2006/digital-signature")]
        public List<RelationshipReference> RelationshipReference;
        [XmlElement(Namespace = "http://schemas.openxmlformats.org/package/2006/digital-signature")]
        public List<RelationshipReference> OfficeRelationshipReference;
    }

    public class RelationshipReference
    {
        [XmlAttribute("SourceId")]
        public string SourceId;
    }

    public class Digest:DefautElement
    {
        /// <summary>
        /// Both members are put in the xmldsig namespace whatever namespace the Digest element
        /// itself uses.
        /// </summary>
        [XmlElement(Namespace = "http://www.w3.org/2000/09/xmldsig#")]
        public xades.DigestMethod DigestMethod = new xades.DigestMethod();
        [XmlElement(Namespace = "http://www.w3.org/2000/09/xmldsig#")]
        public string DigestValue;
    }
}
