using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GvDownloader.Tests
{
    /// <summary>
    /// One scratch folder per run: the current folder (GvSDCardSync.ini), the Windows folder
    /// (GeoHealth.ini) and the registry (MONO_REGISTRY_PATH) all lie in it, and the NVR stand-in
    /// is set up there.
    /// </summary>
    static class TestEnv
    {
        public static readonly string Root = Path.Combine(Path.GetTempPath(), "gvtests-" + Guid.NewGuid().ToString("N"));

        static TestEnv()
        {
            Directory.CreateDirectory(Root + "/windows");
            Environment.SetEnvironmentVariable("WINDIR", Root + "/windows");
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Root + "/registry");
            Environment.CurrentDirectory = Root;
            Nvr.Main(new[] { "setup" });
        }

        public static string NewFolder()
        {
            string folder = Path.Combine(Root, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// Makes the NVR's list hold exactly these cameras ("ip port [channel]").
        /// </summary>
        public static void SetCameras(params string[] cameras)
        {
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\NVR\CameraList", false);
            foreach (string cam in cameras) Assert.Equal(0, Nvr.Main(("add " + cam).Split(' ')));
        }

        /// <summary>
        /// GvSDCardSync.ini in the current folder, and no state left from an earlier device.
        /// </summary>
        public static void WriteConfig(string ini)
        {
            File.WriteAllText(Path.Combine(Root, "GvSDCardSync.ini"), ini);
            ConfigFile.SetConfigFile(@".\GvSDCardSync.ini");
            foreach (string old in Directory.GetFiles(Application.StartupPath, "127.*.ini")) File.Delete(old);
        }

        /// <summary>
        /// A free port on ip, for a camera stand-in.
        /// </summary>
        public static int FreePort(string ip)
        {
            TcpListener probe = new TcpListener(IPAddress.Parse(ip), 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public static CameraServer StartCamera(string ip, int port, string card)
        {
            CameraServer camera = new CameraServer(ip, port, card);
            camera.Start();
            return camera;
        }

        public static string WriteCardFile(string card, string path, int size, DateTime time)
        {
            string full = Path.Combine(card, path);
            Directory.CreateDirectory(Path.GetDirectoryName(full));
            byte[] data = new byte[size];
            new Random(size).NextBytes(data);
            File.WriteAllBytes(full, data);
            File.SetLastWriteTime(full, time);
            return full;
        }

        public static object Get(object target, string field)
        {
            return target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }

        public static object Call(object target, string method, params object[] args)
        {
            return target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, args);
        }

        /// <summary>
        /// Once a form that match accepts is shown (a modal dialog too), act runs on it.
        /// </summary>
        public static void WhenShown(Func<Form, bool> match, Action<Form> act)
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 50;
            timer.Tick += (sender, e) =>
            {
                foreach (Form form in Application.OpenForms)
                {
                    if (!form.Visible || !match(form)) continue;
                    timer.Dispose();
                    act(form);
                    return;
                }
            };
            timer.Start();
        }

        /// <summary>
        /// Runs the message loop until the condition holds; fails after timeoutMs.
        /// </summary>
        public static void WaitFor(Func<bool> condition, int timeoutMs = 20000)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.ElapsedMilliseconds < timeoutMs, "timed out");
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }
    }
}
