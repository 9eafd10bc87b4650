/*
 * Application settings are kept in an INI file through static properties on ConfigFile, and a
 * separate per-device INI records the time of the last synced file. SetConfigFile must run before
 * any ConfigFile property, because every property except MaxDownloadSpeedKB's getter goes through
 * the shared m_iniFile. Most getters read the INI on every access and fall back to a fixed default
 * when the key is missing or doesn't parse. Flags are stored as "1"/"0". The download speed limit
 * is cached in a static field, loaded in SetConfigFile and reloaded by a file watcher whenever an
 * .ini file in that folder is written. Start-on-login lives in the registry Run key instead of the
 * INI.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ini;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.Win32;

namespace GvDownloader
{
    class ConfigFile 
    {
        /// <summary>
        /// Null until SetConfigFile assigns it; reading or writing an INI-backed property before
        /// that throws NullReferenceException.
        /// </summary>
        static IniFile m_iniFile;
        /// <summary>
        /// One watcher for the process; SetConfigFile reconfigures this same instance instead of
        /// creating a new one.
        /// </summary>
        static FileSystemWatcher m_watcher = new FileSystemWatcher();
        static object m_syncLock = new object();

        /// <summary>
        /// Presence of the value under HKLM Run means start at login, whatever its data. Reading
        /// opens the key read-only; only writing needs admin rights. On failure the getter shows a
        /// message box and reports false.
        /// </summary>
        public static bool EnableStartOnLogin
        {
            get
            {
                try
                {
                    // If the key can't be opened, rk is null and the GetValue call throws; the
                    // catch below turns that into a message box and false.
                    RegistryKey rk = Registry.LocalMachine.OpenSubKey(REG_START_ON_LOGIN_KEY);
                    object value = rk.GetValue("GvSDCardSync");
                    rk.Close();
                    if (value == null)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    // The message text is fixed English while the caption comes from the language
                    // table through Program.g_pLang.
                    string errmsg = string.Format("Reading auto startup value fail. errmsg: {0}", ex.Message);
                    string caption = Program.g_pLang.GetStringFromXML("IDS_ERROR");
                    MessageBox.Show(errmsg, caption, MessageBoxButtons.OK);
                    return false;
                }
            }
            set
            {
                try
                {
                    RegistryKey rk = Registry.LocalMachine.OpenSubKey(REG_START_ON_LOGIN_KEY, true);
                    // The value is removed first, and throwOnMissingValue false keeps a missing
                    // value from being an error. Setting true therefore replaces any older entry
                    // with the current executable path, and setting false leaves no entry.
                    rk.DeleteValue("GvSDCardSync", false);
                    if (value == true)
                    {
                        rk.SetValue("GvSDCardSync", Application.ExecutablePath);
                    }
                    rk.Close();
                }
                catch (Exception ex)
                {
                    string errmsg = string.Format("Setting auto startup value fail. errmsg: {0}", ex.Message);
                    string caption = Program.g_pLang.GetStringFromXML("IDS_ERROR");
                    MessageBox.Show(errmsg, caption, MessageBoxButtons.OK);
                }
            }
        }

        /// <summary>
        /// These section and key names are the stored format; renaming one leaves existing values
        /// under the old name, and the getter then returns its default.
        /// </summary>
        static string INI_SECTION_STORAGE = "Storage";
        static string INI_STORAGE_ROOT_KEY = "StorageRootPath";
        static string INI_AUTO_RECYCLE_ENABLE_KEY = "AutoRecycleEnable";
        static string INI_RECYCLE_SIZE_ENABLE = "RecycleSizeEnable";
        static string INI_RECYCLE_SIZE_MB_KEY = "RecycleSizeMB";
        static string INI_RECYCLE_CHECK_PERIOD_SEC_KEY = "RecycleCheckPeriodSec";
        static string INI_RECYCLE_EXTRA_SIZE_MB_KEY = "RecycleExtraSizeMB";
        static string INI_KEEP_DAYS_ENABLE_KEY = "KeepDaysEnable";
        static string INI_KEEP_DAYS_KEY = "KeepDays";

        static string INI_SECTION_NETWORK = "Network";
        static string INI_NETWORK_MAX_DL_KEY = "DeviceMaxDownloadSpeedKB";
        static string INI_RECV_TIMEOUT_SEC_KEY = "RecvTimeoutSec";

        static string INI_SECTION_SYNC = "Sync";
        static string INI_SYNC_ON_STARTUP_KEY = "SyncOnStartup";
        static string INI_AUTO_SYNC_ENABLE_KEY = "AutoSyncEnable";
        static string INI_AUTO_SYNC_PERIOD_MIN_KEY = "AutoSyncPeriodMin";
        static string INI_DOWNLOAD_AUDIO = "DownloadAudio";
        static string INI_SYNC_AT_TIME_KEY = "SyncAtTimeValue";
        static string INI_ENABLE_SYNC_AT_TIME_KEY = "EnableSyncAtTime";
        static string INI_SECTION_LOG = "Log";
        static string INI_MAX_LOG_IN_VIEW_KEY = "MaxLogInView";

        /// <summary>
        /// Run key under HKLM, so the entry applies at login for every user of the machine, not
        /// just the current one.
        /// </summary>
        static string REG_START_ON_LOGIN_KEY = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";

        public static DateTime SyncAtTimeValue
        {
            get
            {
                string str_syncAtTime = m_iniFile.IniReadValue(INI_SECTION_SYNC, INI_SYNC_AT_TIME_KEY);
                if (str_syncAtTime == null || str_syncAtTime == "")
                {
                    return DateTime.Now;
                }

                // Not anchored and needs exactly two digits per part, so "7:30" fails and falls
                // back to now, while "123:45" matches "23:45". Text such as "25:00" matches but
                // makes the DateTime constructor below throw.
                Regex regex_synctime = new Regex(@"(?<Hour>[0-9]{2}):(?<Min>[0-9]{2})");
                Match match = regex_synctime.Match(str_syncAtTime);

                if (!match.Success)
                {
                    return DateTime.Now;
                }

                // Only hour and minute are taken from the INI; date comes from today and seconds
                // are zero, so the result is always a time on the current day.
                DateTime sync_at_time = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day,
                            int.Parse(match.Groups["Hour"].Value), int.Parse(match.Groups["Min"].Value), 0);
                return sync_at_time;
            }
            set
            {
                // Date and seconds are dropped; a time of 9:05 is written as "09:05", the form the
                // getter's pattern expects.
                string str_syncAtTime = string.Format("{0:00}:{1:00}", value.Hour, value.Minute);
                m_iniFile.IniWriteValue(INI_SECTION_SYNC, INI_SYNC_AT_TIME_KEY, str_syncAtTime);
            }
        }

        public static bool EnableSyncAtTime
        {
            get
            {
                string readValue = m_iniFile.IniReadValue(INI_SECTION_SYNC, INI_ENABLE_SYNC_AT_TIME_KEY);
                if (readValue == null || readValue == "")
                {
                    return false;
                }

                // Any integer other than zero reads as true, so "2" and "-1" are on, while "yes"
                // or "true" fail to parse and read as off.
                int ret = 0;
                if (!int.TryParse(readValue, out ret))
                    return false;
                return !(ret == 0);
            }
            set
            {
                string writeVal = value ? "1" : "0";
                m_iniFile.IniWriteValue(INI_SECTION_SYNC, INI_ENABLE_SYNC_AT_TIME_KEY, writeVal);
            }
        }

        /// <summary>
        /// Unlike the other flags this one defaults to on: missing or unparsable text gives true,
        /// and only a stored integer 0 turns it off.
        /// </summary>
        public static bool DownloadAudio
        {
            get
            {
                string readValue = m_iniFile.IniReadValue(INI_SECTION_SYNC, INI_DOWNLOAD_AUDIO);
                if (readValue == null || readValue == "")
                {
                    return true;
                }

                int ret = 0;
                if (!int.TryParse(readValue, out ret))
                    return true;
                return !(ret == 0);
            }
            set
            {
                string writeVal = value ? "1" : "0";
                m_iniFile.IniWriteValue(INI_SECTION_SYNC, INI_DOWNLOAD_AUDIO, writeVal);
            }
        }

        public static int MaxLogInView
        {
            get
            {
                int result = 100;
                string value = m_iniFile.IniReadValue(INI_SECTION_LOG, INI_MAX_LOG_IN_VIEW_KEY);
                // TryParse sets result to 0 when it fails, which overwrites the initial 100, so
                // the default has to be assigned again here. Negative numbers parse and are
                // returned as is.
                if (!int.TryParse(value, out result)) result = 100;
                return result;
            }
            set
            {
                m_iniFile.IniWriteValue(INI_SECTION_LOG, INI_MAX_LOG_IN_VIEW_KEY, value.ToString());
            }
        }

        public static int RecycleExtraSizeMB
        {
            get
            {
                int result = 200;
                string value = m_iniFile.IniReadValue(INI_SECTION_STORAGE, INI_RECYCLE_EXTRA_SIZE_MB_KEY);
                // Same pattern as MaxLogInView with a default of 200; the reassignment is needed
                // because a failed TryParse leaves 0.
                if (!int.TryParse(value, out result)) result = 200;
                return result;
            }
            set
            {
                m_iniFile.IniWriteValue(INI_SECTION_STORAGE, INI_RECYCLE_EXTRA_SIZE_MB_KEY, value.ToString());
            }
        }

        public static int RecycleCheckPeriodSec
        {
            get
            {
                int result = 30;
                string value = m_iniFile.IniReadValue(INI_SECTION_STORAGE, INI_RECYCLE_CHECK_PERIOD_SEC_KEY);
                // Default 30 when missing or unparsable; a stored 0 is returned as 0.
                if (!int.TryParse(value, out result)) result = 30;
                return result;
            }
            set
            {
                m_iniFile.IniWriteValue(INI_SECTION_STORAGE, INI_RECYCLE_CHECK_PERIOD_SEC_KEY, value.ToString());
            }
        }

        public static int RecvTimeoutSec
        {
            get
            {
                int result = 30;
                string value = m_iniFile.IniReadValue(INI_SECTION_NETWORK, INI_RECV_TIMEOUT_SEC_KEY);
                // Default 30 seconds on missing or unparsable text, via the same
                // reassign-after-TryParse step.
                if (!int.TryParse(value, out result)) result = 30;
                return result;
            }
            set
            {
                m_iniFile.IniWriteValue(INI_SECTION_NETWORK, INI_RECV_TIMEOUT_SEC_KEY, value.ToString());
            }
        }

        public static bool AutoRecycleEnable 
        {
            get {
                string readValue = m_iniFile.IniReadValue(INI_SECTION_STORAGE, INI_AUTO_RECYCLE_ENABLE_KEY);
                if (readValue == null || readValue == "")
                {
                    return false;
                }

                // Same flag rule as the other booleans: integer nonzero is true, anything else
                // false.
                int ret = 0;
                if (!int.TryParse(readValue, out ret))
                    return false;
                return !(ret == 0);
            }
            set {
                string writeVal = value ? "1" : "0";
                m_iniFile.IniWriteValue(INI_SECTION_STORAGE, INI_AUTO_RECYCLE_ENABLE_KEY, writeVal);
            }
        }

        public static bool RecycleSizeEnable
        {
            get
            {
                // Missing, unparsable or "0" all read as false.
                string readValue = m_iniFile.IniReadValue(INI_SECTION_STORAGE, INI_RECYCLE_SIZE_ENABLE);
                if (readValue == null || readValue == "")
                {
                    return false;
                }

                int ret = 0;
                if (!int.TryParse(readValue, out ret))
                    return false;
                return !(ret == 0);
            }
            set
            {
                string writeVal = value ? "1" : "0";
                m_iniFile.IniWriteValue(INI_SECTION_STORAGE, INI_RECYCLE_SIZE_ENABLE, writeVal);
            }
        }

        public static UInt32 RecycleSizeMB 
        { 
            get 
            {
                UInt32 result = 1024;
                string value = m_iniFile.IniReadValue(INI_SECTION_STORAGE, INI_RECYCLE_SIZE_MB_KEY);
                // Parsed as unsigned, so text such as "-5" fails and yields 1024 rather than a
                // negative size.
                if (!UInt32.TryParse(value, out result)) result = 1024;
                return result;
            }
            set 
            {
                m_iniFile.IniWriteValue(INI_SECTION_STORAGE, INI_RECYCLE_SIZE_MB_KEY, value.ToString());
            }
        }

        public static bool KeepDaysEnable
        {
            get
            {
                // Controls whether KeepDays is in force; same "1"/"0" storage as the other flags.
                string readValue = m_iniFile.IniReadValue(INI_SECTION_STORAGE, INI_KEEP_DAYS_ENABLE_KEY);
                if (readValue == null || readValue == "")
                {
                    return false;
                }

                int ret = 0;
                if (!int.TryParse(readValue, out ret))
                    return false;
                return !(ret == 0);
            }
            set
            {
                string writeVal = value ? "1" : "0";
                m_iniFile.IniWriteValue(INI_SECTION_STORAGE, INI_KEEP_DAYS_ENABLE_KEY, writeVal);
            }
        }

        public static UInt32 KeepDays
        {
            get
            {
                UInt32 result = 0;
                string value = m_iniFile.IniReadValue(INI_SECTION_STORAGE, INI_KEEP_DAYS_KEY);
                // Lower bound of one day: missing, unparsable and stored 0 all become 1, matching
                // the setter's refusal to write 0.
                if (!UInt32.TryParse(value, out result)) result = 1;
                if (result == 0) result = 1;
                return result;
            }
            set
            {
                // Zero is rejected before writing, so values written through this setter are
                // always at least 1.
                if (value == 0) throw new ArgumentException("Keep Day is zero");
                m_iniFile.IniWriteValue(INI_SECTION_STORAGE, INI_KEEP_DAYS_KEY, value.ToString());
            }
        }

        public static UInt32 AutoSyncPeriodMin 
        { 
            get
            {
                UInt32 result = 0;
                string value = m_iniFile.IniReadValue(INI_SECTION_SYNC, INI_AUTO_SYNC_PERIOD_MIN_KEY);
                // Same clamp as KeepDays: missing, unparsable and 0 all give a period of 1 minute.
                if (!UInt32.TryParse(value, out result)) result = 1;
                if (result == 0) return 1;
                return result; 
            }
            
            set
            {
                // Rejects 0 with ArgumentException; nothing is written in that case.
                if (value == 0) throw new ArgumentException("Auto Sync Period Minutes is zero");
                m_iniFile.IniWriteValue(INI_SECTION_SYNC, INI_AUTO_SYNC_PERIOD_MIN_KEY, value.ToString());
            }
        }

        public static bool SyncOnStartup 
        { 
            get
            {
                string readValue = m_iniFile.IniReadValue(INI_SECTION_SYNC, INI_SYNC_ON_STARTUP_KEY);
                if (readValue == null || readValue == "")
                {
                    return false;
                }

                int ret = 0;
                if (!int.TryParse(readValue, out ret))
                    return false;
                return !(ret == 0);
            }
            set
            {
                string writeVal = value ? "1" : "0";
                m_iniFile.IniWriteValue(INI_SECTION_SYNC, INI_SYNC_ON_STARTUP_KEY, writeVal);
            }
        }

        public static bool AutoSyncEnable 
        { 
            get
            {
                string readValue = m_iniFile.IniReadValue(INI_SECTION_SYNC, INI_AUTO_SYNC_ENABLE_KEY);
                if (readValue == null || readValue == "") return false;

                int ret = 0;
                if (!int.TryParse(readValue, out ret)) return false;
                return !(ret == 0);
            }
            set 
            { 
                string writeVal = value ? "1" : "0";
                m_iniFile.IniWriteValue(INI_SECTION_SYNC, INI_AUTO_SYNC_ENABLE_KEY, writeVal);
            }
        }

        public static string StorageRootPath 
        { 
            get 
            {
                string result = m_iniFile.IniReadValue(INI_SECTION_STORAGE, INI_STORAGE_ROOT_KEY);
                // Empty or missing falls back to the folder of the running executable.
                if (result == null || result == "")
                {
                    return Application.StartupPath;
                }
                else
                {
                    // Exactly one trailing backslash is removed, so "D:\Videos\" reads as
                    // "D:\Videos". A stored "\" becomes empty and throws on the next line.
                    if (result.EndsWith(@"\")) result = result.Remove(result.Length - 1, 1); 
                    if (result == null || result == "") throw new ArgumentException("Invalid Storage Root Path in config ini");
                    return result;
                }
            }

            set
            {
                // Written exactly as given; trailing-separator trimming happens only on read.
                m_iniFile.IniWriteValue(INI_SECTION_STORAGE, INI_STORAGE_ROOT_KEY, value);
            }
        }


        /// <summary>
        /// Cached copy of the INI value so the getter doesn't read the file; 0 when the key is
        /// missing or unparsable.
        /// </summary>
        static UInt32 m_max_dl_speed = 0;
        public static UInt32 MaxDownloadSpeedKB
        {
            get
            {
                return m_max_dl_speed;
            }

            set
            {
                // Cache is updated before the write; the write then triggers the watcher, which
                // reads the same value back into the cache.
                m_max_dl_speed = value;
                string writeVal = value.ToString();
                m_iniFile.IniWriteValue(INI_SECTION_NETWORK, INI_NETWORK_MAX_DL_KEY, writeVal);
            }
        }

        /// <summary>
        /// Protected so the class can't be created from outside; all state and members are static.
        /// </summary>
        protected ConfigFile()
        {
        }

        public static void SetConfigFile(string configIni)
        {
            // Events are stopped while the watcher's path and filter are being changed and turned
            // back on at the end.
            m_watcher.EnableRaisingEvents = false;
            // create inifile handler
            m_iniFile = new IniFile(configIni);

            // add listener to monitor file change
            FileInfo file_info = new FileInfo(configIni);
            // FileInfo resolves a relative path against the current directory, so DirectoryName is
            // a full folder path; the file itself need not exist yet.
            m_watcher.Path = file_info.DirectoryName;
            m_watcher.NotifyFilter = NotifyFilters.LastWrite;
            // Every .ini file in the folder is watched, not just configIni, so a write to another
            // INI there also triggers a reload, which only re-reads this file.
            m_watcher.Filter = "*.ini";
            // Each call adds another subscription, so after two calls the handler runs twice per
            // change; both runs read the same value.
            m_watcher.Changed += new FileSystemEventHandler(ConfigFile_Changed);
            m_watcher.EnableRaisingEvents = true;

            // Initial load of the cached speed, using the same parse and 0 fallback as the change
            // handler.
            UInt32 dl_speed = 0;
            string readValue = m_iniFile.IniReadValue(INI_SECTION_NETWORK, INI_NETWORK_MAX_DL_KEY);
            if (!UInt32.TryParse(readValue, out dl_speed)) dl_speed = 0;
            m_max_dl_speed = dl_speed;
        }

        /// <summary>
        /// Raised on a thread-pool thread, since the watcher has no SynchronizingObject, and one
        /// save can raise LastWrite more than once. Each call just re-reads the key, so repeats are
        /// harmless.
        /// </summary>
        static void ConfigFile_Changed(object sender, FileSystemEventArgs e)
        {
            UInt32 dl_speed = 0;
            string readValue = m_iniFile.IniReadValue(INI_SECTION_NETWORK, INI_NETWORK_MAX_DL_KEY);
            if (!UInt32.TryParse(readValue, out dl_speed)) dl_speed = 0;
            m_max_dl_speed = dl_speed;
        }
    } // end of class ConfigFile

    /// <summary>
    /// Per-device settings, one instance per INI file, with no watcher or cache: each property
    /// reads the file when used.
    /// </summary>
    class DeviceConfigFile
    {
        IniFile m_iniFile;
        static string INI_SECTION_SYNC = "Sync";
        static string INI_LAST_SYNC_FILE_TIME_KEY = "LastSyncFileTime";

        //yyyyMMddHHmmss

        public string LastSyncFileTimeString
        {
            // Raw stored text with no format check; "0" stands in for a missing value, so callers
            // comparing strings get "0" before any real 14-digit stamp.
            get
            {
                string syncTimeString = m_iniFile.IniReadValue(INI_SECTION_SYNC, INI_LAST_SYNC_FILE_TIME_KEY);
                if (syncTimeString == null || syncTimeString == "")
                {
                    return "0";
                }
                else
                {
                    return syncTimeString;
                }
            }
        }

        public DateTime LastSyncFileTime
        {
            get
            {
                // Expects 14 digits split 4-2-2-2-2-2 as year, month, day, hour, minute and
                // second. Unanchored, so extra characters around them are ignored. Digits such as
                // month 13 match but make the DateTime constructor throw.
                Regex regex_last_sync = new Regex(@"(?<Year>[0-9]{4})(?<Month>[0-9]{2})(?<Day>[0-9]{2})(?<Hour>[0-9]{2})(?<Min>[0-9]{2})(?<Sec>[0-9]{2})");

                string sync_time_string = m_iniFile.IniReadValue(INI_SECTION_SYNC, INI_LAST_SYNC_FILE_TIME_KEY);

                if (sync_time_string == null || sync_time_string == "")
                {
                    // DateTime.MinValue means never synced, and is also returned when the text
                    // doesn't match.
                    return DateTime.MinValue;
                }

                Match match = regex_last_sync.Match(sync_time_string);

                if (!match.Success)
                {
                    return DateTime.MinValue;
                }

                int year = int.Parse(match.Groups["Year"].Value);
                int month = int.Parse(match.Groups["Month"].Value);
                int day = int.Parse(match.Groups["Day"].Value);
                int hour = int.Parse(match.Groups["Hour"].Value);
                int min = int.Parse(match.Groups["Min"].Value);
                int sec = int.Parse(match.Groups["Sec"].Value);

                DateTime dt_sync_time = new DateTime(year, month, day, hour, min, sec);

                return dt_sync_time;
            }

            set
            {
                // Writes the same 14-digit form the getter parses, dropping milliseconds; Kind
                // isn't stored, so the value read back has DateTimeKind.Unspecified.
                string value_str = "{0:0000}{1:00}{2:00}{3:00}{4:00}{5:00}";
                string time_string = string.Format(value_str, value.Year, value.Month, value.Day, 
                    value.Hour, value.Minute, value.Second);

                m_iniFile.IniWriteValue(INI_SECTION_SYNC, INI_LAST_SYNC_FILE_TIME_KEY, time_string);
            }
        }

        public DeviceConfigFile(string configFilePath)
        {
            // Only creates the INI handler; nothing is read until a property is used.
            m_iniFile = new IniFile(configFilePath);
        }
    }
}
