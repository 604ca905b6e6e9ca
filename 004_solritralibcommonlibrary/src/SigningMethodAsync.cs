/*
 * Signing contract: build a temporary file from hashes, return certificates, pack results.
 */
using System.Collections.Generic;

namespace solritra.lib.common.library
{
    public interface SigningMethodAsync
    {
        void GenerateTempFile(List<string> hashList);
        List<string> GetCert();
        List<string> Pack();
    }
}
