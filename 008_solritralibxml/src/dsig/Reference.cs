/*
 * A signed-info Reference: the attributes inherited from the base class, then optional Transforms,
 * the digest algorithm and the Base64 digest value.
 */
using solritra.lib.xml.xades;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace solritra.lib.xml.dsig
{
    /// <summary>
    /// Class Reference
    /// </summary>

    [XmlRoot("Reference", Namespace = "http://www.w3.org/2000/09/xmldsig#", IsNullable = true)]
    public class Reference : DefautElement
    {
        public List<Transform> Transforms;//Transform

        public DigestMethod DigestMethod = new DigestMethod();//DigestMethod

        public string DigestValue = null;//DigestValue
    }
}
