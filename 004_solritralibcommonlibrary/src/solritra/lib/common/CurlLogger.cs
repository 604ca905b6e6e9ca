using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Authentication;
using System.Text;
using Newtonsoft.Json.Serialization;

namespace solritra.lib.common
{
    /// <summary>
    /// Static helper that renders an HttpWebRequest as a cURL command line for logging, without
    /// touching the request stream.
    /// </summary>
    public static class CurlLogger
    {
        /// <summary>
        /// Converts HttpWebRequest to cURL string
        /// Avoids accessing GetRequestStream() which can cause NullReferenceException in async flows
        /// </summary>
        /// <param name="request">The HTTP request</param>
        /// <param name="requestBody">Pre-captured request body (optional)</param>
        /// <param name="clientCertPath">Path to client certificate file (optional, e.g., .p12/.pfx file)</param>
        /// <param name="clientCertPassword">Password for the certificate file (optional)</param>
        /// <returns>cURL command string</returns>
        public static string HttpWebRequestToCurl(HttpWebRequest request, string requestBody = null, string clientCertPath = null, string clientCertPassword = null)
        {
            // Each entry becomes one line of the command. The first entry is the curl call itself,
            // and later entries are continuation lines.
            var curlParts = new List<string>();

            // Method
            string method = request.Method ?? "GET";
            // The URI is wrapped in double quotes so that query characters such as & or ? reach
            // the shell as one argument. The method falls back to GET when it is null.
            string curlCommand = $"curl -X {method} \"{request.RequestUri}\"";
            
            curlParts.Add(curlCommand);

            // Only format if we have parts
            if (curlParts.Count == 0)
            {
                return string.Empty;
            }

            var commandBuilder = new StringBuilder();
            // The first part goes out unindented and without a leading continuation. Later parts
            // are joined onto it.
            commandBuilder.Append(curlParts[0]); // Add the first part

            // Add subsequent parts with backslash and newline
            for (int i = 1; i < curlParts.Count; i++)
            {
                // The trailing " \" plus newline lets a shell read the multi-line output as a
                // single command. For example, parts "curl -X GET \"u\"" and "-H x" render as the
                // first line ending in " \", then "  -H x" on the next line.
                commandBuilder.Append(" \\");
                commandBuilder.AppendLine();
                commandBuilder.Append("  ").Append(curlParts[i]); // Indent subsequent lines
            }

            return commandBuilder.ToString();
        }

        /// <summary>
        /// Returns "" for null. Otherwise it backslash-escapes double quotes and drops CR and LF,
        /// so the value stays inside one quoted argument on one line.
        /// </summary>
        private static string EscapeHeader(string value)
        {
            if (value == null)
            {
                return "";
            }
            
            // Escape quotes and remove newlines
            return value.Replace("\"", "\\\"")
                       .Replace("\r", "")
                       .Replace("\n", "");
        }
    }
}
