/*
 * Checks that the clear record survives encryption both ways. Eight flag lines are encrypted into
 * ./sound/dat.dat inside a fresh temp directory, CTitle loads them, records one clear and saves,
 * and the file is decrypted again for comparison.
 */
using System;
using System.IO;
using Xunit;

namespace status10.Tests
{
    public class RecordTest
    {
        [Fact]
        public void TheClearRecordIsEncryptedAndReadBack()
        {
            // The record paths are relative, so the test runs in a unique temp folder that has a
            // sound subfolder, and the finally block restores the old directory.
            string olddir = Environment.CurrentDirectory;
            string dir = Path.Combine(Path.GetTempPath(), "status10-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "sound"));
            Directory.SetCurrentDirectory(dir);
            try
            {
                File.WriteAllLines("plain.txt", new[] { "False", "False", "True", "False", "False", "False", "False", "False" });
                UTILITY.EncryptFile("plain.txt", "./sound/dat.dat");
                CTitle.Load_Clear();
                // Loading must leave no dattemp.dat behind.
                Assert.False(File.Exists("./sound/dattemp.dat"));

                // Clearing ＴＮＰ sets the fifth flag (index 4) to True, while the third flag,
                // already True, must survive the save.
                CTitle.Clear("ＴＮＰ");
                CTitle.Save_Clear();
                // The saved file must not hold "True" in plain text.
                Assert.DoesNotContain("True", File.ReadAllText("./sound/dat.dat"));
                UTILITY.DecryptFile("./sound/dat.dat", "plain.txt");
                Assert.Equal(new[] { "False", "False", "True", "False", "True", "False", "False", "False" }, File.ReadAllLines("plain.txt"));
            }
            finally
            {
                Directory.SetCurrentDirectory(olddir);
            }
        }
    }
}
