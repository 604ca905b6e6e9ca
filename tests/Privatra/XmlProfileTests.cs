/*
 * Tests XmlProfile signing and verification against a shared PKI fixture that serves a CA
 * certificate and CRL and runs a TSA. Documents are signed either by the hash route or in one
 * call, reloaded with whitespace preserved, and checked twice: by XmlProfile.Verify, which reports
 * validity, form, certificate, method, time and id, and by .NET's SignedXml on the same signature
 * element. Other tests cover placement options, root ids of either case, tampering, revocation,
 * foreign transform settings, canonical form, setup errors and finishing a signature from a saved
 * profile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;
using lib.privatra.exsig.xml;
using solritra.lib.common.library;
using Xunit;

namespace Tests.Privatra
{
    public class XmlProfileTests : IClassFixture<PkiServers>
    {
        /// <summary>
        /// Sample invoice: DLHDon carries Id "data" for the tests that sign one element, and
        /// DSCKS/NBan is the empty element that the redirect test puts the signature into.
        /// </summary>
        const string Invoice = "<HDon><DLHDon Id=\"data\"><TTChung><SHDon>12</SHDon></TTChung><NDHDon><Ten>Cong ty A</Ten></NDHDon></DLHDon><DSCKS><NBan/></DSCKS></HDon>";
        /// <summary>
        /// xunit builds one PkiServers for the whole class, so every test shares its signers, CA
        /// files and TSA.
        /// </summary>
        readonly PkiServers _fx;

        public XmlProfileTests(PkiServers fx)
        {
            _fx = fx;
        }

        static XmlElement SignatureOf(XmlDocument doc)
        {
            return (XmlElement)doc.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl)[0];
        }

        static XmlDocument Load(byte[] xml)
        {
            // Whitespace is kept so the canonical bytes match the ones that were digested;
            // reformatting would break the reference digests.
            var doc = new XmlDocument { PreserveWhitespace = true };
            doc.LoadXml(Encoding.UTF8.GetString(xml));
            return doc;
        }

        byte[] Sign(XmlProfile p, string xml)
        {
            // One-document batch: the profile returns one signed output per input, so index 0 is
            // this document.
            return p.Sign(_fx.Signer, new List<byte[]> { Encoding.UTF8.GetBytes(xml) })[0];
        }

        [Theory]
        [InlineData(XmlForm.DSIG, "DSIG")]
        [InlineData(XmlForm.BES, "BES")]
        [InlineData(XmlForm.T, "T")]
        [InlineData(XmlForm.X_L, "X-L")]
        public void SignsByHashInEachFormAndVerifies(XmlForm form, string level)
        {
            // Hash route: InitCerts and SetTsaHttpData must come before GenerateHash, which throws
            // for T without TSA data; hashList is then signed outside the profile and handed back.
            var p = new XmlProfile(form, Algorithm.SHA256);
            p.InitCerts(_fx.Signer.GetCert());
            p.SetTsaHttpData(_fx.Tsa.Url);
            p.GenerateHash(new List<byte[]> { Encoding.UTF8.GetBytes(Invoice) });
            byte[] signed = p.AppendSignautre(_fx.Signer.Sign(p.hashList))[0];

            VerifyResult r = XmlProfile.Verify(signed, false).Single();
            Assert.True(r.valid);
            Assert.Equal(level, r.form);
            Assert.Equal(_fx.Signer.Cert.GetEncoded(), r.certificate.RawData);
            Assert.Equal("http://www.w3.org/2001/04/xmldsig-more#rsa-sha256", r.signatureMethod);
            // Only DSIG carries no signing time; BES, T and X-L all must report one.
            Assert.Equal(form != XmlForm.DSIG, r.signTime != null);
            // The id is the lower-cased level and a hyphen, for example "x-l-" for X_L.
            Assert.StartsWith(level.ToLower() + "-", r.id);

            XmlDocument doc = Load(signed);
            // With no element id set, the signature is placed under the root element.
            Assert.Equal("HDon", SignatureOf(doc).ParentNode.Name);
            // In the signature's own context, so that its namespaces count in SignedInfo (C14N).
            var sx = new SignedXml(SignatureOf(doc));
            sx.LoadXml(SignatureOf(doc));
            // The true flag makes SignedXml check only the signature value against the key, not
            // the certificate chain.
            Assert.True(sx.CheckSignature(TestPki.ToX509(_fx.Signer.Cert), true));
        }
    
        [Fact]
        public void OptionsPlaceAndNameTheSignature()
        {
            var p = new XmlProfile(XmlForm.BES, Algorithm.SHA256);
            // Signs only DLHDon; the Reference URI below must then be "#data".
            p.SetSigningElementId("data");
            p.SetSignatureId("seller");
            // Path from the root to the element that receives the signature.
            p.RedirectSignature("DSCKS/NBan");
            // Adds the key value to KeyInfo, which is asserted below as exactly one RSAKeyValue.
            p.AddPublicKey(true);
            p.DisableSignedProperties();
            byte[] signed = Sign(p, Invoice);

            XmlDocument doc = Load(signed);
            XmlElement sig = SignatureOf(doc);
            Assert.Equal("NBan", sig.ParentNode.Name);
            Assert.StartsWith("seller-", sig.GetAttribute("Id"));
            Assert.Equal("#data", sig.GetElementsByTagName("Reference", SignedXml.XmlDsigNamespaceUrl)[0].Attributes["URI"].Value);
            Assert.Single(sig.GetElementsByTagName("RSAKeyValue", SignedXml.XmlDsigNamespaceUrl));
            VerifyResult r = XmlProfile.Verify(signed, false).Single();
            Assert.True(r.valid);
            Assert.Equal("BES", r.form);
            var sx = new SignedXml(sig);
            sx.LoadXml(sig);
            Assert.True(sx.CheckSignature(TestPki.ToX509(_fx.Signer.Cert), true));

            // Without a redirect, a signed inner element gets the signature beside it.
            p = new XmlProfile(XmlForm.DSIG, Algorithm.SHA256);
            p.SetSigningElementId("data");
            Assert.Equal("HDon", SignatureOf(Load(Sign(p, Invoice))).ParentNode.Name);
        }

        [Fact]
        public void SignedRootIdsOfEitherCaseVerifyInTurn()
        {
            // A lowercase "id" on the root is honoured too: the reference becomes "#r1".
            byte[] lower = Sign(new XmlProfile(XmlForm.BES, Algorithm.SHA256), "<HDon id=\"r1\"><A>1</A></HDon>");
            byte[] upper = Sign(new XmlProfile(XmlForm.BES, Algorithm.SHA256), "<HDon Id=\"r2\"><A>2</A></HDon>");
            Assert.Equal("#r1", SignatureOf(Load(lower)).GetElementsByTagName("Reference", SignedXml.XmlDsigNamespaceUrl)[0].Attributes["URI"].Value);
            // lower, upper, lower: each verification follows one that used the other attribute
            // case, so a setting carried over from the previous call would make a check fail.
            foreach (byte[] signed in new[] { lower, upper, lower })
            {
                VerifyResult r = XmlProfile.Verify(signed, false).Single();
                Assert.True(r.valid);
                Assert.Equal("BES", r.form);
                Assert.NotNull(r.id);
            }
        }

        [Fact]
        public void TamperedDocumentIsInvalid()
        {
            // Changing the signed content breaks the reference digest. Changing the first digit of
            // SigningTime (a signed property) breaks the properties digest.
            byte[] signed = Sign(new XmlProfile(XmlForm.BES, Algorithm.SHA256), Invoice);
            string xml = Encoding.UTF8.GetString(signed);
            Assert.False(XmlProfile.Verify(Encoding.UTF8.GetBytes(xml.Replace("Cong ty A", "Cong ty B")), false).Single().valid);
            Assert.False(XmlProfile.Verify(Encoding.UTF8.GetBytes(xml.Replace("<xades:SigningTime>2", "<xades:SigningTime>1")), false).Single().valid);
            // Null input is refused with ArgumentException instead of producing a result list.
            Assert.Throws<ArgumentException>(() => XmlProfile.Verify(null, false));

            // A wrong signature value stays invalid when a revocation check is asked for.
            int v = xml.IndexOf("-sigvalue\">") + 20;
            string badValue = xml.Substring(0, v) + (xml[v] == 'A' ? 'B' : 'A') + xml.Substring(v + 1);
            // Passing true also asks for the online revocation check; the corrupted value must
            // still fail.
            Assert.False(XmlProfile.Verify(Encoding.UTF8.GetBytes(badValue), true).Single().valid);

            // A T signature with another signature's timestamp is invalid.
            var token = new System.Text.RegularExpressions.Regex("EncapsulatedTimeStamp>[^<]+<");
            // Two T signatures over documents that differ only in the company name, so their
            // timestamps cover different signatures.
            string[] ts = new[] { Invoice, Invoice.Replace("Cong ty A", "Cong ty C") }.Select(x =>
            {
                var p = new XmlProfile(XmlForm.T, Algorithm.SHA256);
                p.SetTsaHttpData(_fx.Tsa.Url);
                return Encoding.UTF8.GetString(Sign(p, x));
            }).ToArray();
            xml = ts[0];
            string other = token.Match(ts[1]).Value;
            // The first signature gets the second one's token; its imprint no longer matches this
            // signature.
            Assert.False(XmlProfile.Verify(Encoding.UTF8.GetBytes(token.Replace(xml, other)), false).Single().valid);
        }

        [Fact]
        public void RevocationDecidesValidityAndTheXLLevel()
        {
            byte[] good = Sign(new XmlProfile(XmlForm.BES, Algorithm.SHA256), Invoice);
            // Signer (serial 21) is not on the CRL, so it stays valid with the revocation check.
            Assert.True(XmlProfile.Verify(good, true).Single().valid);

            var p = new XmlProfile(XmlForm.BES, Algorithm.SHA256);
            // Revoked has serial 22, which the fixture's CRL lists. It is valid when only the
            // signature is checked and invalid when revocation is checked.
            byte[] revoked = p.Sign(_fx.Revoked, new List<byte[]> { Encoding.UTF8.GetBytes(Invoice) })[0];
            Assert.True(XmlProfile.Verify(revoked, false).Single().valid);
            Assert.False(XmlProfile.Verify(revoked, true).Single().valid);

            // The CRLs kept in an X-L signature don't clear a revoked signer: it stays at T.
            p = new XmlProfile(XmlForm.X_L, Algorithm.SHA256);
            p.SetTsaHttpData(_fx.Tsa.Url);
            // X-L signed by the revoked signer: still valid offline, but reported one level down.
            revoked = p.Sign(_fx.Revoked, new List<byte[]> { Encoding.UTF8.GetBytes(Invoice) })[0];
            VerifyResult r = XmlProfile.Verify(revoked, false).Single();
            Assert.True(r.valid);
            Assert.Equal("T", r.form);

            // A T signature is checked online too.
            p = new XmlProfile(XmlForm.T, Algorithm.SHA256);
            p.SetTsaHttpData(_fx.Tsa.Url);
            revoked = p.Sign(_fx.Revoked, new List<byte[]> { Encoding.UTF8.GetBytes(Invoice) })[0];
            // Online check of a T signature by the revoked signer: invalid, with the form still
            // reported as T.
            r = XmlProfile.Verify(revoked, true).Single();
            Assert.False(r.valid);
            Assert.Equal("T", r.form);
        }

        [Fact]
        public void TransformParametersCountAndAreNotKeptForTheNextSignature()
        {
            // Signed elsewhere: exclusive C14N that keeps the in-scope prefix x, then the same without it.
            var rsa = new System.Security.Cryptography.RSACryptoServiceProvider(2048);
            // The list "x", null, "x" makes each run follow one with a different
            // InclusiveNamespaces list, so a prefix list kept from the previous verification would
            // break the digest or SignedInfo check.
            foreach (string prefixes in new[] { "x", null, "x" })
            {
                var doc = new XmlDocument { PreserveWhitespace = true };
                doc.LoadXml("<a:Root xmlns:a=\"urn:a\" xmlns:x=\"urn:x\"><a:Data Id=\"d\">1</a:Data></a:Root>");
                var sx = new SignedXml(doc) { SigningKey = rsa };
                sx.SignedInfo.SignatureMethod = "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256";
                sx.SignedInfo.CanonicalizationMethod = SignedXml.XmlDsigExcC14NTransformUrl;
                ((XmlDsigExcC14NTransform)sx.SignedInfo.CanonicalizationMethodObject).InclusiveNamespacesPrefixList = prefixes;
                var reference = new Reference("#d") { DigestMethod = "http://www.w3.org/2001/04/xmlenc#sha256" };
                reference.AddTransform(new XmlDsigExcC14NTransform(prefixes));
                sx.AddReference(reference);
                sx.KeyInfo.AddClause(new RSAKeyValue(rsa));
                sx.ComputeSignature();
                doc.DocumentElement.AppendChild(sx.GetXml());

                VerifyResult r = XmlProfile.Verify(Encoding.UTF8.GetBytes(doc.OuterXml), false).Single();
                Assert.True(r.valid, prefixes);
                // No XAdES properties are present, so the form is the plain DSIG level.
                Assert.Equal("DSIG", r.form);
            }
        }

        [Fact]
        public void CanonicalFormKeepsNamespacesBoundWithoutDeclaration()
        {
            // Built in code: the ancestor's prefix and its attribute's prefix are bound, not declared.
            var built = new XmlDocument();
            XmlElement root = built.CreateElement("a", "Root", "urn:a");
            XmlAttribute attr = built.CreateAttribute("b", "kind", "urn:b");
            attr.Value = "1";
            root.SetAttributeNode(attr);
            // Data has no namespace; it is the element whose canonical form is compared.
            XmlElement data = (XmlElement)built.AppendChild(root).AppendChild(built.CreateElement("Data"));

            var parsed = new XmlDocument();
            parsed.LoadXml("<a:Root xmlns:a=\"urn:a\" xmlns:b=\"urn:b\" b:kind=\"1\"><Data /></a:Root>");
            // Inclusive C14N of the subset Data brings in the a and b declarations that are in
            // scope from the ancestor.
            string expected = Encoding.UTF8.GetString(lib.privatra.dsig.SignedXmlImp.GetCanonicalizedOctetStream((XmlElement)parsed.DocumentElement.FirstChild, new XmlDsigC14NTransform()));
            Assert.Equal("<Data xmlns:a=\"urn:a\" xmlns:b=\"urn:b\"></Data>", expected);
            // The DOM-built tree has no declarations to copy, yet it must produce the same octets,
            // so bindings must come from node prefixes.
            Assert.Equal(expected, Encoding.UTF8.GetString(lib.privatra.dsig.SignedXmlImp.GetCanonicalizedOctetStream(data, new XmlDsigC14NTransform())));
        }

        [Fact]
        public void TimestampedFormsNeedTsaAndSigningTime()
        {
            var docs = new List<byte[]> { Encoding.UTF8.GetBytes(Invoice) };
            var p = new XmlProfile(XmlForm.T, Algorithm.SHA256);
            p.InitCerts(_fx.Signer.GetCert());
            // T without TSA data fails in GenerateHash, before anything is signed.
            Assert.Equal("TSA data can't be null", Assert.Throws<Exception>(() => p.GenerateHash(docs)).Message);
            p.SetTsaHttpData(_fx.Tsa.Url);
            // T needs a signing time, so disabling signed properties is refused once the TSA is
            // set.
            p.DisableSignedProperties();
            Assert.Contains("not support disable SigningTime", Assert.Throws<Exception>(() => p.GenerateHash(docs)).Message);

            p = new XmlProfile(XmlForm.BES, Algorithm.SHA256);
            p.InitCerts(_fx.Signer.GetCert());
            // An element id that does not exist in the document fails in GenerateHash with the id
            // in the message.
            p.SetSigningElementId("none");
            Assert.Equal("Can't found id: none", Assert.Throws<Exception>(() => p.GenerateHash(docs)).Message);
        }

        [Fact]
        public void SavedProfileFinishesTheSignatureLater()
        {
            var p = new XmlProfile(XmlForm.T, Algorithm.SHA256);
            p.SetTsaHttpData(_fx.Tsa.Url);
            p.SetSigningElementId("data");
            // Saves the profile state with the hashes given to the signer; the result bytes are
            // all that is needed to finish.
            byte[] temp = p.CreateTemporalFile(_fx.Signer, new List<byte[]> { Encoding.UTF8.GetBytes(Invoice) });

            // Finishes from the saved bytes alone; the original profile object is not used again.
            byte[] signed = Profile.Sign<XmlProfile>(_fx.Signer, temp)[0];
            VerifyResult r = XmlProfile.Verify(signed, false).Single();
            Assert.True(r.valid);
            Assert.Equal("T", r.form);
        }
    }
}
