/*
 * Checks that StorageManager's run records survive a restart by building new instances over the
 * same file. Also checks that it still answers from memory when the file cannot be written.
 */
using System;
using System.IO;
using HeicConverter.Helpers;
using Xunit;

namespace HeicConverter.Tests
{
    public class StorageManagerTests
    {
        [Fact]
        public void RunsAreRecordedAcrossStarts()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "Storage.txt");
            try
            {
                var first = new StorageManager(file);
                Assert.Equal(0, first.LastRunProductVersionValue);
                // 0 + 1 = 1 is greater than 0, so the call returns true and writes
                // LastRunProductVersionValue=1 with RunRecorded=False.
                Assert.True(first.IsFirstRunSinceUpgrade(first.LastRunProductVersionValue + 1));

                // The upgrade check alone records no run since install.
                var second = new StorageManager(file);
                Assert.Equal(1, second.LastRunProductVersionValue);
                Assert.True(second.IsFirstRunSinceInstall());
                Assert.False(second.IsFirstRunSinceInstall());
                // 1 is not above the recorded 1, so this is false. 2 is above it, so the next line
                // returns true and saves 2 for the third instance.
                Assert.False(second.IsFirstRunSinceUpgrade(1));
                Assert.True(second.IsFirstRunSinceUpgrade(2));

                var third = new StorageManager(file);
                Assert.Equal(2, third.LastRunProductVersionValue);
                Assert.False(third.IsFirstRunSinceInstall());
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void AnUnwritableFolderAnswersFromMemory()
        {
            // The random folder is never created, so the read in the constructor and each write in
            // Save throw and are swallowed.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "missing", "Storage.txt");

            var storage = new StorageManager(file);
            Assert.True(storage.IsFirstRunSinceInstall());
            Assert.False(storage.IsFirstRunSinceInstall());
            Assert.True(storage.IsFirstRunSinceUpgrade(3));
            Assert.Equal(3, storage.LastRunProductVersionValue);
            Assert.False(File.Exists(file));
        }
    }
}
