/*
 * Tests the importer wrapper's device notices, card copy, disc detection and tape capture. Small
 * recorder classes implement the callback interfaces and collect what they receive into lists that
 * the tests assert on. The tape recorder also sets wait handles, so the test can block until the
 * asynchronous capture reaches VTR mode and later ends. The tape source folder is chosen through
 * the IMPORTER_TAPE_FOLDER environment variable, which is cleared again afterwards. ArrayOrder
 * adds an ordinal in-place sort for string arrays.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using ImporterWrapper;
using Xunit;

namespace Suite.Tests
{
    public class ImporterWrapperTests
    {
        private class DeviceRecorder : IDeviceObserverRef
        {
            public readonly List<string> Events = new List<string>();

            /// <summary>
            /// Each entry is the enum name followed by the drive, for example "deviceRemoved E:\".
            /// </summary>
            public void UpdateDeviceInfo(deviceEvent devent, string drive, string driveWithLabel)
            {
                Events.Add(devent + " " + drive);
            }
        }

        private class CopyRecorder : IDCFCallback
        {
            public readonly List<uint> Percentages = new List<uint>();
            public readonly List<ERRORTYPE> Results = new List<ERRORTYPE>();

            public void OnNotifyStatus(UPDATEINFOTYPE type, ProgressInfo progressInfo) { }
            /// <summary>
            /// Only the percentage overload records progress, and both error overloads record
            /// results. The other notices are ignored.
            /// </summary>
            public void OnNotifyStatus(UPDATEINFOTYPE type, ProgressInTime percentage, ERRORTYPE error) { Percentages.Add(percentage.percentage); }
            public void OnNotifyStatus(UPDATEINFOTYPE type, ERRORTYPE error) { Results.Add(error); }
            public void OnNotifyStatus(UPDATEINFOTYPE type, string fileName, ERRORTYPE error) { Results.Add(error); }
            public void OnNotifyStatus(stopProgram status) { }
        }

        private class TapeRecorder : ILinkCallbackRef
        {
            public readonly List<string> Log = new List<string>();
            /// <summary>
            /// Both handles start unset. Once set, they stay set, so a WaitOne made after the event
            /// still returns true at once.
            /// </summary>
            public readonly System.Threading.ManualResetEvent Ended = new System.Threading.ManualResetEvent(false);
            public readonly System.Threading.ManualResetEvent InVtrMode = new System.Threading.ManualResetEvent(false);

            // 291 (tape in) and 288 (VTR mode) are the camcorder's state on attach, 296 the capture's start; the others end a capture.
            public void DeviceStateChanged(int devicestate)
            {
                Log.Add("state " + devicestate);
                // Any state other than 288, 291 or 296 sets Ended. That includes the last state in
                // the expected log.
                if (devicestate == 288) InVtrMode.Set(); else if (devicestate != 291 && devicestate != 296) Ended.Set();
            }
            public void ScanTapeComplete(bool IsComplete) { }
            public void PlaySiteChanged(string playsite) { }
            public void onCloseCaptureFileComplete(CopyFileInfo info) { Log.Add("closed " + Path.GetFileName(info.destPath)); }
            public void onNotifyDroppedFrames(uint DroppedFrames) { }
            public void onNotifyCaptureSplit() { }
            public void onNotifyFileCount(uint fileCount) { Log.Add("count " + fileCount); }
            public void onNotifyCreateCaptureFile(string fileName) { Log.Add("create " + Path.GetFileName(fileName)); }
            public void onNotifyCaptureStartTime() { Log.Add("start"); }
            public void OnNotifyStatus(UPDATEINFOTYPE type, CopyFileInfo fileInfo, ERRORTYPE error) { }
        }

        private static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "importer-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        [Fact]
        public void DeviceEventGoesOnceToEachObserverStillRegisteredUnderItsId()
        {
            DeviceRecorder kept = new DeviceRecorder();
            DeviceRecorder detached = new DeviceRecorder();
            CVirtualWndWrapper window = new CVirtualWndWrapper();
            window.AttachObserver(kept);
            window.AttachObserver(kept);
            window.AttachObserver(detached);
            new CVirtualWndWrapper().DetachObserver(detached);

            // DEV_BROADCAST_VOLUME: size, DBT_DEVTYP_VOLUME, reserved, unit mask (E: and G:), flags.
            IntPtr volume = Marshal.AllocHGlobal(18);
            try
            {
                Marshal.WriteInt32(volume, 0, 18);
                Marshal.WriteInt32(volume, 4, 2);
                Marshal.WriteInt32(volume, 8, 0);
                // Bit n stands for drive letter A+n: 1<<4 is 16 (E) and 1<<6 is 64 (G), giving a
                // mask of 80.
                Marshal.WriteInt32(volume, 12, (1 << 4) | (1 << 6));
                Marshal.WriteInt16(volume, 16, 0);
                // The static handler is fed the message code directly. The assertion shows each
                // set mask bit reported as a removal, in letter order.
                CVirtualWndWrapper.OnDeviceChange(0x8004, volume);
            }
            finally
            {
                Marshal.FreeHGlobal(volume);
                // "kept" is detached in finally so its registration does not reach later tests.
                window.DetachObserver(kept);
            }

            Assert.Equal(new[] { "deviceRemoved E:\\", "deviceRemoved G:\\" }, kept.Events);
            Assert.Empty(detached.Events);
        }

        [Fact]
        public void CardCopyWritesTheListedContentsThenReportsCompletion()
        {
            string card = NewFolder();
            string target = NewFolder();
            Directory.CreateDirectory(Path.Combine(card, "DCIM"));
            File.WriteAllBytes(Path.Combine(card, "DCIM", "clip.mts"), new byte[200000]);
            File.WriteAllBytes(Path.Combine(card, "DCIM", "photo.jpg"), new byte[1000]);
            File.WriteAllBytes(Path.Combine(card, "DCIM", "other.jpg"), new byte[1000]);

            CIDCFImporterWrapper importer = new CIUnKnownImporterWrapper();
            CopyRecorder recorder = new CopyRecorder();
            // The setup calls run in this order: importer and finder first, then the init info,
            // then the copy manager, and then the observer before the copy starts.
            importer.InitImporter();
            importer.InitDCFFinder();
            InitInfo info = default(InitInfo);
            info.sourceDrive = card;
            info.destDir = target;
            info.importpicture = true;
            // Contents are numbered videos first, then stills by name: 0 clip.mts, 1 other.jpg, 2 photo.jpg.
            info.fileList = new System.Collections.ArrayList { 0, 2 };
            importer.SetInitInfo(info);
            importer.InitCopyManager();
            importer.CopyAttatchObserver(recorder);
            importer.StartCopyContents();
            // This blocks until the copy thread finishes, so the files and callbacks below are
            // final.
            importer.WaitForThreadOver();

            // Videos land in the target's Video folder, stills in its Photo folder (where the wizard reads them).
            Assert.Equal(new[] { "clip.mts" }, Array.ConvertAll(Directory.GetFiles(Path.Combine(target, "Video")), Path.GetFileName));
            Assert.Equal(new[] { "photo.jpg" }, Array.ConvertAll(Directory.GetFiles(Path.Combine(target, "Photo")), Path.GetFileName));
            // The copied clip keeps its full 200000 bytes.
            Assert.Equal(200000, new FileInfo(Path.Combine(target, "Video", "clip.mts")).Length);
            // The last progress value reported is 1000.
            Assert.Equal(1000u, recorder.Percentages[recorder.Percentages.Count - 1]);
            // Exactly one result is reported for the whole copy, and it is COMPLETED.
            Assert.Equal(ERRORTYPE.COMPLETED, Assert.Single(recorder.Results));
        }

        [Fact]
        public void AutoPlayedDiscIsADiscPlayerForTheEntrance()
        {
            // The entrance (010 AutoPlayManager) preselects its disc-drive source for the player device types only.
            string disc = NewFolder();
            Directory.CreateDirectory(Path.Combine(disc, "VIDEO_TS"));

            // A folder holding a VIDEO_TS subfolder is classified as a DVD player.
            Assert.Equal(deviceType.DEVTYPE_DVD_PLAYER, new CDeviceChecker().CheckDeviceType(disc));
        }

        [Fact]
        public void TapeCaptureWritesEachRecordingAndEndsWithCaptureSucceeded()
        {
            string tape = NewFolder();
            string target = NewFolder();
            File.WriteAllBytes(Path.Combine(tape, "rec1.dv"), new byte[7200000]);
            // The variable makes the capture read its recordings from the temp folder. It is
            // cleared in finally.
            Environment.SetEnvironmentVariable("IMPORTER_TAPE_FOLDER", tape);
            try
            {
                CILinkImporterWrapper importer = new CILinkImporterWrapper();
                TapeRecorder recorder = new TapeRecorder();
                Assert.True(importer.InitializeVideoDevice());
                // The one 7200000-byte file in the tape folder is reported as a record time of
                // 2000.
                Assert.Equal(2000u, importer.GetTapeRecordTime());
                importer.AttachNotify(recorder);
                // The test waits up to 20 seconds for VTR mode before it sets the target folder
                // and starts capturing.
                Assert.True(recorder.InVtrMode.WaitOne(20000));
                importer.SetCapturingFolder(target);
                importer.StartAutoCapturing();
                Assert.True(recorder.Ended.WaitOne(20000));
                importer.Destroy();

                // The log records the attach states, then the capture start, then the file's
                // create, count and close notices, and finally the ending state.
                Assert.Equal(new[] { "state 291", "state 288", "state 296", "start", "create rec1.dv", "count 1", "closed rec1.dv", "state 260" }, recorder.Log);
                Assert.True(File.Exists(Path.Combine(target, "rec1.dv")));
            }
            finally
            {
                Environment.SetEnvironmentVariable("IMPORTER_TAPE_FOLDER", null);
            }
        }
    }

    internal static class ArrayOrder
    {
        /// <summary>
        /// The array is sorted in place with ordinal comparison, and the same reference is
        /// returned, so the caller's array is changed as well.
        /// </summary>
        public static string[] OrderBy(this string[] values)
        {
            Array.Sort(values, StringComparer.Ordinal);
            return values;
        }
    }
}
