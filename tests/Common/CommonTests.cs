/*
 * Tests the shared library's helpers: password generation, reading the per-user configuration row,
 * certificate display records and certificate lists from a PKCS#12 keystore, refusing a time token
 * from an untrusted TSA, decrypting an encrypted TSA request, and converting XML rows and strings.
 * SettingApiTests rewrites the account list file on disk and restores it in a finally block. Its
 * Collection attribute puts it in the ConfigSOLRITRA collection, and xUnit runs the tests of one
 * collection one at a time. SignTsaRequestTests sets the process-wide SOLRITRA_AES_KEY_HEX
 * variable and clears it before its last assertion. The non-public TSA methods are reached through
 * reflection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using solritra.lib.common;
using solritra.lib.common.library;
using solritra.lib.common.library.input;
using Xunit;

namespace Tests.Common
{
    public class PasswordGeneratorTests
    {
        [Fact]
        public void GeneratesPasswordWithEveryCharacterClass()
        {
            string pwd = new PasswordGenerator().GeneratePassword(12);
            Assert.Equal(12, pwd.Length);
            Assert.Contains(pwd, char.IsLower);
            Assert.Contains(pwd, char.IsUpper);
            Assert.Contains(pwd, char.IsDigit);
            // Each generated password must hold at least one of these nine special characters,
            // besides a lower-case letter, an upper-case letter and a digit.
            Assert.Contains(pwd, c => "@#$%^&*!?".IndexOf(c) >= 0);
            // A length of 12 is accepted and 7 is refused with ArgumentException; the lengths in
            // between are not checked here.
            Assert.Throws<ArgumentException>(() => new PasswordGenerator().GeneratePassword(7));
        }
    }

    /// <summary>
    /// The file and configuration touched here are shared by every test in this collection, so they
    /// must not run at the same time.
    /// </summary>
    [Collection("ConfigSOLRITRA")]
    public class SettingApiTests
    {
        [Fact]
        public void ReadsActiveRowOrSwitchesListedUser()
        {
            // The original list is read first so that the finally block can put the file back
            // whatever the assertions do.
            string list = Publib.PathFileAccounts + "unit_test_solritra_test.json";
            string saved = File.ReadAllText(list);
            try
            {
                var api = new objSettingApi();
                Assert.False(api._oProxyClient.IsUsProxy);
                // A user on no list gets the single MT_ON row.
                Assert.Equal("MT_ON", api._xmlReadConfig("someone").Single().id);
                // The list now names only "tester", so the next look-ups check both the match and
                // the fallback.
                File.WriteAllText(list, JsonConvert.SerializeObject(new[] { new objUnit { user_name = "tester" } }));
                // Only the part before the first underscore is matched against the lists.
                var row = api._xmlReadConfig("tester_01").Single();
                // "tester_01" is cut to "tester", which is listed, so the MT_TEST row with logging
                // on is read.
                Assert.Equal("MT_TEST", row.id);
                Assert.True(row.is_log);
                // An unlisted user still falls back to MT_ON after the list changes.
                Assert.Equal("MT_ON", api._xmlReadConfig("other").Single().id);
            }
            finally
            {
                File.WriteAllText(list, saved);
            }
        }
    }

    public class CertificateTests
    {
        [Fact]
        public void CertificateDisplayRecord()
        {
            var pki = new TestPki();
            // The subject carries "MST:0101234567" in an attribute named by OID, and the record is
            // expected to keep only the part after "MST:".
            var cert = TestPki.ToX509(pki.Issue(TestPki.NewKey(), "CN=Nguyen Van A, OID.0.9.2342.19200300.100.1.1=MST:0101234567, C=VN", 5));
            objChungThu info = Publib.layThongTinChungThu(cert);
            Assert.Equal("0101234567", info.MST);
            Assert.Equal("Nguyen Van A", info.FriendlyName);
            Assert.Equal(Convert.ToBase64String(cert.RawData), info.CertContent);
            // The display name is MST, friendly name and expiry date in dd/MM/yyyy, joined by " -
            // ".
            Assert.Equal("0101234567 - Nguyen Van A - " + cert.NotAfter.ToString("dd/MM/yyyy"), info.name_display);
            Assert.Null(Publib.layThongTinChungThu(null));
        }

        [Fact]
        public void KeystoreCertificatesFollowedByBuiltInCa()
        {
            var pki = new TestPki();
            var key = TestPki.NewKey();
            var cert = pki.Issue(key, "CN=User", 7);
            // The keystore's own certificate comes first, followed by two built-in certificates.
            List<string> certs = Publib.GetCertsRootAndIxvilia(TestPki.Pkcs12(cert, key, "pw"), "pw");
            Assert.Equal(3, certs.Count);
            Assert.Equal(cert.GetEncoded(), Convert.FromBase64String(certs[0]));
            // The second entry must be the built-in Vietnam National Root CA; the third is only
            // counted.
            Assert.Contains("Vietnam National Root CA", new System.Security.Cryptography.X509Certificates.X509Certificate2(Convert.FromBase64String(certs[1])).Subject);
            // ThrowsAny also accepts subclasses of CryptographicException, so the exact error type
            // for a wrong password is not pinned.
            Assert.ThrowsAny<CryptographicException>(() => Publib.GetCertsRootAndIxvilia(TestPki.Pkcs12(cert, key, "pw"), "wrong"));
        }
    }

    public class TimeTokenTests
    {
        [Fact]
        public void TokenOfAnUntrustedTsaIsRefused()
        {
            // TSA is not public, so it is found by its full name in the library's assembly and its
            // static methods are called through reflection.
            Type tsa = typeof(Profile).Assembly.GetType("solritra.lib.common.library.TSA");
            var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static;
            byte[] data = Encoding.UTF8.GetBytes("signature value");
            using (var server = new Servers.TsaServer())
            {
                string[] tsaData = { server.Url, null, null };
                string token = null;
                // A response left open holds one of the host's two connections: the third request would time out.
                for (int i = 0; i < 3; i++)
                    token = (string)tsa.GetMethod("GetTimeToken", flags).Invoke(null, new object[] { data, AlgorithmAttr.Load(Algorithm.SHA256), tsaData });
                // Reflection wraps what ValidateTimeToken throws in TargetInvocationException, and
                // ValidateTimeToken wraps the untrusted-signer error once more, so its message is
                // two InnerException levels down.
                var e = Assert.Throws<System.Reflection.TargetInvocationException>(() => tsa.GetMethod("ValidateTimeToken", flags).Invoke(null, new object[] { Convert.FromBase64String(token), data }));
                Assert.Equal("Time Token signer not trusted", e.InnerException.InnerException.Message);
            }
        }
    }

    public class InforSignatureTests
    {
        [Fact]
        public void CopyKeepsCertificates()
        {
            // The copy constructor must carry over the certificates field.
            Assert.Equal("MIIB", new InforSignature(new InforSignature { certificates = "MIIB" }).certificates);
        }
    }

    public class SignTsaRequestTests
    {
        /// <summary>
        /// Aes.Create defaults to CBC with PKCS7 padding; with a zero IV the test passes only if
        /// the request helper decrypts with the same settings.
        /// </summary>
        static string Encrypt(string text, byte[] key)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = key;
                aes.IV = new byte[16];
                byte[] plain = Encoding.UTF8.GetBytes(text);
                return Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length));
            }
        }

        [Fact]
        public void DecryptsTokenWithConfiguredKey()
        {
            byte[] key = new byte[32];
            RandomNumberGenerator.Create().GetBytes(key);
            string token = Encrypt("{\"user_name\":\"u1\",\"access_token\":\"jwt\",\"expired_date\":\"2030-01-01T00:00:00\"}", key);
            string json = JsonConvert.SerializeObject(new { token_data = token, time_stamp_query = "q" });
            // The key is passed as hex without dashes: BitConverter gives "0A-1B-…", which becomes
            // "0A1B…", 64 characters for 32 bytes.
            Environment.SetEnvironmentVariable("SOLRITRA_AES_KEY_HEX", BitConverter.ToString(key).Replace("-", ""));
            try
            {
                // user_name, access_token and expired_date come from the decrypted token_data;
                // time_stamp_query is read from the outer JSON.
                SignTsaRequest req = SignTsaRequestHelper.initSignTsaRequestFromJson(json);
                Assert.Equal("u1", req.user_name);
                Assert.Equal("jwt", req.access_token);
                Assert.Equal("2030-01-01T00:00:00", req.expired_date);
                Assert.Equal("q", req.time_stamp_query);
            }
            finally
            {
                // Environment variables are process-wide, so the key is cleared here to keep it
                // away from other tests.
                Environment.SetEnvironmentVariable("SOLRITRA_AES_KEY_HEX", null);
            }
            // Without the key every decrypt fails and the request comes back empty.
            Assert.Null(SignTsaRequestHelper.initSignTsaRequestFromJson(json).user_name);
        }
    }

    public class PublibTests
    {
        /// <summary>
        /// Property names match the XML element names, and each type exercises a different
        /// converter.
        /// </summary>
        class Row
        {
            public string name { get; set; }
            public int count { get; set; }
            public bool active { get; set; }
            public decimal amount { get; set; }
            public DateTime date { get; set; }
        }

        [Fact]
        public void XmlRowsToObjects()
        {
            // The second row lacks count, amount and date, so those keep their defaults;
            // "05-03-2020" is read day first, giving 5 March.
            string xml = "<root><data_list><row><name>A&amp;B</name><count>3</count><active>1</active><amount>1.5</amount><date>05-03-2020</date></row><row><name>C</name><active>no</active></row></data_list></root>";
            List<Row> rows = Publib._createListObject(xml, new Row(), Publib._pathRootXml);
            Assert.Equal(2, rows.Count);
            Assert.Equal("A&B", rows[0].name);
            Assert.Equal(3, rows[0].count);
            Assert.True(rows[0].active);
            Assert.Equal(1.5m, rows[0].amount);
            Assert.Equal(new DateTime(2020, 3, 5), rows[0].date);
            Assert.False(rows[1].active);
            // The numeric entity &#x27; is turned into an apostrophe.
            Assert.Equal("it's", Publib._createListObject("<root><data_list><row><name>it&#x27;s</name></row></data_list></root>", new Row(), Publib._pathRootXml)[0].name);
            // Input with only whitespace gives null rather than an empty list.
            Assert.Null(Publib._createListObject("  ", new Row(), Publib._pathRootXml));
        }

        [Fact]
        public void ConversionsFallBackToDefaults()
        {
            Assert.Equal("", Publib._getValueToString(null));
            // The value is trimmed and &#x2D; is decoded to "-".
            Assert.Equal("a-b", Publib._getValueToString(" a&#x2D;b "));
            Assert.Equal(0, Publib._attemptConvertInt("x"));
            Assert.Equal(0m, Publib._attemptConvertDecimal(null));
            Assert.True(Publib._attemptConvertBool("TRUE"));
            // "TRUE" is read as true regardless of case, but "yes" is false.
            Assert.False(Publib._attemptConvertBool("yes"));
            Assert.Equal("héllo", Publib._base64Decode(Publib._base64Encode("héllo")));
            // Hours past 24 roll into days: 36:30:00 becomes 1 day, 12 hours and 30 minutes.
            Assert.Equal(new TimeSpan(1, 12, 30, 0), Publib.ParseLargeTimeSpan("36:30:00"));
            // The date is rewritten as yyyyMMddHHmmss followed by Z.
            Assert.Equal("20200305143000Z", Publib.ConvertToZuluFormat("2020-03-05 14:30:00"));
            Assert.Equal(Convert.ToBase64String(SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes("x"))), Publib.ComputeSHA256Hash("x"));
        }
    }
}
