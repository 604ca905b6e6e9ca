using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Org.BouncyCastle.Crypto;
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
            X509Certificate cert;
            AsymmetricCipherKeyPair key = NewKey(out cert);

            var info = new InforSignature { option_xml_form = "H_D", tag_signature = a.Length > 1 ? a[1] : "/HDon/DSCKS/NBan", tag_id = a.Length > 2 ? a[2] : "data" };
            var profile = new XmlProfile(Algorithm.SHA256, info);
            profile.InitCerts(new List<string> { Convert.ToBase64String(cert.GetEncoded()) });
            List<string> hashes = profile.CreateHashFile(new List<byte[]> { File.ReadAllBytes(a[0]) });
            List<string> signatures = SignHashes(key.Private, hashes);
            byte[] signed = profile.AssignSignautre(signatures)[0];
            string output = Path.ChangeExtension(a[0], ".signed.xml");
            File.WriteAllBytes(output, signed);
            Console.WriteLine(output);
            foreach (VerifyResult r in XmlProfile.Verify(signed, false))
                Console.WriteLine(r.id + " " + r.form + " " + r.certificate.Subject + " valid=" + r.valid);
        }
    }
}
