using System.IO;
using System.Xml.Serialization;

namespace lib.privatra.exsig
{
    /// <summary>
    /// Reads the signature DTOs back from their XML.
    /// </summary>
    public static class Serializer
    {
        public static T Deserialize<T>(string xml)
        {
            using (StringReader reader = new StringReader(xml))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }
    }
}
