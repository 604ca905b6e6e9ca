using System.IO;
using System.Reflection;

namespace lib.privatra.office.Properties
{
    /// <summary>
    /// The XML templates of the Office signature objects, embedded from src/Resources.
    /// OfficeObject: {0} signature Id, {1} manifest digest method. XadesEPES: {0} signing time,
    /// {1} digest method, {2} certificate digest, {3} issuer, {4} serial number.
    /// </summary>
    internal static class Resources
    {
        internal static string OfficeObject
        {
            get { return new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream("OfficeObject.xml")).ReadToEnd().Trim(); }
        }

        internal static string XadesEPES
        {
            get { return new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream("XadesEPES.xml")).ReadToEnd().Trim(); }
        }
    }
}
