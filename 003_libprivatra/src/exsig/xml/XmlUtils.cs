/*
 * Checks and builds XML-DSig references and signatures by combining the .NET SignedXml classes
 * with BouncyCastle RSA verification. Validate recomputes each Reference digest on a fresh copy of
 * the document through SignedXmlImp, then canonicalizes SignedInfo and verifies SignatureValue
 * with a key made from the given RSA modulus and exponent. Lookup tables, filled once by the
 * static constructor, map algorithm URIs to transform types and to BouncyCastle signer names;
 * GetTransform and GetHashAlgorihm read them and throw on unknown URIs. GetReference goes the
 * other way, digesting a new reference and returning it as a dsig.Reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using Org.BouncyCastle.Bcpg.OpenPgp;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Signers;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using System.Security.Cryptography.Xml;

namespace lib.privatra.exsig.xml
{
    internal class XmlUtils
    {
        /// <summary>
        /// Keyed by algorithm URI; the stored instances serve only as type templates for
        /// GetTransform.
        /// </summary>
        private static readonly Dictionary<string, Transform> transformMap = new Dictionary<string, Transform>();
        /// <summary>
        /// Only the RSA with SHA-1 and RSA with SHA-256 signature URIs are known; any other
        /// SignatureMethod makes Validate throw.
        /// </summary>
        private static readonly Dictionary<string, string> hashAlgoMap = new Dictionary<string, string>();

        static XmlUtils()
        {
            //define default canonical method for xml
            //http://www.w3.org/TR/xmldsig-core/#sec-CanonicalizationMethod
            transformMap.Add("http://www.w3.org/2001/10/xml-exc-c14n#", new XmlDsigExcC14NTransform());
            transformMap.Add("http://www.w3.org/TR/2001/REC-xml-c14n-20010315", new XmlDsigC14NTransform());

            transformMap.Add("http://www.w3.org/2000/09/xmldsig#enveloped-signature", new XmlDsigEnvelopedSignatureTransform());
            transformMap.Add("http://www.w3.org/2000/09/xmldsig#base64", new XmlDsigBase64Transform());
            transformMap.Add("http://www.w3.org/2002/07/decrypt#XML", new XmlDecryptionTransform());
            transformMap.Add("http://www.w3.org/TR/1999/REC-xslt-19991116", new XmlDsigXsltTransform());
            transformMap.Add("http://www.w3.org/TR/1999/REC-xpath-19991116", new XmlDsigXPathTransform());
            transformMap.Add("http://www.w3.org/2001/10/xml-exc-c14n#WithComments", new XmlDsigExcC14NWithCommentsTransform());
            transformMap.Add("http://www.w3.org/TR/2001/REC-xml-c14n-20010315#WithComments", new XmlDsigC14NWithCommentsTransform());

            hashAlgoMap.Add("http://www.w3.org/2000/09/xmldsig#rsa-sha1", "SHA-1withRSA");
            hashAlgoMap.Add("http://www.w3.org/2001/04/xmldsig-more#rsa-sha256", "SHA-256withRSA");
        }

        /// <summary>
        /// Returns false only when the final RSA check fails; a digest mismatch or any other error
        /// is rethrown wrapped in a general Exception. The item argument selects which Signature
        /// element, counted in document order, to strip from the copy, while sigElement supplies
        /// the raw Transform and SignedInfo nodes.
        /// </summary>
        internal static bool Validate(XmlElement sigElement, dsig.Signature signature, System.Security.Cryptography.RSAParameters rsa,int item)
        {
            try
            {
                var canonicalization = signature.SignedInfo.CanonicalizationMethod.Algorithm;
                var signatureMethod = signature.SignedInfo.SignatureMethod.Algorithm;
                int ireference = 1;
                foreach (var reference in signature.SignedInfo.Reference)
                {
                    SignedXml signedXml;
                    // An empty URI or an enveloped-signature transform means the Signature element
                    // selected by item is removed from the copy before digesting; if item is out
                    // of range, sigx is null and the call fails.
                    if (reference.URI == "" || reference.Transforms != null && reference.Transforms.Any(t => t.Algorithm == "http://www.w3.org/2000/09/xmldsig#enveloped-signature"))
                    {
                        var doc = new XmlDocument();
                        // With no resolver, loading the copy does not fetch external DTDs or
                        // entities.
                        doc.XmlResolver = null;
                        // Reloading from OuterXml gives a separate document, so removing the
                        // signature never touches the caller's document.
                        doc.LoadXml(sigElement.OwnerDocument.OuterXml);
                        XmlElement sigx = doc.GetElementsByTagName("Signature", "http://www.w3.org/2000/09/xmldsig#").Item(item) as XmlElement;
                        sigx.ParentNode.RemoveChild(sigx);
                        signedXml = new lib.privatra.dsig.SignedXmlImp(doc);
                    }
                    else
                    {
                        var doc = new XmlDocument();
                        doc.XmlResolver = null;
                        doc.LoadXml(sigElement.OwnerDocument.OuterXml);
                        signedXml = new lib.privatra.dsig.SignedXmlImp(doc);
                    }
                    var refx = new Reference();
                    refx.DigestMethod = reference.DigestMethod.Algorithm;
                    refx.Uri = reference.URI;
                    // The transforms' parameters (inclusive namespaces, XPath) come from the signature's own elements.
                    XmlNodeList transformElements = (sigElement.GetElementsByTagName("Reference", "http://www.w3.org/2000/09/xmldsig#").Item(ireference - 1) as XmlElement).GetElementsByTagName("Transform", "http://www.w3.org/2000/09/xmldsig#");
                    int itransform = 0;
                    foreach (var transform in reference.Transforms)
                    {
                        Transform t = GetTransform(transform.Algorithm);
                        // Transforms pair by index with the Transform elements of the same
                        // Reference, whose child nodes become the transform's parameters.
                        t.LoadInnerXml(transformElements.Item(itransform++).ChildNodes);
                        refx.AddTransform(t);
                    }
                    signedXml.AddReference(refx);
                    ((lib.privatra.dsig.SignedXmlImp)signedXml).BuildDigestedReferences();
                    // Each SignedXmlImp holds just this one reference, so index 0 is the digest
                    // just built; it is compared as base64 text with the stored DigestValue.
                    var rvalue = Convert.ToBase64String((signedXml.SignedInfo.References[0] as Reference).DigestValue);
                    if (rvalue != reference.DigestValue)
                    {
                        // This is caught below and wrapped, so callers see it as the inner
                        // exception.
                        throw new Exception("Invalid Reference "+ ireference);
                    }
                    ireference++;
                }
                var signaturexml = sigElement.GetElementsByTagName("SignedInfo", "http://www.w3.org/2000/09/xmldsig#").Item(0) as XmlElement;
                Transform c14n = GetTransform(canonicalization);
                // The CanonicalizationMethod element's children, such as inclusive namespace
                // prefixes, configure the transform before SignedInfo is turned into the bytes the
                // signature is checked against.
                c14n.LoadInnerXml(signaturexml.GetElementsByTagName("CanonicalizationMethod", "http://www.w3.org/2000/09/xmldsig#").Item(0).ChildNodes);
                var stream = dsig.SignedXmlImp.GetCanonicalizedOctetStream(signaturexml, c14n);

                // The key bytes become uppercase hex without dashes for MakeKey; for example an
                // exponent of 01-00-01 becomes "010001", read as 65537.
                var mod = BitConverter.ToString(rsa.Modulus).Replace("-", string.Empty);
                var exp = BitConverter.ToString(rsa.Exponent).Replace("-", string.Empty);

                var key = MakeKey(mod, exp, false);
                var sig = SignerUtilities.GetSigner(GetHashAlgorihm(signatureMethod));
                // false puts the signer in verify mode with the public key.
                sig.Init(false, key);
                var btd = Convert.FromBase64String(signature.SignatureValue.Value);
                sig.BlockUpdate(stream, 0, stream.Length);
                return sig.VerifySignature(btd);
            }
            catch (Exception ex)
            {
                // Every failure ends here, including an invalid reference, a missing element or
                // bad base64.
                throw new Exception("Can't load signauture", ex);
            }
        }

        /// <summary>
        /// Radix-16 parsing gives non-negative values, so a leading zero byte or a high first byte
        /// does not change the sign.
        /// </summary>
        private static RsaKeyParameters MakeKey(string modulusHexString, string exponentHexString, bool isPrivateKey)
        {
            var modulus = new BigInteger(modulusHexString, 16);
            var exponent = new BigInteger(exponentHexString, 16);
            return new RsaKeyParameters(isPrivateKey, modulus, exponent);
        }

        public static Transform GetTransform(string CanonicalizationMethod)
        {
            // Lookup uses exact, case-sensitive string equality on the URI.
            var canonicalization = transformMap.FirstOrDefault(v => v.Key.Equals(CanonicalizationMethod)).Value;
            if (canonicalization == null)
            {
                throw new Exception(CanonicalizationMethod + " not support");
            }
            // A new instance each time: a transform keeps its input, reference and parameters.
            return (Transform)Activator.CreateInstance(canonicalization.GetType());
        }

        public static string GetHashAlgorihm(string signatureMethodUrl)
        {
            // For example the rsa-sha256 URI yields "SHA-256withRSA", the name
            // SignerUtilities.GetSigner is given in Validate.
            var hashAlgorihm = hashAlgoMap.FirstOrDefault(v => v.Key.Equals(signatureMethodUrl)).Value;
            if (hashAlgorihm == null)
            {
                throw new Exception(signatureMethodUrl + " not support");
            }
            return hashAlgorihm;
        }

        /// <summary>
        /// Builds the reference on a SignedXmlImp over the given document, computes its digest,
        /// then turns the resulting Reference XML into the dsig model through Serializer. Id and
        /// Type are left unset when null; a null uri or digestMethod throws.
        /// </summary>
        public static dsig.Reference GetReference(string id, string uri, string type, string digestMethod, XmlDocument document,params System.Security.Cryptography.Xml.Transform[] transforms)
        {
            dsig.SignedXmlImp sx = new dsig.SignedXmlImp(document);
            var reference = new System.Security.Cryptography.Xml.Reference();
            if (id!=null)
                reference.Id = id;
            if (type != null)
                reference.Type = type;
            if (uri == null)
                throw new Exception("Uri can't be null");
            if (digestMethod==null)
                throw new Exception("DigestMethod can't be null");
            reference.Uri = uri;
            reference.DigestMethod = digestMethod;
            if (transforms != null && transforms.Length>0)
            { 
                foreach (var t in transforms)
                {
                    reference.AddTransform(t);
                }
            }
            sx.AddReference(reference);
            sx.BuildDigestedReferences();
            // Only one reference was added, so index 0 is it, now carrying its DigestValue.
            var rf = sx.SignedInfo.References[0] as System.Security.Cryptography.Xml.Reference;
            var xml = rf.GetXml();
            var outerxml = xml.OuterXml;
            return Serializer.Deserialize<dsig.Reference>(outerxml);
        }

        /// <summary>
        /// Same as the full overload with no Id.
        /// </summary>
        public static dsig.Reference GetReference(string uri, string type, string digestMethod, XmlDocument document, params System.Security.Cryptography.Xml.Transform[] transforms)
        {
            return GetReference(null, uri, type, digestMethod, document, transforms);
        }

        /// <summary>
        /// Same as the full overload with neither Id nor Type.
        /// </summary>
        public static dsig.Reference GetReference(string uri,string digestMethod,XmlDocument document, params System.Security.Cryptography.Xml.Transform[] transforms)
        {
            return GetReference(null,uri,null, digestMethod, document, transforms);
        }
    }
}
