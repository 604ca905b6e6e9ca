/*
 * Manifest element whose Reference entries serialize as repeated Reference children, starting
 * empty.
 */
using solritra.lib.xml.dsig;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace solritra.lib.xml.xades
{
    public class Manifest : DefautElement
    {
        [XmlElement(Order = 1)]
        public List<Reference> Reference { get; set; } = new List<Reference>();
    }
}
