using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using lib.privatra.exsig.xml;
using solritra.lib.common.library;

namespace Example
{
    public static partial class Program
    {
        /// <summary>
        /// 003: signs one XML file (XAdES-BES, or the form given: DSIG, BES) by hash with lib.privatra
        /// and a key made here, writes file.privatra.xml and prints the verify result.
        /// </summary>
        static void PrivatraSign(string[] a)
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

            var profile = new XmlProfile((XmlForm)Enum.Parse(typeof(XmlForm), a.Length > 1 ? a[1] : "BES"), Algorithm.SHA256);
            profile.InitCerts(new List<string> { Convert.ToBase64String(cert.GetEncoded()) });
            profile.GenerateHash(new List<byte[]> { File.ReadAllBytes(a[0]) });
            // The signer's side: RSA PKCS#1 v1.5 over each hash.
            RSA rsa = DotNetUtilities.ToRSA((RsaPrivateCrtKeyParameters)key.Private);
            List<string> signatures = profile.hashList.Select(h => Convert.ToBase64String(
                rsa.SignHash(Convert.FromBase64String(h), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1))).ToList();
            byte[] signed = profile.AppendSignautre(signatures)[0];
            string output = Path.ChangeExtension(a[0], ".privatra.xml");
            File.WriteAllBytes(output, signed);
            Console.WriteLine(output);
            foreach (VerifyResult r in XmlProfile.Verify(signed, false))
                Console.WriteLine(r.id + " " + r.form + " " + r.certificate.Subject + " valid=" + r.valid);
        }
    }
}
