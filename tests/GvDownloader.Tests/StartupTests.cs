/*
 * Opens the main form after putting two cameras in the NVR's list, and checks that each camera
 * becomes one row keyed by "ip:port" and that the toolbar offers Sync All.
 */
using System.Windows.Forms;
using Xunit;

namespace GvDownloader.Tests
{
    public class StartupTests
    {
        [Fact]
        public void MainFormShowsOneRowPerCameraOfTheNvr()
        {
            TestEnv.SetCameras("127.0.1.1 8001", "127.0.1.2 8002 3");
            TestEnv.WriteConfig("[Storage]\r\nStorageRootPath=" + TestEnv.NewFolder() + "\r\n");
            using (MainForm form = new MainForm())
            {
                form.Show();
                ListView rows = (ListView)TestEnv.Get(form, "lvDevices");
                // Rows appear only after Show, so the test pumps messages until both are listed.
                TestEnv.WaitFor(() => rows.Items.Count == 2);
                Assert.Equal("127.0.1.1:8001", rows.Items[0].Text);
                Assert.Equal("GvNVR/DVR(Cam01)", rows.Items[0].SubItems[6].Text);
                Assert.Equal("127.0.1.2:8002", rows.Items[1].Text);
                // The camera added with channel 3 is expected as Cam04, and the one with no
                // channel as Cam01.
                Assert.Equal("GvNVR/DVR(Cam04)", rows.Items[1].SubItems[6].Text);
                Assert.Equal("Sync All", ((ToolStrip)TestEnv.Get(form, "toolStrip1")).Items["bnSyncAll"].Text);
                form.Close();
            }
        }
    }
}
