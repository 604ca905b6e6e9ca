/*
 * Verifies RSA signatures on XML-DSig documents and builds digested Reference elements. It uses
 * .NET's System.Security.Cryptography.Xml for canonicalization and digests, and BouncyCastle for
 * the RSA check. Two static tables, filled once, map algorithm URIs to transforms and to signer
 * names. Validate first recomputes each reference digest on a reparsed copy of the document. It
 * then canonicalizes SignedInfo and checks SignatureValue with the caller's public key. The
 * GetReference overloads digest one reference over a document and return it as this library's
 * model types.
 */
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using solritra.lib.common.library;
using solritra.lib.xml.dsig;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;
using Signature = solritra.lib.xml.dsig.Signature;
using Reference = solritra.lib.xml.dsig.Reference;
using Transform = System.Security.Cryptography.Xml.Transform;

namespace solritra.lib.xml
{
    public class XmlUtils
    {
        /// <summary>
        /// Keyed by transform URI; the stored instances only supply a type, since GetTransform
        /// returns a new instance of that type.
        /// </summary>
        private static readonly Dictionary<string, Transform> transformMap = new Dictionary<string, Transform>();
        /// <summary>
        /// Values are the algorithm names that BouncyCastle's SignerUtilities.GetSigner accepts.
        /// </summary>
        private static readonly Dictionary<string, string> hashAlgoMap = new Dictionary<string, string>();

        /// <summary>
        /// Runs once before the class is first used, so both tables are full before any lookup; a
        /// duplicate key here would make Dictionary.Add throw and the type fail to initialize.
        /// </summary>
        static XmlUtils()
        {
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
        /// sigElement is the Signature element inside its document, and signature is that element
        /// deserialized. signatureIndex is its position among all dsig Signature elements in the
        /// document. Returns false only when every reference digest matches but the RSA check
        /// fails.
        /// </summary>
        internal static bool Validate(XmlElement sigElement, Signature signature, System.Security.Cryptography.RSAParameters rsa, int signatureIndex)
        {
            try
            {
                string CanonicalizationMethod = signature.SignedInfo.CanonicalizationMethod.Algorithm;
                string SignatureMethod = signature.SignedInfo.SignatureMethod.Algorithm;
                // One-based, so Item(order - 1) selects the matching Reference element in
                // SignedInfo.
                int order = 1;
                // Parameters for transforms and canonicalization are read from this raw element,
                // because the model objects hold only algorithm URIs.
                XmlElement signedInfoElement = sigElement.GetElementsByTagName("SignedInfo", "http://www.w3.org/2000/09/xmldsig#").Item(0) as XmlElement;
                foreach (var sigReference in signature.SignedInfo.Reference)
                {
                    SignedXmlImp signedXml = null;
                    // A whole-document reference, or one using the enveloped-signature transform,
                    // must be digested without this Signature, so it is removed from a copy. The
                    // element at signatureIndex is taken to be this Signature.
                    if (sigReference.URI == "" || (sigReference.Transforms != null && sigReference.Transforms.Any(t => t.Algorithm == "http://www.w3.org/2000/09/xmldsig#enveloped-signature")))
                    {
                        // Reparsing leaves the caller's document untouched, and PreserveWhitespace
                        // keeps whitespace that the digest covers.
                        XmlDocument xmlDocument = new XmlDocument { PreserveWhitespace = true };
                        xmlDocument.LoadXml(sigElement.OwnerDocument.OuterXml);

                        XmlElement xmlSig = xmlDocument.GetElementsByTagName("Signature", "http://www.w3.org/2000/09/xmldsig#").Item(signatureIndex) as XmlElement;
                        xmlSig.ParentNode.RemoveChild(xmlSig);

                        signedXml = new SignedXmlImp(xmlDocument);
                    }
                    else
                    {
                        XmlDocument xmlDocument = new XmlDocument { PreserveWhitespace = true };
                        xmlDocument.LoadXml(sigElement.OwnerDocument.OuterXml);
                        signedXml = new SignedXmlImp(xmlDocument);
                    }
                    var reference = new System.Security.Cryptography.Xml.Reference();
                    reference.DigestMethod = sigReference.DigestMethod.Algorithm;
                    reference.Uri = sigReference.URI;

                    // A transform's parameters (XPath, XSLT, InclusiveNamespaces) are the child elements of its Transform element.
                    XmlNodeList transformElements = (signedInfoElement.GetElementsByTagName("Reference", "http://www.w3.org/2000/09/xmldsig#").Item(order - 1) as XmlElement).GetElementsByTagName("Transform", "http://www.w3.org/2000/09/xmldsig#");
                    // Model transforms and XML Transform elements are paired by position, so both
                    // must list them in the same order.
                    int index = 0;
                    foreach (var sigTransform in sigReference.Transforms)
                    {
                        Transform transform = GetTransform(sigTransform.Algorithm);
                        transform.LoadInnerXml(transformElements.Item(index++).SelectNodes("*"));
                        reference.AddTransform(transform);
                    }
                    // A new signer object holding only this reference is made on every pass, which
                    // is why its digest is read back from References[0].
                    signedXml.AddReference(reference);
                    signedXml.BuildDigestedReferences();

                    if (Convert.ToBase64String((signedXml.SignedInfo.References[0] as System.Security.Cryptography.Xml.Reference).DigestValue) != sigReference.DigestValue)
                    {
                        throw new Exception("Invalid Reference " + order);
                    }

                    order++;
                }

                // SignedInfo is canonicalized with its declared algorithm and any parameters,
                // because the signature was computed over those canonical bytes.
                Transform canonicalization = XmlUtils.GetTransform(CanonicalizationMethod);
                canonicalization.LoadInnerXml(signedInfoElement.GetElementsByTagName("CanonicalizationMethod", "http://www.w3.org/2000/09/xmldsig#").Item(0).SelectNodes("*"));
                var SignedInfoBytes = SignedXmlImp.GetCanonicalizedOctetStream(signedInfoElement, canonicalization);
                Utils.ByteArrayToString(SignedInfoBytes);

                // RSAParameters are big-endian bytes, so they become unsigned hex; for example,
                // exponent bytes 01 00 01 give "01-00-01", then "010001", which MakeKey parses as
                // 65537.
                var modulus = BitConverter.ToString(rsa.Modulus).Replace("-", string.Empty);
                var exponent = BitConverter.ToString(rsa.Exponent).Replace("-", string.Empty);

                var rsaKeyPara = MakeKey(modulus, exponent, false);

                // The signer hashes the canonical SignedInfo itself, so it is fed raw bytes rather
                // than a digest.
                var signer = SignerUtilities.GetSigner(GetHashAlgorihm(SignatureMethod));
                signer.Init(false, rsaKeyPara);

                var b64edSignatureBytes = Convert.FromBase64String(signature.SignatureValue.Value);
                signer.BlockUpdate(SignedInfoBytes, 0, SignedInfoBytes.Length);

                return signer.VerifySignature(b64edSignatureBytes);
            }
            catch (Exception e)
            {
                // Any failure above, including a digest mismatch or an unsupported algorithm,
                // reaches the caller wrapped, with the cause as inner exception.
                throw new Exception("Can't load signauture", e);
            }
        }

        /// <summary>
        /// A radix-16 string without a minus sign parses as non-negative, so a modulus whose top
        /// byte is 0x80 or higher is not read as negative.
        /// </summary>
        static private RsaKeyParameters MakeKey(string modulusHexString, string exponentHexString, bool isPrivateKey)
        {
            BigInteger modulus = new BigInteger(modulusHexString, 16);
            BigInteger exponent = new BigInteger(exponentHexString, 16);

            return new RsaKeyParameters(isPrivateKey, modulus, exponent);
        }

        /// <summary>
        /// Matches the URI with exact ordinal equality; any URI not in the table throws, and so
        /// does null, because Key.Equals(null) is false.
        /// </summary>
        public static Transform GetTransform(string CanonicalizationMethod)
        {
            var result = transformMap.FirstOrDefault(v => v.Key.Equals(CanonicalizationMethod)).Value;
            if (result == null)
            {
                throw new Exception(CanonicalizationMethod + " not support");
            }
            // A new instance for each use: a transform keeps the input and the parameters it is given.
            return (Transform)Activator.CreateInstance(result.GetType());
        }
        /// <summary>
        /// For example, the rsa-sha256 URI yields "SHA-256withRSA"; an unlisted URI throws.
        /// </summary>
        public static string GetHashAlgorihm(string signatureMethodUrl)
        {
            var result = hashAlgoMap.FirstOrDefault(v => v.Key.Equals(signatureMethodUrl)).Value;
            if (result == null)
            {
                throw new Exception(signatureMethodUrl + " not support");
            }
            return result;
        }

        /// <summary>
        /// Digests the data at uri within document after applying transforms in order. The .NET
        /// Reference element, DigestValue included, is then serialized and deserialized into the
        /// dsig model. id and type are optional; uri and digestMethod are required.
        /// </summary>
        public static Reference GetReference(string id, string uri, string type, string digestMethod, XmlDocument document, params Transform[] transforms)
        {
            var signedXml = new SignedXmlImp(document);
            var reference = new System.Security.Cryptography.Xml.Reference();
            if (id != null)
            {
                reference.Id = id;
            }
            if (type != null)
            {
                reference.Type = type;
            }
            if (uri == null)
            {
                throw new Exception("Uri can't be null");
            }
            if (digestMethod == null)
            {
                throw new Exception("DigestMethod can't be null");
            }
            reference.Uri = uri;
            reference.DigestMethod = digestMethod;

            // With no transforms passed, the array is empty, and it is null only if a caller
            // passes null; either way no transforms are added.
            if (transforms != null && transforms.Length != 0)
            {
                foreach (var item in transforms)
                {
                    reference.AddTransform(item);
                }
            }
            signedXml.AddReference(reference);
            signedXml.BuildDigestedReferences();

            return Serializer.Deserialize<Reference>((signedXml.SignedInfo.References[0] as System.Security.Cryptography.Xml.Reference).GetXml().OuterXml);
        }

        public static Reference GetReference(string uri, string type, string digestMethod, XmlDocument document, params Transform[] transforms)
        {
            return GetReference(null, uri, type, digestMethod, document, transforms);
        }

        public static Reference GetReference(string uri, string digestMethod, XmlDocument document, params Transform[] transforms)
        {
            return GetReference(null, uri, null, digestMethod, document, transforms);
        }

        /// <summary>
        /// With four arguments, this overload wins over the params version above, because C#
        /// prefers a method that applies without expanding params.
        /// </summary>
        public static ReferenceTimeStamp GetReference(string uri, string type, string digestMethod, XmlDocument document)
        {
            // For the same reason, this resolves to the five-argument overload below.
            return GetReference(null, uri, type, digestMethod, document);
        }

        /// <summary>
        /// Same steps as the transform-taking overload, without transforms; the result is
        /// deserialized as ReferenceTimeStamp.
        /// </summary>
        public static ReferenceTimeStamp GetReference(string id, string uri, string type, string digestMethod, XmlDocument document)
        {
            var signedXml = new SignedXmlImp(document);
            var reference = new System.Security.Cryptography.Xml.Reference();
            if (id != null)
            {
                reference.Id = id;
            }
            if (type != null)
            {
                reference.Type = type;
            }
            if (uri == null)
            {
                throw new Exception("Uri can't be null");
            }
            if (digestMethod == null)
            {
                throw new Exception("DigestMethod can't be null");
            }
            reference.Uri = uri;
            reference.DigestMethod = digestMethod;

            signedXml.AddReference(reference);
            signedXml.BuildDigestedReferences();

            return Serializer.Deserialize<ReferenceTimeStamp>((signedXml.SignedInfo.References[0] as System.Security.Cryptography.Xml.Reference).GetXml().OuterXml);
        }
    }
}
