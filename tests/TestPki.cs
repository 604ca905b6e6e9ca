using System;
using System.Collections;
using System.IO;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;

namespace Tests
{
    /// <summary>
    /// Test certificates: a root CA and users issued by it, with AIA and CRL addresses that point
    /// at a base URL the test chooses (a local server).
    /// </summary>
    public class TestPki
    {
        static readonly SecureRandom Random = new SecureRandom();
        public AsymmetricCipherKeyPair CaKey = NewKey();
        public X509Certificate CaCert;
        public string BaseUrl;

        public TestPki(string baseUrl = "http://127.0.0.1:1/")
        {
            BaseUrl = baseUrl;
            var name = new X509Name("CN=Test Root CA, O=Tests, C=VN");
            var gen = Generator(name, name, CaKey.Public, BigInteger.One, DateTime.UtcNow.AddYears(-1), DateTime.UtcNow.AddYears(10));
            gen.AddExtension(X509Extensions.BasicConstraints, true, new BasicConstraints(true));
            CaCert = gen.Generate(new Asn1SignatureFactory("SHA256WITHRSA", CaKey.Private));
        }

        public static AsymmetricCipherKeyPair NewKey()
        {
            var kpg = new RsaKeyPairGenerator();
            kpg.Init(new KeyGenerationParameters(Random, 2048));
            return kpg.GenerateKeyPair();
        }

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
            var gen = Generator(CaCert.SubjectDN, new X509Name(subject), key.Public, BigInteger.ValueOf(serial), DateTime.UtcNow.AddDays(-1), notAfter ?? DateTime.UtcNow.AddYears(1));
            gen.AddExtension(X509Extensions.AuthorityInfoAccess, false, new AuthorityInformationAccess(
                new AccessDescription(AccessDescription.IdADCAIssuers, new GeneralName(GeneralName.UniformResourceIdentifier, BaseUrl + "ca.cer"))));
            gen.AddExtension(X509Extensions.CrlDistributionPoints, false, new CrlDistPoint(new[] { new DistributionPoint(
                new DistributionPointName(new GeneralNames(new GeneralName(GeneralName.UniformResourceIdentifier, BaseUrl + "ca.crl"))), null, null) }));
            gen.AddExtension(X509Extensions.KeyUsage, true, new KeyUsage(KeyUsage.DigitalSignature | KeyUsage.NonRepudiation));
            return gen.Generate(new Asn1SignatureFactory("SHA256WITHRSA", CaKey.Private));
        }

        /// <summary>A CRL of the CA listing the given serials as revoked.</summary>
        public X509Crl Crl(params long[] revoked)
        {
            var gen = new X509V2CrlGenerator();
            gen.SetIssuerDN(CaCert.SubjectDN);
            gen.SetThisUpdate(DateTime.UtcNow.AddMinutes(-5));
            gen.SetNextUpdate(DateTime.UtcNow.AddDays(7));
            foreach (long s in revoked)
                gen.AddCrlEntry(BigInteger.ValueOf(s), DateTime.UtcNow.AddMinutes(-1), CrlReason.KeyCompromise);
            return gen.Generate(new Asn1SignatureFactory("SHA256WITHRSA", CaKey.Private));
        }

        public static byte[] Pkcs12(X509Certificate cert, AsymmetricCipherKeyPair key, string password)
        {
            var store = new Pkcs12StoreBuilder().Build();
            store.SetKeyEntry("user", new AsymmetricKeyEntry(key.Private), new[] { new X509CertificateEntry(cert) });
            using (var ms = new MemoryStream())
            {
                store.Save(ms, password.ToCharArray(), Random);
                return Pkcs12Utilities.ConvertToDefiniteLength(ms.ToArray(), password.ToCharArray());
            }
        }

        public static System.Security.Cryptography.X509Certificates.X509Certificate2 ToX509(X509Certificate cert)
        {
            return new System.Security.Cryptography.X509Certificates.X509Certificate2(cert.GetEncoded());
        }
    }
}
