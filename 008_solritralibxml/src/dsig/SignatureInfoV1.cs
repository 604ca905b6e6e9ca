using System;

namespace solritra.lib.xml.dsig
{
    /// <summary>
    /// Class SignatureInfoV1
    /// </summary>

    public class SignatureInfoV1
    {
        /// <summary>
        /// The namespace is set by the SignatureInfoV1 field on SignatureProperty.
        /// </summary>
        public String ManifestHashAlgorithm;
    }
}
