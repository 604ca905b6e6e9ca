/*
 * The signature value, written as the element's text content rather than as a child element.
 */
using System;
using System.Xml.Serialization;

namespace solritra.lib.xml.dsig
{
    /// <summary>
    /// Class SignatureValue
    /// </summary>

    public class SignatureValue : DefautElement
    {
        [XmlText]
        public String Value;
    }
}
