/*
 * Tests `TSAClient` against the signing service that `ConfiguredService` sets up. A T-form PDF
 * signature is made with a timestamp fetched using the service's access token and user name. The
 * token must fit within the size estimate asked for before any token existed, must validate
 * against the service's TSA certificate, and must cover the SHA-256 of the signature value. A
 * wrong access token must fail with the service's own message.
 */
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Tsp;
using solritra.lib.common.library;
using solritra.lib.pdf.library;
using Tests.Tsa;
using Xunit;

namespace Tests.Pdf
{
    [Collection("ConfigSOLRITRA")]
    public class PdfTsaClientTests
    {
        [Fact]
        public void Sign_WithTimestamp_FromTheSigningServiceThroughTsaClient()
        {
            using (var configured = new ConfiguredService())
            {
                var profile = new PdfProfileCMS(PdfForm.T, Algorithm.SHA256);
                var client = new TSAClient("SHA-256") { accesstoken = configured.Request.access_token_tsa, username = configured.Request.user_name_tsa };
                // Asked before any token, as a signer does to reserve its room.
                int estimate = client.GetTokenSizeEstimate();
                profile.SetTSAClient(client);
                byte[] signed = profile.Sign(PdfSigningTests.User, new List<byte[]> { PdfSigningTests.TwoPages })[0];

                Assert.Contains("Signature is Valid", TestPdf.PdfSig(signed));
                SignerInformation si = PdfSigningTests.Cms(signed).GetSignerInfos().GetSigners().Cast<SignerInformation>().Single();
                byte[] encoded = si.UnsignedAttributes[PkcsObjectIdentifiers.IdAASignatureTimeStampToken].AttrValues[0].GetEncoded();
                // The timestamp attribute must not be empty and must not be larger than the
                // earlier estimate.
                Assert.InRange(encoded.Length, 1, estimate);
                var token = new TimeStampToken(new CmsSignedData(encoded));
                token.Validate(configured.Service.Tsa.Certificate);
                Assert.Equal(SHA256.Create().ComputeHash(si.GetSignature()), token.TimeStampInfo.GetMessageImprintDigest());
            }
        }

        [Fact]
        public void TsaClient_RefusedToken_FailsWithTheServiceMessage()
        {
            using (var configured = new ConfiguredService())
            {
                var client = new TSAClient("SHA-256") { accesstoken = "wrong", username = configured.Request.user_name_tsa };
                // Thirty-two bytes is the digest length for the SHA-256 client. The call must
                // throw because the token is wrong.
                var e = Assert.Throws<System.Exception>(() => client.GetTimeStampToken(new byte[32]));
                Assert.Contains("Invalid or missing token", e.Message);
            }
        }
    }
}
