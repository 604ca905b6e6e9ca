using System;
using System.Collections.Generic;
using System.Linq;
using Org.BouncyCastle.Asn1.Nist;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Crypto.Signers;
using Org.BouncyCastle.X509;
using solritra.lib.common.library;

namespace Tests.Xml
{
    /// <summary>
    /// The caller's side of the deferred signing: a local key that signs each hash (RSA PKCS#1
    /// v1.5 over the DigestInfo), synchronously or by the saved-state route.
    /// </summary>
    public class XmlSigner : SigningMethodSnyc, SigningMethodAsync
    {
        public readonly AsymmetricCipherKeyPair Key;
        public readonly X509Certificate Cert;
        List<string> _hashes;

        public XmlSigner(TestPki pki, string subject = "CN=Nguoi Ky, O=Tests, C=VN", long serial = 101)
        {
            Key = TestPki.NewKey();
            Cert = pki.Issue(Key, subject, serial);
        }

        public string SignHash(string base64Hash)
        {
            var signer = new RsaDigestSigner(new NullDigest(), NistObjectIdentifiers.IdSha256);
            signer.Init(true, Key.Private);
            byte[] hash = Convert.FromBase64String(base64Hash);
            signer.BlockUpdate(hash, 0, hash.Length);
            return Convert.ToBase64String(signer.GenerateSignature());
        }

        public List<string> GetCert() { return new List<string> { Convert.ToBase64String(Cert.GetEncoded()) }; }
        public List<string> Sign(List<string> hashList) { return hashList.Select(SignHash).ToList(); }
        public void GenerateTempFile(List<string> hashList) { _hashes = new List<string>(hashList); }
        public List<string> Pack() { return Sign(_hashes); }
    }
}
