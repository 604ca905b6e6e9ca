using lib.privatra.dsig;
using System.Xml.Serialization;

namespace lib.privatra.xades
{
    /// <summary>
    /// A XAdES time stamp: how its input was canonicalized and the base64 RFC 3161 token.
    /// </summary>
    public class TimeStamp
    {
        [XmlElement(Namespace = "http://www.w3.org/2000/09/xmldsig#")]
        public CanonicalizationMethod CanonicalizationMethod = new CanonicalizationMethod();
        public string EncapsulatedTimeStamp;
    }
}
