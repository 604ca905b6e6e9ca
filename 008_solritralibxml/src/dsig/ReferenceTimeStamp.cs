/*
 * A Reference variant without transforms, written under the same Reference element name and
 * carrying only the digest algorithm and digest value.
 */
using solritra.lib.xml.xades;
using System;
using System.Xml.Serialization;

namespace solritra.lib.xml.dsig
{
    /// <summary>
    /// Class ReferenceTimeStamp
    /// </summary>

    [XmlRoot("Reference", Namespace = "http://www.w3.org/2000/09/xmldsig#", IsNullable = true)]
    public class ReferenceTimeStamp : DefautElement
    {
        public DigestMethod DigestMethod = new DigestMethod();//DigestMethod

        public String DigestValue = null;//DigestValue

    }
}
