using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.X509.Store;
using Org.BouncyCastle.Tsp;
using Org.BouncyCastle.Utilities.Encoders;
using Servers;
using solritra.lib.common.library;
using solritra.lib.common.library.input;
using solritra.lib.tsa;
using Tests.Remote;
using Xunit;

namespace Tests.Tsa
{
    /// <summary>
    /// A local signing service that the active row of config.xml points at while it runs.
    /// </summary>
    public class ConfiguredService : IDisposable
    {
        public readonly SigningService Service = new SigningService();
        public readonly SignRequest Request;
        private readonly string _config = Publib.PathFileAdmin + "config.xml";
        private readonly string _saved;

        public ConfiguredService()
        {
            _saved = File.ReadAllText(_config);
            File.WriteAllText(_config, _saved.Replace("http://localhost:8700/", Service.Url));
            // The TSA user of a decrypted SignTsaRequest.
            Request = new SignRequest(new SignTsaRequest { user_name = "tsa1", access_token = new RemoteUser(Service, "tsa1").Token });
        }

        public void Dispose()
        {
            File.WriteAllText(_config, _saved);
            Service.Dispose();
        }
    }

    [Collection("ConfigSOLRITRA")]
    public class TsaTests
    {
        /// <summary>A one-page PDF written by hand, signed (adbe.pkcs7.detached) in field "Sig".</summary>
        static byte[] SignedPdf(AsymmetricCipherKeyPair key, X509Certificate cert)
        {
            string content = "BT /F1 12 Tf 20 100 Td (Hello) Tj ET";
            string placeholder = "/ByteRange [0 " + new string(' ', 32) + "] /Contents <" + new string('0', 8192) + ">";
            string[] objects =
            {
                "<< /Type /Catalog /Pages 2 0 R /AcroForm << /Fields [6 0 R] /SigFlags 3 >> >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 200] /Contents 4 0 R /Resources << /Font << /F1 5 0 R >> >> /Annots [6 0 R] >>",
                "<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>",
                "<< /FT /Sig /T (Sig) /V 7 0 R /Type /Annot /Subtype /Widget /Rect [0 0 0 0] /P 3 0 R /F 132 >>",
                "<< /Type /Sig /Filter /Adobe.PPKLite /SubFilter /adbe.pkcs7.detached " + placeholder + " >>",
            };
            var pdf = new StringBuilder("%PDF-1.7\n");
            var xref = new StringBuilder("xref\n0 8\n0000000000 65535 f \n");
            for (int i = 0; i < objects.Length; i++)
            {
                xref.AppendFormat("{0:D10} 00000 n \n", pdf.Length);
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            int start = pdf.Length;
            pdf.Append(xref).Append("trailer\n<< /Size 8 /Root 1 0 R >>\nstartxref\n").Append(start).Append("\n%%EOF\n");
            string s = pdf.ToString();
            int from = s.IndexOf("/Contents <") + 10, to = from + 8194;
            s = s.Replace("/ByteRange [0 " + new string(' ', 32), "/ByteRange [0 " + string.Format("{0,10} {1,10} {2,10}", from, to, s.Length - to));
            byte[] bytes = Encoding.ASCII.GetBytes(s);
            var gen = new CmsSignedDataGenerator();
            gen.AddSigner(key.Private, cert, CmsSignedGenerator.DigestSha256);
            gen.AddCertificates(X509StoreFactory.Create("Certificate/Collection", new X509CollectionStoreParameters(new[] { cert })));
            byte[] cms = gen.Generate(new CmsProcessableByteArray(bytes.Take(from).Concat(bytes.Skip(to)).ToArray()), false).GetEncoded();
            Encoding.ASCII.GetBytes(Hex.ToHexString(cms)).CopyTo(bytes, from + 1);
            return bytes;
        }

        /// <summary>The last signature of a PDF, whose ranges must cover all but its /Contents.</summary>
        static TimeStampToken LastToken(byte[] pdf, out byte[] signedBytes)
        {
            Match m = Regex.Matches(Encoding.ASCII.GetString(pdf), @"/ByteRange\s*\[\s*(\d+)\s+(\d+)\s+(\d+)\s+(\d+)\s*\]").Cast<Match>().Last();
            int[] r = Enumerable.Range(1, 4).Select(i => int.Parse(m.Groups[i].Value)).ToArray();
            Assert.Equal(0, r[0]);
            Assert.Equal(pdf.Length, r[2] + r[3]);
            signedBytes = pdf.Take(r[1]).Concat(pdf.Skip(r[2])).ToArray();
            string hex = Encoding.ASCII.GetString(pdf, r[1], r[2] - r[1]);
            Assert.Matches("^<[0-9A-Fa-f]+>$", hex);
            return new TimeStampToken(new CmsSignedData(Hex.Decode(hex.Trim('<', '>'))));
        }

        [Fact]
        public void AddsDocumentTimeStampKeepingEarlierSignatures()
        {
            using (var configured = new ConfiguredService())
            {
                var key = TestPki.NewKey();
                byte[] signedBefore = SignedPdf(key, new TestPki().Issue(key, "CN=Signer", 4));

                byte[] result = TSAHelper.AddDocumentTimeStamp(signedBefore, configured.Request);

                Assert.Equal(signedBefore, result.Take(signedBefore.Length).ToArray());
                string added = Encoding.ASCII.GetString(result, signedBefore.Length, result.Length - signedBefore.Length);
                Assert.Contains("/T(DocTSA)", added.Replace(" ", ""));
                Assert.Contains("/DocTimeStamp", added);
                Assert.Contains("/SubFilter/ETSI.RFC3161", added.Replace(" ", ""));
                byte[] signed;
                TimeStampToken token = LastToken(result, out signed);
                Assert.Equal(SHA256.Create().ComputeHash(signed), token.TimeStampInfo.GetMessageImprintDigest());
                token.Validate(configured.Service.Tsa.Certificate);

                // pdfsig, as any reader: the earlier signature still verifies, the timestamp covers
                // the whole file.
                string file = Path.GetTempFileName();
                File.WriteAllBytes(file, result);
                var psi = new ProcessStartInfo("pdfsig", "\"" + file + "\"") { RedirectStandardOutput = true, UseShellExecute = false };
                string report;
                using (Process p = Process.Start(psi))
                {
                    report = p.StandardOutput.ReadToEnd();
                    p.WaitForExit();
                }
                File.Delete(file);
                // (poppler 22 names the timestamp but can't validate ETSI.RFC3161 tokens.)
                string[] parts = report.Split(new[] { "Signature #2:" }, StringSplitOptions.None);
                Assert.Contains("Signature Validation: Signature is Valid.", parts[0]);
                Assert.Contains("Signature Field Name: DocTSA", parts[1]);
                Assert.Contains("Signer Certificate Common Name: Local TSA", parts[1]);
                Assert.Contains("Total document signed", parts[1]);

                // The field exists now: a second DocTSA is refused.
                Assert.Contains("DocTSA", Assert.ThrowsAny<Exception>(() => TSAHelper.AddDocumentTimeStamp(result, configured.Request)).Message);
            }
        }

        [Fact]
        public void TsaClientGetsTokenThroughTheServiceOrFails()
        {
            using (var configured = new ConfiguredService())
            {
                byte[] digest = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes("document"));
                byte[] encoded = new TSAClientCustom("SHA-256", configured.Request).GetTimeStampToken(digest);
                var token = new TimeStampToken(new CmsSignedData(encoded));
                Assert.Equal(digest, token.TimeStampInfo.GetMessageImprintDigest());
                Assert.Equal("2.16.840.1.101.3.4.2.1", token.TimeStampInfo.MessageImprintAlgOid);

                // A refused request and a rejected query (wrong imprint length) are errors.
                var refused = new SignRequest { user_name_tsa = "tsa1", access_token_tsa = "expired" };
                Assert.Contains("Invalid or missing token", Assert.ThrowsAny<Exception>(() => new TSAClientCustom("SHA-256", refused).GetTimeStampToken(digest)).Message);
                Assert.StartsWith("TSA error: 2", Assert.ThrowsAny<Exception>(() => new TSAClientCustom("SHA-256", configured.Request).GetTimeStampToken(new byte[5])).Message);
            }
        }
    }
}
