// Stand-in for the NVR: it keeps the camera list where NVRUtil reads it (the registry), writes
// GeoHealth.ini with the NVR's exe path, and makes sure that Windows' Run key exists.
//   Nvr.exe setup                  GeoHealth.ini in $WINDIR (else here), and the Run key
//   Nvr.exe add <ip> <port> [ch]   adds a camera on NVR channel ch (zero-based, default 0)
//   Nvr.exe remove <ip> <port>     removes it
using System;
using System.IO;
using System.Reflection;
using Microsoft.Win32;

public static class Nvr
{
    const string CameraListKey = @"SOFTWARE\NVR\CameraList";
    const string RunKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";

    public static int Main(string[] args)
    {
        string command = args.Length > 0 ? args[0] : "";
        if (command == "setup")
        {
            string windir = Environment.GetEnvironmentVariable("WINDIR") ?? ".";
            File.WriteAllText(Path.Combine(windir, "GeoHealth.ini"),
                "[Multicam]\r\nexepath=" + Assembly.GetExecutingAssembly().Location + "\r\n");
            Registry.LocalMachine.CreateSubKey(RunKey).Close();
            return 0;
        }
        if ((command == "add" || command == "remove") && args.Length >= 3)
        {
            using (RegistryKey list = Registry.LocalMachine.CreateSubKey(CameraListKey))
            {
                if (command == "add")
                {
                    int slot = 0;
                    while (Array.IndexOf(list.GetSubKeyNames(), slot.ToString("00")) >= 0) slot++;
                    using (RegistryKey cam = list.CreateSubKey(slot.ToString("00")))
                    {
                        cam.SetValue("IP", args[1]);
                        cam.SetValue("Port", int.Parse(args[2]), RegistryValueKind.DWord);
                        cam.SetValue("Channel", args.Length > 3 ? int.Parse(args[3]) : 0, RegistryValueKind.DWord);
                    }
                    return 0;
                }
                foreach (string name in list.GetSubKeyNames())
                {
                    using (RegistryKey cam = list.OpenSubKey(name))
                    {
                        if ((string)cam.GetValue("IP") != args[1] || cam.GetValue("Port").ToString() != args[2]) continue;
                    }
                    list.DeleteSubKeyTree(name);
                    return 0;
                }
                Console.Error.WriteLine("no camera {0}:{1}", args[1], args[2]);
                return 1;
            }
        }
        Console.Error.WriteLine("usage: Nvr.exe setup | add <ip> <port> [channel] | remove <ip> <port>");
        return 2;
    }
}
