using System;
using System.Diagnostics;
using System.IO;
using CalriTix.MyClass;
using Word = Microsoft.Office.Interop.Word;

namespace CalriTix.Tests
{
    /// <summary>
    /// The seeded data root, built by data/setup.sh, and the add-in started on it as Word starts it.
    /// </summary>
    public static class TestRoot
    {
        public static readonly string Root = ClsDB.GetSysavelRoot().Replace('\\', '/');
        private static readonly string Pristine = Path.GetTempPath() + "SysavelDB.pristine." + Process.GetCurrentProcess().Id;
        public static readonly string Repo = FindRepo();
        public static readonly string JH = Root + "/SysavelJH";
        private static bool built;

        private static string FindRepo()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "data", "setup.sh"))) dir = Path.GetDirectoryName(dir);
            return dir;
        }

        /// <summary>A fresh data root (as setup.sh makes it) and a started add-in on it.</summary>
        public static ThisAddIn Start()
        {
            if (!built)
            {
                built = true;
                Clear(Root);
                Run("bash", Path.Combine(Repo, "data", "setup.sh"));
                Clear(Pristine);
                Run("cp", "-a " + Root + "/. " + Pristine);
            }
            else
            {
                Clear(Root);
                Run("cp", "-a " + Pristine + "/. " + Root);
            }
            ThisAddIn addIn = new ThisAddIn(new Word.Application());
            addIn.Start();
            return addIn;
        }

        // Empties a folder (the data root may be a mount point, so the folder itself stays).
        private static void Clear(string dir)
        {
            Directory.CreateDirectory(dir);
            foreach (string d in Directory.GetDirectories(dir)) Directory.Delete(d, true);
            foreach (string f in Directory.GetFiles(dir)) File.Delete(f);
        }

        public static void Run(string file, string args)
        {
            using (Process p = Process.Start(new ProcessStartInfo(file, args) { UseShellExecute = false }))
            {
                p.WaitForExit();
                if (p.ExitCode != 0) throw new Exception(file + " " + args + " failed");
            }
        }

        /// <summary>Runs a query with the sqlite3 program and gives its output lines joined by '|' and ';'.</summary>
        public static string Sql(string db, string sql)
        {
            var psi = new ProcessStartInfo("sqlite3", "\"" + db + "\" \"" + sql.Replace("\"", "\\\"") + "\"")
            { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process p = Process.Start(psi))
            {
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return output.Trim().Replace("\n", ";");
            }
        }
    }
}
