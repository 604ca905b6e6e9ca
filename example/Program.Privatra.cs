using System;
using System.IO;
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
            var form = (XmlForm)Enum.Parse(typeof(XmlForm), a.Length > 1 ? a[1] : "BES");
            byte[] signed = SignByHash(new XmlProfile(form, Algorithm.SHA256), File.ReadAllBytes(a[0]));
            string output = Path.ChangeExtension(a[0], ".privatra.xml");
            File.WriteAllBytes(output, signed);
            Console.WriteLine(output);
            foreach (VerifyResult r in XmlProfile.Verify(signed, false))
                Console.WriteLine(r.id + " " + r.form + " " + r.certificate.Subject + " valid=" + r.valid);
        }
    }
}
