/*
 * Turns an XML string into an object of type T through XmlSerializer, disposing the reader after
 * each call.
 */
using System.IO;
using System.Xml.Serialization;

namespace solritra.lib.xml
{
    public static class Serializer
    {
        public static T Deserialize<T>(string xml)
        {
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
            using (StringReader reader = new StringReader(xml))
            {
                return (T)xmlSerializer.Deserialize(reader);
            }
        }
    }
}
