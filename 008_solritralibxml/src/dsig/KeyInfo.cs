using System.Collections.Generic;
using System.Xml.Serialization;

namespace solritra.lib.xml.dsig
{
    /// <summary>
    /// Class KeyInfo
    /// </summary>

    public class KeyInfo
    {

        /// <summary>
        /// Order fixes the children as KeyName, KeyValue, then one X509Data element per list entry.
        /// </summary>
        [XmlElement(Order = 1)]
        public string KeyName;

        [XmlElement(Order = 2)]
        public KeyValue KeyValue;

        /// <summary>
        /// Hàm để tao node X509 ở đây 
        /// </summary>
        [XmlElement("X509Data", Order = 3)]
        public List<X509Data> X509Datas = new List<X509Data>();
    }
}
