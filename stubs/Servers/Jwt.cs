// Part of the replacement servers (no outside code): the HS256 JWTs that SigningService and
// EInvoiceServer issue and check, signed with a random secret of each server's own.
using System;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Servers
{
    internal class Jwt
    {
        private readonly byte[] _secret = new byte[32];

        internal Jwt()
        {
            RandomNumberGenerator.Create().GetBytes(_secret);
        }

        internal string Issue(string user, DateTime expires)
        {
            string head = _b64(Encoding.UTF8.GetBytes("{\"alg\":\"HS256\",\"typ\":\"JWT\"}"));
            string body = _b64(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new { sub = user, exp = Seconds(expires) })));
            return head + "." + body + "." + _b64(new HMACSHA256(_secret).ComputeHash(Encoding.ASCII.GetBytes(head + "." + body)));
        }

        /// <summary>The user of a bearer token signed with this secret that has not expired at now, or null.</summary>
        internal string User(string authorization, DateTime now)
        {
            if (authorization == null || !authorization.StartsWith("Bearer ")) return null;
            string[] p = authorization.Substring(7).Split('.');
            if (p.Length != 3 || p[2] != _b64(new HMACSHA256(_secret).ComputeHash(Encoding.ASCII.GetBytes(p[0] + "." + p[1])))) return null;
            string b = p[1].Replace('-', '+').Replace('_', '/');
            JObject claims = JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(b.PadRight(b.Length + (4 - b.Length % 4) % 4, '='))));
            return (long)claims["exp"] > Seconds(now) ? (string)claims["sub"] : null;
        }

        private static long Seconds(DateTime t) { return (long)(t.ToUniversalTime() - new DateTime(1970, 1, 1)).TotalSeconds; }
        private static string _b64(byte[] b) { return Convert.ToBase64String(b).TrimEnd('=').Replace('+', '-').Replace('/', '_'); }
    }
}
