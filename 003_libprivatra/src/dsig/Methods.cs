/*
 * Declares the SignedInfo canonicalization and signature method elements.
 */
using System.Xml.Serialization;

namespace lib.privatra.dsig
{
    public class CanonicalizationMethod : DefautElement
    {
    }

    public class SignatureMethod : DefautElement
    {
    }
}
