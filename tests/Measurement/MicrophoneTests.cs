using System;
using System.IO;
using System.Linq;
using System.Threading;
using Lanteno.Microphone;
using MicrophoneStorage;
using Xunit;

namespace Lanteno.Tests
{
    public class MicrophoneTests
    {
        private static string WriteCalibrationFile(string folder, string name, string text)
        {
            string path = Path.Combine(folder, name);
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void LibraryListsDefaultAndAddsFileCopiedInWhileRunning()
        {
            // The library starts with its default microphone (the texts, blank here, give no file
            // pattern to list at start).
            Assert.Contains(MicrophoneLibrary.Microphones, m => m.FileName.Length == 0);

            // The data folder is shared by every process of this user, and the library of each one
            // reads a file when it appears there; a file deleted at once could go before a slower
            // reader gets to it. So the file stays, under one name per test folder, and the next
            // run from this folder replaces it.
            string name = "measurement-test-" + Math.Abs(AppDomain.CurrentDomain.BaseDirectory.GetHashCode()).ToString("x") + ".mic";
            string staging = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            File.WriteAllText(staging, "\"Sens Factor =-2.5dB, SERNO: 7000001\"\n20 -1.0\n1000 0.0\n20000 2.0\n");
            string target = Path.Combine(FileSystemHelper.DataFolder, name);
            File.Delete(target);
            File.Move(staging, target);
            LantenoMic added = null;
            for (int i = 0; i < 100 && added == null; i++)
            {
                Thread.Sleep(100);
                added = MicrophoneLibrary.Microphones.FirstOrDefault(m => m.FileName == name);
            }
            Assert.NotNull(added);
            Assert.Equal(-2.5f, added.Sensitivity);
        }

        [Fact]
        public void FileGivesNameAndSensitivityAndSkipsOtherLines()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                string path = WriteCalibrationFile(folder, "Mic 123.txt",
                    "* measurement microphone\nSensitivity -38.5 dB\nFreq(Hz) dB\n100\t0.5\t12\n10 -3\n");
                LantenoMic mic = new LantenoMic(path);
                Assert.Equal("Mic 123.txt", mic.FileName);
                Assert.Equal(-38.5f, mic.Sensitivity);

                // A file with points only has 0 dB sensitivity.
                Assert.Equal(0f, new LantenoMic(WriteCalibrationFile(folder, "b.mic", "20 1\n")).Sensitivity);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
