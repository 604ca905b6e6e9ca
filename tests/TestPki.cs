/*
 * Builds test certificates with BouncyCastle. TestPki creates a self-signed root CA, then issues
 * user certificates whose AIA and CRL addresses sit under BaseUrl, writes CRLs revoking given
 * serials, packs keys into PKCS#12 and converts certificates for .NET. KeySigner holds a user key
 * and certificate and signs raw hashes, either at once or after keeping them with
 * GenerateTempFile. PkiServers is the shared fixture: it starts a file server and a TSA, builds
 * the PKI on the file server's URL, and publishes ca.cer and a CRL listing serial 22.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Org.BouncyCastle.Asn1.Nist;
using Org.BouncyCastle.Asn1.Oiw;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Crypto.Signers;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using Servers;
using solritra.lib.common.library;

namespace Tests
{
    /// <summary>
    /// Test certificates: a root CA and users issued by it, with AIA and CRL addresses that point
    /// at a base URL the test chooses (a local server).
    /// </summary>
    public class TestPki
    {
        /// <summary>
        /// One SecureRandom is shared by key generation and PKCS#12 saving.
        /// </summary>
        static readonly SecureRandom Random = new SecureRandom();
        /// <summary>
        /// Field initializers run before the constructor body, so the key exists when the
        /// constructor signs the CA certificate.
        /// </summary>
        public AsymmetricCipherKeyPair CaKey = NewKey();
        public X509Certificate CaCert;
        public string BaseUrl;

        public TestPki(string baseUrl = "http://127.0.0.1:1/")
        {
            BaseUrl = baseUrl;
            var name = new X509Name("CN=Test Root CA, O=Tests, C=VN");
            // Self-signed: issuer and subject are the same name, with serial 1, valid from a year
            // ago to ten years ahead.
            var gen = Generator(name, name, CaKey.Public, BigInteger.One, DateTime.UtcNow.AddYears(-1), DateTime.UtcNow.AddYears(10));
            // Critical basic constraints mark the certificate as a CA.
            gen.AddExtension(X509Extensions.BasicConstraints, true, new BasicConstraints(true));
            CaCert = gen.Generate(new Asn1SignatureFactory("SHA256WITHRSA", CaKey.Private));
        }

        public static AsymmetricCipherKeyPair NewKey()
        {
            var kpg = new RsaKeyPairGenerator();
            kpg.Init(new KeyGenerationParameters(Random, 2048));
            return kpg.GenerateKeyPair();
        }

        /// <summary>
        /// Sets only the fields every certificate here shares; callers add the extensions.
        /// </summary>
        static X509V3CertificateGenerator Generator(X509Name issuer, X509Name subject, AsymmetricKeyParameter key, BigInteger serial, DateTime from, DateTime to)
        {
            var gen = new X509V3CertificateGenerator();
            gen.SetSerialNumber(serial);
            gen.SetIssuerDN(issuer);
            gen.SetSubjectDN(subject);
            gen.SetNotBefore(from);
            gen.SetNotAfter(to);
            gen.SetPublicKey(key);
            return gen;
        }

        /// <summary>A user certificate issued by the CA, with AIA (ca.cer) and CRL (ca.crl) under BaseUrl.</summary>
        public X509Certificate Issue(AsymmetricCipherKeyPair key, string subject, long serial, DateTime? notAfter = null)
        {
            // Issuer is the CA's subject; valid from a day ago so clock skew does not matter,
            // until notAfter or one year ahead.
            var gen = Generator(CaCert.SubjectDN, new X509Name(subject), key.Public, BigInteger.ValueOf(serial), DateTime.UtcNow.AddDays(-1), notAfter ?? DateTime.UtcNow.AddYears(1));
            gen.AddExtension(X509Extensions.AuthorityInfoAccess, false, new AuthorityInformationAccess(
                new AccessDescription(AccessDescription.IdADCAIssuers, new GeneralName(GeneralName.UniformResourceIdentifier, BaseUrl + "ca.cer"))));
            gen.AddExtension(X509Extensions.CrlDistributionPoints, false, new CrlDistPoint(new[] { new DistributionPoint(
                new DistributionPointName(new GeneralNames(new GeneralName(GeneralName.UniformResourceIdentifier, BaseUrl + "ca.crl"))), null, null) }));
            // Critical key usage limited to digital signature and non-repudiation.
            gen.AddExtension(X509Extensions.KeyUsage, true, new KeyUsage(KeyUsage.DigitalSignature | KeyUsage.NonRepudiation));
            return gen.Generate(new Asn1SignatureFactory("SHA256WITHRSA", CaKey.Private));
        }

        /// <summary>A CRL of the CA listing the given serials as revoked.</summary>
        public X509Crl Crl(params long[] revoked)
        {
            var gen = new X509V2CrlGenerator();
            gen.SetIssuerDN(CaCert.SubjectDN);
            // The current update is five minutes back and the next is seven days ahead, so the CRL
            // is current while tests run.
            gen.SetThisUpdate(DateTime.UtcNow.AddMinutes(-5));
            gen.SetNextUpdate(DateTime.UtcNow.AddDays(7));
            // Each serial is revoked one minute ago for key compromise; with no serials the CRL
            // has no entries.
            foreach (long s in revoked)
                gen.AddCrlEntry(BigInteger.ValueOf(s), DateTime.UtcNow.AddMinutes(-1), CrlReason.KeyCompromise);
            return gen.Generate(new Asn1SignatureFactory("SHA256WITHRSA", CaKey.Private));
        }

        public static byte[] Pkcs12(X509Certificate cert, AsymmetricCipherKeyPair key, string password)
        {
            var store = new Pkcs12StoreBuilder().Build();
            // One key entry named "user" whose chain holds only the user certificate.
            store.SetKeyEntry("user", new AsymmetricKeyEntry(key.Private), new[] { new X509CertificateEntry(cert) });
            using (var ms = new MemoryStream())
            {
                store.Save(ms, password.ToCharArray(), Random);
                // Re-encodes the PKCS#12 with definite lengths; the password is needed again to
                // recompute the MAC.
                return Pkcs12Utilities.ConvertToDefiniteLength(ms.ToArray(), password.ToCharArray());
            }
        }

        public static System.Security.Cryptography.X509Certificates.X509Certificate2 ToX509(X509Certificate cert)
        {
            // Re-parses the DER bytes into a .NET certificate for SignedXml and RSA checks.
            return new System.Security.Cryptography.X509Certificates.X509Certificate2(cert.GetEncoded());
        }
    }

    /// <summary>
    /// The caller's signing side: a key and the certificate the CA issued for it; PKCS#1 v1.5
    /// signatures of base64 hashes (SHA-1 or SHA-256 by the length), at once or by the saved-state route.
    /// </summary>
    public class KeySigner : SigningMethodSnyc, SigningMethodAsync
    {
        /// <summary>
        /// Each signer gets its own fresh 2048-bit key.
        /// </summary>
        public readonly AsymmetricCipherKeyPair Key = TestPki.NewKey();
        public readonly X509Certificate Cert;
        /// <summary>
        /// Filled by GenerateTempFile and signed by Pack; if Pack runs first, Sign gets null and
        /// Select throws.
        /// </summary>
        List<string> _hashes;

        /// <summary>
        /// Serial 101 by default; PkiServers uses 21 and 22, and only 22 is on its CRL.
        /// </summary>
        public KeySigner(TestPki pki, string subject = "CN=Nguoi Ky, O=Tests, C=VN", long serial = 101)
        {
            Cert = pki.Issue(Key, subject, serial);
        }

        public string SignHash(string base64Hash)
        {
            byte[] hash = Convert.FromBase64String(base64Hash);
            // NullDigest passes the hash through unchanged, so the signer wraps it in DigestInfo
            // with the OID chosen by length: 20 bytes gets SHA-1, any other length gets SHA-256
            // (32 for a real SHA-256 hash).
            var signer = new RsaDigestSigner(new NullDigest(), hash.Length == 20 ? OiwObjectIdentifiers.IdSha1 : NistObjectIdentifiers.IdSha256);
            signer.Init(true, Key.Private);
            signer.BlockUpdate(hash, 0, hash.Length);
            return Convert.ToBase64String(signer.GenerateSignature());
        }

        /// <summary>
        /// Only the end-entity certificate is returned; the CA is found through the AIA address.
        /// </summary>
        public List<string> GetCert() { return new List<string> { Convert.ToBase64String(Cert.GetEncoded()) }; }
        public List<string> Sign(List<string> hashList) { return hashList.Select(SignHash).ToList(); }
        /// <summary>
        /// Keeps a copy, so later changes to the caller's list do not affect Pack.
        /// </summary>
        public void GenerateTempFile(List<string> hashList) { _hashes = new List<string>(hashList); }
        public List<string> Pack() { return Sign(_hashes); }
    }

    /// <summary>
    /// A CA whose certificate and CRL a local file server hands out, a TSA, and two signers: the
    /// second one's serial is on the CRL.
    /// </summary>
    public class PkiServers : IDisposable
    {
        public readonly FileServer Ca = new FileServer();
        public readonly TsaServer Tsa = new TsaServer();
        public readonly TestPki Pki;
        public readonly KeySigner Signer, Revoked;

        public PkiServers()
        {
            // Must come before the signers are issued so their AIA and CRL addresses use the file
            // server's URL.
            Pki = new TestPki(Ca.Url);
            Ca.Files["ca.cer"] = Pki.CaCert.GetEncoded();
            // Lists serial 22, the serial given to Revoked below.
            Ca.Files["ca.crl"] = Pki.Crl(22).GetEncoded();
            Signer = new KeySigner(Pki, "CN=Signer, C=VN", 21);
            Revoked = new KeySigner(Pki, "CN=Revoked Signer, C=VN", 22);
        }

        public void Dispose()
        {
            Ca.Dispose();
            Tsa.Dispose();
        }
    }
}
