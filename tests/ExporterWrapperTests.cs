/*
 * Runs the exporter wrapper classes against an export engine whose working folder is named by the
 * EXPORTER_ENGINE_ROOT environment variable, which WithEngineRoot points at a fresh temporary
 * folder for each test. The listener classes implement the wrappers' callback interfaces and turn
 * the notifications the tests care about into ManualResetEvents or recorded lists, so a test can
 * block, with a timeout, until background work reports. The tests then check the files left under
 * that root (Output, Drives\E\disc) and the statuses handed to the listeners.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using ExporterWrapper;
using Xunit;

namespace Suite.Tests
{
    public class ExporterWrapperTests
    {
        /// <summary>
        /// Keeps the last drive list it was given, and sets AllFinished only when a status of 4
        /// arrives, which the conversion test treats as its finish signal.
        /// </summary>
        private class MidFileListener : IMidFileMgrCallbackWrapper
        {
            public ArrayList DriveStatus;
            public ManualResetEvent AllFinished = new ManualResetEvent(false);
            public void OnNotifyStatus(msNotifyArg arg) { if (arg.ulStatus == 4) AllFinished.Set(); }
            public void OnNotifyDriveStatus(ArrayList driverInfoList) { DriveStatus = driverInfoList; }
        }

        private class ExportListener : FileExporterCallbackRef
        {
            public List<fileOutputProgressState> States = new List<fileOutputProgressState>();
            /// <summary>
            /// The lock lets notifications from any thread append without racing; the test reads
            /// States only after the exporter has been disposed.
            /// </summary>
            public void OnNotifyStatus(fileOutputProgressState state) { lock (States) { States.Add(state); } }
        }

        /// <summary>
        /// One object serves as both callbacks (see the constructor call below). Written is set by
        /// AuthoringCompleted, which fires both after Initialize and after recording, so the disc
        /// test resets it between the two.
        /// </summary>
        private class DiscListener : IAuthoringServerCallbackRef, IDiscExportConvertCallbackRef
        {
            public ManualResetEvent Converted = new ManualResetEvent(false);
            public ManualResetEvent Written = new ManualResetEvent(false);
            public void AuthoringAborted() { }
            public void AuthoringCompleted() { Written.Set(); }
            public void AuthoringFailed(AuthoringServerResult result) { }
            public void AuthoringStopped() { }
            public void ConvertingProgress(uint current, uint total, AuthoringProgressInfo info) { }
            public void WritingProgress(uint current, uint total, AuthoringProgressInfo info) { }
            public void DirectRecordingWritingProgress(long writtenSize) { }
            public void DirectRecordingFinalizingProgress(uint current, uint total) { }
            public void BdjOnTheFlyRecordingReady() { }
            public void HDFileOverSize() { }
            public void FileConvertCompleted() { Converted.Set(); }
            public void FileConvertFailed(fileConvertErrorCode errorCode) { }
            public void FileConvertNotifyProcess(uint process, uint remainTime, uint index, uint totalCount, bool failed, bool useTsubaki) { }
            public void NotifyConvertAgain(uint bitrate) { }
            public void NotifyStopProgram(stopProgram method) { }
        }

        /// <summary>
        /// Runs body with the engine stand-in's root set to a new temporary folder.
        /// </summary>
        private static void WithEngineRoot(Action<string> body)
        {
            // A Guid in the name keeps each test's files apart from every other run's.
            string root = Path.Combine(Path.GetTempPath(), "ExporterEngineTest" + Guid.NewGuid().ToString("N"));
            // The previous value is saved so the finally block can put it back; a null restores it
            // to unset.
            string saved = Environment.GetEnvironmentVariable("EXPORTER_ENGINE_ROOT");
            Environment.SetEnvironmentVariable("EXPORTER_ENGINE_ROOT", root);
            Directory.CreateDirectory(root);
            try
            {
                body(root);
            }
            finally
            {
                Environment.SetEnvironmentVariable("EXPORTER_ENGINE_ROOT", saved);
                // The recursive delete removes the source files and everything the engine wrote
                // under the root.
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void MidFileManagerHandsDriveStatusToEveryAttachedListener()
        {
            using (CMidFileMgrWrapper manager = new CMidFileMgrWrapper())
            {
                MidFileListener first = new MidFileListener();
                MidFileListener second = new MidFileListener();
                manager.AttachNotify(first);
                manager.AttachNotify(second);
                ArrayList drives = new ArrayList { "E:\\" };

                // Raised directly, as if the engine had reported it; Assert.Same then proves each
                // listener got the very same list instance, not a copy.
                manager.OnNotifyDriveStatus(drives);

                Assert.Same(drives, first.DriveStatus);
                Assert.Same(drives, second.DriveStatus);
            }
        }

        [Fact]
        public void FileExportWritesTheFileAndReportsCompletion()
        {
            WithEngineRoot(root =>
            {
                string source = Path.Combine(root, "clip.mpg");
                // The 200,000-byte size is compared against the output file later, proving the
                // whole content was carried over.
                File.WriteAllBytes(source, new byte[200000]);
                ONI_INPUT_WRAPPER input = new ONI_INPUT_WRAPPER();
                input.fileName = source;
                ArrayList inputs = new ArrayList { input };
                ExportListener listener = new ExportListener();

                using (CFileExporterWrapper exporter = new CFileExporterWrapper())
                {
                    Assert.Equal(fileExporterInitErrorCode.FileExporterInitOK, exporter.Initialize(inputs));
                    // The listener is attached after Initialize, so the first state it sees comes
                    // from Execute and must be START.
                    exporter.AttachNotify(listener);
                    exporter.Execute(inputs);
                    // The test relies on this wait to have the output file and the final COMPLETE
                    // state in place before disposal and the asserts.
                    exporter.WaitForTsubakiTransformComplete();
                }

                Assert.Equal(200000, new FileInfo(Path.Combine(Path.Combine(root, "Output"), "clip.mpg")).Length);
                Assert.Equal(fileExporterStatusCode.START, listener.States[0].state);
                Assert.Equal(fileExporterStatusCode.COMPLETE, listener.States[listener.States.Count - 1].state);
                Assert.Equal("clip.mpg", listener.States[listener.States.Count - 1].filename);
            });
        }

        [Fact]
        public void DiscExportConvertsThenWritesTheVideoOntoTheDisc()
        {
            WithEngineRoot(root =>
            {
                string drive = Path.Combine(Path.Combine(root, "Drives"), "E");
                Directory.CreateDirectory(drive);
                // Gives drive E a blank DVD-R of 4,700,000,000 bytes as its media; it is the only
                // folder under Drives.
                File.WriteAllLines(Path.Combine(drive, "media.txt"), new[] { "MT_DVDR", "MS_BLANK", "4700000000" });
                videoData video = new videoData();
                video.fileName = Path.Combine(root, "movie.mpg");
                File.WriteAllBytes(video.fileName, new byte[100000]);
                DiscListener listener = new DiscListener();
                MediaStatus status = MediaStatus.MS_UNKNOWN;
                uint capability = 0;

                using (CIDiscExporterWrapper exporter = new CIDiscExporterWrapper(listener, listener))
                {
                    Assert.Equal(AuthoringServerResult.ResultSucess, exporter.Initialize(DvdType.DvdtTypeGenericVideoDvd, null, 0));
                    // A 10-second timeout keeps a lost notification from hanging the test; a false
                    // result fails it instead.
                    Assert.True(listener.Written.WaitOne(10000));   // the initialisation ends with AuthoringCompleted
                    listener.Written.Reset();
                    // Drive index 0 refers to the E folder set up above.
                    Assert.Equal(AuthoringServerResult.ResultSucess, exporter.SelectDrive(0u));
                    exporter.SetVideoData(new ArrayList { video });
                    exporter.ConvertMediaFile(fileConvertType.FCT_TS_EXPORT_DVD);
                    // Conversion must have completed before StartDVDRecord is called.
                    Assert.True(listener.Converted.WaitOne(10000));
                    Assert.Equal(discExporterErrorCode.DER_NO_ERR, exporter.StartDVDRecord(discExportType.DVD));
                    Assert.True(listener.Written.WaitOne(10000));
                    // Read while the exporter is still alive; after writing, the status is
                    // expected to be MS_COMPLETE.
                    exporter.GetMediaStatus(ref status, ref capability);
                }

                Assert.Equal(100000, new FileInfo(Path.Combine(Path.Combine(drive, "disc"), "movie.mpg")).Length);
                Assert.Equal(MediaStatus.MS_COMPLETE, status);
            });
        }

        [Fact]
        public void MidFileConversionRecordsTheIntermediateFile()
        {
            WithEngineRoot(root =>
            {
                string recording = Path.Combine(root, "show.dvr-ms");
                File.WriteAllBytes(recording, new byte[50000]);
                MidFileListener listener = new MidFileListener();

                using (CMidFileMgrWrapper manager = new CMidFileMgrWrapper())
                {
                    // A recording with no intermediate file yet needs converting; once
                    // StartConvert has produced that file, the same check answers false.
                    Assert.True(manager.NeedToConvert(recording));
                    manager.AttachNotify(listener);
                    manager.SetSource(new ArrayList { recording });
                    manager.StartConvert();
                    Assert.True(listener.AllFinished.WaitOne(10000));

                    Assert.True(File.Exists(manager.GetInterMediateFilePath(recording)));
                    Assert.False(manager.NeedToConvert(recording));
                }
            });
        }

        [Fact]
        public void DisposeFreesTheNativeMaterialAccessor()
        {
            CMaterialAccessorWrapper accessor = new CMaterialAccessorWrapper();
            accessor.Dispose();

            // Release reports whether a native accessor was still there to free.
            Assert.False(accessor.Release());
        }
    }
}
