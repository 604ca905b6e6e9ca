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
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using solritra.lib.common.library;
using solritra.lib.office;

namespace Example
{
    public static partial class Program
    {
        /// <summary>
        /// 005: signs one Office document (XAdES-EPES) by hash with a key made here, writes the
        /// signed copy and prints the verify result. Args: in.docx out.docx.
        /// </summary>
        static void OfficeSign(string[] a)
        {
            var kpg = new RsaKeyPairGenerator();
            kpg.Init(new KeyGenerationParameters(new SecureRandom(), 2048));
            AsymmetricCipherKeyPair key = kpg.GenerateKeyPair();
            var gen = new X509V3CertificateGenerator();
            var name = new X509Name("CN=Example Signer, C=VN");
            gen.SetSerialNumber(BigInteger.One);
            gen.SetIssuerDN(name);
            gen.SetSubjectDN(name);
            gen.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            gen.SetNotAfter(DateTime.UtcNow.AddYears(1));
            gen.SetPublicKey(key.Public);
            X509Certificate cert = gen.Generate(new Asn1SignatureFactory("SHA256WITHRSA", key.Private));

            var profile = new OfficeProfile(OfficeForm.EPES, Algorithm.SHA256);
            profile.InitCerts(new List<string> { Convert.ToBase64String(cert.GetEncoded()) });
            List<string> hashes = profile.CreateHashFile(new List<byte[]> { File.ReadAllBytes(a[0]) });
            // The signer's side: RSA PKCS#1 v1.5 over the DigestInfo of each hash.
            List<string> signatures = hashes.Select(h =>
            {
                var signer = new RsaDigestSigner(new NullDigest(), NistObjectIdentifiers.IdSha256);
                signer.Init(true, key.Private);
                byte[] hash = Convert.FromBase64String(h);
                signer.BlockUpdate(hash, 0, hash.Length);
                return Convert.ToBase64String(signer.GenerateSignature());
            }).ToList();
            byte[] signed = profile.AssignSignautre(signatures)[0];
            File.WriteAllBytes(a[1], signed);
            foreach (VerifyResult r in OfficeProfile.Verify(signed, false))
                Console.WriteLine(r.id + " " + r.form + " " + r.certificate.Subject + " " + r.signTime + " valid=" + r.valid);
        }
    }
}
