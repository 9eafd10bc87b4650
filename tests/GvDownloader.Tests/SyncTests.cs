using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace GvDownloader.Tests
{
    public class SyncTests : IDisposable
    {
        const string IP = "127.0.2.1";
        static readonly DateTime Day1 = new DateTime(2026, 12, 1, 10, 0, 0);
        static readonly DateTime Day2 = new DateTime(2026, 12, 2, 9, 0, 0);

        string m_card = TestEnv.NewFolder();
        string m_store = TestEnv.NewFolder();
        /// <summary>
        /// The port is probed and released before the camera binds it, so each test instance
        /// listens on a port of its own.
        /// </summary>
        int m_port = TestEnv.FreePort(IP);
        CameraServer m_camera;
        List<string> m_errors = new List<string>();

        public SyncTests()
        {
            m_camera = TestEnv.StartCamera(IP, m_port, m_card);
        }

        public void Dispose()
        {
            m_camera.Stop();
        }

        GvDevice NewDevice(string ini = "")
        {
            TestEnv.WriteConfig("[Storage]\r\nStorageRootPath=" + m_store + "\r\n" + ini);
            GvDevice device = new GvDevice(IP, (ushort)m_port, 0, 0);
            // Appended under a lock so the test can inspect the list while a sync is still raising
            // errors.
            device.OnGvError += (err, msg, sender) => { lock (m_errors) m_errors.Add(err + ":" + msg); };
            return device;
        }

        string Stored(string folder, DateTime day, string name)
        {
            return Path.Combine(m_store, IP, folder, day.ToString("yyyyMMdd"), name);
        }

        void WaitSynced(GvDevice device, string file)
        {
            // Finished means the stored copy exists, nothing is left to sync and the status
            // reports completion; the copy alone is not enough.
            TestEnv.WaitFor(() => File.Exists(file) && device.GetStatus().unsync_file_count == 0
                && device.GetStatus().device_status == DEVICE_STATUS.DEVICE_STATUS_SYNC_COMPLETE);
        }

        List<string> Queue(GvDevice device)
        {
            // Reads the private queue to see which file names are waiting, in order.
            return ((List<GvDeviceFile>)TestEnv.Get(device, "m_fileList")).Select(f => f.FileName).ToList();
        }

        [Fact]
        public void SyncCopiesEachRecordingThenOnlyWhatIsNew()
        {
            string a1 = TestEnv.WriteCardFile(m_card, "d1/a1.avi", 3000, Day1);
            string a2 = TestEnv.WriteCardFile(m_card, "d1/a2.avi", 200000, Day1.AddMinutes(1));
            string b1 = TestEnv.WriteCardFile(m_card, "d2/b1.avi", 5000, Day2);
            string s1 = TestEnv.WriteCardFile(m_card, "d2/s1.wav", 700, Day2.AddMinutes(1));
            using (GvDevice device = NewDevice())
            {
                device.SyncStart();
                WaitSynced(device, Stored("aud01", Day2, "s1.wav"));
                Assert.Equal(File.ReadAllBytes(a1), File.ReadAllBytes(Stored("cam01", Day1, "a1.avi")));
                Assert.Equal(File.ReadAllBytes(a2), File.ReadAllBytes(Stored("cam01", Day1, "a2.avi")));
                Assert.Equal(File.ReadAllBytes(b1), File.ReadAllBytes(Stored("cam01", Day2, "b1.avi")));
                Assert.Equal(File.ReadAllBytes(s1), File.ReadAllBytes(Stored("aud01", Day2, "s1.wav")));
                Assert.Equal(0UL, device.GetStatus().unsync_file_size);
                // The recorded time is expected ten minutes before the newest file's time: Day2
                // 09:01 gives 08:51.
                Assert.Equal(Day2.AddMinutes(1 - 10), device.GetStatus().last_sync_file_time);

                // The next sync leaves what was synced before, even when its copy is gone.
                File.Delete(Stored("cam01", Day1, "a1.avi"));
                // c1 at 09:05 is later than the recorded 08:51, so only it counts as new.
                string c1 = TestEnv.WriteCardFile(m_card, "d2/c1.avi", 900, Day2.AddMinutes(5));
                device.SyncStart();
                WaitSynced(device, Stored("cam01", Day2, "c1.avi"));
                Assert.Equal(File.ReadAllBytes(c1), File.ReadAllBytes(Stored("cam01", Day2, "c1.avi")));
                // The deleted a1 copy stays absent, because the second sync goes by time and not
                // by what is missing from the store.
                Assert.False(File.Exists(Stored("cam01", Day1, "a1.avi")));
            }
            Assert.Empty(m_errors);
        }

        [Fact]
        public void AutoSyncOfAMonthSyncsAtOnceAndThenWaits()
        {
            TestEnv.WriteCardFile(m_card, "d1/a1.avi", 100, Day1);
            using (GvDevice device = NewDevice("[Sync]\r\nAutoSyncEnable=1\r\nAutoSyncPeriodMin=43200\r\n"))
            {
                // 43200 minutes is 30 days, passed here as minutes times 60.
                device.StartAutoSync(43200 * 60);
                WaitSynced(device, Stored("cam01", Day1, "a1.avi"));
                Thread.Sleep(500);
                // After the immediate sync the thread must still be alive, waiting for the next
                // period instead of ending.
                Assert.True(((Thread)TestEnv.Get(device, "m_auto_sync_thread")).IsAlive);
            }
        }

        [Fact]
        public void FileListSkipsSyncedTimesAudioWhenOffAndQueuedFilesOldestFirst()
        {
            TestEnv.WriteCardFile(m_card, "d1/old.avi", 10, Day1);
            TestEnv.WriteCardFile(m_card, "d2/late.avi", 10, Day2.AddHours(2));
            TestEnv.WriteCardFile(m_card, "d2/early.avi", 10, Day2);
            TestEnv.WriteCardFile(m_card, "d2/sound.wav", 10, Day2.AddHours(1));
            using (GvDevice device = NewDevice("[Sync]\r\nDownloadAudio=0\r\n"))
            {
                // Marks Day1 11:00 as already synced in the per-IP ini, so old.avi at 10:00 is
                // skipped.
                new DeviceConfigFile(Path.Combine(System.Windows.Forms.Application.StartupPath, IP + ".ini")).LastSyncFileTime = Day1.AddHours(1);
                // Pausing keeps the queue from being drained while it is read.
                device.Pause(true);
                TestEnv.Call(device, "UpdateFileList");
                // Called twice so that a file listed again must not be queued again.
                TestEnv.Call(device, "UpdateFileList");
                // sound.wav is left out because DownloadAudio=0, and early.avi comes before
                // late.avi even though it was written later.
                Assert.Equal(new[] { "early.avi", "late.avi" }, Queue(device));
            }
        }

        [Fact]
        public void PartialFileIsResumedFromItsLength()
        {
            string a1 = TestEnv.WriteCardFile(m_card, "d1/a1.avi", 10000, Day1);
            Directory.CreateDirectory(Path.GetDirectoryName(Stored("cam01", Day1, "a1.avi")));
            // A local copy of 4000 zero bytes stands in for an interrupted download.
            File.WriteAllBytes(Stored("cam01", Day1, "a1.avi"), new byte[4000]);
            using (GvDevice device = NewDevice())
            {
                device.SyncStart();
                // The year check waits until a sync time has actually been recorded.
                TestEnv.WaitFor(() => device.GetStatus().last_sync_file_time.Year > 2000);
            }
            // The expected file keeps the local zeros and takes the card's bytes only from offset
            // 4000, which shows the download resumed instead of starting over.
            byte[] expected = new byte[4000].Concat(File.ReadAllBytes(a1).Skip(4000)).ToArray();
            Assert.Equal(expected, File.ReadAllBytes(Stored("cam01", Day1, "a1.avi")));
        }

        [Fact]
        public void FileGoneFromTheCardIsReportedAndDropped()
        {
            string a1 = TestEnv.WriteCardFile(m_card, "d1/a1.avi", 100, Day1);
            using (GvDevice device = NewDevice())
            {
                device.Pause(true);
                TestEnv.Call(device, "UpdateFileList");
                File.Delete(a1);
                // The file was deleted after it was queued, so the error comes from the download
                // step rather than from the listing.
                device.Pause(false);
                TestEnv.WaitFor(() => m_errors.Count > 0 && device.GetStatus().unsync_file_count == 0);
            }
            Assert.Equal(new[] { "SYNC_ERROR_REMOTE_FILE_NOT_EXIST:a1.avi" }, m_errors);
        }

        [Fact]
        public void FileNameLeavingItsFolderIsRefused()
        {
            // Such a name can only be listed by a camera that runs without MONO_IOMAP.
            m_camera.Stop();
            Directory.CreateDirectory(m_card + "/d1");
            // The name literally contains a backslash and "..", which the test camera lists only
            // when MONO_IOMAP is not set.
            Process.Start("touch", "'" + m_card + @"/d1/..\escape.avi'").WaitForExit();
            ProcessStartInfo start = new ProcessStartInfo("mono", string.Format("{0} {1} {2} {3}", typeof(CameraServer).Assembly.Location, IP, m_port, m_card));
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            start.EnvironmentVariables.Remove("MONO_IOMAP");
            using (Process camera = Process.Start(start))
            using (GvDevice device = NewDevice())
            {
                // Waits for the camera process to print its first line before the sync starts.
                camera.StandardOutput.ReadLine();
                device.SyncStart();
                TestEnv.WaitFor(() => m_errors.Count > 0 && device.GetStatus().unsync_file_count == 0);
                camera.Kill();
            }
            Assert.Equal(new[] { @"SYNC_ERROR_OTHER:..\escape.avi" }, m_errors);
            // The refused file is reported as SYNC_ERROR_OTHER, and nothing at all is written
            // anywhere under the store.
            Assert.Empty(Directory.GetFiles(m_store, "*", SearchOption.AllDirectories));
        }

        [Fact]
        public void CameraThatDoesNotAnswerFailsTheSync()
        {
            m_camera.Stop();
            using (GvDevice device = NewDevice())
            {
                device.SyncStart();
                // With no camera listening, the status is expected to turn to
                // DEVICE_STATUS_SYNC_FAIL.
                TestEnv.WaitFor(() => device.GetStatus().device_status == DEVICE_STATUS.DEVICE_STATUS_SYNC_FAIL);
            }
        }

        [Fact]
        public void DownloadTaskFetchesTheFileFromTheCard()
        {
            string a1 = TestEnv.WriteCardFile(m_card, "d1/a1.avi", 5000, Day1);
            DownloadTask task = new DownloadTask();
            task.ip = IP + ":" + m_port;
            task.remote_path = "/d1";
            task.filename = "a1.avi";
            task.storage_path = m_store;
            // Start is expected to finish the download before returning, and the file lands
            // directly in storage_path with no IP or date folders.
            task.Start();
            Assert.Equal(File.ReadAllBytes(a1), File.ReadAllBytes(Path.Combine(m_store, "a1.avi")));
        }
    }
}
