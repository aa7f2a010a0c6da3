using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Reflection;

// Self-contained self-extracting WMIC restore tool.
//
// The restore kit is embedded as a single resource ("kit.zip"), so the
// whole tool is ONE .exe. It is unpacked into a temporary folder, runs
//
//     powershell -File Restore-Wmic.ps1
//
// with that folder as the working directory, then deletes the
// extracted files again. The window waits for a key press at the end
// so the user can read/screenshot the result.
internal static class Program {
    private static int Main(string[] args) {
        try { Console.Title = "WMIC Restore"; } catch { }

        bool uninstall = false;
        bool nopause = false;
        foreach (string a in args) {
            // Accepts "-x", "--x" and "/x" in any case; unknown arguments are ignored.
            string k = a.TrimStart('-', '/').ToLowerInvariant();
            if (k == "uninstall") uninstall = true;
            if (k == "nopause" || k == "quiet") nopause = true;
        }

        // A fresh GUID-named folder keeps parallel runs apart, so the recursive delete only
        // removes this run's files.
        string baseTemp = Path.Combine(Path.GetTempPath(), "wmic-restore-" + Guid.NewGuid().ToString("N"));
        // Stays 1 unless the script actually exits.
        int code = 1;

        try {
            Directory.CreateDirectory(baseTemp);

            // Extract the embedded kit.zip (including Restore-Wmic.ps1)
            // into the temp folder.
            using (Stream z = Assembly.GetExecutingAssembly().GetManifestResourceStream("kit.zip"))
            using (ZipArchive ar = new ZipArchive(z, ZipArchiveMode.Read)) {
                ar.ExtractToDirectory(baseTemp);
            }

            string script = Path.Combine(baseTemp, "Restore-Wmic.ps1");
            string ps = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System),
                                     "WindowsPowerShell\\v1.0\\powershell.exe");

            ProcessStartInfo psi = new ProcessStartInfo(ps,
                "-NoProfile -NoLogo -ExecutionPolicy Bypass -File \"" + script + "\"" + (uninstall ? " -Uninstall" : ""));
            psi.WorkingDirectory = baseTemp;
            psi.UseShellExecute = false;

            using (Process p = Process.Start(psi)) {
                // Waiting here keeps the finally block from deleting files the script is still
                // using.
                p.WaitForExit();
                code = p.ExitCode;
            }
        } catch (Exception ex) {
            Console.ForegroundColor = ConsoleColor.Red;
            Console.WriteLine("Error: " + ex.Message);
            Console.ResetColor();
            code = 1;
        } finally {
            // Runs after failures too, and a folder still locked must not hide the result message,
            // so delete errors are ignored.
            try { Directory.Delete(baseTemp, true); } catch { }
        }

        Console.WriteLine();
        Console.WriteLine(code == 0 ? "Done." : "WMIC could not be restored. Please send a screenshot of this window to support.");

        // With redirected input there is no key to read, so the pause is skipped.
        if (!nopause && !Console.IsInputRedirected) {
            Console.WriteLine("Press any key to close...");
            try { Console.ReadKey(true); } catch { }
        }

        return code;
    }
}
