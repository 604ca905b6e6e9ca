/*
 * A transform carrying optional lists of relationship references, both in the package
 * digital-signature namespace.
 */
using solritra.lib.xml.xades;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace solritra.lib.xml.dsig
{
    /// <summary>
    /// Class Transform
    /// </summary>

    public class Transform : DefautElement
    {
        [XmlElement(Namespace = "http://schemas.openxmlformats.org/package/2006/digital-signature")]
        public List<RelationshipReference> RelationshipReference;

        /// <summary>
        /// No element name is given, so entries are written under the member name; a null list
        /// writes nothing.
        /// </summary>
        [XmlElement(Namespace = "http://schemas.openxmlformats.org/package/2006/digital-signature")]
        public List<RelationshipReference> OfficeRelationshipReference;
    }
}
