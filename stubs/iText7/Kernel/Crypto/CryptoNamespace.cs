// Replacement for iText 7's iText.Kernel.Crypto namespace (not served here): solritra.lib.tsa
// only names it in a using, so it holds no public type.
namespace iText.Kernel.Crypto
{
    internal static class CryptoNamespace
    {
    }
}
