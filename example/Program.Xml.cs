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
using solritra.lib.common;
using solritra.lib.common.library;
using solritra.lib.xml;

namespace Example
{
    public static partial class Program
    {
        /// <summary>
        /// 008: signs one XML file in the e-invoice form (H_D) by hash with a key made here, writes
        /// file.signed.xml and prints the verify result. Args: file [tag_signature] [tag_id].
        /// </summary>
        static void XmlSign(string[] a)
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

            var info = new InforSignature { option_xml_form = "H_D", tag_signature = a.Length > 1 ? a[1] : "/HDon/DSCKS/NBan", tag_id = a.Length > 2 ? a[2] : "data" };
            var profile = new XmlProfile(Algorithm.SHA256, info);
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
            string output = Path.ChangeExtension(a[0], ".signed.xml");
            File.WriteAllBytes(output, signed);
            Console.WriteLine(output);
            foreach (VerifyResult r in XmlProfile.Verify(signed, false))
                Console.WriteLine(r.id + " " + r.form + " " + r.certificate.Subject + " valid=" + r.valid);
        }
    }
}
