/*
 * Subclasses WebClient so that each request it creates gets this client's Timeout value, in
 * milliseconds, applied before sending.
 */
using System;
using System.Net;

namespace LIB.Library {
    public class WebClientEx : WebClient {
        public int Timeout { get; set; }
        protected override WebRequest GetWebRequest(Uri address) {
            var result = base.GetWebRequest(address);
            result.Timeout = this.Timeout;
            return result;
        }
    }
}
