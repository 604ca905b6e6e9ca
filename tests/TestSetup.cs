using System;
using System.Reflection;
using System.Runtime.CompilerServices;

// The libraries keep shared state in statics (XmlUtils' transform instances, DefautElement.idType),
// so their tests run one collection at a time, as one caller would use them.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal sealed class ModuleInitializerAttribute : Attribute { }
}

namespace Tests
{
    internal static class TestSetup
    {
        /// <summary>
        /// xunit gives the test domain an application base without the trailing separator that
        /// a program's own domain has; the libraries append their folders to it directly.
        /// </summary>
        [ModuleInitializer]
        internal static void Init()
        {
            string baseDir = AppDomain.CurrentDomain.BaseDirectory;
            if (!baseDir.EndsWith("/") && !baseDir.EndsWith("\\"))
            {
                var setup = (AppDomainSetup)typeof(AppDomain).GetProperty("SetupInformationNoCopy", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(AppDomain.CurrentDomain);
                setup.ApplicationBase = baseDir + "/";
            }
        }
    }
}
