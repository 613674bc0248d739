/*
 * Builds a throwaway git setup: a bare upstream, a clone named other that pushes commits, and a
 * clone named program that VersionChecker is pointed at. The tests need git on the PATH and change
 * VersionChecker's shared static WorkingDirectory.
 */
using System.Diagnostics;
using System.IO;
using PokemonTTRPG_Lib;
using Xunit;

namespace PokemonTTRPG_Lib.Tests {
    public class VersionCheckerTests {
        private static void Git(string directory, string arguments) {
            // The -c options give commits an author, so they work on machines with no git identity
            // set.
            ProcessStartInfo info = new ProcessStartInfo("git", "-c user.name=Test -c user.email=test@localhost " + arguments) {
                WorkingDirectory = directory
            };
            using Process process = Process.Start(info)!;
            process.WaitForExit();
            Assert.Equal(0, process.ExitCode);
        }

        [Fact]
        public void UpdateTakesTheUpstreamsNewCommits() {
            Assert.True(VersionChecker.IsGitInstalled());
            string root = Directory.CreateTempSubdirectory().FullName;
            Git(root, "init --bare upstream.git");
            Git(root, "clone upstream.git other");
            string other = Path.Combine(root, "other");
            // An empty first commit gives the upstream a branch for the program clone to track.
            Git(other, "commit --allow-empty -m first");
            Git(other, "push origin HEAD");
            // The program is cloned after the first push, so it tracks the branch but lacks the
            // second commit.
            Git(root, "clone upstream.git program");
            string program = Path.Combine(root, "program");

            File.WriteAllText(Path.Combine(other, "new.txt"), "new");
            Git(other, "add new.txt");
            Git(other, "commit -m second");
            Git(other, "push origin HEAD");

            VersionChecker.WorkingDirectory = program;
            // Fetch finds one upstream commit that HEAD lacks, so the count is not 0.
            Assert.False(VersionChecker.IsLatestVersion());
            VersionChecker.Update();
            Assert.True(File.Exists(Path.Combine(program, "new.txt")));
            Assert.True(VersionChecker.IsLatestVersion());
            Directory.Delete(root, true);
        }

        [Fact]
        public void FolderWithoutWorkTreeIsLatest() {
            // A new temp folder is not a repository, so rev-list exits non-zero and the check
            // reports the latest version.
            VersionChecker.WorkingDirectory = Directory.CreateTempSubdirectory().FullName;
            Assert.True(VersionChecker.IsLatestVersion());
        }
    }
}
