/*
 * A single relationship reference whose SourceId is written as an attribute.
 */
using System;
using System.Xml.Serialization;

namespace solritra.lib.xml.dsig
{
    /// <summary>
    /// Class RelationshipReference
    /// </summary>

    public class RelationshipReference
    {
        [XmlAttribute("SourceId")]
        public String SourceId;
    }
}
