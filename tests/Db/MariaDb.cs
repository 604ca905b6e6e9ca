/*
 * Runs a private MariaDB server for the database tests and removes it afterwards. The constructor
 * works in a fixed order: it installs the data directory, takes a free port, starts mysqld, then
 * polls until a root connection opens. If startup fails, it disposes itself and throws with the
 * server's error log attached. ConnectionString and CreateDatabase rely on the Port set in the
 * constructor. Dispose undoes everything the constructor made, so one object owns both the process
 * and the temp folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using MySql.Data.MySqlClient;

namespace Tests.Db
{
    /// <summary>
    /// MariaDB for the database tests (an xunit fixture): a data directory in a temp folder,
    /// mysqld on 127.0.0.1 at a free port (root, no password, utf8mb4), stopped and deleted on
    /// Dispose. CreateDatabase makes a fresh database from a schema file.
    /// </summary>
    public sealed class MariaDb : IDisposable
    {
        /// <summary>
        /// A GUID makes the folder unique per instance; it holds the data directory, socket, error
        /// log and pid file.
        /// </summary>
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "mariadb-" + Guid.NewGuid().ToString("N"));
        public readonly int Port;
        private readonly Process _server;

        public MariaDb()
        {
            string data = Path.Combine(Dir, "data");
            Directory.CreateDirectory(Dir);
            // Output is captured only here, so an install failure can report it; --no-defaults
            // keeps any system option files out.
            using (var install = Start("mysql_install_db", "--no-defaults --datadir=" + data + " --user=root --auth-root-authentication-method=normal --skip-test-db", true))
            {
                // Both streams are read to the end before WaitForExit, and the text is kept for
                // the exception message.
                string output = install.StandardOutput.ReadToEnd() + install.StandardError.ReadToEnd();
                install.WaitForExit();
                if (install.ExitCode != 0) throw new InvalidOperationException("mysql_install_db failed: " + output);
            }
            // Binding to port 0 lets the OS pick a free port; the listener is stopped so mysqld
            // can bind that port itself.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // The socket path lies inside Dir, so it stays away from any system server. Output is
            // not redirected, and errors go to err.log, which the failure path reads.
            _server = Start("mysqld", "--no-defaults --datadir=" + data + " --socket=" + Path.Combine(Dir, "s")
                + " --port=" + Port + " --bind-address=127.0.0.1 --user=root --log-error=" + Path.Combine(Dir, "err.log") + " --pid-file=" + Path.Combine(Dir, "pid")
                + " --character-set-server=utf8mb4 --collation-server=utf8mb4_unicode_ci", false);
            // Polls every 200 ms for up to 60 s; the loop has no condition and ends only by return
            // or throw.
            for (var until = DateTime.Now.AddSeconds(60); ; Thread.Sleep(200))
            {
                try
                {
                    // An empty database name gives a server-level connection, which is enough to
                    // prove mysqld accepts root.
                    using (var c = new MySqlConnection(ConnectionString(""))) c.Open();
                    return;
                }
                catch (MySqlException) when (!_server.HasExited && DateTime.Now < until) { }
                catch (Exception e)
                {
                    // Reached for any non-MySQL error, or for a MySqlException once mysqld has
                    // exited or the 60 s are up. The log is read before Dispose deletes Dir.
                    string log = File.Exists(Path.Combine(Dir, "err.log")) ? File.ReadAllText(Path.Combine(Dir, "err.log")) : "";
                    // The constructor throws, so no caller ever holds this object to dispose it;
                    // it has to stop the server and clean up itself.
                    Dispose();
                    throw new InvalidOperationException("MariaDB did not start: " + e.Message + "\n" + log);
                }
            }
        }

        /// <summary>MySql.Data's connection string for a database on this server.</summary>
        public string ConnectionString(string database)
        {
            // Used with "" for server-level work in the constructor, CreateDatabase and Dispose.
            return "server=127.0.0.1;port=" + Port + ";user id=root;password=;database=" + database + ";SslMode=None;CharSet=utf8mb4";
        }

        /// <summary>Drops and creates the database, then runs the schema file in it (if one is given).</summary>
        public string CreateDatabase(string database, string schemaFile = null)
        {
            using (var c = new MySqlConnection(ConnectionString("")))
            {
                c.Open();
                // Dropping first means each call starts from an empty database, even if the name
                // was used before.
                new MySqlCommand("DROP DATABASE IF EXISTS `" + database + "`; CREATE DATABASE `" + database + "`", c).ExecuteNonQuery();
                c.ChangeDatabase(database);
                // MySqlScript runs a multi-statement file, which a single MySqlCommand would not
                // be given here.
                if (schemaFile != null) new MySqlScript(c, File.ReadAllText(schemaFile)).Execute();
            }
            return ConnectionString(database);
        }

        public void Dispose()
        {
            // Tries an orderly SHUTDOWN first and ignores its errors, then waits up to 30 s before
            // killing the process.
            if (!_server.HasExited)
            {
                try
                {
                    using (var c = new MySqlConnection(ConnectionString("")))
                    {
                        c.Open();
                        new MySqlCommand("SHUTDOWN", c).ExecuteNonQuery();
                    }
                }
                catch (Exception) { }
                if (!_server.WaitForExit(30000)) _server.Kill();
            }
            _server.Dispose();
            // Clears pooled connections to this server before its folder is deleted.
            MySqlConnection.ClearAllPools();
            // An IOException only leaves the temp folder behind; it does not fail the test run.
            try { Directory.Delete(Dir, true); } catch (IOException) { }
        }

        private static Process Start(string program, string args, bool capture)
        {
            // Looks in three fixed directories, for example /usr/sbin/mysqld; if none has the
            // program, the bare name is left to the PATH lookup of Process.Start.
            string path = new[] { "/usr/sbin", "/usr/bin", "/usr/local/bin" }.Select(d => Path.Combine(d, program)).FirstOrDefault(File.Exists) ?? program;
            return Process.Start(new ProcessStartInfo(path, args) { UseShellExecute = false, RedirectStandardOutput = capture, RedirectStandardError = capture });
        }
    }
}
