using System;
using System.Text;
using LIB.Library;
using LIB.Model;

namespace Example
{
    /// <summary>
    /// 001 LIB on its database: the units of the database that a connection-type file names (by
    /// default the shipped ConfigSOLRITRA\ConnectionType.xml: MariaDB/MySQL on 127.0.0.1:3306,
    /// database ihoadon, made from mysql_ihoadon.sql).
    /// </summary>
    public static partial class Program
    {
        static objSettings Database(string[] a, int i)
        {
            string file = a.Length > i ? a[i] : "ConnectionType.xml";
            if (!objConnectionType._getConnectionType(file).IsConnectionSuccess)
            {
                Console.WriteLine("the database of " + file + " can't be reached");
                Environment.Exit(1);
            }
            return objSettings._getAllSettings(new objSettings { FileConfigName = file });
        }

        /// <summary>units [connection-type file]: one line per unit.</summary>
        static void Units(string[] a)
        {
            Console.OutputEncoding = new UTF8Encoding(false);
            foreach (UnitModel u in UnitModel._loadData(Database(a, 0)))
                Console.WriteLine(u.PK_UNIT + "\t" + u.C_TAX_CODE + "\t" + u.C_USER_NAME + "\t" + u.C_NAME);
        }

        /// <summary>unit-save tax-code name [connection-type file]: adds a unit, or renames the unit of that tax code.</summary>
        static void UnitSave(string[] a)
        {
            objSettings s = Database(a, 2);
            UnitModel u = UnitModel._loadData(s).Find(p => p.C_TAX_CODE == a[0]);
            bool exists = u != null;
            if (!exists) u = new UnitModel { PK_UNIT = Guid.NewGuid().ToString(), C_TAX_CODE = a[0], C_USER_NAME = a[0] };
            u.C_NAME = a[1];
            Console.WriteLine(UnitModel._update(s, u, exists) ? u.PK_UNIT : "not saved");
        }
    }
}
