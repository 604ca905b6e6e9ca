using System;
using System.IO;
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
            var info = new InforSignature { option_xml_form = "H_D", tag_signature = a.Length > 1 ? a[1] : "/HDon/DSCKS/NBan", tag_id = a.Length > 2 ? a[2] : "data" };
            byte[] signed = SignByHash(new XmlProfile(Algorithm.SHA256, info), File.ReadAllBytes(a[0]));
            string output = Path.ChangeExtension(a[0], ".signed.xml");
            File.WriteAllBytes(output, signed);
            Console.WriteLine(output);
            foreach (VerifyResult r in XmlProfile.Verify(signed, false))
                Console.WriteLine(r.id + " " + r.form + " " + r.certificate.Subject + " valid=" + r.valid);
        }
    }
}
