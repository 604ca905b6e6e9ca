using System.IO;
using System.Reflection;

namespace solritra.lib.office.Properties
{
    /// <summary>
    /// The library's resources, embedded from src/Resources: the XML templates of the Office and
    /// XAdES-EPES signature objects, and the key store (PFX, password "password") whose key makes
    /// the first, throw-away signature that yields the package manifest.
    /// </summary>
    internal static class Resources
    {
        internal static string OfficeObject => new StreamReader(_open("OfficeObject.xml")).ReadToEnd().Trim();

        internal static string XadesEPES => new StreamReader(_open("XadesEPES.xml")).ReadToEnd().Trim();

        internal static byte[] certStore
        {
            get
            {
                MemoryStream ms = new MemoryStream();
                _open("certStore.pfx").CopyTo(ms);
                return ms.ToArray();
            }
        }

        private static Stream _open(string name)
        {
            return Assembly.GetExecutingAssembly().GetManifestResourceStream(name);
        }
    }
}
