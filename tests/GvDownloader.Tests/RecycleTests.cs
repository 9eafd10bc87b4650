/*
 * Runs RecycleManager against a store laid out as ip/camNN or audNN/date folder, on Linux under
 * Mono, using tmpfs mounts, chmod and libc's setfsuid. RecycleOnce starts the manager's thread,
 * waits for one completed pass and stops it; errors are collected as paths relative to the root.
 * The keep-days and size tests check which date folders are left. The last test drives MainForm
 * and checks that low space pauses the device while the message box is shown.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Xunit;

namespace GvDownloader.Tests
{
    public class RecycleTests : IDisposable
    {
        const long MB = 1024 * 1024;
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own root and Dispose
        /// runs after each one.
        /// </summary>
        string m_root = TestEnv.NewFolder();
        bool m_mounted;
        List<string> m_errors = new List<string>();

        // A thread takes the file system user of the thread that starts it: the recycle thread
        // can so run as a user without admin rights while the test stays root.
        [DllImport("libc")]
        static extern int setfsuid(int uid);

        /// <summary>
        /// The store on a 1200 MB tmpfs, so that free space can be made small. Mono's DriveInfo
        /// sees a mount only when its source is a path.
        /// </summary>
        void MountSmallDisk()
        {
            Process mount = Process.Start("mount", "-t tmpfs -o size=1200m /gvtests " + m_root);
            mount.WaitForExit();
            // A failed mount, for example without root, fails the test here rather than in a later
            // assert.
            Assert.Equal(0, mount.ExitCode);
            m_mounted = true;
        }

        public void Dispose()
        {
            // Only the tests that called MountSmallDisk leave a mount to undo.
            if (m_mounted) Process.Start("umount", m_root).WaitForExit();
        }

        string Write(string path, long size)
        {
            string full = Path.Combine(m_root, path);
            Directory.CreateDirectory(Path.GetDirectoryName(full));
            using (FileStream file = File.Create(full)) file.SetLength(size);
            // Writing the zeros, not only setting the length, makes the file take up its size on
            // tmpfs, which the free-space numbers rely on.
            using (FileStream file = File.OpenWrite(full)) file.Write(new byte[size], 0, (int)size);
            return full;
        }

        /// <summary>
        /// Runs the recycle thread, as the given user, until a pass has deleted something, and
        /// gives what it did.
        /// </summary>
        RecycleManager.RecycleActionType RecycleOnce(RecycleManager recycle, int user = 0)
        {
            // 0 means that no pass has completed yet, which is what the wait below checks.
            RecycleManager.RecycleActionType done = 0;
            recycle.OnRecycleCompleted += type => done = type;
            recycle.OnRecycleError += (folder, message) => m_errors.Add(folder.Substring(m_root.Length));
            setfsuid(user);
            recycle.Start();
            // Switching back to 0 keeps the test thread root, while the thread that was just
            // started keeps the user it was given.
            setfsuid(0);
            TestEnv.WaitFor(() => done != 0);
            recycle.Stop();
            return done;
        }

        string[] StoredFiles()
        {
            return Directory.GetFiles(m_root, "*", SearchOption.AllDirectories).Select(f => f.Substring(m_root.Length)).OrderBy(f => f).ToArray();
        }

        [Fact]
        public void KeepDaysDeletesOnlyDateFoldersOlderThanTheDays()
        {
            // With KeepDay 2, the folder from 3 days ago is old enough to delete and the one from
            // 1 day ago is not.
            string old = DateTime.Now.AddDays(-3).ToString("yyyyMMdd");
            string kept = DateTime.Now.AddDays(-1).ToString("yyyyMMdd");
            Write("127.0.4.1/cam01/" + old + "/a.avi", 10);
            Write("127.0.4.1/aud01/" + old + "/a.wav", 10);
            Write("127.0.4.1/cam01/" + kept + "/b.avi", 10);
            // misc is not a date folder, so it is expected to stay whatever its age.
            Write("127.0.4.1/cam01/misc/c.avi", 10);
            // A user without admin rights may delete the store but not read a folder of another.
            Process.Start("chmod", "-R 777 " + m_root).WaitForExit();
            Directory.CreateDirectory(m_root + "/127.0.4.0/cam01/" + old);
            // This folder is unreadable to the recycle thread's user, so the pass is expected to
            // report one error for it and still delete the other old folders.
            Process.Start("chmod", "000 " + m_root + "/127.0.4.0").WaitForExit();
            RecycleManager recycle = new RecycleManager();
            recycle.RootPath = m_root;
            recycle.EnableKeepDay = true;
            recycle.KeepDay = 2;
            Assert.Equal(RecycleManager.RecycleActionType.RecycleActionKeepDay, RecycleOnce(recycle, 65534));
            Assert.Equal(new[] { "/127.0.4.1/cam01/" + kept + "/b.avi", "/127.0.4.1/cam01/misc/c.avi" }, StoredFiles());
            // The whole old date folder goes, not only its file.
            Assert.False(Directory.Exists(m_root + "/127.0.4.1/aud01/" + old));
            Assert.Equal(new[] { "/127.0.4.0" }, m_errors);
        }

        [Fact]
        public void SizeRecycleDeletesOldestFirstUntilThereIsRoomAgain()
        {
            MountSmallDisk();
            // The files are written out of date order and across two IPs and a camera and audio
            // folder, so the deletion order can only come from the date folder names.
            Write("127.0.4.2/cam01/20261204/d.avi", 80 * MB);
            Write("127.0.4.1/cam01/20261203/c.avi", 80 * MB);
            Write("127.0.4.2/cam01/20261202/b.avi", 80 * MB);
            Write("127.0.4.1/aud01/20261201/a.wav", 80 * MB);
            Write("127.0.4.1/cam01/20261201/a.avi", 80 * MB);
            RecycleManager recycle = new RecycleManager();
            recycle.RootPath = m_root;
            recycle.EnableSizeRecycle = true;
            recycle.RecycleSize = 1024 * MB;
            // With no extra margin, deletion stops as soon as free space reaches 1024 MB.
            recycle.RecycleExtraSize = 0;
            // 800 MB free: deleting 20261201 gives 960 MB, 20261202 too 1040 MB, enough.
            Assert.Equal(RecycleManager.RecycleActionType.RecycleActionSize, RecycleOnce(recycle));
            Assert.Equal(new[] { "/127.0.4.1/cam01/20261203/c.avi", "/127.0.4.2/cam01/20261204/d.avi" }, StoredFiles());
            Assert.False(Directory.Exists(m_root + "/127.0.4.2/cam01/20261202"));
        }

        [Fact]
        public void LowSpacePausesTheDevicesUntilSpaceComesBack()
        {
            MountSmallDisk();
            // Filling 300 MB leaves 900 MB free on the 1200 MB disk, below the default
            // RecycleSizeMB of 1024, so the low-space dialog is expected.
            string fill = Write("fill.bin", 300 * MB);
            TestEnv.SetCameras("127.0.4.3 8001");
            TestEnv.WriteConfig("[Storage]\r\nStorageRootPath=" + m_root + "\r\nRecycleCheckPeriodSec=1\r\n");
            using (MainForm form = new MainForm())
            {
                bool pausedWhileShown = false;
                Form dialog = null;
                // While the message box is shown, the handler records the device's pause flag and
                // then frees the space, so the form can resume the device once the box hides.
                TestEnv.WhenShown(f => f is DlgModalMessageBox, f =>
                {
                    dialog = f;
                    GvDevice device = (GvDevice)((ListView)TestEnv.Get(form, "lvDevices")).Items[0].Tag;
                    pausedWhileShown = (bool)TestEnv.Get(device, "m_pause");
                    File.Delete(fill);
                });
                form.Show();
                TestEnv.WaitFor(() => dialog != null && !dialog.Visible);
                ListView rows = (ListView)TestEnv.Get(form, "lvDevices");
                Assert.True(pausedWhileShown);
                Assert.False((bool)TestEnv.Get(rows.Items[0].Tag, "m_pause"));
                ToolStripItem freeSpace = ((StatusStrip)TestEnv.Get(form, "statusStrip1")).Items[0];
                // With the fill gone the disk has 1200 MB free, and 1200 / 1024 = 1.171875 shows
                // as 1.172 GB.
                TestEnv.WaitFor(() => freeSpace.Text == "Free Space: 1.172 GB");
                form.Close();
            }
        }
    }
}
