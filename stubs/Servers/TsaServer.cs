// Replacement for an RFC 3161 time-stamping authority: answers application/timestamp-query
// requests with real tokens signed by its own key and certificate (BouncyCastle). Optional Basic
// authentication.
using System;
using System.Collections;
using System.Net;
using System.Text;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Tsp;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.X509.Store;

namespace Servers
{
    public class TsaServer : LocalServer
    {
        private readonly AsymmetricCipherKeyPair _key;
        public readonly X509Certificate Certificate;
        private readonly string _basicAuth;
        private long _serial;

        public TsaServer(string user = null, string password = null)
        {
            if (user != null)
                _basicAuth = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":" + password));
            Certificate = _selfSigned("CN=Local TSA, O=Servers", KeyPurposeID.IdKPTimeStamping, out _key);
        }

        /// <summary>The encoded TimeStampResp for an encoded TimeStampReq.</summary>
        public byte[] Respond(byte[] request)
        {
            var req = new TimeStampRequest(request);
            var tokenGen = new TimeStampTokenGenerator(_key.Private, Certificate, TspAlgorithms.Sha256, "1.2.3.4.1");
            tokenGen.SetCertificates(X509StoreFactory.Create("Certificate/Collection", new X509CollectionStoreParameters(new ArrayList { Certificate })));
            var respGen = new TimeStampResponseGenerator(tokenGen, TspAlgorithms.Allowed);
            return respGen.Generate(req, BigInteger.ValueOf(System.Threading.Interlocked.Increment(ref _serial)), DateTime.UtcNow).GetEncoded();
        }

        protected override void Handle(HttpListenerRequest request, byte[] body, HttpListenerResponse response)
        {
            if (_basicAuth != null && request.Headers["Authorization"] != _basicAuth)
            {
                Reply(response, 401, "text/plain", Encoding.UTF8.GetBytes("Unauthorized"));
                return;
            }
            Reply(response, 200, "application/timestamp-reply", Respond(body));
        }
    }
}
