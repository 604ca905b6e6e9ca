/*
 * One-call signing contract, implemented by KeyStoreSigner: sign hashes, return certificates.
 */
using System.Collections.Generic;

namespace solritra.lib.common.library
{
    public interface SigningMethodSnyc
    {
        List<string> Sign(List<string> hashList);

        List<string> GetCert();
    }
}
