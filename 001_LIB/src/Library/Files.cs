using System;
using System.IO;

namespace LIB.Library
{
    public class Files
    {
        /// <summary>
        /// A dated working folder under the temp folder (…/iHoaDon/Logs/yyyyMMdd/name), created when
        /// missing.
        /// </summary>
        public static string _getPathTemptLogs(DateTime date, string name)
        {
            string path = Path.Combine(Path.GetTempPath(), "iHoaDon", "Logs", date.ToString("yyyyMMdd"), name);
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// Copies source to dest (overwriting); dest, or "" when the copy fails.
        /// </summary>
        public static string _copyFile(string source, string dest)
        {
            try
            {
                File.Copy(source, dest, true);
                return dest;
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// True when another program holds the file open (it can't be opened alone); a missing
        /// file is not open.
        /// </summary>
        public static bool _isOpenFile(string path, ref FileStream fs)
        {
            if (!File.Exists(path)) return false;
            try
            {
                using (new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.None)) { }
                return false;
            }
            catch (IOException)
            {
                return true;
            }
        }
    }
}
