// Stand-in for the NVR's player, ViewLog.exe: a window that shows the folder it was given (its
// first argument) and the files in it. It prints the same to standard output.
using System;
using System.IO;
using System.Windows.Forms;

static class ViewLog
{
    [STAThread]
    static void Main(string[] args)
    {
        string folder = args.Length > 0 ? args[0] : "";
        ListBox files = new ListBox();
        files.Dock = DockStyle.Fill;
        files.Items.Add(string.Format("{0} argument(s); folder: {1}", args.Length, folder));
        if (Directory.Exists(folder))
        {
            foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
                files.Items.Add(file.Substring(folder.Length));
        }
        else
        {
            files.Items.Add("no such folder");
        }
        foreach (object line in files.Items) Console.WriteLine(line);

        Form form = new Form();
        form.Text = "ViewLog - " + folder;
        form.Size = new System.Drawing.Size(600, 400);
        form.Controls.Add(files);
        Application.Run(form);
    }
}
