/*
 * Downloads recorded files from one networked recording device into a local folder tree, either on
 * demand or on a repeating timer. The constructor starts a list thread (AutoSyncProc), a download
 * thread (DownloadThreadProc) and a one-second timer (SpeedCountProc). The list thread waits on
 * m_auto_sync_event, then calls UpdateFileList to ask the device for files newer than the last
 * synced time and queue them in m_fileList. The download thread takes files from the head of that
 * queue and passes each to DownloadFile, putting the file back at the head when the failure is
 * retryable. The threads share m_fileList (locked on itself), m_cur_status and the pause, stop and
 * exit flags; the byte counters shared with the timer are guarded by m_syncLock and enforce a
 * per-second speed cap.
 */
using System;
using System.IO;
using System.Net;
using System.Diagnostics;
using System.Threading;
using System.Collections.Generic;
using NativeWrapper;

namespace GvDownloader
{
    /// <summary>
    /// Owns two background threads and a timer for one device channel; all three start in the
    /// constructor and are stopped by Dispose.
    /// </summary>
    internal class GvDevice : IDisposable
    {
        /// <summary>
        /// Raised from the download thread with an error kind, a detail text and this device, so
        /// handlers run on that thread rather than on the UI thread.
        /// </summary>
        public event GvErrorHandler OnGvError;

        #region ThreadFunction
        /// <summary>
        /// Set by SyncStop and cleared by SyncStart; only the download thread reads it, so list
        /// refreshes still run while it is set.
        /// </summary>
        private bool m_stopSync;
        /// <summary>
        /// Set only by Dispose; both threads poll it to leave their loops.
        /// </summary>
        private bool m_exit;
        /// <summary>
        /// While set, the download loop idles, DownloadFile abandons a transfer as retryable, and
        /// AutoSyncProc skips refreshes.
        /// </summary>
        private bool m_pause;

        private Thread m_auto_sync_thread;
        /// <summary>
        /// Manual-reset event: SyncStart, StartAutoSync and Dispose set it; AutoSyncProc resets it
        /// after each pass, otherwise its wait would return at once and the loop would spin.
        /// </summary>
        private ManualResetEvent m_auto_sync_event;
        /// <summary>
        /// Seconds between timed list refreshes; Int32.MaxValue marks "no timed refresh" and
        /// becomes an infinite wait.
        /// </summary>
        private Int32 m_auto_sync_period_second;

        private Thread m_dl_thread;
        /// <summary>
        /// Guards m_last_trans_bytes and m_trans_speed, which the download thread and the timer
        /// callback both update.
        /// </summary>
        private Object m_syncLock;

        private Timer m_speed_count_timer;
        /// <summary>
        /// Bytes received in the current one-second window; SpeedCountProc zeroes it on every tick.
        /// </summary>
        private UInt64 m_last_trans_bytes;
        /// <summary>
        /// Bytes received during the last complete second, reported by GetStatus as the download
        /// speed.
        /// </summary>
        private UInt32 m_trans_speed;
        /// <summary>
        /// Bytes still to receive for the file in progress; zero between files, which GetStatus
        /// uses to decide whether to count one extra pending file.
        /// </summary>
        private UInt64 m_cur_downloading_size;
        #endregion  // ThreadFunction;

        #region SyncControl
        /// <summary>
        /// Queue of files waiting to download, kept sorted by the GvDeviceFile comparer; the list
        /// object also serves as its own lock.
        /// </summary>
        private List<GvDeviceFile> m_fileList;
        /// <summary>
        /// Written by UpdateFileList with the newest file time seen in a refresh.
        /// </summary>
        private DateTime m_lastFileTime;
        /// <summary>
        /// Per-second byte budget for DownloadFile, recomputed by SpeedCountProc on every tick from
        /// ConfigFile.MaxDownloadSpeedKB.
        /// </summary>
        private UInt64 m_max_dl_speed;
        /// <summary>
        /// Written by both threads without a lock; GetStatus reads whichever value was stored last.
        /// </summary>
        private DEVICE_STATUS m_cur_status;
        #endregion

        #region DeviceConfigProperty
        private String m_id;
        private String m_ip;
        private UInt16 m_http_port;
        private String m_password;
        /// <summary>
        /// Sent on each request as CNVRCameraInfo.nvr_channel_zero_based.
        /// </summary>
        private UInt16 m_cam_index_zero;
        private Int16 m_nIndex;
        #endregion

        #region File
        /// <summary>
        /// Per-device ini file named after the IP in the startup folder; its LastSyncFileTime is
        /// the lower bound for list queries and is moved forward after each successful download.
        /// </summary>
        private DeviceConfigFile m_configFile;
        #endregion

        public String IP  { get { return m_ip;  } }
        public UInt16 Port { get { return m_http_port;  } }
        /// <summary>
        /// Copied into CNVRCameraInfo.nIndex on every list and token request.
        /// </summary>
        public Int16 nIndex { get { return m_nIndex; } set { m_nIndex = value; } }

        /// <summary>
        /// Threads start immediately, but nothing syncs until SyncStart or StartAutoSync sets the
        /// event: the period starts at the no-timeout marker and the queue starts empty.
        /// </summary>
        public GvDevice(String ip, UInt16 http_port, UInt16 cam_index_zero, Int16 nIndex)
        {
            m_configFile = new DeviceConfigFile(String.Format("{0}\\{1}.ini", System.Windows.Forms.Application.StartupPath, ip));
            m_syncLock = new Object();
            m_cur_status = DEVICE_STATUS.DEVICE_STATUS_IDLE;

            m_stopSync = false;
            m_exit = false;
            m_pause = false;

            m_ip = ip;
            m_http_port = http_port;
            m_cam_index_zero = cam_index_zero;
            m_nIndex = nIndex;

            m_fileList = new List<GvDeviceFile>();
            m_auto_sync_period_second = Int32.MaxValue;
            m_auto_sync_event = new ManualResetEvent(false);
            m_auto_sync_thread = new Thread(AutoSyncProc);
            m_auto_sync_thread.IsBackground = true ;
            m_auto_sync_thread.CurrentUICulture = System.Globalization.CultureInfo.CurrentUICulture;
            m_auto_sync_thread.Start();

            m_max_dl_speed = 0;
            m_trans_speed = 0;
            m_last_trans_bytes = 0;
            m_cur_downloading_size = 0;
            // Due time 0 and period 1000 ms, so the speed window is one second and the first byte
            // budget is set right away.
            m_speed_count_timer = new Timer(new TimerCallback(SpeedCountProc), null, 0, 1000);
            
            m_dl_thread = new Thread(DownloadThreadProc, 1024);
            m_dl_thread.IsBackground = true;
            m_lastFileTime = new DateTime(1900, 1, 1);
            m_dl_thread.CurrentUICulture = new System.Globalization.CultureInfo("zh-TW");
            m_dl_thread.Start();
        }

        ~GvDevice()
        {
            Dispose();
        }
        /// <summary>
        /// Shutdown order matters: the timer goes first, then m_exit is raised so both loops can
        /// end, each thread gets up to 3 s to exit before Abort, and the queue is cleared last.
        /// </summary>
        public void Dispose()
        {
            // release control thread
            if( m_speed_count_timer != null )
            {
                m_speed_count_timer.Dispose();
                m_speed_count_timer = null;
            }
            
            // Must precede the joins; without it neither loop would end, and each Join would use
            // its full 3 s before Abort.
            m_exit = true;

            if (m_dl_thread != null)
            {
                m_dl_thread.Join(3000);
                m_dl_thread.Abort();
            }
            m_dl_thread = null;

            // Wakes AutoSyncProc from a possibly infinite WaitOne so it can see m_exit.
            m_auto_sync_event.Set();
            if (m_auto_sync_thread != null)
            {
                m_auto_sync_thread.Join(3000);
                m_auto_sync_thread.Abort();
            }
            m_auto_sync_thread = null;

            m_fileList.Clear();
            m_fileList = null;

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Clears the stop flag and wakes the list thread for an immediate refresh.
        /// </summary>
        public bool SyncStart()
        {
            m_stopSync = false;
            m_auto_sync_event.Set();
            return true;
        }

        /// <summary>
        /// The download thread checks this flag only before taking the next file, so a file already
        /// in transfer finishes, and list refreshes continue.
        /// </summary>
        public bool SyncStop()
        {
            m_stopSync = true;
            return true;
        }

        /// <summary>
        /// Totals the queue under its lock and adds the file in progress. Example: queued files of
        /// 10 MB and 5 MB with 3 MB still to receive give a count of 3 and a size of 18 MB.
        /// </summary>
        public GvDeviceStatus GetStatus()
        {
            GvDeviceStatus status = new GvDeviceStatus();
            
            UInt64 total_unsync_file_size = 0;
            UInt32 total_unsync_file_count = 0;
            lock (m_fileList)
            {
                foreach (GvDeviceFile file in m_fileList)
                {
                    total_unsync_file_size += file.FileSize;
                    total_unsync_file_count++;
                }
            }
            status.unsync_file_count = total_unsync_file_count + (UInt32)(m_cur_downloading_size > 0 ? 1: 0);
            status.unsync_file_size = total_unsync_file_size + m_cur_downloading_size;
            status.dl_speed = m_trans_speed;
            status.device_status = m_cur_status;
            status.last_sync_file_time = m_configFile.LastSyncFileTime;

            return status;
        }

        /// <summary>
        /// Setting the event triggers a refresh at once. After a completed refresh AutoSyncProc
        /// replaces the period with the ConfigFile setting, so periodSecond governs only waits that
        /// follow skipped passes.
        /// </summary>
        public bool StartAutoSync(UInt32 periodSecond)
        {
            m_auto_sync_period_second = (Int32)periodSecond;
            m_auto_sync_event.Set();
            return true;
        }

        /// <summary>
        /// Does not wake the thread: a wait already in progress keeps its old timeout, and a
        /// refresh after it sets the period from ConfigFile again.
        /// </summary>
        public bool StopAutoSync()
        {
            m_auto_sync_period_second = Int32.MaxValue;
            return true;
        }

        public void Pause(bool bPause)
        {
            m_pause = bPause;
        }

        #region SyncFunction
        /// <summary>
        /// Runs on a thread-pool thread each second and turns the window counter into bytes per
        /// second. Zeroing the counter also releases DownloadFile's throttle wait. A limit of 0
        /// means unlimited (Int32.MaxValue bytes); 512 KB gives 524,288 bytes per second.
        /// </summary>
        private void SpeedCountProc(object state)
        {
            lock (m_syncLock)
            {
                m_trans_speed = (UInt32)m_last_trans_bytes;
                m_last_trans_bytes = 0; 
            }
            m_max_dl_speed = ConfigFile.MaxDownloadSpeedKB == 0 ? Int32.MaxValue : ConfigFile.MaxDownloadSpeedKB * 1024;
        }

        /// <summary>
        /// Loops until m_exit, waiting on the event or the period. A pass is skipped while paused
        /// or while a file is downloading; otherwise it refreshes the queue and sets the next
        /// period from ConfigFile.
        /// </summary>
        private void AutoSyncProc()
        {
            while (!m_exit)
            {
                // Caps periods whose milliseconds would pass Int32 (about 24.8 days), so the
                // seconds-to-milliseconds product below stays within Int32. The Int32.MaxValue
                // "no auto sync" marker waits with no timeout. SyncStart and StartAutoSync still
                // wake the wait early through the event.
                if (m_auto_sync_period_second > Int32.MaxValue / 1000 && m_auto_sync_period_second != Int32.MaxValue)
                {
                    // Example: 3,000,000 s exceeds 2,147,483, so it is capped to 2,147,483 s,
                    // which is 2,147,483,000 ms.
                    m_auto_sync_period_second = Int32.MaxValue / 1000;
                }
                m_auto_sync_event.WaitOne(m_auto_sync_period_second == Int32.MaxValue ? Timeout.Infinite : m_auto_sync_period_second * 1000);

                if (m_exit) return;

                // Resetting here drops the wake request instead of keeping it for later; the next
                // refresh comes from the timeout or a new Set.
                if (m_pause)
                {
                    m_auto_sync_event.Reset();
                    continue;
                }
                // wait until downloading completely
                if (m_cur_status == DEVICE_STATUS.DEVICE_STATUS_SYNC_FILE)
                {
                    m_auto_sync_event.Reset();
                    continue;
                }

                // GetStatus shows SYNC_LIST during the device query; UpdateFileList then replaces
                // it with SYNC_FILE, SYNC_COMPLETE, NOT_SUPPORT or SYNC_FAIL.
                m_cur_status = DEVICE_STATUS.DEVICE_STATUS_SYNC_LIST;
                UpdateFileList();

                // Any Set that arrived during the refresh is discarded here.
                m_auto_sync_event.Reset();
                // Minutes become seconds (30 gives 1800); a value above Int32.MaxValue is clamped
                // to the marker, which turns timed refresh off.
                if (ConfigFile.AutoSyncEnable)
                    m_auto_sync_period_second = (Int32)(ConfigFile.AutoSyncPeriodMin > Int32.MaxValue ? Int32.MaxValue : ConfigFile.AutoSyncPeriodMin * 60);
                else
                    m_auto_sync_period_second = Int32.MaxValue;

            }
        }
        /// <summary>
        /// Idles in one-second steps while paused, stopped or without a storage root. Otherwise it
        /// takes the queue head and downloads it. On success it advances LastSyncFileTime; on a
        /// retryable failure it requeues the file and waits up to 30 s.
        /// </summary>
        private void DownloadThreadProc()
        {
            System.Threading.Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.CurrentUICulture;
            while (true)
            {
                if (m_exit) return;
                if (m_pause)
                {
                    Thread.Sleep(1000);
                    continue;
                }
                if (m_stopSync)
                {
                    Thread.Sleep(1000);
                    continue;
                }
                // With no storage root there is nowhere to save, so the queue is left untouched.
                if (ConfigFile.StorageRootPath == "")
                {
                    Thread.Sleep(1000);
                    continue;
                }
                GvDeviceFile file = null;
                // Taking the head under the lock keeps GetStatus and UpdateFileList consistent. An
                // empty queue while the status is SYNC_FILE means the last file just finished.
                lock (m_fileList)
                {
                    if (m_fileList.Count > 0)
                    {
                        file = m_fileList[0];
                        m_fileList.RemoveAt(0);
                    }
                    else
                    {
                        // complete
                        if (m_cur_status == DEVICE_STATUS.DEVICE_STATUS_SYNC_FILE)
                        {
                            m_cur_status = DEVICE_STATUS.DEVICE_STATUS_SYNC_COMPLETE;
                        }
                    }
                }

                if (file == null)
                {
                    if (m_exit) return;
                    Thread.Sleep(1000);
                    continue;
                }
                m_cur_status = DEVICE_STATUS.DEVICE_STATUS_SYNC_FILE;
                // Starts at the full size; DownloadFile lowers it to the bytes left after any
                // resume point.
                m_cur_downloading_size = file.FileSize;

                // True by default; DownloadFile clears it for files that cannot succeed (name
                // escaping the folder, 404 or 403), and those are dropped.
                bool bRetry = true;
                if (!DownloadFile(file, ref bRetry))
                {
                    lock (m_fileList)
                    {
                        // Reinserting at the head makes the same file the next attempt, keeping
                        // the queue in time order.
                        if (bRetry)
                        m_fileList.Insert(0, file);
                    }
                    m_cur_downloading_size = 0;
                    if (bRetry)
                    {
                        // retry after 30 s
                        for (int i = 0; i < 30; ++i)
                        {
                            // Thirty one-second sleeps rather than one long sleep, so exit is seen
                            // within a second; pause breaks out early and the outer loop idles
                            // instead.
                            Thread.Sleep(1000);

                            if (m_exit) return;
                            if (m_pause) break;
                        }
                    }
                }
                else
                {
                    // 忽略10分鐘
                    m_configFile.LastSyncFileTime = file.FileTime.Subtract(TimeSpan.FromMinutes(10));
                    // The stored LastSyncFileTime is ten minutes before this file's time, so the
                    // next query covers that margin again; copies already complete on disk are
                    // filtered out by UpdateFileList.
                    m_cur_downloading_size = 0;
                    if (m_exit) return;
                    Thread.Sleep(100);
                }
            }
        }
        /// <summary>
        /// Queries the device for files from LastSyncFileTime on, using the receive timeout. On
        /// failure it only sets the status and returns false, leaving the queue as it was. On
        /// success it merges new entries and sorts the whole queue.
        /// </summary>
        private bool UpdateFileList()
        {
            NVRUtil util = new NVRUtil();
            CNVRCameraInfo tmp_info = new CNVRCameraInfo();
            tmp_info.ip = this.m_ip;
            tmp_info.port = this.m_http_port;
            tmp_info.nvr_channel_zero_based = (short)m_cam_index_zero;
            tmp_info.nIndex = m_nIndex;

            DateTime greaterFileTime = m_configFile.LastSyncFileTime;

            WebExceptionStatus status = WebExceptionStatus.Success;
            string strAdditionInfo = "";
            Trace.WriteLine("Start sync file list");
            List<CDeviceFile> fileList = util.GetDeviceFileList(tmp_info, ref status, ref strAdditionInfo, ConfigFile.RecvTimeoutSec * 1000, m_configFile.LastSyncFileTimeString);
            Trace.WriteLine("End sync file list");

            if ( status != WebExceptionStatus.Success )
            {
                if ( status == WebExceptionStatus.ProtocolError )
                {
                    m_cur_status = DEVICE_STATUS.DEVICE_STATUS_NOT_SUPPORT;
                }
                else
                {
                    m_cur_status = DEVICE_STATUS.DEVICE_STATUS_SYNC_FAIL;
                }
                return false ;
            }

            lock (m_fileList)
            {
                foreach(CDeviceFile tmp_file in fileList)
                {
                    if (tmp_file.isAudio && !ConfigFile.DownloadAudio ) continue;
                    // bexist stays true only when the file should be queued; a queue entry with
                    // the same name and size, or a complete local copy, clears it.
                    bool bexist = true;
                    foreach( GvDeviceFile file in m_fileList )
                    {
                        if (file.FileSize == tmp_file.file_size && file.FileName == tmp_file.filename )
                        {
                            bexist = false;
                            break;
                        }
                    }

                    // Layout is root\ip\camNN or audNN\yyyyMMdd\filename; it must match the folder
                    // DownloadFile builds, or finished files would be queued again.
                    string target_full_name = String.Format("{0}\\{1}\\{2}\\{3}", ConfigFile.StorageRootPath, m_ip, tmp_file.isAudio ? String.Format("aud{0:00}", tmp_file.camIndexOneBased):String.Format("cam{0:00}", tmp_file.camIndexOneBased), String.Format("{0:0000}{1:00}{2:00}", tmp_file.file_datetime.Year, tmp_file.file_datetime.Month, tmp_file.file_datetime.Day) + "\\" + tmp_file.filename);
                    FileInfo file_info = new FileInfo(target_full_name);
                    if (file_info.Exists && file_info.Length == (Int64)tmp_file.file_size)
                    {
                        bexist = false;
                    }

                    // Files older than the last synced time are skipped and do not affect
                    // greaterFileTime.
                    if (tmp_file.file_datetime < m_configFile.LastSyncFileTime) continue;
                    if (greaterFileTime < tmp_file.file_datetime)
                    {
                        greaterFileTime = tmp_file.file_datetime;
                    }

                    if( bexist )
                    {
                        GvDeviceFile file = new GvDeviceFile(tmp_file);
                        m_fileList.Add(file);
                    }
                }
                // The blank entry serves only as the comparer object for Sort.
                GvDeviceFile cmp = new GvDeviceFile("", "", 0, DateTime.Now, false, 0, false);
                m_fileList.Sort(cmp);
                m_lastFileTime = greaterFileTime;
                // The status reflects the whole queue, including entries left from earlier
                // refreshes.
                if (m_fileList.Count > 0) m_cur_status = DEVICE_STATUS.DEVICE_STATUS_SYNC_FILE; else m_cur_status = DEVICE_STATUS.DEVICE_STATUS_SYNC_COMPLETE;
            }

            return true;
        }
        /// <summary>
        /// Returns true once the file is complete on disk, whether it was already there or has just
        /// been transferred. On false, bRetry tells the caller whether to requeue. Steps: get a
        /// token, build the URL and folder, check free space, then run a ranged GET with a
        /// throttled copy.
        /// </summary>
        private bool DownloadFile(GvDeviceFile file, ref bool bRetry)
        {
            NVRUtil util = new NVRUtil();
            CNVRCameraInfo tmp_info = new CNVRCameraInfo();
            tmp_info.ip = this.m_ip;
            tmp_info.port = this.m_http_port;
            tmp_info.nvr_channel_zero_based = (short)this.m_cam_index_zero;
            tmp_info.nIndex = m_nIndex;

            // get download token
            WebExceptionStatus status = WebExceptionStatus.SendFailure;
            string strAdditionInfo = "";
            Trace.WriteLine("Begin Get Download Token......");
            string strDownloadURL = util.GetDeviceFileDownloadToken(tmp_info, file.RemotePath + "/" + file.FileName, ref status, ref strAdditionInfo, ConfigFile.RecvTimeoutSec * 1000);
            Trace.WriteLine("Begin Get Download Token...end");
            // A missing token is always retryable; only non-protocol failures are reported as
            // network errors.
            if (strDownloadURL == null)
            {
                if (status == WebExceptionStatus.ProtocolError)
                {
                    bRetry = true;
                }
                else
                {
                    if (OnGvError != null) OnGvError(SYNC_ERROR.SYNC_ERROR_NETWORK, strAdditionInfo, this);
                    bRetry = true;
                }
                return false;
            }

            String url = String.Format("http://{0}:{1}{2}", m_ip, m_http_port, strDownloadURL);

            // create directory
            string save_directory = String.Format("{0}\\{1}\\{2}\\{3}", ConfigFile.StorageRootPath, m_ip, file.IsAudio? String.Format("aud{0:00}", file.CamIndexOneBased) : String.Format("cam{0:00}", file.CamIndexOneBased), String.Format("{0:0000}{1:00}{2:00}", file.FileTime.Year, file.FileTime.Month, file.FileTime.Day));
            // Rejects names that resolve outside save_directory, for example through "..\"; such
            // files are dropped without retry.
            if (!IsPathInsideDirectory(save_directory, save_directory + "\\" + file.FileName))
            {
                if (OnGvError != null) OnGvError(SYNC_ERROR.SYNC_ERROR_OTHER, file.FileName, this);
                bRetry = false;
                return false;
            }
            try
            {
                // Directory errors are ignored here; if the folder is missing, opening the
                // FileStream below throws into the general handler as a retryable error.
                CreateDirectoryEx(new DirectoryInfo(save_directory));
            }
            catch (Exception)
            {

            }
            Stream respStream = null;
            FileStream writeFileStream = null;
            // calculate resume point
            FileInfo file_info = new FileInfo(save_directory + "\\" + file.FileName);
            // A complete local copy counts as success without any network transfer, so the caller
            // still advances LastSyncFileTime.
            if (file_info.Exists && file_info.Length == (Int64)file.FileSize)
                return true;

            try
            {

                // Resumes from the length already on disk. Example: a 40 MB file with 15 MB
                // present asks for bytes from 15 MB on, and 25 MB remain.
                int startPoint = Convert.ToInt32(file_info.Exists ? file_info.Length : 0);
                m_cur_downloading_size = file.FileSize - (UInt64)startPoint;

                DriveInfo drive = new DriveInfo(save_directory);
                // Needs the remaining bytes plus a 100 MiB (104,857,600-byte) margin free on the
                // target drive.
                if (drive.AvailableFreeSpace < (Int64)(m_cur_downloading_size + 1024 * 1024 * 100))
                {
                    if (OnGvError != null) OnGvError(SYNC_ERROR.SYNC_ERROR_DISK_FULL, "", this);
                    bRetry = true;
                    return false;
                }

                // connect
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.AddRange(startPoint);
                request.Credentials = CredentialCache.DefaultCredentials;
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();

                Int64 respTotalByte = response.ContentLength;

                respStream = response.GetResponseStream();
                if (respStream.CanTimeout)
                {
                    respStream.ReadTimeout = ConfigFile.RecvTimeoutSec * 1000;
                }
                // Create truncates for a fresh start; Append places the ranged data after the
                // bytes already present.
                if (startPoint == 0)
                {
                    writeFileStream = new FileStream(save_directory + "\\" + file.FileName, FileMode.Create, FileAccess.Write, FileShare.None);
                }
                else
                {
                    writeFileStream = new FileStream(save_directory + "\\" + file.FileName, FileMode.Append, FileAccess.Write, FileShare.None);
                }
                if (writeFileStream.CanTimeout)
                {
                    writeFileStream.WriteTimeout = 1000 * 10;
                }
                {
                    Int32 totalReadByte = 0;
                    byte[] downBuffer = new byte[1024 * 128];
                    while (true)
                    {
                        if (m_pause)
                        {
                            bRetry = true;
                            return false;
                        }
                        // The read is capped to the smaller of 128 KiB and the budget left this
                        // second. Example: a 524,288-byte limit with 500,000 used allows 24,288.
                        Int32 nLimit = (Int32)(m_max_dl_speed - m_last_trans_bytes);
                        totalReadByte = respStream.Read(downBuffer, 0, nLimit > downBuffer.Length ? downBuffer.Length : nLimit);
                        // A zero-byte read marks the end of the response stream, which ends the
                        // copy with success.
                        if (totalReadByte <= 0) break;
                        lock (m_syncLock)
                        {
                            m_last_trans_bytes += (UInt32)totalReadByte;
                            // The guard stops the unsigned counter from wrapping if the device
                            // sends more bytes than expected.
                            if (m_cur_downloading_size >= (UInt32)totalReadByte)
                                m_cur_downloading_size -= (UInt32)totalReadByte;
                        }
                        m_cur_status = DEVICE_STATUS.DEVICE_STATUS_SYNC_FILE;
                        try
                        {
                            writeFileStream.Write(downBuffer, 0, totalReadByte);
                        }
                        catch (Exception e)
                        {
                            if (OnGvError != null) OnGvError(SYNC_ERROR.SYNC_ERROR_DISK, "[Download]" + e.Message, this);
                            bRetry = true;
                            return false;
                        }

                        // Sleeps in 50 ms steps until SpeedCountProc zeroes the window, which
                        // keeps nLimit positive for the next read.
                        while (true)
                        {
                            bool bOK = false;
                            lock (m_syncLock)
                            {
                                if (m_max_dl_speed > m_last_trans_bytes)
                                    bOK = true;
                            }
                            if (!bOK)
                                Thread.Sleep(50);
                            else
                                break;
                        }

                        // Checked after each chunk; the partial file stays on disk for a later
                        // resume.
                        if (m_exit)
                        {
                            bRetry = true;
                            return false;
                        }
                    }
                    downBuffer = null;
                }
            }
            catch (WebException webEx)
            {
                // 404 or 403 drops the file; any other HTTP status is reported and retried.
                if (webEx.Status == WebExceptionStatus.ProtocolError && webEx.Response != null)
                {
                    HttpWebResponse resp = (HttpWebResponse)webEx.Response;
                    if (resp.StatusCode == HttpStatusCode.NotFound || resp.StatusCode == HttpStatusCode.Forbidden)
                    {
                        if (OnGvError != null) OnGvError(SYNC_ERROR.SYNC_ERROR_REMOTE_FILE_NOT_EXIST, file.FileName, this);
                        bRetry = false;
                    }
                    else
                    {
                        if (OnGvError != null) OnGvError(SYNC_ERROR.SYNC_ERROR_OTHER, webEx.Message, this);
                         bRetry = true;
                    }
                    // Frees the connection to the device for the next request.
                    resp.Close();
                }
                else
                {
                    if (OnGvError != null) OnGvError(SYNC_ERROR.SYNC_ERROR_NETWORK, "[Download]" + webEx.Message, this);
                    bRetry = true;
                }
                return false;
            }
            catch (Exception e)
            {
                if (OnGvError != null) OnGvError(SYNC_ERROR.SYNC_ERROR_OTHER, e.Message, this);
                bRetry = true;
                return false;
            }
            finally
            {
                // Runs on every return path, including the early returns inside the loop, so the
                // partial file is closed before any retry appends to it.
                if (respStream != null) respStream.Close();
                if (writeFileStream != null) writeFileStream.Close();
            }
            return true;
        }
        #endregion


        #region Utility
        /// <summary>
        /// Both paths go through GetFullPath; the base gets exactly one trailing separator so
        /// "C:\a\b" does not match "C:\a\bc\x", and the length check rejects the directory itself.
        /// Any exception gives false.
        /// </summary>
        private static bool IsPathInsideDirectory(string directory, string path)
        {
            try
            {
                string baseFull = Path.GetFullPath(directory).TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
                string full = Path.GetFullPath(path);
                return full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase) && full.Length > baseFull.Length;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Recurses to the root first and then creates each missing level on the way down.
        /// </summary>
        public static void CreateDirectoryEx(DirectoryInfo dirInfo)
        {
            if (dirInfo.Parent != null) 
                CreateDirectoryEx(dirInfo.Parent);
            if (!dirInfo.Exists) 
                dirInfo.Create();
        }
        #endregion
    }
}
