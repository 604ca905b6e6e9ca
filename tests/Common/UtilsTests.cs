/*
 * Tests the certificate helpers in Utils and Profile.InitCerts against a small CA. A TestPki is
 * built on the URL of a local FileServer, and the server's Files map then serves the CA
 * certificate and CRL. Each test fills Files before calling code that has to find the chain and
 * CRLs, so what those calls see depends on what the map holds at that moment. The first test goes
 * through chain building, CRL lookup and both revocation checks. The second checks what InitCerts
 * collects, then empties the server to reach its failure path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Servers;
using solritra.lib.common.library;
using Xunit;

namespace Tests.Common
{
    public class UtilsTests
    {
        [Fact]
        public void ChainCrlsAndRevocationThroughTheCaServer()
        {
            using (var ca = new FileServer())
            {
                var pki = new TestPki(ca.Url);
                ca.Files["ca.cer"] = pki.CaCert.GetEncoded();
                // Crl(66) goes with the serial 66 given to "CN=Revoked" below, and the good
                // certificate gets 65, so only the second is expected to fail.
                ca.Files["ca.crl"] = pki.Crl(66).GetEncoded();
                var good = pki.Issue(TestPki.NewKey(), "CN=Good", 65);
                var revoked = pki.Issue(TestPki.NewKey(), "CN=Revoked", 66);

                // Only the leaf bytes are passed in, and the expected result is leaf then CA, so
                // the issuer has to come from ca.cer on the server.
                var chain = Utils.GetCertPath(good.GetEncoded());
                Assert.Equal(new[] { good, pki.CaCert }, chain);
                var crls = Utils.GetCrlFormCerts(chain);
                Assert.Single(crls);

                List<byte[]> certs = chain.Select(c => c.GetEncoded()).ToList();
                List<byte[]> crlBytes = crls.Select(c => c.GetEncoded()).ToList();
                // This overload gets the chain and CRLs as byte lists, so it needs nothing more
                // from the server.
                Assert.True(Utils.CheckCertificateRevocation(good.GetEncoded(), DateTime.Now, certs, crlBytes));
                Assert.False(Utils.CheckCertificateRevocation(revoked.GetEncoded(), DateTime.Now, certs, crlBytes));
                // No CRL of the issuer: nothing proves the certificate good.
                Assert.False(Utils.CheckCertificateRevocation(good.GetEncoded(), DateTime.Now, certs, new List<byte[]>()));

                // Given only the certificate bytes, this overload returns a collection: non-empty
                // for the good certificate and empty for the revoked one.
                Assert.NotEmpty(Utils.CheckCertificateRevocation(good.GetEncoded()));
                Assert.Empty(Utils.CheckCertificateRevocation(revoked.GetEncoded()));
            }
        }

        [Fact]
        public void ProfileInitCertsBuildsChainAndCrls()
        {
            using (var ca = new FileServer())
            {
                var pki = new TestPki(ca.Url);
                ca.Files["ca.cer"] = pki.CaCert.GetEncoded();
                ca.Files["ca.crl"] = pki.Crl().GetEncoded();
                var cert = pki.Issue(TestPki.NewKey(), "CN=Signer", 9);
                // With revocation set, InitCerts is expected to fill crls and ltvSize as well as
                // the certificate chain.
                var profile = new TestProfile { revocation = true };
                profile.InitCerts(new List<string> { Convert.ToBase64String(cert.GetEncoded()) });
                Assert.Equal(2, profile.certificates.Count);
                Assert.Single(profile.crls);
                // With one CRL, ltvSize equals that CRL's byte length.
                Assert.Equal(profile.crls[0].Length, profile.ltvSize);

                // With ca.cer and ca.crl gone, nothing can be fetched, and InitCerts is expected
                // to wrap the failure in a plain Exception.
                ca.Files.Clear();
                var failing = new TestProfile { revocation = true };
                var ex = Assert.Throws<Exception>(() => failing.InitCerts(new List<string> { Convert.ToBase64String(cert.GetEncoded()) }));
                Assert.Equal("Can't load revocation data", ex.InnerException.Message);
            }
        }

        /// <summary>
        /// A minimal concrete Profile whose overridden members do nothing, because only InitCerts
        /// is exercised.
        /// </summary>
        class TestProfile : Profile
        {
            public TestProfile() : base(Algorithm.SHA256) { }
            public override List<byte[]> AppendSignautre(List<string> signatureList) { return null; }
            public override void GenerateHash(List<byte[]> dataToBeSign) { }
        }
    }
}
