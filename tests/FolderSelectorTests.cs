/*
 * Tests the watched-folder list and the network-folder log-on. xUnit creates a new instance for
 * each test, so every test runs between the constructor and Dispose. The constructor gives each
 * test its own temp root, points FOLDERWATCH_STORE at a store folder beneath it, and writes a
 * one-key string table if none is present.
 */
using System;
using System.Collections;
using System.IO;
using FolderSelector;
using FolderWatchWrapper;
using Xunit;

namespace Suite.Tests
{
    // 006/007 jobs that run without WPF: the watched-folder list and the network-folder log-on, through the
    // folder-watch stand-in (its store is a temp folder named by FOLDERWATCH_STORE).
    public class FolderSelectorTests : IDisposable
    {
        /// <summary>
        /// Each test gets a unique root. Every folder a test creates lies below it, so Dispose
        /// removes all of them at once.
        /// </summary>
        private readonly string m_root;

        public FolderSelectorTests()
        {
            m_root = Path.Combine(Path.GetTempPath(), "FolderSelectorTests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_root);
            // The variable is set before any watcher is used, so the store lands inside this
            // test's root.
            Environment.SetEnvironmentVariable("FOLDERWATCH_STORE", Path.Combine(m_root, "store"));

            // FolderWatcherMananger reads its caption from the folderselector table when first used; where the built
            // table is not beside the tests, a one-key table is written there.
            string tables = AppDomain.CurrentDomain.BaseDirectory + "StringTables";
            // The table is written only when missing, so a built table is never overwritten.
            if (!File.Exists(Path.Combine(tables, "folderselector.resources")))
            {
                Directory.CreateDirectory(tables);
                using (System.Resources.ResourceWriter writer = new System.Resources.ResourceWriter(Path.Combine(tables, "folderselector.resources")))
                    writer.AddResource("EXP_GENERAL_APP_SERIES_NAME", "Video Suite");
            }
        }

        public void Dispose()
        {
            // Passing null removes the variable, so no later code points at the store deleted on
            // the next line.
            Environment.SetEnvironmentVariable("FOLDERWATCH_STORE", null);
            Directory.Delete(m_root, true);
        }

        [Fact]
        public void WatchedFoldersLeaveOutHiddenFoldersAndTrailingBackslashes()
        {
            string visible = Path.Combine(m_root, "Videos");
            string insideHidden = Path.Combine(m_root, ".cache", "clips");
            Directory.CreateDirectory(visible);
            Directory.CreateDirectory(insideHidden);
            // Only the parent ".cache" is hidden, not "clips" itself. Because the expected list
            // leaves "clips" out, a folder under a hidden ancestor is excluded too.
            File.SetAttributes(Path.Combine(m_root, ".cache"), FileAttributes.Directory | FileAttributes.Hidden);

            FolderWatcher watcher = FolderWatcherMananger.GetInstance();
            // The folder is registered with a trailing backslash, yet the expected result below
            // has none.
            watcher.CreateRegisteredFolder("Exporter", visible + "\\", "", "");
            watcher.CreateRegisteredFolder("Exporter", insideHidden, "", "");

            ArrayList folders = FolderWatcherMananger.GetWatchedFolder();

            Assert.Equal(new object[] { visible }, folders.ToArray());
        }

        [Fact]
        public void LogOnSucceedsOnlyForAFolderThatCanBeReached()
        {
            string reachable = Path.Combine(m_root, "share");
            string missing = Path.Combine(m_root, "gone");
            Directory.CreateDirectory(reachable);
            // A separate watcher is created here and disposed once its counts have been read.
            FolderWatcher watcher = new FolderWatcher();
            int count = 0, stopped = 0;

            watcher.CreateRegisteredFolder("Exporter", missing, "user", "pwd");
            // Logging on to a folder that does not exist gives a non-zero result. The reachable
            // folder below gives 0.
            Assert.NotEqual(0, watcher.RegisterFolder3());
            watcher.CreateRegisteredFolder("Exporter", reachable, "user", "pwd");
            Assert.Equal(0, watcher.RegisterFolder3());
            // Both registrations are counted, and one is stopped, which matches the single failed
            // log-on.
            watcher.GetStatusCount(ref count, ref stopped);
            watcher.Dispose();

            Assert.Equal(2, count);
            Assert.Equal(1, stopped);
        }
    }
}
