namespace solritra.lib.xml.dsig
{
    /// <summary>
    /// Class SignatureMethod
    /// </summary>

    public class SignatureMethod : DefautElement
    {

    }
}
