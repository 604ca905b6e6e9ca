using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using Servers;
using solritra.lib.common.library;

namespace Tests.Privatra
{
    /// <summary>
    /// A CA server (certificate and CRL), a TSA and a signer whose key signs the hashes outside
    /// the library, as a caller's token or service would.
    /// </summary>
    public class PrivatraPki : IDisposable
    {
        public readonly FileServer Ca = new FileServer();
        public readonly TsaServer Tsa = new TsaServer();
        public readonly TestPki Pki;
        public readonly X509Certificate Cert;
        public readonly KeySigner Signer;
        /// <summary>A second signer whose certificate the CA's CRL lists as revoked.</summary>
        public readonly KeySigner Revoked;

        public PrivatraPki()
        {
            Pki = new TestPki(Ca.Url);
            Ca.Files["ca.cer"] = Pki.CaCert.GetEncoded();
            Ca.Files["ca.crl"] = Pki.Crl(22).GetEncoded();
            var key = TestPki.NewKey();
            Cert = Pki.Issue(key, "CN=Privatra Signer, C=VN", 21);
            Signer = new KeySigner(key, Cert);
            key = TestPki.NewKey();
            Revoked = new KeySigner(key, Pki.Issue(key, "CN=Revoked Signer, C=VN", 22));
        }

        public List<string> Certs { get { return new List<string> { Convert.ToBase64String(Cert.GetEncoded()) }; } }

        public void Dispose()
        {
            Ca.Dispose();
            Tsa.Dispose();
        }
    }

    /// <summary>Signs base64 hashes with PKCS#1 v1.5 (SHA-1 or SHA-256 by the hash length).</summary>
    public class KeySigner : SigningMethodSnyc, SigningMethodAsync
    {
        private readonly RSA _rsa;
        private readonly string _cert;
        private List<string> _hashes;

        public KeySigner(AsymmetricCipherKeyPair key, X509Certificate cert)
        {
            _rsa = DotNetUtilities.ToRSA((RsaPrivateCrtKeyParameters)key.Private);
            _cert = Convert.ToBase64String(cert.GetEncoded());
        }

        public List<string> Sign(List<string> hashList)
        {
            return hashList.Select(h => Convert.FromBase64String(h))
                .Select(h => Convert.ToBase64String(_rsa.SignHash(h, h.Length == 20 ? HashAlgorithmName.SHA1 : HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1)))
                .ToList();
        }

        public List<string> GetCert() { return new List<string> { _cert }; }
        public void GenerateTempFile(List<string> hashList) { _hashes = new List<string>(hashList); }
        public List<string> Pack() { return Sign(_hashes); }
    }
}
