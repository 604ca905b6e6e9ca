/*
 * Signs a two-page PDF with display settings given either as an HSM-style key/value dictionary or
 * as an `InforSignature`. It then checks that pdfsig reports the signature valid and that ink
 * appears only inside the expected boxes. Boxes can come from coordinates, from an offset next to
 * a found text, from lists of either, or from one box placed on every page. The theory checks that
 * a missing page, a bad box or missing text throws with a message naming the problem.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using solritra.lib.common;
using solritra.lib.common.library;
using solritra.lib.pdf.library;
using Xunit;

namespace Tests.Pdf
{
    /// <summary>The signature's look: where the widgets go, what they show, and what is refused.</summary>
    public class PdfLookTests
    {
        /// <summary>
        /// Each string is "x y text": page 1 has "Contract" at (72, 700) and "Signer:" at (72,
        /// 200), and page 2 has "Page two" at (72, 700).
        /// </summary>
        static readonly byte[] TwoPages = TestPdf.Make(new[] { "72 700 Contract", "72 200 Signer:" }, new[] { "72 700 Page two" });
        /// <summary>
        /// The icon of a default `InforSignature(true)` serves as both signature image and
        /// background.
        /// </summary>
        static readonly string Png = new InforSignature(true).signIcon;

        static byte[] SignHsm(Dictionary<string, object> look)
        {
            var profile = new PdfProfile(PdfForm.B, Algorithm.SHA256);
            // The dictionary reaches the profile through `Files.config_display_signature`. Signing
            // then goes through the shared hash-sign-embed helper.
            PdfSignatureProperties.setDisplaySignatureHSM(profile, new Files { config_display_signature = look });
            return PdfSigningTests.Sign(profile, TwoPages);
        }

        static byte[] SignSolritra(InforSignature look)
        {
            var profile = new PdfProfileCMS(PdfForm.B, Algorithm.SHA256);
            PdfSignatureProperties.setDisplaySignatureSOLRITRA(profile, look);
            return PdfSigningTests.Sign(profile, TwoPages);
        }

        [Fact]
        public void Hsm_NextToText_WithImageAndBackground()
        {
            byte[] signed = SignHsm(new Dictionary<string, object> {
                { "POSITIONIDENTIFIER", "Signer:" }, { "PAGENO", "1" }, { "RECTANGLEOFFSET", "0,-80" }, { "RECTANGLESIZE", "200,70" },
                { "SIGNATUREIMAGE", Png }, { "TEXTDIRECTION", "LEFTTORIGHT" }, { "BACKGROUND", Png },
                { "SHOWREASON", true }, { "SIGNREASON", "Approved" }, { "SHOWEMAIL", true }, { "FONTFAMILY", 0 }, { "TEXTALIGNMENT", 2 }, { "TEXTCOLOR", 12 } });

            string sig = TestPdf.PdfSig(signed);
            Assert.Contains("Signature is Valid", sig);
            Assert.Contains("adbe.pkcs7.detached", sig);
            // "Signer:" sits at (72, 200): the box is 72..272 x 117..187.
            Assert.True(TestPdf.Ink(signed, 1, 74, 119, 270, 185) > 0.05);
            // The strip to the right of the box must stay blank, showing the widget is not wider
            // than `RECTANGLESIZE`.
            Assert.Equal(0, TestPdf.Ink(signed, 1, 300, 119, 500, 185));
        }

        [Fact]
        public void Hsm_Invisible()
        {
            byte[] signed = SignHsm(new Dictionary<string, object> { { "VISIBLESIGNATURE", false }, { "PAGENO", "1" }, { "COORDINATE", "300,100,500,165" } });

            Assert.Contains("Signature is Valid", TestPdf.PdfSig(signed));
            // With `VISIBLESIGNATURE` false the signature is still valid, but no ink lands in the
            // given coordinate box.
            Assert.Equal(0, TestPdf.Ink(signed, 1, 300, 100, 500, 165));
        }

        [Fact]
        public void Solritra_CoordinateList_OneWidgetPerPosition()
        {
            var look = new InforSignature(true) { listPositionCoorDinate = new List<PositionCoorDinate> {
                new PositionCoorDinate { page = "1", coorDinate = "300,100,500,165" }, new PositionCoorDinate { page = "2", coorDinate = "50,400,250,465" } } };
            byte[] signed = SignSolritra(look);

            Assert.Contains("Signature is Valid", TestPdf.PdfSig(signed));
            Assert.True(TestPdf.Ink(signed, 1, 300, 100, 500, 165) > 0.02);
            Assert.True(TestPdf.Ink(signed, 2, 50, 400, 250, 465) > 0.02);
            // Page 2 is blank where page 1's box sits, so each position draws only on its own
            // page.
            Assert.Equal(0, TestPdf.Ink(signed, 2, 300, 100, 500, 165));
        }

        [Fact]
        public void Solritra_IdentifierList_ExtraWidgetNextToEachText()
        {
            var look = new InforSignature(true) { listPositionIdentifier = new List<PositionIdentifier> {
                new PositionIdentifier { page = "1", identifier = "Signer:" }, new PositionIdentifier { page = "2", identifier = "Page two" } } };
            byte[] signed = SignSolritra(look);

            Assert.Contains("Signature is Valid", TestPdf.PdfSig(signed));
            // Default offset -60,-85 and size 200,65 from the text's bottom left corner.
            Assert.True(TestPdf.Ink(signed, 1, 14, 114, 210, 176) > 0.02);
            // "Page two" sits 500 points higher than "Signer:", so the probe is page 1's probe
            // moved up by 500.
            Assert.True(TestPdf.Ink(signed, 2, 14, 614, 210, 676) > 0.02);
        }

        [Fact]
        public void Solritra_PlaceAll_SameBoxOnEveryPage()
        {
            // An empty `pageNo` with `isPlaceAll` puts the box found next to "Contract" on page 1
            // onto every page, including page 2, which lacks that text.
            byte[] signed = SignSolritra(new InforSignature(true) { pageNo = "", positionIdentifier = "Contract", isPlaceAll = true });

            Assert.Contains("Signature is Valid", TestPdf.PdfSig(signed));
            Assert.True(TestPdf.Ink(signed, 1, 14, 614, 210, 676) > 0.02);
            Assert.True(TestPdf.Ink(signed, 2, 14, 614, 210, 676) > 0.02);
            // A widget of its own on each page, and each field listed once.
            string text = System.Text.Encoding.ASCII.GetString(signed);
            // The first `/Fields` array and every `/Annots` array are read from the raw file.
            // Exactly two page annotation lists with no reference in common means each page has
            // its own widget object.
            string[] fields = Refs(Regex.Match(text, @"/Fields\[([^\]]*)\]").Groups[1].Value);
            var annots = Regex.Matches(text, @"/Annots\[([^\]]*)\]").Cast<Match>().Select(m => Refs(m.Groups[1].Value)).ToList();
            Assert.Equal(fields.Distinct(), fields);
            Assert.Equal(2, annots.Count);
            Assert.Empty(annots[0].Intersect(annots[1]));
        }

        static string[] Refs(string array)
        {
            // Each match is an indirect reference such as "12 0 R".
            return Regex.Matches(array, @"\d+ \d+ R").Cast<Match>().Select(m => m.Value).ToArray();
        }

        [Theory]
        [InlineData("3", "300,100,500,165", "", "Page \"3\" doesn't exist")]
        [InlineData("x", "300,100,500,165", "", "Page \"x\" doesn't exist")]
        [InlineData("1", "300,100,700,165", "", "is not a box on page 1")]
        [InlineData("1", "300,100", "", "is not a box on page 1")]
        [InlineData("1", "", "Nowhere", "Text \"Nowhere\" not found")]
        public void WrongPlace_IsRefused(string page, string coordinate, string identifier, string message)
        {
            var e = Assert.Throws<Exception>(() => SignHsm(new Dictionary<string, object> {
                { "PAGENO", page }, { "COORDINATE", coordinate }, { "POSITIONIDENTIFIER", identifier }, { "RECTANGLEOFFSET", "0,-80" }, { "RECTANGLESIZE", "200,70" } }));
            // `Contains` lets the message carry extra text around the checked phrase.
            Assert.Contains(message, e.Message);
        }
    }
}
