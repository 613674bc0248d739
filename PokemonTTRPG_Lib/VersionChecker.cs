using System;
using System.ComponentModel;
using System.Diagnostics;

namespace PokemonTTRPG_Lib {
    /// <summary>
    /// Updates the program through git, in the clone that it runs from, and opens links.
    /// </summary>
    public static class VersionChecker {
        /// <summary>
        /// The folder git runs in; the program's own folder, inside the user's clone.
        /// </summary>
        public static string WorkingDirectory { get; set; } = AppContext.BaseDirectory;

        public static bool IsGitInstalled() {
            try {
                return RunGit("--version").ExitCode == 0;
            }
            catch (Win32Exception) {
                return false;
            }
        }

        /// <summary>
        /// Opens an address with the system's shell, as a browser link.
        /// </summary>
        public static void StartProcess(string url) {
            Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
        }

        /// <summary>
        /// Fetches from the upstream and returns false when it has commits that HEAD lacks. Where
        /// git cannot tell (no work tree, no upstream) it returns true.
        /// </summary>
        public static bool IsLatestVersion() {
            RunGit("fetch");
            (int exitCode, string output) = RunGit("rev-list --count HEAD..@{u}");
            return exitCode != 0 || output.Trim() == "0";
        }

        public static void Update() {
            RunGit("pull");
        }

        private static (int ExitCode, string Output) RunGit(string arguments) {
            ProcessStartInfo info = new ProcessStartInfo("git", arguments) {
                WorkingDirectory = WorkingDirectory,
                RedirectStandardOutput = true
            };
            using Process process = Process.Start(info)!;
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return (process.ExitCode, output);
        }
    }
}
