// Replacement for the remote signing service that ApiStore and vAPI.CallTsa call: its users'
// keys come from PKCS#12 keystores the tests give it; every call needs a JWT it issued (HS256,
// Bearer). api/v2/cert/sign-hash signs each hex digest with the user's private key (RSA PKCS#1
// v1.5 over the DigestInfo); api/v2/cert/get-tsr-v2 answers RFC 3161 queries through TsaServer.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Nist;
using Org.BouncyCastle.Asn1.Oiw;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Encodings;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Utilities.Encoders;

namespace Servers
{
    public class SigningService : LocalServer
    {
        public readonly TsaServer Tsa = new TsaServer();
        private readonly ConcurrentDictionary<string, AsymmetricKeyParameter> _keys = new ConcurrentDictionary<string, AsymmetricKeyParameter>();
        private readonly Jwt _jwt = new Jwt();

        /// <summary>Adds a user with the key of a PKCS#12 keystore and returns a JWT for the user.</summary>
        public string AddUser(string user, byte[] p12, string password)
        {
            var store = new Pkcs12Store(new MemoryStream(p12), password.ToCharArray());
            string alias = store.Aliases.Cast<string>().First(store.IsKeyEntry);
            _keys[user] = store.GetKey(alias).Key;
            return Token(user, DateTime.UtcNow.AddHours(1));
        }

        /// <summary>A JWT for the user, valid until the given time.</summary>
        public string Token(string user, DateTime expires)
        {
            return _jwt.Issue(user, expires);
        }

        /// <summary>The user of a valid, unexpired bearer token, or null.</summary>
        private string User(string authorization)
        {
            string user = _jwt.User(authorization, DateTime.UtcNow);
            return user != null && _keys.ContainsKey(user) ? user : null;
        }

        protected override void Handle(HttpListenerRequest request, byte[] body, HttpListenerResponse response)
        {
            string user = User(request.Headers["Authorization"]);
            if (user == null)
            {
                Reply(response, 401, "application/json", Json(401, "Invalid or missing token", null));
                return;
            }
            switch (request.Url.AbsolutePath.Trim('/'))
            {
                case "api/v2/cert/sign-hash":
                    List<string> hashes = JObject.Parse(Encoding.UTF8.GetString(body))["hashes"]?.ToObject<List<string>>();
                    if (hashes == null || hashes.Count == 0)
                        Reply(response, 400, "application/json", Json(400, "The hash list is empty", null));
                    else
                        Reply(response, 200, "application/json", Json(0, "success", hashes.Select(h => Convert.ToBase64String(SignHash(_keys[user], Hex.Decode(h)))).ToArray()));
                    break;
                case "api/v2/cert/get-tsr-v2":
                    Reply(response, 200, "application/timestamp-reply", Tsa.Respond(body));
                    break;
                default:
                    Reply(response, 404, "application/json", Json(404, "Not found", null));
                    break;
            }
        }

        /// <summary>RSA PKCS#1 v1.5 over DigestInfo(alg, hash); the algorithm follows the hash length.</summary>
        private static byte[] SignHash(AsymmetricKeyParameter key, byte[] hash)
        {
            DerObjectIdentifier oid = hash.Length == 20 ? OiwObjectIdentifiers.IdSha1 : hash.Length == 32 ? NistObjectIdentifiers.IdSha256
                : hash.Length == 48 ? NistObjectIdentifiers.IdSha384 : hash.Length == 64 ? NistObjectIdentifiers.IdSha512 : null;
            if (oid == null) throw new ArgumentException("Unknown hash length " + hash.Length);
            byte[] digestInfo = new DigestInfo(new AlgorithmIdentifier(oid, DerNull.Instance), hash).GetDerEncoded();
            var rsa = new Pkcs1Encoding(new RsaBlindedEngine());
            rsa.Init(true, key);
            return rsa.ProcessBlock(digestInfo, 0, digestInfo.Length);
        }

        private static byte[] Json(int code, string message, string[] signatureValues)
        {
            return Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new { responseCode = code, responseMessage = message, signatureValues }));
        }

        public override void Dispose()
        {
            Tsa.Dispose();
            base.Dispose();
        }
    }
}
