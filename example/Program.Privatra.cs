using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Org.BouncyCastle.Crypto;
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
            X509Certificate cert;
            AsymmetricCipherKeyPair key = NewKey(out cert);

            var profile = new XmlProfile((XmlForm)Enum.Parse(typeof(XmlForm), a.Length > 1 ? a[1] : "BES"), Algorithm.SHA256);
            profile.InitCerts(new List<string> { Convert.ToBase64String(cert.GetEncoded()) });
            profile.GenerateHash(new List<byte[]> { File.ReadAllBytes(a[0]) });
            List<string> signatures = SignHashes(key.Private, profile.hashList);
            byte[] signed = profile.AppendSignautre(signatures)[0];
            string output = Path.ChangeExtension(a[0], ".privatra.xml");
            File.WriteAllBytes(output, signed);
            Console.WriteLine(output);
            foreach (VerifyResult r in XmlProfile.Verify(signed, false))
                Console.WriteLine(r.id + " " + r.form + " " + r.certificate.Subject + " valid=" + r.valid);
        }
    }
}
