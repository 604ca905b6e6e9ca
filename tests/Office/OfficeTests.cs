/*
 * Signs minimal in-memory .docx packages with the solritra `OfficeProfile` and checks the results
 * with `OfficeProfile.Verify`. Documents are signed hash-first in each form, through the one-call
 * `Sign`, from a saved temporal file, and again on top of an existing signature. Checks cover the
 * signature relationships, reported form, certificate, method and signing time. `Change` copies a
 * signed package and edits its document text, its relationships or its signature XML, and each of
 * those copies must verify as invalid. The `PkiServers` class fixture supplies the signer, the
 * revoked signer and the TSA used by every profile.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Text;
using solritra.lib.common.library;
using solritra.lib.office;
using Xunit;

namespace Tests.Office
{
    public class OfficeTests : IClassFixture<PkiServers>
    {
        /// <summary>
        /// The main document part's content type. `Docx` uses it to create the part, and the tamper
        /// test uses it to rewrite that part.
        /// </summary>
        const string Main = "application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml";
        readonly PkiServers _f;

        public OfficeTests(PkiServers f)
        {
            _f = f;
        }

        /// <summary>
        /// Builds a package whose root relationship points to `/word/document.xml`, which in turn
        /// points to `/word/styles.xml`. `text` is pasted into the XML as it is, so it must not
        /// contain markup characters. `ToArray` comes after the `using` block because closing the
        /// `Package` is what writes the parts out to the stream.
        /// </summary>
        internal static byte[] Docx(string text = "Xin chào")
        {
            var ms = new MemoryStream();
            using (var p = Package.Open(ms, FileMode.Create, FileAccess.ReadWrite))
            {
                var doc = Write(p, "/word/document.xml", Main, "<w:document xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\"><w:body><w:p><w:r><w:t>" + text + "</w:t></w:r></w:p></w:body></w:document>");
                Write(p, "/word/styles.xml", "application/vnd.openxmlformats-officedocument.wordprocessingml.styles+xml", "<w:styles xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\"/>");
                doc.CreateRelationship(new Uri("styles.xml", UriKind.Relative), TargetMode.Internal, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/styles");
                p.CreateRelationship(new Uri("word/document.xml", UriKind.Relative), TargetMode.Internal, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument");
            }
            return ms.ToArray();
        }

        static PackagePart Write(Package p, string uri, string contentType, string xml)
        {
            var u = new Uri(uri, UriKind.Relative);
            // An existing part is reused, so `contentType` only matters when the part is created.
            var part = p.PartExists(u) ? p.GetPart(u) : p.CreatePart(u, contentType);
            // `FileMode.Create` truncates the part's stream, so new XML replaces the old even when
            // it is shorter.
            using (var s = part.GetStream(FileMode.Create))
            {
                byte[] b = Encoding.UTF8.GetBytes(xml);
                s.Write(b, 0, b.Length);
            }
            return part;
        }

        /// <summary>
        /// Copies the signed bytes into a growable stream so the caller's array is left as it is.
        /// The edited bytes are read only after disposing the package has written them back.
        /// </summary>
        static byte[] Change(byte[] signed, Action<Package> change)
        {
            var ms = new MemoryStream();
            ms.Write(signed, 0, signed.Length);
            using (var p = Package.Open(ms, FileMode.Open, FileAccess.ReadWrite))
                change(p);
            return ms.ToArray();
        }

        OfficeProfile NewProfile(OfficeForm form)
        {
            // Every profile is pointed at the fixture's TSA.
            var profile = new OfficeProfile(form, Algorithm.SHA256);
            profile.SetTsaHttpData(_f.Tsa.Url);
            return profile;
        }

        [Theory]
        [InlineData(OfficeForm.DSIG, "DSIG")]
        [InlineData(OfficeForm.EPES, "BES")]
        [InlineData(OfficeForm.T, "T")]
        [InlineData(OfficeForm.X_L, "X-L")]
        public void SignsByHashInEachFormAndVerifies(OfficeForm form, string level)
        {
            var profile = NewProfile(form);
            // An afternoon time, local: the signature keeps it in UTC on a 24-hour clock.
            var time = new DateTime(2024, 5, 6, 15, 7, 8, DateTimeKind.Local);
            profile.SetSigningTime(time);
            profile.InitCerts(_f.Signer.GetCert());
            // One hash comes back per document. The signer signs the list, and `AssignSignautre`
            // embeds the result, giving one signed package for the one input.
            List<string> hashes = profile.CreateHashFile(new List<byte[]> { Docx() });
            byte[] signed = profile.AssignSignautre(_f.Signer.Sign(hashes)).Single();

            using (var p = Package.Open(new MemoryStream(signed), FileMode.Open, FileAccess.Read))
            {
                // The package must have exactly one origin relationship to `origin.sigs`. That
                // part must in turn have exactly one relationship to an existing `sig-` part.
                var origin = p.GetRelationshipsByType("http://schemas.openxmlformats.org/package/2006/relationships/digital-signature/origin").Single();
                Assert.Equal("/_xmlsignatures/origin.sigs", origin.TargetUri.ToString());
                var sig = p.GetPart(new Uri("/_xmlsignatures/origin.sigs", UriKind.Relative)).GetRelationships().Single();
                Assert.StartsWith("/_xmlsignatures/sig-", sig.TargetUri.ToString());
                Assert.True(p.PartExists(sig.TargetUri));
            }
            var result = OfficeProfile.Verify(signed, false).Single();
            Assert.True(result.valid);
            Assert.Equal(level, result.form);
            Assert.Equal(_f.Signer.Cert.GetEncoded(), result.certificate.RawData);
            Assert.Equal("http://www.w3.org/2001/04/xmldsig-more#rsa-sha256", result.signatureMethod);
            // The signing time is compared only for the DSIG and EPES forms. The expected text is
            // the local time converted to UTC, with a 24-hour clock and a literal 'Z'.
            if (!form.Equals(OfficeForm.T) && !form.Equals(OfficeForm.X_L))
                Assert.Equal(time.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ"), result.signTime);
        }

        [Fact]
        public void SignsThroughSigningMethod()
        {
            // Two documents are signed in one call. `Single(r => r.valid)` requires exactly one
            // valid signature in each result.
            List<byte[]> signed = NewProfile(OfficeForm.T).Sign(_f.Signer, new List<byte[]> { Docx("một"), Docx("hai") });
            Assert.Equal(2, signed.Count);
            Assert.All(signed, d => Assert.Equal("T", OfficeProfile.Verify(d, false).Single(r => r.valid).form));
        }

        [Fact]
        public void SignsFromSavedStateWithTsaClientAndTimeInMillis()
        {
            var profile = NewProfile(OfficeForm.EPES);
            profile.SetTSAClient(new solritra.lib.pdf.library.TSAClient("SHA-256"));
            // The time is given as Unix milliseconds at offset zero, so 15:07:08 UTC comes back
            // unchanged as the "…T15:07:08Z" sign time.
            profile.SetSigningTime(new DateTimeOffset(2024, 5, 6, 15, 7, 8, TimeSpan.Zero).ToUnixTimeMilliseconds());
            byte[] temp = profile.CreateTemporalFile(_f.Signer, new List<byte[]> { Docx() });
            // The temporal file holds the profile's prepared state, and
            // `Profile.Sign<OfficeProfile>` finishes the signature from those bytes alone.
            var result = OfficeProfile.Verify(Profile.Sign<OfficeProfile>(_f.Signer, temp).Single(), false).Single();
            Assert.True(result.valid);
            Assert.Equal("2024-05-06T15:07:08Z", result.signTime);
        }

        [Fact]
        public void SignsAnAlreadySignedDocument()
        {
            byte[] once = NewProfile(OfficeForm.DSIG).Sign(_f.Signer, new List<byte[]> { Docx() }).Single();
            byte[] twice = NewProfile(OfficeForm.EPES).Sign(_f.Signer, new List<byte[]> { once }).Single();
            // The EPES signature is added to a package that is already signed DSIG. Both
            // signatures stay valid, and sorting the forms makes the comparison independent of the
            // order `Verify` returns them in.
            Assert.Equal(new[] { "BES", "DSIG" }, OfficeProfile.Verify(twice, false).Where(r => r.valid).Select(r => r.form).OrderBy(f => f));
        }

        [Fact]
        public void ChangedPackageIsInvalid()
        {
            byte[] signed = NewProfile(OfficeForm.EPES).Sign(_f.Signer, new List<byte[]> { Docx() }).Single();
            // Each tampered copy starts from the same signed bytes, so each edit is tested on its
            // own.
            byte[] text = Change(signed, p => Write(p, "/word/document.xml", Main, "<w:document xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\"/>"));
            byte[] relationship = Change(signed, p => p.GetPart(new Uri("/word/document.xml", UriKind.Relative))
                .GetRelationships().ToList().ForEach(r => p.GetPart(r.SourceUri).DeleteRelationship(r.Id)));
            byte[] signature = Change(signed, p =>
            {
                PackagePart sig = p.GetParts().Single(x => x.Uri.ToString().StartsWith("/_xmlsignatures/sig-"));
                string xml;
                using (var r = new StreamReader(sig.GetStream()))
                    xml = r.ReadToEnd();
                // Changes the first two digits of the `SigningTime` text from "20" to "19",
                // altering the signed properties while the package stays well formed.
                Write(p, sig.Uri.ToString(), sig.ContentType, xml.Replace("SigningTime>20", "SigningTime>19"));
            });

            Assert.False(OfficeProfile.Verify(text, false).Single().valid);
            Assert.False(OfficeProfile.Verify(relationship, false).Single().valid);
            Assert.False(OfficeProfile.Verify(signature, false).Single().valid);
            // An unsigned package gives an empty result list, not an invalid entry.
            Assert.Empty(OfficeProfile.Verify(Docx(), false));
        }

        [Fact]
        public void RevocationCheckBelowXL()
        {
            byte[] good = NewProfile(OfficeForm.T).Sign(_f.Signer, new List<byte[]> { Docx() }).Single();
            byte[] revoked = NewProfile(OfficeForm.T).Sign(_f.Revoked, new List<byte[]> { Docx() }).Single();
            // Only the revocation check turns the revoked signer's signature invalid. Without the
            // check it still verifies.
            Assert.True(OfficeProfile.Verify(good, true).Single().valid);
            Assert.True(OfficeProfile.Verify(revoked, false).Single().valid);
            Assert.False(OfficeProfile.Verify(revoked, true).Single().valid);
        }

        [Fact]
        public void EncryptedDocumentsAreRefused()
        {
            // Passing passwords makes the one-call `Sign` throw before any signing, and the
            // message is matched exactly.
            var e = Assert.Throws<Exception>(() => NewProfile(OfficeForm.DSIG).Sign(new List<byte[]> { Docx() }, new List<string> { "pw" }));
            Assert.Equal("Encryted MS-Office document not support yet", e.Message);
        }
    }
}
