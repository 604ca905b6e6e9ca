/*
 * Tests signing through a local SigningService. RemoteUser issues a certificate from a fresh
 * TestPki, packs it with its key into PKCS#12 under password "pw", and registers it to get a
 * token. KeyStoreSigner then uses that token through ApiStore to return the certificate chain and
 * sign base64 hashes. XmlProfile signs through that signer, and vAPI.CallTsa fetches timestamp
 * tokens or fills its message. ConfigService resolution is checked by rewriting the accounts file
 * and restoring it in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;
using Newtonsoft.Json;
using Org.BouncyCastle.Tsp;
using Servers;
using solritra.lib.common.library;
using solritra.lib.common;
using solritra.lib.common.library.output;
using solritra.lib.xml;
using Xunit;

namespace Tests.Remote
{
    /// <summary>A keystore user of a local signing service.</summary>
    public class RemoteUser
    {
        /// <summary>
        /// PKCS#12 bytes of the user's key and certificate, protected by "pw".
        /// </summary>
        public byte[] P12;
        public Org.BouncyCastle.X509.X509Certificate Cert;
        /// <summary>
        /// Token the service issued for this user at registration.
        /// </summary>
        public string Token;

        public RemoteUser(SigningService service, string name)
        {
            var key = TestPki.NewKey();
            // Issued with serial 3 by a TestPki with the default base URL.
            Cert = new TestPki().Issue(key, "CN=" + name, 3);
            P12 = TestPki.Pkcs12(Cert, key, "pw");
            // The service is given the keystore and its password and returns the user's token.
            Token = service.AddUser(name, P12, "pw");
        }

        public ApiStore Store(SigningService service, string token = null)
        {
            // A token argument replaces the user's own, so tests can present tokens the service
            // did not issue; the device id is fixed.
            return new ApiStore(new objSettingApi { Url = service.Url, jwt_token = token ?? Token }, new objInformation { device_id = "device-1" });
        }
    }

    public class RemoteTests
    {
        [Fact]
        public void KeyStoreSignerSignsHashesThroughTheService()
        {
            using (var service = new SigningService())
            {
                var user = new RemoteUser(service, "user1");
                var signer = new KeyStoreSigner(user.P12, "pw", Algorithm.SHA256, user.Store(service));

                List<string> certs = signer.GetCert();
                // Three certificates: the user's own first, then two CA certificates identified by
                // their subjects.
                Assert.Equal(3, certs.Count);
                Assert.Equal(user.Cert.GetEncoded(), Convert.FromBase64String(certs[0]));
                Assert.Contains("Vietnam National Root CA", new X509Certificate2(Convert.FromBase64String(certs[1])).Subject);
                Assert.Contains("EFY-CA", new X509Certificate2(Convert.FromBase64String(certs[2])).Subject);

                // SHA-256 digests of "a" and "b", sent base64 encoded.
                byte[][] hashes = { SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes("a")), SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes("b")) };
                // Signatures come back base64 and in the order of the hashes, which the loop below
                // relies on.
                List<string> signatures = signer.Sign(hashes.Select(h => Convert.ToBase64String(h)).ToList());
                Assert.Equal(2, signatures.Count);
                RSA rsa = TestPki.ToX509(user.Cert).GetRSAPublicKey();
                for (int i = 0; i < 2; i++)
                    Assert.True(rsa.VerifyHash(hashes[i], Convert.FromBase64String(signatures[i]), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));

                // An empty list is refused before any call to the service.
                Assert.Equal("The Hash list is empty", Assert.Throws<Exception>(() => signer.Sign(new List<string>())).Message);
                // The service refuses a token it didn't issue: the signing fails with its answer.
                var refused = new KeyStoreSigner(user.P12, "pw", Algorithm.SHA256, user.Store(service, "a.b.c"));
                Assert.Contains("Invalid or missing token", Assert.Throws<Exception>(() => refused.Sign(new List<string> { Convert.ToBase64String(hashes[0]) })).Message);
            }
        }

        [Fact]
        public void XmlProfileSignsThroughKeyStoreSigner()
        {
            using (var service = new SigningService())
            {
                var user = new RemoteUser(service, "user3");
                var signer = new KeyStoreSigner(user.P12, "pw", Algorithm.SHA256, user.Store(service));
                byte[] xml = Encoding.UTF8.GetBytes("<Invoice Id=\"inv\"><Item>1</Item></Invoice>");
                // Signs through the remote signer with a default InforSignature; SignedXml and
                // XmlProfile.Verify must both accept the result.
                byte[] signed = new XmlProfile(Algorithm.SHA256, new InforSignature()).Sign(signer, new List<byte[]> { xml })[0];

                var doc = new XmlDocument { PreserveWhitespace = true };
                doc.LoadXml(Encoding.UTF8.GetString(signed));
                var signedXml = new SignedXml(doc);
                signedXml.LoadXml((XmlElement)doc.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl)[0]);
                Assert.True(signedXml.CheckSignature(TestPki.ToX509(user.Cert), true));
                Assert.True(XmlProfile.Verify(signed, false).Single().valid);
            }
        }

        [Fact]
        public void CallTsaGetsTokenOrFillsMessage()
        {
            using (var service = new SigningService())
            {
                var user = new RemoteUser(service, "user2");
                // Request over 32 zero bytes, the length a SHA-256 imprint needs.
                var query = new TimeStampRequestGenerator().Generate(TspAlgorithms.Sha256, new byte[32]);
                var setting = new objSettingApi { Url = service.Url, jwt_token = user.Token };
                string message = "";
                // On success the response bytes are returned and message stays empty.
                byte[] answer = vAPI.CallTsa(setting, "api/v2/cert/get-tsr-v2", query.GetEncoded(), ref message, "POST");
                Assert.Equal("", message);
                var response = new TimeStampResponse(answer);
                // Throws if the response does not answer this request or carries a failure status.
                response.Validate(query);
                // The token must come from the service's own TSA certificate.
                Assert.Equal(service.Tsa.Certificate.SerialNumber, response.TimeStampToken.SignerID.SerialNumber);

                // Empty token, a token for an unknown user, and one for user2 that expired an hour
                // ago: each gives null and the service's refusal text.
                foreach (string bad in new[] { "", service.Token("nobody", DateTime.UtcNow.AddHours(1)), service.Token("user2", DateTime.UtcNow.AddHours(-1)) })
                {
                    setting.jwt_token = bad;
                    message = "";
                    Assert.Null(vAPI.CallTsa(setting, "api/v2/cert/get-tsr-v2", query.GetEncoded(), ref message, "POST"));
                    Assert.Contains("Invalid or missing token", message);
                }
                // Nothing answers at this address, so the call returns null with a non-empty error
                // message.
                setting.Url = "http://127.0.0.1:1/";
                Assert.Null(vAPI.CallTsa(setting, "api/v2/cert/get-tsr-v2", query.GetEncoded(), ref message, "POST"));
                Assert.NotEqual("", message);
            }
        }
    }

    [Collection("ConfigSOLRITRA")]
    public class ConfigServiceTests
    {
        [Fact]
        public void ResolvesTheRowObjSettingApiChooses()
        {
            // The accounts file is rewritten below; saving it first lets the finally block restore
            // it.
            string list = Publib.PathFileAccounts + "unit_test_solritra_test.json";
            string saved = File.ReadAllText(list);
            try
            {
                // An empty user name resolves to the MT_ON row, with its TSA address and logging
                // off.
                objConfig row = ConfigService.Instance.ResolveConfig("");
                Assert.Equal("MT_ON", row.id);
                Assert.Equal("http://localhost:8700/", row.tsa_link_api);
                Assert.False(row.is_log);
                // Once "tester" is listed as a unit user, the same call picks the MT_TEST row with
                // logging on.
                File.WriteAllText(list, JsonConvert.SerializeObject(new[] { new objUnit { user_name = "tester" } }));
                row = ConfigService.Instance.ResolveConfig("tester");
                Assert.Equal("MT_TEST", row.id);
                Assert.True(row.is_log);
            }
            finally
            {
                File.WriteAllText(list, saved);
            }
        }
    }
}
