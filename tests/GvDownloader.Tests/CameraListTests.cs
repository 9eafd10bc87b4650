/*
 * Drives the camera list through the Nvr stub's add and remove commands and checks two readers of
 * it. NVRUtil's monitor is counted through OnCameraListChanged across adds, a remove, a stop and a
 * quick restart. MainForm's device rows are checked for order, reuse of their Tag objects and
 * nIndex after the list is rewritten and UpdateCameraList runs.
 */
using System.Threading;
using System.Windows.Forms;
using NativeWrapper;
using Xunit;

namespace GvDownloader.Tests
{
    public class CameraListTests
    {
        [Fact]
        public void MonitorRaisesOnAnAddedOrRemovedCameraUntilStopped()
        {
            TestEnv.SetCameras("127.0.3.1 8001");
            int raised = 0;
            using (NVRUtil util = new NVRUtil())
            {
                util.OnCameraListChanged += () => Interlocked.Increment(ref raised);
                util.StartMonitor();
                // 2500 ms spans more than two MONITOR_PERIOD_MS (1000 ms) passes, so an unchanged
                // list must have raised nothing.
                Thread.Sleep(2500);
                Assert.Equal(0, raised);
                Nvr.Main("add 127.0.3.2 8002".Split(' '));
                TestEnv.WaitFor(() => raised == 1);
                Nvr.Main("remove 127.0.3.1 8001".Split(' '));
                TestEnv.WaitFor(() => raised == 2);
                util.StopMonitor();
                // Waiting longer than one period after StopMonitor lets any last pass end before
                // the next add, so that add must leave the count at 2.
                Thread.Sleep(1500);
                Nvr.Main("add 127.0.3.3 8003".Split(' '));
                Thread.Sleep(2500);
                Assert.Equal(2, raised);

                // A restart at once leaves one monitor, which raises once a change.
                util.StartMonitor();
                Thread.Sleep(200);
                util.StopMonitor();
                util.StartMonitor();
                Thread.Sleep(200);
                Nvr.Main("add 127.0.3.4 8004".Split(' '));
                TestEnv.WaitFor(() => raised == 3);
                // Two more periods after the count reaches 3 would show a second monitor reporting
                // the same add as a fourth raise.
                Thread.Sleep(2500);
                Assert.Equal(3, raised);
            }
        }

        [Fact]
        public void UpdateCameraListAddsRemovesAndUpdatesRows()
        {
            TestEnv.SetCameras("127.0.3.1 8001", "127.0.3.2 8002");
            TestEnv.WriteConfig("[Storage]\r\nStorageRootPath=" + TestEnv.NewFolder() + "\r\n");
            using (MainForm form = new MainForm())
            {
                form.Show();
                ListView rows = (ListView)TestEnv.Get(form, "lvDevices");
                TestEnv.WaitFor(() => rows.Items.Count == 2);
                object kept = rows.Items[1].Tag;

                // The second entry's third field puts 8002 on zero-based NVR channel 4, and 8001
                // is replaced by 8003.
                TestEnv.SetCameras("127.0.3.3 8003", "127.0.3.2 8002 4");
                TestEnv.Call(form, "UpdateCameraList");

                Assert.Equal(2, rows.Items.Count);
                Assert.Equal("127.0.3.2:8002", rows.Items[0].Text);
                Assert.Same(kept, rows.Items[0].Tag);
                // Channel 4 is zero-based, so it is shown one-based as Cam05.
                Assert.Equal("GvNVR/DVR(Cam05)", rows.Items[0].SubItems[6].Text);
                // nIndex follows the new list, where 8002 is second, so it is 1 even though its
                // row is now first.
                Assert.Equal((short)1, ((GvDevice)kept).nIndex);
                Assert.Equal("127.0.3.3:8003", rows.Items[1].Text);
                form.Close();
            }
        }
    }
}
