/*
 * Abstract XML signature: each subclass produces the full signature markup in Build, and GetXml
 * parses that string into a DOM element, either detached or appended under a given node. The
 * SignedInfo, SignatureValue and KeyInfo fields are serialized in that order.
 */
using solritra.lib.xml.xades;
using System;
using System.Xml;
using System.Xml.Serialization;

namespace solritra.lib.xml.dsig
{
    /// <summary>
    /// Class Signature
    /// </summary>

    [XmlRoot("Signature", Namespace = "http://www.w3.org/2000/09/xmldsig#", IsNullable = true)]
    public abstract class Signature : DefautElement
    {
        /// <summary>
        /// Must return one well-formed XML document as text, since GetXml throws if LoadXml cannot
        /// parse it.
        /// </summary>
        abstract internal string Build();

        /// <summary>      
        /// Hàm lấy Xml
        /// </summary>
        /// <param name="signingNode">Nút XML</param>
        public System.Xml.XmlElement GetXml(XmlElement signingNode)
        {
            var signDoc = new XmlDocument();
            signDoc.LoadXml(Build());
            // The parsed element belongs to a separate document, so it is deep-imported into the
            // signing node's document before being appended as that node's last child.
            var signNode = signingNode.OwnerDocument.ImportNode(signDoc.DocumentElement, true) as XmlElement;
            signingNode.AppendChild(signNode);
            return signNode;
        }

        public System.Xml.XmlElement GetXml()
        {
            // Returns the root of a new document, not attached to any other tree.
            var signDoc = new XmlDocument();
            signDoc.LoadXml(Build());
            return signDoc.DocumentElement;
        }

        [XmlElement(Order = 1)]
        public SignedInfo SignedInfo = new SignedInfo();
        [XmlElement(Order = 2)]
        public SignatureValue SignatureValue = new SignatureValue();
        [XmlElement(Order = 3)]
        public KeyInfo KeyInfo = new KeyInfo();

        public class SignatureProperties : DefautElement
        {
            public SignatureProperty SignatureProperty = new SignatureProperty();
        }

        public class SignatureProperty : DefautElement
        {
            [XmlElement(Namespace = "http://schemas.openxmlformats.org/package/2006/digital-signature", Order = 1)]
            public SignatureTime SignatureTime;
            [XmlElement(Namespace = "http://schemas.microsoft.com/office/2006/digsig", Order = 3)]
            public SignatureInfoV1 SignatureInfoV1;
        }
        public class SignatureTime
        {
            public String Format;
            public String Value;
        }
    }
}
