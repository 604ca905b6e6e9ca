using lib.privatra.dsig;

namespace lib.privatra.xades
{
    /// <summary>
    /// The package ds:Object (Id idPackageObject) of an Office signature: the manifest of the
    /// signed parts and the signature time.
    /// </summary>
    public class OfficeObject : ObjectElement
    {
        public Manifest Manifest;
        public Signature.SignatureProperties SignatureProperties;
    }
}
