/*
 * Holds the shared PDF signing helpers and tests of signing by hash. `Sign` runs `InitCerts`,
 * `CreateHashFile`, the key signer and `AssignSignautre` for one PDF, and `PdfLookTests` reuses
 * it. `Cms` reads the CMS out of the last signature through its `/ByteRange`. The tests cover a
 * visible CAdES signature, a long-term signature with a timestamp and revocation data, and signing
 * later from a temporal file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Tsp;
using Org.BouncyCastle.Utilities.Encoders;
using solritra.lib.common;
using solritra.lib.common.library;
using solritra.lib.pdf.library;
using Xunit;

namespace Tests.Pdf
{
    public class PdfSigningTests
    {
        internal static readonly KeySigner User = new KeySigner(new TestPki(), "CN=Nguyễn Văn An, E=an@example.vn, C=VN", 7);
        internal static readonly byte[] TwoPages = TestPdf.Make(new[] { "72 700 Contract", "72 200 Signer:" }, new[] { "72 700 Page two" });

        internal static byte[] Sign(PdfProfile profile, byte[] pdf)
        {
            profile.InitCerts(User.GetCert());
            // One PDF goes in, so the first result is the signed file.
            return profile.AssignSignautre(User.Sign(profile.CreateHashFile(new List<byte[]> { pdf })))[0];
        }

        /// <summary>The CMS written into the last signature's Contents.</summary>
        internal static CmsSignedData Cms(byte[] pdf)
        {
            // ASCII decoding keeps one character per byte, so string indexes equal the byte
            // offsets used by `/ByteRange`.
            string text = System.Text.Encoding.ASCII.GetString(pdf);
            // `LastIndexOf` picks the newest signature's `/ByteRange`.
            int at = text.IndexOf('[', text.LastIndexOf("/ByteRange", StringComparison.Ordinal));
            int[] range = text.Substring(at + 1, text.IndexOf(']', at) - at - 1).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();
            // The range is offset, length, offset, length, and the gap between the two parts is
            // the `<hex>` Contents. For [0 1000 9002 500] the hex runs from 1001 for 8000
            // characters, leaving out both brackets.
            return new CmsSignedData(Hex.Decode(text.Substring(range[1] + 1, range[2] - range[1] - 2)));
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
            // The CMS profile is reported with the CAdES sub-filter. The look tests' `PdfProfile`
            // is reported as `adbe.pkcs7.detached`.
            Assert.Contains("ETSI.CAdES.detached", sig);
            Assert.True(TestPdf.Ink(signed, 1, 300, 100, 500, 165) > 0.02);
            // A box of the same size 200 points higher stays blank.
            Assert.True(TestPdf.Ink(signed, 1, 300, 300, 500, 365) == 0);
        }
    
        [Fact]
        public void Sign_LongTerm_TimestampFromTsaDataAndCrls()
        {
            using (var pki = new PkiServers())
            {
                var profile = new PdfProfileCMS(PdfForm.LT, Algorithm.SHA256);
                profile.SetTsaHttpData(pki.Tsa.Url);
                byte[] signed = profile.Sign(pki.Signer, new List<byte[]> { TwoPages })[0];

                Assert.Contains("Signature is Valid", TestPdf.PdfSig(signed));
                CmsSignedData cms = Cms(signed);
                SignerInformation si = cms.GetSignerInfos().GetSigners().Cast<SignerInformation>().Single();
                // The timestamp is read from the signer's unsigned attribute and checked against
                // the TSA certificate. Its imprint must be the SHA-256 of the signature value.
                var token = new TimeStampToken(new CmsSignedData(si.UnsignedAttributes[PkcsObjectIdentifiers.IdAASignatureTimeStampToken].AttrValues[0].GetEncoded()));
                token.Validate(pki.Tsa.Certificate);
                Assert.Equal(SHA256.Create().ComputeHash(si.GetSignature()), token.TimeStampInfo.GetMessageImprintDigest());
                // The LT form embeds two certificates and one CRL in the CMS.
                Assert.Equal(2, cms.GetCertificates("Collection").GetMatches(null).Count);
                Assert.Equal(1, cms.GetCrls("Collection").GetMatches(null).Count);
            }
        }

        [Fact]
        public void SignLater_ThroughTheTemporalFile()
        {
            var profile = new PdfProfileCMS(PdfForm.B, Algorithm.SHA256);
            PdfSignatureProperties.setDisplaySignatureSOLRITRA(profile, new InforSignature(true) { pageNo = "2", coorDinate = "300,100,500,165" });
            var signer = User;
            // The temporal file keeps the profile's prepared state, including the page-2 box, and
            // `Profile.Sign<PdfProfileCMS>` completes it from those bytes.
            byte[] temp = profile.CreateTemporalFile(signer, new List<byte[]> { TwoPages });
            byte[] signed = Profile.Sign<PdfProfileCMS>(signer, temp)[0];

            Assert.Contains("Signature is Valid", TestPdf.PdfSig(signed));
            Assert.True(TestPdf.Ink(signed, 2, 300, 100, 500, 165) > 0.02);
        }
    }
}
