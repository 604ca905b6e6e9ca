/*
 * Models an XML-DSig Signature element whose subclasses produce their full XML text through Build.
 * GetXml parses that text and either returns the new element on its own or imports it into a given
 * node's document and appends it there. Nested types describe signature properties: a signing time
 * in the package digital-signature namespace, and a manifest hash algorithm.
 */
using System.Xml.Serialization;
using System.Xml;
namespace lib.privatra.dsig
{
    [XmlRoot("Signature", Namespace = "http://www.w3.org/2000/09/xmldsig#", IsNullable = true)]
    public abstract class Signature : DefautElement
    {
        /// <summary>
        /// Order fixes the child sequence as SignedInfo, SignatureValue, KeyInfo, and each field
        /// starts non-null so each child is written.
        /// </summary>
        [XmlElement(Order = 1)]
        public SignedInfo SignedInfo = new SignedInfo();
        [XmlElement(Order = 2)]
        public SignatureValue SignatureValue = new SignatureValue();
        [XmlElement(Order = 3)]
        public KeyInfo KeyInfo = new KeyInfo();


        internal abstract string Build();
        internal XmlElement GetXml(XmlElement signingNode)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(Build());
            // A node from another document cannot be appended directly, so it is deep-copied into
            // signingNode's document first, and the caller gets that attached copy.
            XmlElement SignatureNode = signingNode.OwnerDocument.ImportNode(xmlDoc.DocumentElement, true) as XmlElement;
            signingNode.AppendChild(SignatureNode);
            return SignatureNode;
        }
        internal XmlElement GetXml()
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(Build());
            return xmlDoc.DocumentElement;
        }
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
            public string Format;
            public string Value;
        }
    }
    public class SignatureInfoV1
    {
        public string ManifestHashAlgorithm;
    }

    public class ObjectElement : DefautElement
    {
    }
}
