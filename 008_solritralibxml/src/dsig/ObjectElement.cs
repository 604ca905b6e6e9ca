using solritra.lib.xml.xades;
using System.Xml.Serialization;

namespace solritra.lib.xml.dsig
{
    /// <summary>
    /// Class ObjectElement
    /// </summary>

    public class ObjectElement : DefautElement
    {

    }
}
