using System;
using System.IO;
using System.Windows.Forms;

namespace GvDownloader
{
    static class Program
    {
        /// <summary>
        /// The string table that every caption and message comes from. It ships beside the exe.
        /// </summary>
        public static CMultiLanguage g_pLang = new CMultiLanguage(Path.Combine(Path.GetDirectoryName(typeof(Program).Assembly.Location), "English.xml"));

        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }
    }
}
