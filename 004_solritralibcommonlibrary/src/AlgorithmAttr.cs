using System;

namespace solritra.lib.common.library
{
    /// <summary>
    /// ENG: Names of a digest algorithm for .NET (value), ASN.1 (oid) and XML-DSig (the MIME and
    /// BouncyCastle names go unread). The constructor parameters carry the member names so that
    /// Json.NET can rebuild a saved Profile.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class AlgorithmAttr : Attribute
    {
        public AlgorithmAttr(string value, string mime, string oid, string xmlSignatureMethod, string xmlDigestMethod, string bcName)
        {
            this.value = value;
            this.oid = oid;
            this.xmlSignatureMethod = xmlSignatureMethod;
            this.xmlDigestMethod = xmlDigestMethod;
        }

        public string value { get; }
        public string oid { get; }
        public string xmlSignatureMethod { get; }
        public string xmlDigestMethod { get; }

        public static AlgorithmAttr Load(Algorithm algorithm)
        {
            return (AlgorithmAttr)GetCustomAttribute(typeof(Algorithm).GetField(Enum.GetName(typeof(Algorithm), algorithm)), typeof(AlgorithmAttr));
        }
    }
}
