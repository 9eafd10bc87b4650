/*
 * Checks frmSetting through its named controls. With valid values, OK writes the INI and the Run
 * key and MainForm's RecycleManager takes the new settings. A value that would be refused shows an
 * Error box, keeps the dialog open and writes nothing. Set fills a control according to its type.
 */
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace GvDownloader.Tests
{
    public class SettingsTests
    {
        const string RunKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";

        /// <summary>
        /// value must be boxed as the type the control takes (bool, int or string), or the cast
        /// throws InvalidCastException.
        /// </summary>
        static void Set(Form form, string control, object value)
        {
            object target = TestEnv.Get(form, control);
            if (target is CheckBox) ((CheckBox)target).Checked = (bool)value;
            else if (target is NumericUpDown) ((NumericUpDown)target).Value = (int)value;
            else ((Control)target).Text = (string)value;
        }

        [Fact]
        public void OkSavesTheSettingsAndMainFormAppliesThem()
        {
            TestEnv.SetCameras();
            TestEnv.WriteConfig("[Storage]\r\nStorageRootPath=" + TestEnv.NewFolder() + "\r\n");
            string root = TestEnv.NewFolder();
            using (MainForm form = new MainForm())
            {
                form.Show();
                // Waits until the form has loaded its camera list before opening the settings.
                TestEnv.WaitFor(() => TestEnv.Get(form, "m_camList") != null);
                // The handler is registered before the click that opens the dialog, because it has
                // to run while the dialog is shown.
                TestEnv.WhenShown(f => f is frmSetting, dialog =>
                {
                    Set(dialog, "txtStorageRoot", root);
                    Set(dialog, "chkKeepDays", true);
                    Set(dialog, "numKeepDays", 7);
                    Set(dialog, "chkRecycleSize", true);
                    Set(dialog, "numRecycleSize", 2048);
                    Set(dialog, "numAutoSyncPeriod", 15);
                    Set(dialog, "chkDownloadAudio", false);
                    Set(dialog, "numMaxDownloadSpeed", 300);
                    Set(dialog, "chkStartOnLogin", true);
                    ((Button)TestEnv.Get(dialog, "bnOK")).PerformClick();
                });
                TestEnv.Call(form, "bnSetting_Click", form, System.EventArgs.Empty);

                RecycleManager recycle = (RecycleManager)TestEnv.Get(form, "m_recycleManager");
                Assert.Equal(root, recycle.RootPath);
                Assert.True(recycle.EnableKeepDay);
                Assert.Equal(7U, recycle.KeepDay);
                Assert.True(recycle.EnableSizeRecycle);
                // 2048 MB in bytes is 2147483648, which is over int.MaxValue, hence the long
                // arithmetic.
                Assert.Equal(2048L * 1024 * 1024, recycle.RecycleSize);
                form.Close();
            }
            // The INI is read after the form closes, so it holds whatever the form wrote.
            string ini = File.ReadAllText(Path.Combine(TestEnv.Root, "GvSDCardSync.ini"));
            Assert.Contains("StorageRootPath=" + root, ini);
            Assert.Contains("AutoSyncPeriodMin=15", ini);
            // An unchecked box is saved as 0.
            Assert.Contains("DownloadAudio=0", ini);
            Assert.Contains("DeviceMaxDownloadSpeedKB=300", ini);
            // Start on login puts the executable path under the value GvSDCardSync in the HKLM Run
            // key that Nvr setup creates.
            Assert.Equal(Application.ExecutablePath, Registry.LocalMachine.OpenSubKey(RunKey).GetValue("GvSDCardSync"));
        }

        [Theory]
        [InlineData("numKeepDays", 0)]
        [InlineData("numAutoSyncPeriod", 0)]
        [InlineData("numRecycleSize", 1023)]
        public void ValueThatWouldThrowIsRefusedAndTheDialogStays(string control, int value)
        {
            // The INI starts empty, so the final assert shows that the refused OK wrote nothing.
            TestEnv.WriteConfig("");
            using (frmSetting dialog = new frmSetting())
            {
                dialog.Show();
                Set(dialog, control, value);
                string message = null;
                // Any other form shown is the message box. Its title is kept and the box is
                // closed, so the click can return.
                TestEnv.WhenShown(f => f != dialog, box => { message = box.Text; box.Close(); });
                ((Button)TestEnv.Get(dialog, "bnOK")).PerformClick();
                TestEnv.WaitFor(() => message != null);
                Assert.Equal("Error", message);
                Assert.True(dialog.Visible);
                Assert.NotEqual(DialogResult.OK, dialog.DialogResult);
            }
            Assert.Equal("", File.ReadAllText(Path.Combine(TestEnv.Root, "GvSDCardSync.ini")));
        }
    }
}
