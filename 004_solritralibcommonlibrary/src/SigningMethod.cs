/*
 * Signing contract covering hash signing, temp-file generation from raw hashes, certificate
 * retrieval and algorithm lookup.
 */
using System.Collections.Generic;

namespace solritra.lib.common.library
{
    public interface SigningMethod
    {
        List<string> Sign(List<string> hashList);

        string GenerateTempFile(List<byte[]> hashList, byte[] temp);

        List<string> GetCertificate();

        AlgorithmAttr GetAlgorithm();
    }
}
