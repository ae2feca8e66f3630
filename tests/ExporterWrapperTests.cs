using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using ExporterWrapper;
using Xunit;

namespace Suite.Tests
{
    public class ExporterWrapperTests
    {
        private class MidFileListener : IMidFileMgrCallbackWrapper
        {
            public ArrayList DriveStatus;
            public void OnNotifyStatus(msNotifyArg arg) { }
            public void OnNotifyDriveStatus(ArrayList driverInfoList) { DriveStatus = driverInfoList; }
        }

        private class ExportListener : FileExporterCallbackRef
        {
            public List<fileOutputProgressState> States = new List<fileOutputProgressState>();
            public void OnNotifyStatus(fileOutputProgressState state) { lock (States) { States.Add(state); } }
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

                manager.OnNotifyDriveStatus(drives);

                Assert.Same(drives, first.DriveStatus);
                Assert.Same(drives, second.DriveStatus);
            }
        }

        [Fact]
        public void FileExportWritesTheFileAndReportsCompletion()
        {
            string root = Path.Combine(Path.GetTempPath(), "ExporterEngineTest" + Guid.NewGuid().ToString("N"));
            string saved = Environment.GetEnvironmentVariable("EXPORTER_ENGINE_ROOT");
            Environment.SetEnvironmentVariable("EXPORTER_ENGINE_ROOT", root);
            try
            {
                string source = Path.Combine(root, "clip.mpg");
                Directory.CreateDirectory(root);
                File.WriteAllBytes(source, new byte[200000]);
                ONI_INPUT_WRAPPER input = new ONI_INPUT_WRAPPER();
                input.fileName = source;
                ArrayList inputs = new ArrayList { input };
                ExportListener listener = new ExportListener();

                using (CFileExporterWrapper exporter = new CFileExporterWrapper())
                {
                    Assert.Equal(fileExporterInitErrorCode.FileExporterInitOK, exporter.Initialize(inputs));
                    exporter.AttachNotify(listener);
                    exporter.Execute(inputs);
                    exporter.WaitForTsubakiTransformComplete();
                }

                Assert.Equal(200000, new FileInfo(Path.Combine(Path.Combine(root, "Output"), "clip.mpg")).Length);
                Assert.Equal(fileExporterStatusCode.START, listener.States[0].state);
                Assert.Equal(fileExporterStatusCode.COMPLETE, listener.States[listener.States.Count - 1].state);
                Assert.Equal("clip.mpg", listener.States[listener.States.Count - 1].filename);
            }
            finally
            {
                Environment.SetEnvironmentVariable("EXPORTER_ENGINE_ROOT", saved);
                Directory.Delete(root, true);
            }
        }
    }
}
