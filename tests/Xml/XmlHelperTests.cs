/*
 * Tests the two-step signing service: generateHashXml_SOLRITRA returns one hash per accepted XML
 * file, the test signs each hash outside the service with Signer.SignHash, and
 * appendSignatureXml_SOLRITRA puts the signature into the document. Both calls depend on a sign-in
 * record that SignIn writes as a JSON file named by the user. The request's auth_data must equal
 * the saved access_token, and the record must not have expired. The helpers build requests and
 * base64 file entries whose signing options point at the invoice's DSCKS/NBan slot and its element
 * with Id "data".
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using solritra.lib.common;
using solritra.lib.common.library;
using solritra.lib.xml;
using solritra.lib.xml.library;
using Xunit;

namespace Tests.Xml
{
    /// <summary>
    /// The two-step signing service: hash the files, the caller signs each hash, append.
    /// </summary>
    public class XmlHelperTests
    {
        /// <summary>
        /// Shared by both tests, so the certificate sent with the hash request and the key that
        /// later signs the hash belong to the same pair.
        /// </summary>
        static readonly KeySigner Signer = new KeySigner(new TestPki());

        /// <summary>
        /// Setting is_use_request_login makes the service check auth_data against the saved
        /// sign-in. The certificate is the first one GetCert returns.
        /// </summary>
        static SignRequest Request(string user, string auth, params JToken[] files)
        {
            return new SignRequest { user_name = user, is_use_request_login = true, auth_data = auth, certificate = Signer.GetCert()[0], files = files.ToList() };
        }

        /// <summary>
        /// The XML is sent as base64 of its UTF-8 bytes. The properties field is the InforSignature
        /// serialised to JSON, with tag_id "data" matching the DLHDon Id in the test invoices.
        /// </summary>
        static JToken File(string id, string extension, string xml)
        {
            var options = new InforSignature { option_xml_form = "H_D", tag_signature = "/HDon/DSCKS/NBan", tag_id = "data" };
            return JObject.FromObject(new { file_id = id, file_name = id + ".xml", extension = extension, content_file = Convert.ToBase64String(Encoding.UTF8.GetBytes(xml)), properties = JsonConvert.SerializeObject(options) });
        }

        /// <summary>
        /// The expiry is written as local time with no zone, so DateTime.Now plus or minus an hour
        /// makes a record that is valid or expired.
        /// </summary>
        static void SignIn(string user, string token, DateTime expires)
        {
            System.IO.File.WriteAllText(Publib.PathFileAccountServer + user + ".json", JsonConvert.SerializeObject(new { access_token = token, expired_date = expires.ToString("yyyy-MM-ddTHH:mm:ss") }));
        }

        [Fact]
        public void HashesSignsOutsideAndAppends()
        {
            SignIn("xml_user", "tok", DateTime.Now.AddHours(1));
            string xml = "<HDon><DLHDon Id=\"data\"><SHDon>1</SHDon></DLHDon><DSCKS><NBan/></DSCKS></HDon>";
            // Two files go in, but only f1 comes back hashed: the "XML" extension is accepted
            // whatever its case, and the pdf entry is skipped.
            JObject hashed = JObject.Parse(XmlHelper.generateHashXml_SOLRITRA(Request("xml_user", "tok", File("f1", "XML", xml), File("f2", "pdf", xml))).Result);
            // Single() also asserts that exactly one hash entry was returned.
            JToken entry = hashed["data"]["hash"].Single();
            Assert.Equal("f1", (string)entry["file_id"]);

            // Append looks up the pending document by file_id and takes a signature that was made
            // outside the service over the returned hash.
            var append = new SignRequest { user_name = "xml_user", is_use_request_login = true, auth_data = "tok", listFile = new List<objFile> {
                new objFile { file_id = "f1", option_xml_form = "H_D", signature = Signer.SignHash((string)entry["hash"]) } } };
            JObject appended = JObject.Parse(XmlHelper.appendSignatureXml_SOLRITRA(append).Result);
            JToken file = appended["data"]["files"].Single();
            Assert.Equal(StatusApi.success, (string)file["status"]);
            // The signed document comes back base64-encoded in file_content.
            byte[] signed = Convert.FromBase64String((string)file["file_content"]);
            Assert.True(XmlProfileTests.CheckSignature(signed, Signer));
            // The false argument leaves out online revocation checks, which the test in the other
            // class shows turning a revoked certificate invalid.
            Assert.True(XmlProfile.Verify(signed, false).Single().valid);
        }

        [Fact]
        public void SignInGateAndFileErrors()
        {
            string xml = "<HDon><DLHDon Id=\"data\"><SHDon>1</SHDon></DLHDon><DSCKS><NBan/></DSCKS></HDon>";
            SignIn("xml_expired", "tok", DateTime.Now.AddHours(-1));
            SignIn("xml_ok", "tok", DateTime.Now.AddHours(1));
            // The three refusals are a user with no sign-in file, an expired record, and a token
            // that does not match the saved one.
            foreach (SignRequest refused in new[] { Request("xml_nobody", "tok", File("f1", "xml", xml)), Request("xml_expired", "tok", File("f1", "xml", xml)), Request("xml_ok", "other", File("f1", "xml", xml)) })
            {
                Assert.Equal("error", (string)JObject.Parse(XmlHelper.generateHashXml_SOLRITRA(refused).Result)["status"]);
                // Append reads its input from listFile, so the refused request is reused for it
                // with an empty list.
                refused.listFile = new List<objFile>();
                Assert.Equal("error", (string)JObject.Parse(XmlHelper.appendSignatureXml_SOLRITRA(refused).Result)["status"]);
            }
            // A caller that has checked the sign-in itself passes isLoggedIn.
            Assert.Equal("success", (string)JObject.Parse(XmlHelper.generateHashXml_SOLRITRA(Request("xml_nobody", "", File("f1", "xml", xml)), true).Result)["status"]);

            var errors = new List<objFile>();
            // One file is malformed XML and one has an empty id. With nothing hashed the status is
            // error, and each failure is added to the errors list passed in.
            JObject none = JObject.Parse(XmlHelper.generateHashXml_SOLRITRA(Request("xml_ok", "tok", File("bad", "xml", "<HDon>"), File("", "xml", xml)), false, errors).Result);
            Assert.Equal("error", (string)none["status"]);
            // The failures are listed in the order the files were given.
            Assert.Equal(new[] { "bad", "" }, errors.Select(e => e.file_id));
            // A request whose only file is a pdf also ends in error, because it has nothing to
            // hash.
            Assert.Equal("error", (string)JObject.Parse(XmlHelper.generateHashXml_SOLRITRA(Request("xml_ok", "tok", File("f1", "pdf", xml))).Result)["status"]);
        }
    }
}
