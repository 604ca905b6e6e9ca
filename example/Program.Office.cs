using System;
using System.IO;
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
            byte[] signed = SignByHash(new OfficeProfile(OfficeForm.EPES, Algorithm.SHA256), File.ReadAllBytes(a[0]));
            File.WriteAllBytes(a[1], signed);
            foreach (VerifyResult r in OfficeProfile.Verify(signed, false))
                Console.WriteLine(r.id + " " + r.form + " " + r.certificate.Subject + " " + r.signTime + " valid=" + r.valid);
        }
    }
}
