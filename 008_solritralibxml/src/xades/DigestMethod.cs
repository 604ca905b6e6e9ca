/*
 * DigestMethod type adding nothing to what DefautElement provides.
 */
using solritra.lib.xml.dsig;

namespace solritra.lib.xml.xades
{
    public class DigestMethod : DefautElement
    {

    }
}
