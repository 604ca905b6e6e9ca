/*
 * Changes only the two hooks of PdfProfile, so the signing flow and the stored lists stay the
 * same. Since the signing-certificate attribute names the exact signer certificate, a swapped
 * certificate no longer matches.
 */
using iTextSharp.text.pdf;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Cms;
using Org.BouncyCastle.Asn1.Ess;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.X509;
using solritra.lib.common.library;
using System.Security.Cryptography;

namespace solritra.lib.pdf.library
{
    /// <summary>
    /// PdfProfile with a CAdES (PAdES) signature: SubFilter ETSI.CAdES.detached, and signed
    /// attributes content type, message digest and the signing certificate (ESS
    /// signing-certificate-v2); the signing time is the signature dictionary's M.
    /// </summary>
    public class PdfProfileCMS : PdfProfile
    {
        public PdfProfileCMS(PdfForm form, Algorithm algorithm) : base(form, algorithm)
        {
        }

        protected override PdfName _subFilter()
        {
            return PdfName.ETSI_CADES_DETACHED;
        }

        protected override Asn1EncodableVector _signedAttributes(byte[] digest, X509Certificate cert)
        {
            // The certificate hash uses the same algorithm as the document digest, over the DER
            // encoding of certificates[0].
            byte[] certHash = HashAlgorithm.Create(algorithmAttr.value).ComputeHash(cert.GetEncoded());
            // The algorithm identifier has no parameters, and IssuerSerial names the issuer and
            // serial of the signer certificate.
            EssCertIDv2 certId = new EssCertIDv2(new AlgorithmIdentifier(new DerObjectIdentifier(algorithmAttr.oid)), certHash,
                new IssuerSerial(new GeneralNames(new GeneralName(cert.IssuerDN)), new DerInteger(cert.SerialNumber)));
            var v = new Asn1EncodableVector();
            v.Add(new Attribute(CmsAttributes.ContentType, new DerSet(PkcsObjectIdentifiers.Data)));
            v.Add(new Attribute(CmsAttributes.MessageDigest, new DerSet(new DerOctetString(digest))));
            v.Add(new Attribute(PkcsObjectIdentifiers.IdAASigningCertificateV2, new DerSet(new SigningCertificateV2(new[] { certId }))));
            return v;
        }
    }
}
