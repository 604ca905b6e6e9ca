using System.IO;
using System.Reflection;

namespace lib.privatra.exsig.Properties
{
    /// <summary>
    /// The key store (PFX, password "password", embedded from src/Resources) whose throw-away key
    /// makes the first package signature that yields the manifest.
    /// </summary>
    internal static class Resources
    {
        internal static byte[] certStore
        {
            get
            {
                MemoryStream ms = new MemoryStream();
                Assembly.GetExecutingAssembly().GetManifestResourceStream("certStore.pfx").CopyTo(ms);
                return ms.ToArray();
            }
        }
    }
}
