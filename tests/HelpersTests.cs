/*
 * Checks the shared logging, file and per-frame callback helpers directly, mostly without booting
 * the start. LogAll sets the global log level, then captures what one message of each kind prints,
 * so each assertion sees only what that level lets through. Log level and kept log are global
 * state, so the log test puts the most verbose level back in its finally block. The assembly turns
 * off parallel tests, so these checks do not interleave with other tests.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>Logging levels, files, frame callbacks.</summary>
    public class HelpersTests
    {
        /// <summary>
        /// The level goes into each message text, so a test can tell which LogAll call printed a
        /// line.
        /// </summary>
        static string LogAll(int level)
        {
            global::Debug.SetLogLevel(level);
            return Game.Printed(() =>
            {
                global::Debug.Log("info" + level);
                global::Debug.LogWarning("warn" + level);
                global::Debug.LogError("error" + level);
            });
        }

        [Fact]
        public void LogLevelFiltersTheConsoleWhileTheLogKeepsTheLastHundred()
        {
            try
            {
                // At the none level nothing reaches the console, yet the messages still enter the
                // kept log, as the info0, warn0 and error0 checks below show.
                Assert.Equal("", LogAll(global::Debug.Level_NoneLog));
                var errors = LogAll(global::Debug.Level_Error);
                Assert.Contains("error1", errors);
                Assert.DoesNotContain("warn1", errors);
                var warnings = LogAll(global::Debug.Level_Error_Warning);
                Assert.Contains("warn2", warnings);
                Assert.DoesNotContain("info2", warnings);
                Assert.Contains("info3", LogAll(global::Debug.Level_Error_Warning_Log));

                // Kept lines carry a kind tag, and warnings and errors get one more prefix, as in
                // "Warning:[WARNING]warn0".
                var kept = global::Debug.GetLog().ToList();
                Assert.Contains("[INFO]info0", kept);
                Assert.Contains("Warning:[WARNING]warn0", kept);
                Assert.Contains("Error:[ERROR]error0", kept);

                global::Debug.SetLogLevel(global::Debug.Level_NoneLog);
                // The 150 new messages follow the twelve from earlier, and only the newest 100 are
                // kept, so n0 to n49 drop out and n50 comes first.
                for (int i = 0; i < 150; i++) global::Debug.Log("n" + i);
                kept = global::Debug.GetLog().ToList();
                Assert.Equal(100, kept.Count);
                Assert.Equal("[INFO]n50", kept[0]);
            }
            finally
            {
                // Other tests print through the same global level, so it is restored even when an
                // assertion fails.
                global::Debug.SetLogLevel(global::Debug.Level_Error_Warning_Log);
            }
        }

        [Fact]
        public void FileHelperWritesAppendsReadsAndDeletes()
        {
            string dir = Game.NewDataDir();
            string bin = Path.Combine(dir, "a", "b", "data.bin");
            // The folders a and b do not exist yet, so the write creates them.
            FileHelper.WriteFile_Save(bin, new byte[] { 1, 2, 3 });
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(bin));

            string csv = Path.Combine(dir, "log.csv");
            FileHelper.WriteCSV_File(csv, "S, Load, 10");
            FileHelper.WriteCSV_File(csv, "R, Save, 20");
            // The first write to a new CSV file puts a header line ahead of its row, and the
            // second write only appends.
            Assert.Equal(new[] { "S/R, Function, Size(byte)", "S, Load, 10", "R, Save, 20" }, File.ReadAllLines(csv));
            Assert.Equal("S/R, Function, Size(byte)", FileHelper.ReadFileTXT_ReadLine(csv));

            string txt = Path.Combine(dir, "c", "note.txt");
            FileHelper.CreateFile(txt, "first");
            FileHelper.WriteTxtFile(txt, "second");
            // The two texts join with no separator, and the read returns them with one line ending
            // after them.
            Assert.Equal("firstsecond" + Environment.NewLine, FileHelper.ReadFileTXT_All(txt));
            FileHelper.WriteTxtFileReplace(txt, "only");
            // Replacing drops the earlier text; a leading byte order mark and trailing line ending
            // are trimmed first, so either form passes.
            Assert.Equal("only", File.ReadAllText(txt).Trim('\uFEFF').TrimEnd());

            FileHelper.DeleteFile(txt);
            Assert.False(FileHelper.FileExists(txt));
            // Reading a deleted file gives an empty string rather than an exception.
            Assert.Equal(string.Empty, FileHelper.ReadFileTXT_All(txt));
        }

        [Fact]
        public void CopyFilePutsTheFolderFilesIntoTheTargetFolder()
        {
            string dir = Game.NewDataDir();
            string from = Path.Combine(dir, "from"), to = Path.Combine(dir, "to");
            Directory.CreateDirectory(from);
            File.WriteAllText(Path.Combine(from, "x.txt"), "x");
            File.WriteAllText(Path.Combine(from, "y.txt"), "y");
            Directory.CreateDirectory(to);
            File.WriteAllText(Path.Combine(to, "x.txt"), "old");

            // x.txt already exists in the target with "old", so this checks that it is overwritten
            // and that no other entry appears beside the two folders.
            FileHelper.CopyFile(from, to);

            Assert.Equal("x", File.ReadAllText(Path.Combine(to, "x.txt")));
            Assert.Equal("y", File.ReadAllText(Path.Combine(to, "y.txt")));
            Assert.Equal(new[] { "from", "to" }, Directory.GetFileSystemEntries(dir).Select(Path.GetFileName).OrderBy(n => n));
        }

        [Fact]
        public void FrameManagersDropCallbacksThatReturnTrueOrThrow()
        {
            // Each pair is an add function and a run step, so the per-frame and fixed-frame
            // managers go through the same checks.
            foreach (var manager in new (Action<FrameFunc> add, Action run)[] {
                (FrameFuncManager.Add, FrameFuncManager.Update),
                (FixedFrameManager.Add, FixedFrameManager.FixedUpdate) })
            {
                int done = 0, throwing = 0, going = 0;
                // Over four runs the first callback returns true on its second call and is
                // dropped, so done stops at 2; the throwing one runs once; the last returns true
                // only on its fourth call, so it runs every time.
                manager.add(() => ++done == 2);
                manager.add(() => { throwing++; throw new InvalidOperationException("boom"); });
                manager.add(() => ++going == 4);
                // Printed keeps whatever the throwing callback causes to be printed out of the
                // test output.
                Game.Printed(() => { for (int i = 0; i < 4; i++) manager.run(); });
                Assert.Equal((2, 1, 4), (done, throwing, going));
            }
        }
    }
}
