// Base of the replacement servers: an HTTP listener on 127.0.0.1 at a free port.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;

namespace Servers
{
    public abstract class LocalServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        public readonly string Url;

        protected LocalServer()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/";
            _listener.Prefixes.Add(Url);
            _listener.Start();
            new Thread(Loop) { IsBackground = true }.Start();
        }

        private void Loop()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = _listener.GetContext(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => Serve(ctx));
            }
        }

        private void Serve(HttpListenerContext ctx)
        {
            try
            {
                byte[] body;
                using (var ms = new MemoryStream())
                {
                    ctx.Request.InputStream.CopyTo(ms);
                    body = ms.ToArray();
                }
                Handle(ctx.Request, body, ctx.Response);
            }
            catch (Exception ex)
            {
                try { Reply(ctx.Response, 500, "text/plain", System.Text.Encoding.UTF8.GetBytes(ex.Message)); } catch (Exception) { }
            }
        }

        protected abstract void Handle(HttpListenerRequest request, byte[] body, HttpListenerResponse response);

        protected static void Reply(HttpListenerResponse response, int status, string contentType, byte[] data)
        {
            response.StatusCode = status;
            response.ContentType = contentType;
            response.ContentLength64 = data.Length;
            response.OutputStream.Write(data, 0, data.Length);
            response.OutputStream.Close();
        }

        /// <summary>A new RSA 2048 key and its self-signed certificate for the name, valid from
        /// yesterday for five years, with the extended key usage when one is given.</summary>
        protected static X509Certificate _selfSigned(string name, KeyPurposeID usage, out AsymmetricCipherKeyPair key)
        {
            var kpg = new RsaKeyPairGenerator();
            kpg.Init(new KeyGenerationParameters(new SecureRandom(), 2048));
            key = kpg.GenerateKeyPair();
            var gen = new X509V3CertificateGenerator();
            gen.SetSerialNumber(BigInteger.ValueOf(DateTime.UtcNow.Ticks));
            gen.SetIssuerDN(new X509Name(name));
            gen.SetSubjectDN(new X509Name(name));
            gen.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            gen.SetNotAfter(DateTime.UtcNow.AddYears(5));
            gen.SetPublicKey(key.Public);
            if (usage != null)
                gen.AddExtension(X509Extensions.ExtendedKeyUsage, true, new ExtendedKeyUsage(usage));
            return gen.Generate(new Asn1SignatureFactory("SHA256WITHRSA", key.Private));
        }

        public virtual void Dispose()
        {
            _listener.Stop();
            _listener.Close();
        }
    }
}
