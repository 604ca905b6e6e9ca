/*
 * Tests XML signing and verification through XmlProfile, with the .NET SignedXml verifier as an
 * independent check. For each form from Forms, the profile hashes the input document, a KeySigner
 * signs each hash, and the profile builds the signed document. That document is then checked by
 * SignedXml, by the order of its elements, by XmlProfile.Verify, and again after tampering. Other
 * tests cover how XmlUtils.GetReference resolves references and whether Verify accepts signatures
 * made by SignedXml.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;
using solritra.lib.common;
using solritra.lib.common.library;
using solritra.lib.xml;
using Xunit;

namespace Tests.Xml
{
    public class XmlProfileTests
    {
        /// <summary>
        /// Created once for the class; each test builds its own KeySigner from it.
        /// </summary>
        static readonly TestPki Pki = new TestPki();

        /// <summary>
        /// Each row holds the form name (used only in assertions), the unsigned XML and the
        /// InforSignature given to XmlProfile. Where tag_signature is set, it is an XPath to the
        /// element that receives the signature.
        /// </summary>
        public static IEnumerable<object[]> Forms()
        {
            // The plain form signs the root by its Id: the referenced element encloses the signature.
            yield return new object[] { "", "<Invoice Id=\"inv\"><Item>1</Item></Invoice>", new InforSignature() };
            // H_D references DLHDon through tag_id "data" and puts the signature under DSCKS/NBan.
            // That is a separate subtree, so the referenced element does not enclose the
            // signature.
            yield return new object[] { "H_D", "<HDon><DLHDon Id=\"data\"><SHDon>1</SHDon></DLHDon><DSCKS><NBan/></DSCKS></HDon>",
                new InforSignature { option_xml_form = "H_D", tag_signature = "/HDon/DSCKS/NBan", tag_id = "data" } };
            yield return new object[] { "B_H", "<Hoso><NoiDung>1</NoiDung><CHUKYDONVI/></Hoso>",
                new InforSignature { option_xml_form = "B_H", tag_signature = "//CHUKYDONVI" } };
            // B_H_G_D also supplies Ids for the signature's Object and its signing-time element.
            yield return new object[] { "B_H_G_D", "<Hoso><NoiDung>1</NoiDung><CHUKY/></Hoso>",
                new InforSignature { option_xml_form = "B_H_G_D", tag_signature = "//CHUKY", id_object_signature = "obj1", id_signtime_signature = "st1" } };
            yield return new object[] { "N_H", "<Msg xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" Id=\"msg\"><Body>1</Body></Msg>",
                new InforSignature { option_xml_form = "N_H" } };
        }

        [Theory]
        [MemberData(nameof(Forms))]
        public void SignsByHashInEachForm(string form, string xml, InforSignature info)
        {
            var signer = new KeySigner(Pki);
            // The steps run in this order: certificate, hashes of the inputs, signatures over
            // those hashes computed outside the profile, then assembly.
            var profile = new XmlProfile(Algorithm.SHA256, info);
            profile.InitCerts(signer.GetCert());
            List<string> hashes = profile.CreateHashFile(new List<byte[]> { Encoding.UTF8.GetBytes(xml) });
            // SignHash results are passed in the same order as the hashes; one document goes in,
            // so index 0 is the only result.
            byte[] signed = profile.AssignSignautre(hashes.Select(signer.SignHash).ToList())[0];

            // N_H declares exclusive C14N and must hash with it, or the xmlns:xsi on the root breaks it.
            Assert.True(CheckSignature(signed, signer));
            // The element order is checked separately, alongside the SignedXml check above.
            DigestMethodFirst(signed);
            var result = XmlProfile.Verify(signed, false).Single();
            // N_H writes an empty KeyInfo: the verifier has no key to check with.
            Assert.Equal(form != "N_H", result.valid);
            // N_H reports no form; every other form reports "DSIG".
            Assert.Equal(form == "N_H" ? null : "DSIG", result.form);

            // B_H_G_D too must sign the content, not only its SigningTime object.
            byte[] tampered = Encoding.UTF8.GetBytes(Encoding.UTF8.GetString(signed).Replace(">1<", ">2<"));
            Assert.False(CheckSignature(tampered, signer));
            Assert.False(XmlProfile.Verify(tampered, false).Single().valid);
        }

        [Fact]
        public void ReferenceNeedsOneTarget()
        {
            var doc = new XmlDocument();
            // Ids "a" and "1b" each appear twice, and "1b" also begins with a digit; "#none"
            // matches no element.
            doc.LoadXml("<Doc><Item Id=\"a\">1</Item><Item Id=\"a\">2</Item><Item Id=\"1b\">3</Item><Item Id=\"1b\">4</Item></Doc>");
            // Two elements share each Id: neither is taken. A missing target reports itself, not the DigestValue it leaves unset.
            foreach (string uri in new[] { "#a", "#1b", "#none" })
                Assert.Equal("Malformed reference element.", Assert.ThrowsAny<CryptographicException>(() => XmlUtils.GetReference(uri, "http://www.w3.org/2001/04/xmlenc#sha256", doc)).Message);
        }

        [Fact]
        public void VerifiesStandardSignatures()
        {
            // Signed elsewhere: the indented document whole, and an element canonicalized exclusively
            // keeping the prefix xsi (InclusiveNamespaces).
            var signer = new KeySigner(Pki);
            // Whitespace is kept so the newlines and indentation are digested exactly as they
            // appear in OuterXml.
            var doc = new XmlDocument { PreserveWhitespace = true };
            doc.LoadXml("<Msg xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\">\n  <Body Id=\"b\">1</Body>\n</Msg>");
            var signedXml = new SignedXml(doc) { SigningKey = DotNetUtilities.ToRSA((RsaPrivateCrtKeyParameters)signer.Key.Private) };
            signedXml.SignedInfo.SignatureMethod = "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256";
            // The empty URI covers the whole document. The enveloped transform removes the
            // Signature before digesting, because the Signature is appended inside the root.
            var whole = new Reference("") { DigestMethod = "http://www.w3.org/2001/04/xmlenc#sha256" };
            whole.AddTransform(new XmlDsigEnvelopedSignatureTransform());
            signedXml.AddReference(whole);
            var reference = new Reference("#b") { DigestMethod = "http://www.w3.org/2001/04/xmlenc#sha256" };
            reference.AddTransform(new XmlDsigExcC14NTransform("xsi"));
            signedXml.AddReference(reference);
            // The certificate is placed in KeyInfo so that Verify has a key to check with.
            signedXml.KeyInfo.AddClause(new KeyInfoX509Data(TestPki.ToX509(signer.Cert)));
            signedXml.ComputeSignature();
            doc.DocumentElement.AppendChild(signedXml.GetXml());
            Assert.True(XmlProfile.Verify(Encoding.UTF8.GetBytes(doc.OuterXml), false).Single().valid);

            // Those parameters stay with that signature: the next one, exclusive without them, still verifies.
            var profile = new XmlProfile(Algorithm.SHA256, new InforSignature());
            // The plain form signs the root by its Id "m", and Sign takes the signer directly
            // instead of separate hashes.
            Assert.True(XmlProfile.Verify(profile.Sign(signer, new List<byte[]> { Encoding.UTF8.GetBytes("<Msg xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" Id=\"m\"><Body>1</Body></Msg>") })[0], false).Single().valid);
        }

        /// <summary>XML-DSig's order, which a standard verifier insists on: DigestMethod, then DigestValue.</summary>
        internal static void DigestMethodFirst(byte[] signed)
        {
            // Whitespace is not preserved here, so PreviousSibling is an element rather than a
            // text node.
            var doc = new XmlDocument();
            doc.LoadXml(Encoding.UTF8.GetString(signed));
            Assert.All(doc.GetElementsByTagName("DigestValue", SignedXml.XmlDsigNamespaceUrl).Cast<XmlNode>(), v => Assert.Equal("DigestMethod", v.PreviousSibling.LocalName));
        }

        internal static bool CheckSignature(byte[] signed, KeySigner signer)
        {
            // Whitespace is kept so the document is checked byte for byte as it was signed.
            var doc = new XmlDocument { PreserveWhitespace = true };
            doc.LoadXml(Encoding.UTF8.GetString(signed));
            var signedXml = new SignedXml(doc);
            signedXml.LoadXml((XmlElement)doc.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl)[0]);
            // The true argument checks only the signature and its references, without validating
            // the certificate chain.
            return signedXml.CheckSignature(TestPki.ToX509(signer.Cert), true);
        }
    }
}
