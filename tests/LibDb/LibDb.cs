using System;
using System.IO;
using LIB.Library;
using Tests.Db;

namespace Tests.LibDb
{
    /// <summary>
    /// A database made from LIB's shipped schema on the tests' MariaDB, and the settings a caller
    /// gets from a connection-type file (the shipped one, pointed at that database).
    /// </summary>
    internal static class LibDb
    {
        internal static string Base = AppDomain.CurrentDomain.BaseDirectory;

        internal static string ConnectionFile(MariaDb db, string name)
        {
            db.CreateDatabase(name, Path.Combine(Base, "mysql_ihoadon.sql"));
            string file = Path.Combine(db.Dir, name + ".xml");
            File.WriteAllText(file, File.ReadAllText(Path.Combine(Base, "ConfigSOLRITRA", "ConnectionType.xml"))
                .Replace("port=3306;database=ihoadon", "port=" + db.Port + ";database=" + name));
            return file;
        }

        internal static objSettings Settings(MariaDb db, string name)
        {
            return objSettings._getAllSettings(new objSettings { FileConfigName = ConnectionFile(db, name) });
        }
    }
}
