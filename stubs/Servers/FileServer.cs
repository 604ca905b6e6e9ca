// Replacement for a CA's web server: serves the certificates (AIA) and CRLs it is given, by path.
using System.Collections.Concurrent;
using System.Net;

namespace Servers
{
    public class FileServer : LocalServer
    {
        public readonly ConcurrentDictionary<string, byte[]> Files = new ConcurrentDictionary<string, byte[]>();

        protected override void Handle(HttpListenerRequest request, byte[] body, HttpListenerResponse response)
        {
            byte[] data;
            if (Files.TryGetValue(request.Url.AbsolutePath.TrimStart('/'), out data))
                Reply(response, 200, "application/octet-stream", data);
            else
                Reply(response, 404, "text/plain", new byte[0]);
        }
    }
}
