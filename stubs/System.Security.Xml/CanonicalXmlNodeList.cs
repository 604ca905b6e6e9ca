// Replacement for System.Security.Cryptography.Xml.CanonicalXmlNodeList, which is internal in
// System.Security (on .NET Framework and Mono): a plain list of nodes.
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace System.Security.Cryptography.Xml
{
    public class CanonicalXmlNodeList : XmlNodeList
    {
        private readonly List<XmlNode> _nodes = new List<XmlNode>();

        public void Add(XmlNode node)
        {
            _nodes.Add(node);
        }

        public override int Count
        {
            get { return _nodes.Count; }
        }

        public override XmlNode Item(int index)
        {
            return index >= 0 && index < _nodes.Count ? _nodes[index] : null;
        }

        public override IEnumerator GetEnumerator()
        {
            return _nodes.GetEnumerator();
        }
    }
}
