/*
 * Tests XML signing through XmlProfile in two ways: directly in one Sign call, and from a saved
 * temporary state that Profile.Sign<XmlProfile> finishes later. It also covers the timestamped T
 * and long-term X-L levels, using a local timestamp server that needs a user and password and
 * local certificate servers that provide a good and a revoked signer. Level copies a level's name,
 * timestamp and revocation settings from FormAttribute. Signature pulls the ds:Signature element
 * out of a signed document so a timestamp token can be checked against another signature. The
 * checks include tampered content, swapped tokens, a wrong timestamp password and revocation that
 * is only consulted online.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using Servers;
using solritra.lib.common;
using solritra.lib.common.library;
using solritra.lib.xml;
using Xunit;

namespace Tests.Xml
{
    /// <summary>
    /// The synchronous and saved-state routes, and the timestamped (T) and long-term (X-L)
    /// levels against the local TSA and CA servers.
    /// </summary>
    public class XmlLevelTests
    {
        /// <summary>
        /// The invoice's DSCKS/NBan path and Id "data" match the options HoaDon returns.
        /// </summary>
        static readonly byte[] Invoice = Encoding.UTF8.GetBytes("<HDon><DLHDon Id=\"data\"><SHDon>7</SHDon></DLHDon><DSCKS><NBan/></DSCKS></HDon>");

        static InforSignature HoaDon()
        {
            return new InforSignature { option_xml_form = "H_D", tag_signature = "/HDon/DSCKS/NBan", tag_id = "data" };
        }

        [Fact]
        public void SignsSynchronouslyAndFromSavedState()
        {
            var signer = new KeySigner(new TestPki());
            // Sign returns one signed document per input, so index 0 is the only result here.
            byte[] signed = new XmlProfile(Algorithm.SHA256, HoaDon()).Sign(signer, new List<byte[]> { Invoice })[0];
            Assert.True(XmlProfileTests.CheckSignature(signed, signer));

            // CreateTemporalFile saves the state before signing as bytes, and
            // Profile.Sign<XmlProfile> rebuilds the profile from those bytes and completes the
            // signature.
            byte[] temp = new XmlProfile(Algorithm.SHA256, HoaDon()).CreateTemporalFile(signer, new List<byte[]> { Invoice });
            signed = Profile.Sign<XmlProfile>(signer, temp)[0];
            Assert.True(XmlProfileTests.CheckSignature(signed, signer));
            Assert.True(XmlProfile.Verify(signed, false).Single().valid);
        }

        /// <summary>
        /// Uses empty InforSignature options and takes only name, tsa and revocation from the
        /// level's FormAttribute. The timestamp credentials are set last.
        /// </summary>
        static XmlProfile Level(XmlForm level, string tsaUrl, string user = null, string password = null)
        {
            var profile = new XmlProfile(Algorithm.SHA256, new InforSignature());
            FormAttribute form = FormAttribute.Load(level);
            profile.name = form.name;
            profile.tsa = form.tsa;
            profile.revocation = form.revocation;
            profile.SetTsaHttpData(tsaUrl, user, password);
            return profile;
        }

        [Fact]
        public void TimestampedAndLongTermLevels()
        {
            // The timestamp server accepts only user "tsa" with password "secret". Both servers
            // are disposed when the block ends.
            using (var tsa = new TsaServer("tsa", "secret"))
            using (var pki = new PkiServers())
            {
                KeySigner signer = pki.Signer;
                byte[] doc = Encoding.UTF8.GetBytes("<Invoice><Item>1</Item></Invoice>");

                // At the T level the document is signed and timestamped through the local server.
                byte[] t = Level(XmlForm.T, tsa.Url, "tsa", "secret").Sign(signer, new List<byte[]> { doc })[0];
                VerifyResult rt = XmlProfile.Verify(t, false).Single();
                Assert.True(rt.valid);
                Assert.Equal("T", rt.form);
                // signTime is set here, which shows the verifier reads a time from the timestamp.
                Assert.NotNull(rt.signTime);

                // Three documents take six timestamps, more than the two connections a host gets:
                // each TSA response must be closed.
                List<byte[]> xl = Level(XmlForm.X_L, tsa.Url, "tsa", "secret").Sign(signer, new List<byte[]> { doc, doc, doc });
                // The signing certificate's and the CRLs' digests too.
                XmlProfileTests.DigestMethodFirst(xl[0]);
                // Each of the three signatures must verify on its own and report the X-L form.
                foreach (byte[] signed in xl)
                {
                    VerifyResult r = XmlProfile.Verify(signed, false).Single();
                    Assert.True(r.valid);
                    Assert.Equal("X-L", r.form);
                }
                // The T token of one signature does not match another signature's value.
                XmlElement sig = Signature(t);
                // This token was issued for the first X-L signature, not for the T signature it is
                // checked against next.
                string token = Signature(xl[0]).GetElementsByTagName("EncapsulatedTimeStamp", "http://uri.etsi.org/01903/v1.3.2#")[0].InnerText;
                Assert.Equal("Time Token invalid", Assert.ThrowsAny<Exception>(() => XmlProfile.VerifyT(sig, new XmlDsigC14NTransform(), token)).Message);
                // Nor does a signature carrying it verify, as if its timestamp were not there.
                string tToken = sig.GetElementsByTagName("EncapsulatedTimeStamp", "http://uri.etsi.org/01903/v1.3.2#")[0].InnerText;
                // Copying the other token into the T document's text breaks verification even
                // though the token itself is genuine.
                Assert.False(XmlProfile.Verify(Encoding.UTF8.GetBytes(Encoding.UTF8.GetString(t).Replace(tToken, token)), false).Single().valid);
                // Changing the signed item from 1 to 2 must make the long-term signature invalid.
                Assert.False(XmlProfile.Verify(Encoding.UTF8.GetBytes(Encoding.UTF8.GetString(xl[0]).Replace(">1<", ">2<")), false).Single().valid);

                var wrong = Level(XmlForm.T, tsa.Url, "tsa", "wrong");
                // With the wrong timestamp password, signing throws instead of returning an
                // unstamped signature.
                Assert.ThrowsAny<Exception>(() => wrong.Sign(signer, new List<byte[]> { doc }));
            }
        }

        static XmlElement Signature(byte[] signed)
        {
            // PreserveWhitespace keeps the text exactly as signed, so the element returned still
            // matches its digests.
            var doc = new XmlDocument { PreserveWhitespace = true };
            doc.LoadXml(Encoding.UTF8.GetString(signed));
            return (XmlElement)doc.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl)[0];
        }

        [Fact]
        public void VerifiesOnlineRevocation()
        {
            using (var pki = new PkiServers())
            {
                KeySigner good = pki.Signer, revoked = pki.Revoked;
                byte[] doc = Encoding.UTF8.GetBytes("<Invoice><Item>1</Item></Invoice>");
                byte[] signedGood = new XmlProfile(Algorithm.SHA256, new InforSignature()).Sign(good, new List<byte[]> { doc })[0];
                byte[] signedRevoked = new XmlProfile(Algorithm.SHA256, new InforSignature()).Sign(revoked, new List<byte[]> { doc })[0];

                // Passing true turns on online revocation: the revoked signer passes offline and
                // fails online.
                Assert.True(XmlProfile.Verify(signedGood, true).Single().valid);
                Assert.True(XmlProfile.Verify(signedRevoked, false).Single().valid);
                Assert.False(XmlProfile.Verify(signedRevoked, true).Single().valid);

                // A XAdES signature whose value does not verify stays invalid though its certificate is good.
                var bes = new XmlProfile(Algorithm.SHA256, new InforSignature()) { name = "BES" };
                string besSigned = Encoding.UTF8.GetString(bes.Sign(good, new List<byte[]> { doc })[0]);
                // Captures the base64 text of SignatureValue, which is then replaced with "AAAA"
                // so that only the value is broken while the certificate stays good.
                string value = Regex.Match(besSigned, "<SignatureValue[^>]*>([^<]+)<").Groups[1].Value;
                Assert.False(XmlProfile.Verify(Encoding.UTF8.GetBytes(besSigned.Replace(value, "AAAA")), true).Single().valid);
            }
        }
    }
}
