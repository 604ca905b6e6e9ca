using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Org.BouncyCastle.Crypto;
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
            X509Certificate cert;
            AsymmetricCipherKeyPair key = NewKey(out cert);

            var profile = new PdfProfileCMS(PdfForm.B, Algorithm.SHA256);
            PdfSignatureProperties.setDisplaySignatureSOLRITRA(profile, new InforSignature(true) { pageNo = "1", coorDinate = "350,40,550,105" });
            profile.InitCerts(new List<string> { Convert.ToBase64String(cert.GetEncoded()) });
            List<string> hashes = profile.CreateHashFile(new List<byte[]> { File.ReadAllBytes(input) });
            List<string> signatures = SignHashes(key.Private, hashes);
            File.WriteAllBytes(output, profile.AssignSignautre(signatures)[0]);
            Console.WriteLine(output);
        }
    }
}
