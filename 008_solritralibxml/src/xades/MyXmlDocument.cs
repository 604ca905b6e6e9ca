/*
 * Default attributes from a DTD are created as ordinary attributes, so they report Specified as
 * true.
 */
using System.Xml;

namespace solritra.lib.xml.xades
{
    class MyXmlDocument : XmlDocument
    {
        protected override XmlAttribute CreateDefaultAttribute(string prefix, string localName, string namespaceURI)
        {
            return CreateAttribute(prefix, localName, namespaceURI);
        }
    }
}
