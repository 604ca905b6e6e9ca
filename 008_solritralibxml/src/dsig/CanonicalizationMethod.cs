namespace solritra.lib.xml.dsig
{
    /// <summary>
    /// Class CanonicalizationMethod
    /// </summary>

    public class CanonicalizationMethod : DefautElement
    {

    }
}
