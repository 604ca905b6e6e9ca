/*
 * Runs the Office signing checks against the `lib.privatra.exsig.office` `OfficeProfile`, with
 * documents from `OfficeTests.Docx`. `GenerateHash` fills `hashList`, the signer signs it, and
 * `AppendSignautre` embeds the result before `Verify` checks the form, certificate and signature
 * part id. A package signed through a temporal file is then changed by rewriting its zip entry,
 * which must verify invalid with no form. Encrypted input and null input must also throw.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using lib.privatra.exsig.office;
using solritra.lib.common.library;
using Xunit;

namespace Tests.Privatra
{
    public class OfficeProfileTests : IClassFixture<PkiServers>
    {
        readonly PkiServers _fx;

        public OfficeProfileTests(PkiServers fx)
        {
            _fx = fx;
        }

        [Theory]
        [InlineData(OfficeForm.DSIG, "DSIG")]
        [InlineData(OfficeForm.EPES, "BES")]
        [InlineData(OfficeForm.T, "T")]
        [InlineData(OfficeForm.X_L, "X-L")]
        public void SignsByHashInEachFormAndVerifies(OfficeForm form, string level)
        {
            var p = new OfficeProfile(form, Algorithm.SHA256);
            p.InitCerts(_fx.Signer.GetCert());
            p.SetTsaHttpData(_fx.Tsa.Url);
            p.GenerateHash(new List<byte[]> { Tests.Office.OfficeTests.Docx("Hop dong") });
            // One document goes in, so the first result is the signed package.
            byte[] signed = p.AppendSignautre(_fx.Signer.Sign(p.hashList))[0];

            VerifyResult r = OfficeProfile.Verify(signed, false).Single();
            Assert.True(r.valid);
            Assert.Equal(level, r.form);
            Assert.Equal(_fx.Signer.Cert.GetEncoded(), r.certificate.RawData);
            Assert.StartsWith("/_xmlsignatures/sig-", r.id);
        }
    
        [Fact]
        public void SavedProfileSignsAndATamperedPartIsInvalid()
        {
            var docs = new List<byte[]> { Tests.Office.OfficeTests.Docx("Hop dong") };
            var p = new OfficeProfile(OfficeForm.EPES, Algorithm.SHA256);
            byte[] temp = p.CreateTemporalFile(_fx.Signer, docs);
            byte[] signed = Profile.Sign<OfficeProfile>(_fx.Signer, temp)[0];
            Assert.True(OfficeProfile.Verify(signed, false).Single().valid);

            var ms = new MemoryStream();
            ms.Write(signed, 0, signed.Length);
            // `leaveOpen` keeps `ms` usable after the archive is disposed, and disposing is what
            // writes the updated entry, so `ToArray` reads the changed package.
            using (var zip = new ZipArchive(ms, ZipArchiveMode.Update, true))
            {
                using (Stream part = zip.GetEntry("word/document.xml").Open())
                {
                    byte[] text = Encoding.UTF8.GetBytes(new StreamReader(part).ReadToEnd().Replace("Hop dong", "Hop dong moi"));
                    // The entry is truncated before writing, so no old bytes remain after the new
                    // text.
                    part.SetLength(0);
                    part.Write(text, 0, text.Length);
                }
            }
            VerifyResult r = OfficeProfile.Verify(ms.ToArray(), false).Single();
            Assert.False(r.valid);
            Assert.Null(r.form);

            Assert.Equal("Encryted MS-Office document not support yet", Assert.Throws<Exception>(() => p.Sign(docs, new List<string> { "pw" })).Message);
            // A null package makes `Verify` throw `ArgumentException` rather than return an empty
            // list.
            Assert.Throws<ArgumentException>(() => OfficeProfile.Verify(null, false));
        }

        [Fact]
        public void SignsAfterAnXmlSignatureOfALowercaseId()
        {
            // An XML profile first builds a hash for an element with a lowercase `id`. The EPES
            // Office case then runs in the same process and must still verify as "BES".
            var xml = new lib.privatra.exsig.xml.XmlProfile(XmlForm.BES, Algorithm.SHA256);
            xml.InitCerts(_fx.Signer.GetCert());
            xml.GenerateHash(new List<byte[]> { Encoding.UTF8.GetBytes("<HDon id=\"r1\"><A>1</A></HDon>") });
            SignsByHashInEachFormAndVerifies(OfficeForm.EPES, "BES");
        }
    }
}
