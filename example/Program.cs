using System;
using System.Collections.Generic;
using System.Linq;
using solritra.lib.common.library;

namespace Example
{
    /// <summary>
    /// The start of the libraries: one typed command per job group, e.g.
    /// mono example/bin/Example.exe password 16
    /// </summary>
    public static partial class Program
    {
        static readonly Dictionary<string, Action<string[]>> Commands = new Dictionary<string, Action<string[]>>
        {
            // 004 solritra.lib.common
            { "password", a => Console.WriteLine(new PasswordGenerator().GeneratePassword(a.Length > 0 ? int.Parse(a[0]) : 24)) },
            { "config", a => { foreach (objConfig c in new objSettingApi()._xmlReadConfig(a.FirstOrDefault() ?? "")) Console.WriteLine(c.id + " " + c.tsa_link_api); } },
            { "xml-sign-remote", SignXml },   // xml-sign-remote in.xml out.xml: through KeyStoreSigner and the local signing service
            // 006 solritra.lib.pdf
            { "pdf-sign", a => PdfSign(a[0], a[1]) },
            // 007 solritra.lib.tsa
            { "tsa", Tsa },            // tsa in.pdf out.pdf: a document timestamp from the local signing service
            // 008 solritra.lib.xml
            { "xml-sign", XmlSign },
            // 001 LIB
            { "invoice-xml", InvoiceXml },
            { "excel", Excel },
            { "units", Units },
            { "unit-save", UnitSave },
            { "einvoice-templates", EInvoiceTemplates },   // einvoice-templates [user] [password]: log in to the local e-invoice service, list its templates
            // 003 lib.privatra.xml
            { "privatra-sign", PrivatraSign },   // privatra-sign file.xml [DSIG|BES]: sign by hash with a key made here, verify
            // 005 solritra.lib.office
            { "office-sign", OfficeSign },
        };

        public static int Main(string[] args)
        {
            if (args.Length == 0 || !Commands.ContainsKey(args[0]))
            {
                Console.WriteLine("commands: " + string.Join(", ", Commands.Keys));
                return 1;
            }
            try
            {
                Commands[args[0]](args.Skip(1).ToArray());
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return 1;
            }
            return 0;
        }
    }
}
