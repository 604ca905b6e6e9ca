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
using solritra.lib.pdf.library;

namespace Example
{
    public static partial class Program
    {
        /// <summary>
        /// 006: signs a PDF by hash with a visible signature on page 1 (bottom right), with a key
        /// and a self-signed certificate made here; the signature is made outside the library.
        /// </summary>
        static void PdfSign(string input, string output)
        {
            var kpg = new RsaKeyPairGenerator();
            kpg.Init(new KeyGenerationParameters(new SecureRandom(), 2048));
            AsymmetricCipherKeyPair key = kpg.GenerateKeyPair();
            var gen = new X509V3CertificateGenerator();
            var name = new X509Name("CN=Example Signer, C=VN");
            gen.SetSerialNumber(BigInteger.ValueOf(DateTime.UtcNow.Ticks));
            gen.SetIssuerDN(name);
            gen.SetSubjectDN(name);
            gen.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            gen.SetNotAfter(DateTime.UtcNow.AddYears(1));
            gen.SetPublicKey(key.Public);
            X509Certificate cert = gen.Generate(new Asn1SignatureFactory("SHA256WITHRSA", key.Private));

            var profile = new PdfProfileCMS(PdfForm.B, Algorithm.SHA256);
            PdfSignatureProperties.setDisplaySignatureSOLRITRA(profile, new InforSignature(true) { pageNo = "1", coorDinate = "350,40,550,105" });
            profile.InitCerts(new List<string> { Convert.ToBase64String(cert.GetEncoded()) });
            List<string> hashes = profile.CreateHashFile(new List<byte[]> { File.ReadAllBytes(input) });
            List<string> signatures = hashes.Select(h =>
            {
                var signer = new RsaDigestSigner(new NullDigest(), NistObjectIdentifiers.IdSha256);
                signer.Init(true, key.Private);
                byte[] hash = Convert.FromBase64String(h);
                signer.BlockUpdate(hash, 0, hash.Length);
                return Convert.ToBase64String(signer.GenerateSignature());
            }).ToList();
            File.WriteAllBytes(output, profile.AssignSignautre(signatures)[0]);
            Console.WriteLine(output);
        }
    }
}
