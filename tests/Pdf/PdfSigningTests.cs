using System;
using System.Collections.Generic;
using System.Linq;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.X509;
using solritra.lib.common;
using solritra.lib.common.library;
using solritra.lib.pdf.library;
using Xunit;

namespace Tests.Pdf
{
    public class PdfSigningTests
    {
        static readonly AsymmetricCipherKeyPair Key = TestPki.NewKey();
        static readonly X509Certificate Cert = new TestPki().Issue(Key, "CN=Nguyễn Văn An, E=an@example.vn, C=VN", 7);
        static readonly byte[] TwoPages = TestPdf.Make(new[] { "72 700 Contract", "72 200 Signer:" }, new[] { "72 700 Page two" });

        internal static byte[] Sign(PdfProfile profile, byte[] pdf)
        {
            profile.InitCerts(new List<string> { Convert.ToBase64String(Cert.GetEncoded()) });
            List<string> hashes = profile.CreateHashFile(new List<byte[]> { pdf });
            return profile.AssignSignautre(hashes.Select(h => TestPdf.SignHash(Key, h)).ToList())[0];
        }

        [Fact]
        public void SignByHash_VisibleAtCoordinate_PdfsigValid()
        {
            var profile = new PdfProfileCMS(PdfForm.B, Algorithm.SHA256);
            PdfSignatureProperties.setDisplaySignatureSOLRITRA(profile, new InforSignature(true) { pageNo = "1", coorDinate = "300,100,500,165" });
            byte[] signed = Sign(profile, TwoPages);

            string sig = TestPdf.PdfSig(signed);
            Assert.Contains("Signature is Valid", sig);
            Assert.Contains("Total document signed", sig);
            Assert.Contains("ETSI.CAdES.detached", sig);
            Assert.True(TestPdf.Ink(signed, 1, 300, 100, 500, 165) > 0.02);
            Assert.True(TestPdf.Ink(signed, 1, 300, 300, 500, 365) == 0);
        }
    }
}
