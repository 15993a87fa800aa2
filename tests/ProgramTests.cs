/*
 * Tests the program's start and its batch image export. The start is checked in process, by
 * running the steps Program.Main takes before the message loop and reading the settings and
 * document that result, and out of process, by launching the built exe under mono and checking
 * that it keeps running. Export runs the exe in batch mode inside a fresh test folder that holds
 * copies of the example files. It returns the exit code and the printed output, which the tests
 * compare with the PNG that was written.
 */
using System.Diagnostics;
using System.Drawing;
using System.IO;
using Xunit;

namespace SentenceMarkup.Tests
{
    /// <summary>
    /// Jobs 1 and 2: the start and the batch image export.
    /// </summary>
    public class ProgramTests
    {
        [Fact]
        public void FirstStartWithoutSettingsFileGivesTheDefaults()
        {
            // With withSettings false, the settings folder stays empty, so the program finds no
            // settings file and has to fall back on its defaults.
            TestEnv.NewFolder(withSettings: false);
            // What Program.Main does before Application.Run.
            Globalno.MigrateOldRegistrySettings();
            MainForm mf = new MainForm();

            // The constructor registers the new window in the static g_MainForm.
            Assert.Same(mf, MainForm.g_MainForm);
            Assert.Empty(TSaveSettings2.settings.lts);
            Assert.Empty(TSaveSettings2.settings.cts);
            Assert.Equal("Tahoma", TSaveSettings2.settings.wordFontName);
            Assert.Equal(8, TSaveSettings2.settings.wordFontSizePt);
            Assert.Empty(mf.currentDoc.sents);
        }

        [Fact]
        public void TheProgramStartsAndKeepsRunning()
        {
            string dir = TestEnv.NewFolder(withSettings: false);
            // The exe path is quoted so that a path with spaces stays one argument.
            ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + TestEnv.Exe + "\"");
            psi.UseShellExecute = false;
            psi.RedirectStandardError = true;
            // Points the child process at this test's empty settings folder.
            psi.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(dir, "config");
            using (Process p = Process.Start(psi))
            {
                // The test passes only if the process is still running after 4 seconds; it is then
                // killed. If it exited earlier, its standard error becomes the failure message.
                bool exited = p.WaitForExit(4000);
                if (!exited)
                    p.Kill();
                Assert.False(exited, p.StandardError.ReadToEnd());
            }
        }

        static int Export(string dir, out string output, params string[] args)
        {
            // The relative file names resolve against WorkingDirectory, which is the test folder
            // holding the copied example files; the test's own arguments are appended last.
            ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + TestEnv.Exe + "\" --settingsXml settings.xml --inFile example.xml --outFile out.png --wordFontName \"DejaVu Sans\" " + string.Join(" ", args));
            psi.WorkingDirectory = dir;
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            psi.RedirectStandardError = true;
            using (Process p = Process.Start(psi))
            {
                // Both streams are read to their end before WaitForExit, and standard output comes
                // first in the combined text.
                output = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
                p.WaitForExit();
                return p.ExitCode;
            }
        }

        [Fact]
        public void BatchExportWritesThePngScaled()
        {
            string dir = TestEnv.NewFolder();
            string output;
            // The first run has no scale, so the PNG's size is the natural size, and the printed
            // default size must match it.
            Assert.Equal(0, Export(dir, out output, "--sentence #s2 --upperLinkType UD-SYN --displayedChunkTypes NP,NE --eyeAbove big"));
            Size natural;
            using (Bitmap bm = new Bitmap(Path.Combine(dir, "out.png")))
                natural = bm.Size;
            Assert.Contains(string.Format("Default image size: {0} * {1}.", natural.Width, natural.Height), output);

            // With --scaleCoef 2 both sides double, so a 300 * 100 image would become 600 * 200.
            Assert.Equal(0, Export(dir, out output, "--sentence #s2 --upperLinkType UD-SYN --displayedChunkTypes NP,NE --eyeAbove big --scaleCoef 2"));
            using (Bitmap bm = new Bitmap(Path.Combine(dir, "out.png")))
                Assert.Equal(new Size(2 * natural.Width, 2 * natural.Height), bm.Size);
            // libgdiplus writes no resolution into a PNG, so the one asked for is read off the output.
            Assert.Contains(", 144 dpi", output);
        }

        [Fact]
        public void BatchExportRefusesBadArguments()
        {
            string dir = TestEnv.NewFolder();
            string output;
            // Each bad argument must give its own exit code, and none of these runs may write
            // out.png.
            Assert.Equal(6, Export(dir, out output, "--sentence #nothere"));
            Assert.Equal(7, Export(dir, out output, "--sentence first"));
            Assert.Equal(8, Export(dir, out output, "--sentence 2"));
            Assert.Equal(2, Export(dir, out output, "--wordFontSize big"));
            Assert.Equal(1, Export(dir, out output, "--showLemmas"));
            Assert.False(File.Exists(Path.Combine(dir, "out.png")));
        }
    }
}
