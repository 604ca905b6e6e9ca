using lib.privatra.dsig;

namespace lib.privatra.xades
{
    /// <summary>
    /// xades:QualifyingProperties: Target names the signature; UnsignedProperties stays null until T.
    /// </summary>
    public class QualifyingProperties : DefautElement
    {
        public SignedProperties SignedProperties = new SignedProperties();
        public UnsignedProperties UnsignedProperties;
    }
}
