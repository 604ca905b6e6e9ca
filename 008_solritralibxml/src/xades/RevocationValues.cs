/*
 * Holds CRLValues, created up front so callers can add values directly.
 */
namespace solritra.lib.xml.xades
{
    public class RevocationValues
    {
        public CRLValues CRLValues { get; set; } = new CRLValues();
    }
}
