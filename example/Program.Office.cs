using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Org.BouncyCastle.Crypto;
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
            X509Certificate cert;
            AsymmetricCipherKeyPair key = NewKey(out cert);

            var profile = new OfficeProfile(OfficeForm.EPES, Algorithm.SHA256);
            profile.InitCerts(new List<string> { Convert.ToBase64String(cert.GetEncoded()) });
            List<string> hashes = profile.CreateHashFile(new List<byte[]> { File.ReadAllBytes(a[0]) });
            List<string> signatures = SignHashes(key.Private, hashes);
            byte[] signed = profile.AssignSignautre(signatures)[0];
            File.WriteAllBytes(a[1], signed);
            foreach (VerifyResult r in OfficeProfile.Verify(signed, false))
                Console.WriteLine(r.id + " " + r.form + " " + r.certificate.Subject + " " + r.signTime + " valid=" + r.valid);
        }
    }
}
