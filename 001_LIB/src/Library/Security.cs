/*
 * Turns text into base64 and back, either directly through Publib or in zlib form. The zlib form
 * is the UTF-8 bytes behind a two-byte header, then raw deflate output, then an Adler-32 trailer.
 * The decoder skips the header and reads the deflate data back as UTF-8.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace LIB.Library
{
    /// <summary>
    /// Base64 (hands on to solritra.lib.common's Publib) and base64 of zlib-compressed UTF-8 text,
    /// the form the notices travel in.
    /// </summary>
    public class Security
    {
        public static string _base64Encode(string s) { return solritra.lib.common.library.Publib._base64Encode(s); }
        public static string _base64Decode(string s) { return solritra.lib.common.library.Publib._base64Decode(s); }

        public static string _zipBase64Encode(string s)
        {
            byte[] data = Encoding.UTF8.GetBytes(s ?? "");
            using (var ms = new MemoryStream())
            {
                ms.WriteByte(0x78); ms.WriteByte(0x9C);
                // leaveOpen true keeps ms usable after the DeflateStream is disposed, and that
                // disposal flushes the final block before the checksum is appended.
                using (var z = new DeflateStream(ms, CompressionLevel.Optimal, true))
                    z.Write(data, 0, data.Length);
                uint a = 1, b = 0;
                // Adler-32 over the uncompressed bytes. For empty input, a stays 1 and b stays 0,
                // so the trailer is 00 00 00 01.
                foreach (byte x in data) { a = (a + x) % 65521; b = (b + a) % 65521; }
                uint adler = (b << 16) | a;
                // The checksum is written most significant byte first.
                ms.Write(new[] { (byte)(adler >> 24), (byte)(adler >> 16), (byte)(adler >> 8), (byte)adler }, 0, 4);
                return Convert.ToBase64String(ms.ToArray());
            }
        }

        public static string _decodeBase64Zlib(string s)
        {
            byte[] data = Convert.FromBase64String(s);
            // Starts two bytes in so DeflateStream sees raw deflate. Decoded input shorter than
            // two bytes makes the MemoryStream constructor throw.
            using (var ms = new MemoryStream(data, 2, data.Length - 2))
            using (var z = new DeflateStream(ms, CompressionMode.Decompress))
            using (var r = new StreamReader(z, Encoding.UTF8))
                return r.ReadToEnd();
        }
    }
}
