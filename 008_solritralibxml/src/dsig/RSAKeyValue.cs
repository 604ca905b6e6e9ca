using System;

namespace solritra.lib.xml.dsig
{
    /// <summary>
    /// Class RSAKeyValue
    /// </summary>

    public class RSAKeyValue
    {
        /// <summary>
        /// Both fields hold base64 text that KeyValue takes from the certificate's RSA parameters.
        /// </summary>
        public String Modulus;
        public String Exponent;
    }
}
