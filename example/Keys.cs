using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Org.BouncyCastle.Asn1.Nist;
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
using solritra.lib.common.library;

namespace Example
{
    /// <summary>
    /// The signer's side of the examples: a key with a self-signed certificate made here, and the
    /// signature of each hash outside the libraries.
    /// </summary>
    public static partial class Program
    {
        static AsymmetricCipherKeyPair NewKey(out X509Certificate cert, string subject = "CN=Example Signer, C=VN")
        {
            var kpg = new RsaKeyPairGenerator();
            kpg.Init(new KeyGenerationParameters(new SecureRandom(), 2048));
            AsymmetricCipherKeyPair key = kpg.GenerateKeyPair();
            var gen = new X509V3CertificateGenerator();
            gen.SetSerialNumber(BigInteger.ValueOf(DateTime.UtcNow.Ticks));
            gen.SetIssuerDN(new X509Name(subject));
            gen.SetSubjectDN(new X509Name(subject));
            gen.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            gen.SetNotAfter(DateTime.UtcNow.AddYears(1));
            gen.SetPublicKey(key.Public);
            cert = gen.Generate(new Asn1SignatureFactory("SHA256WITHRSA", key.Private));
            return key;
        }

        /// <summary>
        /// Signs one document by hash: a key and certificate made here, the profile's hash signed
        /// outside the library (RSA PKCS#1 v1.5 over the DigestInfo of the SHA-256 hash).
        /// </summary>
        static byte[] SignByHash(Profile profile, byte[] document)
        {
            X509Certificate cert;
            AsymmetricCipherKeyPair key = NewKey(out cert);
            profile.InitCerts(new List<string> { Convert.ToBase64String(cert.GetEncoded()) });
            return profile.AssignSignautre(profile.CreateHashFile(new List<byte[]> { document }).Select(h =>
            {
                var signer = new RsaDigestSigner(new NullDigest(), NistObjectIdentifiers.IdSha256);
                signer.Init(true, key.Private);
                byte[] hash = Convert.FromBase64String(h);
                signer.BlockUpdate(hash, 0, hash.Length);
                return Convert.ToBase64String(signer.GenerateSignature());
            }).ToList())[0];
        }

        /// <summary>A PKCS#12 keystore (password "pw") with a new key and a self-signed certificate.</summary>
        static byte[] Keystore(string subject)
        {
            X509Certificate cert;
            AsymmetricCipherKeyPair key = NewKey(out cert, subject);
            var store = new Pkcs12StoreBuilder().Build();
            store.SetKeyEntry("user", new AsymmetricKeyEntry(key.Private), new[] { new X509CertificateEntry(cert) });
            var ms = new MemoryStream();
            store.Save(ms, "pw".ToCharArray(), new SecureRandom());
            return Pkcs12Utilities.ConvertToDefiniteLength(ms.ToArray(), "pw".ToCharArray());
        }
    }
}
