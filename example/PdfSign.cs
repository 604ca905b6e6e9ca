using System;
using System.IO;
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
            var profile = new PdfProfileCMS(PdfForm.B, Algorithm.SHA256);
            PdfSignatureProperties.setDisplaySignatureSOLRITRA(profile, new InforSignature(true) { pageNo = "1", coorDinate = "350,40,550,105" });
            File.WriteAllBytes(output, SignByHash(profile, File.ReadAllBytes(input)));
            Console.WriteLine(output);
        }
    }
}
