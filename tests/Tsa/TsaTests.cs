/*
 * Tests the document timestamp and TSA client against a local SigningService. ConfiguredService
 * saves config.xml, swaps its local service address for the running service's URL, and builds a
 * SignRequest for a registered TSA user; Dispose restores the file before stopping the service.
 * The PDF test adds a DocTSA timestamp to a signed PDF, then checks that the original bytes stay
 * as a prefix, that the last ByteRange is consistent and that the token's imprint covers those
 * bytes. It also runs an external checker and expects a second timestamp to be refused. The client
 * test checks token contents and error paths.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Tsp;
using Org.BouncyCastle.Utilities.Encoders;
using Servers;
using solritra.lib.common;
using solritra.lib.common.library;
using solritra.lib.common.library.input;
using solritra.lib.pdf.library;
using solritra.lib.tsa;
using Tests.Pdf;
using Tests.Remote;
using Xunit;

namespace Tests.Tsa
{
    /// <summary>
    /// A local signing service that the active row of config.xml points at while it runs.
    /// </summary>
    public class ConfiguredService : IDisposable
    {
        /// <summary>
        /// Started with the fixture; its URL is written into config.xml below.
        /// </summary>
        public readonly SigningService Service = new SigningService();
        public readonly SignRequest Request;
        private readonly string _config = Publib.PathFileAdmin + "config.xml";
        /// <summary>
        /// Original config.xml text, written back by Dispose.
        /// </summary>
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
            // The file is restored first, so later tests see the original configuration even
            // though the service is still being stopped.
            File.WriteAllText(_config, _saved);
            Service.Dispose();
        }
    }

    [Collection("ConfigSOLRITRA")]
    public class TsaTests
    {
        /// <summary>The last signature of a PDF, whose ranges must cover all but its /Contents.</summary>
        static TimeStampToken LastToken(byte[] pdf, out byte[] signedBytes)
        {
            // The last ByteRange in the file belongs to the latest signature; each of its four
            // numbers is captured.
            Match m = Regex.Matches(Encoding.ASCII.GetString(pdf), @"/ByteRange\s*\[\s*(\d+)\s+(\d+)\s+(\d+)\s+(\d+)\s*\]").Cast<Match>().Last();
            int[] r = Enumerable.Range(1, 4).Select(i => int.Parse(m.Groups[i].Value)).ToArray();
            Assert.Equal(0, r[0]);
            // The ranges are [0, r1) and [r2, r2+r3). For example, [0 1000 9000 500] in a
            // 9500-byte file signs 1500 bytes and leaves bytes 1000 to 8999, the hex /Contents,
            // unsigned.
            Assert.Equal(pdf.Length, r[2] + r[3]);
            signedBytes = pdf.Take(r[1]).Concat(pdf.Skip(r[2])).ToArray();
            string hex = Encoding.ASCII.GetString(pdf, r[1], r[2] - r[1]);
            Assert.Matches("^<[0-9A-Fa-f]+>$", hex);
            // The hex string between the angle brackets is the DER token wrapped as CMS signed
            // data.
            return new TimeStampToken(new CmsSignedData(Hex.Decode(hex.Trim('<', '>'))));
        }

        [Fact]
        public void AddsDocumentTimeStampKeepingEarlierSignatures()
        {
            using (var configured = new ConfiguredService())
            {
                byte[] signedBefore = PdfSigningTests.Sign(new PdfProfileCMS(PdfForm.B, Algorithm.SHA256), PdfSigningTests.TwoPages);

                byte[] result = TSAHelper.AddDocumentTimeStamp(signedBefore, configured.Request);

                // The timestamp is added as an incremental update: every earlier byte must stay
                // unchanged as a prefix.
                Assert.Equal(signedBefore, result.Take(signedBefore.Length).ToArray());
                string added = Encoding.ASCII.GetString(result, signedBefore.Length, result.Length - signedBefore.Length);
                // Spaces are removed so the check holds whichever spacing the writer uses between
                // name and value.
                Assert.Contains("/T(DocTSA)", added.Replace(" ", ""));
                Assert.Contains("/DocTimeStamp", added);
                Assert.Contains("/SubFilter/ETSI.RFC3161", added.Replace(" ", ""));
                byte[] signed;
                TimeStampToken token = LastToken(result, out signed);
                // The imprint must be the SHA-256 of exactly the bytes the ByteRange covers.
                Assert.Equal(SHA256.Create().ComputeHash(signed), token.TimeStampInfo.GetMessageImprintDigest());
                token.Validate(configured.Service.Tsa.Certificate);

                // pdfsig, as any reader: the earlier signature still verifies, the timestamp covers
                // the whole file.
                string report = TestPdf.PdfSig(result);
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
                // The imprint must be labelled with the standard SHA-256 object identifier,
                // matching "SHA-256" given to the client.
                Assert.Equal("2.16.840.1.101.3.4.2.1", token.TimeStampInfo.MessageImprintAlgOid);

                // A refused request and a rejected query (wrong imprint length) are errors.
                var refused = new SignRequest { user_name_tsa = "tsa1", access_token_tsa = "expired" };
                Assert.Contains("Invalid or missing token", Assert.ThrowsAny<Exception>(() => new TSAClientCustom("SHA-256", refused).GetTimeStampToken(digest)).Message);
                // A 5-byte imprint cannot be a SHA-256 digest, so the TSA answers with a failure
                // status that the client reports.
                Assert.StartsWith("TSA error: 2", Assert.ThrowsAny<Exception>(() => new TSAClientCustom("SHA-256", configured.Request).GetTimeStampToken(new byte[5])).Message);
            }
        }
    }
}
