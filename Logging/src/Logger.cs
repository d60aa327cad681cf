/*
 * Appends timestamped lines to a per-day text file in a Log subfolder under the user's
 * application-data folder and Common.ApplicationVersionPath. Each write takes one shared lock,
 * opens a UTF-16 writer in append mode, writes and closes it, so no file handle stays open between
 * calls. Every public entry point first requires the path to be set.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace Logging
{
    public static class Logger
    {
        private static readonly object syncLock = new object();

        public static void WriteString(string text)
        {
            Common.CheckApplicationVersionPath();

            lock (syncLock)
            {
                TextWriter tw;
                tw = GetTextWriter();
                // DateTime.Now is concatenated with the current culture's format, so the timestamp
                // layout depends on locale.
                tw.WriteLine(DateTime.Now + " " + text);
                tw.Close();
                tw.Dispose();
            }
        }


        public static void WriteException(Exception ex, string Indent)
        {
            Common.CheckApplicationVersionPath();

            lock (syncLock)
            {
                string newIndent;
                TextWriter tw;
                DateTime now;

                tw = GetTextWriter();
                now = DateTime.Now;
                tw.WriteLine(now + Indent + " Exception: " + ex.ToString());
                tw.WriteLine(now + Indent + " Exception: " + ex.Message);
                tw.WriteLine(now + Indent + " Exception: " + ex.Source);
                tw.WriteLine(now + Indent + " Exception: " + ex.StackTrace);
                tw.Close();
                tw.Dispose();

                // Inner exceptions are written after the outer writer is closed, each level
                // indented two more spaces; the recursive call re-enters the lock, which Monitor
                // allows on the same thread.
                newIndent = Indent + "  ";
                if (ex.InnerException != null)
                {
                    WriteException(ex.InnerException, newIndent);
                }
            }
        }


        public static string AppDataFolder
        {
            get
            {
                Common.CheckApplicationVersionPath();
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Common.ApplicationVersionPath);
            }
        }


        public static string AppDataLogFolder
        {
            get
            {
                Common.CheckApplicationVersionPath();
                return Path.Combine(AppDataFolder, "Log");
            }
        }


        public static TextWriter GetTextWriter()
        {
            string ruta;
            ruta = Path.Combine(AppDataLogFolder, GetFileName());

            if (!Directory.Exists(AppDataLogFolder))
            {
                Directory.CreateDirectory(AppDataLogFolder);
            }
            // The true argument appends to an existing file; Encoding.Unicode writes UTF-16
            // little-endian.
            return new StreamWriter(ruta, true, Encoding.Unicode);
        }


        private static string GetFileName()
        {
            DateTime fecha;
            fecha = DateTime.Now;
            // Month 3 becomes 03 and day 5 becomes 05, so the names sort by date and each local
            // calendar day gets its own file.
            return "logCore_" + GetStringFromInt(fecha.Year, 4) + GetStringFromInt(fecha.Month, 2) + GetStringFromInt(fecha.Day, 2) + ".txt";
        }


        private static string GetStringFromInt(int Value, int Length)
        {
            string strValue;
            strValue = Value.ToString(CultureInfo.InvariantCulture);
            // Pads with leading zeros up to Length; a value already that long or longer is
            // returned unchanged.
            while (strValue.Length < Length)
            {
                strValue = "0" + strValue;
            }
            return strValue;
        }
    }
}
