/*
 * Frees disk space under a root folder from a background thread. Start launches the thread and
 * Stop signals and joins it. On each pass the thread waits until the root is set and its drive is
 * ready. It then deletes dated third-level folders older than the keep-day limit. When free space
 * is below the size threshold, it deletes .avi and .wav files in sorted order until free space
 * passes the threshold plus an extra margin, then removes third-level folders left empty. Each
 * pass ends with the low-disk and checked events and a wait on the stop event. Property accessors
 * share a data lock, and Start and Stop share a separate lock.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.IO;
using System.Security.AccessControl;
using Ini;
namespace GvDownloader
{
    class RecycleManager
    {
        /// <summary>
        /// Null while no recycle thread runs. Start and Stop test it to decide whether to act.
        /// </summary>
        private Thread          m_recycleThread;
        /// <summary>
        /// A manual-reset event stays set once Stop sets it. The timed waits and every WaitOne(0)
        /// check in the deletion loops keep seeing it until Start resets it.
        /// </summary>
        private ManualResetEvent m_recycleStopEvent;
        private string          m_rootPath;
        private UInt32          m_recyclePeriodSec;
        private Int64           m_recycleExtraSize;

        /// <summary>
        /// Guards the setting fields that the recycle thread reads while other threads write them.
        /// </summary>
        private object          m_dataLock;
        /// <summary>
        /// Serializes Start and Stop, so two threads are never launched and Stop cannot overlap a
        /// Start.
        /// </summary>
        private object          m_funcLock;
        public string RootPath
        {
            get
            {
                lock (m_dataLock)
                {
                    return m_rootPath;
                }
            }
            set
            {
                lock (m_dataLock)
                {
                    m_rootPath = value;
                }
            }
        }

        public UInt32 RecyclePeriodSecond
        {
            get
            {
                lock (m_dataLock)
                {
                    return m_recyclePeriodSec;
                }
            }
            set
            {
                // A zero period would make the end-of-pass wait zero milliseconds, so the thread
                // would loop with no pause.
                if (value == 0)
                {
                    throw new ArgumentOutOfRangeException("period second is zero");
                }
                lock (m_dataLock)
                {
                    m_recyclePeriodSec = value;
                }
            }
        }

        public bool EnableKeepDay
        {
            get
            {
                lock (m_dataLock)
                {
                    return m_keepDayEnable;
                }
            }
            set
            {
                lock (m_dataLock)
                {
                    m_keepDayEnable = value;
                }
            }
        }
        public bool EnableSizeRecycle
        {
            get
            {
                lock (m_dataLock)
                {
                    return m_recycleSizeEnable;
                }
            }
            set
            {
                lock (m_dataLock)
                {
                    m_recycleSizeEnable = value;
                }
            }
        }

        public UInt32 KeepDay
        {
            get
            {
                lock (m_dataLock)
                {
                    return m_keepDayValue;
                }
            }
            set
            {
                // Zero is rejected here, and the thread also skips the keep-day pass when KeepDay
                // is zero.
                if (value == 0)
                    throw new ArgumentOutOfRangeException("Keepday is zero");
                lock (m_dataLock)
                {
                    m_keepDayValue = value;
                }
            }
        }

        public Int64 RecycleSize
        {
            get
            {
                lock (m_dataLock)
                {
                    return m_recycleSizeValue;
                }
            }
            set
            {
                // 1024 * 1024 * 1024 is 1,073,741,824 bytes, so the threshold is at least 1 GiB.
                if (value < 1024 * 1024 * 1024)
                    throw new ArgumentOutOfRangeException("Recycle size is smaller than 1GB");
                lock (m_dataLock)
                {
                    m_recycleSizeValue = value;
                }
            }
        }

        public Int64 MinDiskSize
        {
            get
            {
                lock (m_dataLock)
                {
                    return m_minDiskSize;
                }
            }
            set
            {
                if (value < 1024 * 1024 * 1024)
                    throw new ArgumentOutOfRangeException("Disk min size is less than 1GB");
                lock (m_dataLock)
                {
                    m_minDiskSize = value;
                }
            }
        }

        public Int64 RecycleExtraSize
        {
            get
            {
                lock (m_dataLock)
                {
                    return m_recycleExtraSize;
                }
            }
            set
            {
                // Zero is allowed and means deletion stops as soon as free space reaches
                // RecycleSize.
                if (value < 0)
                    throw new ArgumentOutOfRangeException("Recycle Extra Size is less than zero");
                lock (m_dataLock)
                {
                    m_recycleExtraSize = value;
                }
            }
        }

        private bool            m_keepDayEnable;
        private bool            m_recycleSizeEnable;
        private UInt32          m_keepDayValue;
        private Int64           m_recycleSizeValue;
        private Int64           m_minDiskSize;

        public enum RecycleActionType
        {
            RecycleActionKeepDay = 1,
            RecycleActionSize,
        }
        public delegate void OnRecycleCompletedHandler(RecycleActionType type);
        public delegate void OnRecycleErrorHandler(string targetFolder, string errMsg);
        public delegate void OnLowDiskSizeHandler(Int64 curDiskSize, Int64 minDiskSize);
        public delegate void OnRecycleCheckedHandler(Int64 freeSize);
        public event OnRecycleCompletedHandler OnRecycleCompleted;
        public event OnRecycleErrorHandler OnRecycleError;
        public event OnLowDiskSizeHandler OnLowDiskSize;
        public event OnRecycleCheckedHandler OnRecycleChecked;

        public RecycleManager()
        {
            m_dataLock          = new object();
            m_funcLock          = new object();
            m_recyclePeriodSec  = 30;
            // Integer division gives 1,073,741,824 / 5 = 214,748,364 bytes, about a fifth of a
            // GiB.
            m_recycleExtraSize  = 1024 * 1024 * 1024 / 5;
            // An empty root keeps the thread idle until a path is set.
            m_rootPath          = "";
            m_keepDayEnable     = false;
            m_recycleSizeEnable = false;
            m_keepDayValue      = 1;
            m_recycleSizeValue  = 1024 * 1024 * 1024;
            m_minDiskSize       = 1024 * 1024 * 1024;
            m_recycleThread     = null;
            m_recycleStopEvent  = new ManualResetEvent(false);
        }

        public void Start()
        {
            lock (m_funcLock)
            {
                // Calling Start again while running is a no-op.
                if (m_recycleThread != null)
                    return;
                // A previous Stop left the event set. Without this reset, the new thread would
                // exit at its first wait.
                m_recycleStopEvent.Reset();
                m_recycleThread = new Thread(_RecycleThreadProc);
                m_recycleThread.Name = "[Recycle]";
                // A background thread does not keep the process alive on exit.
                m_recycleThread.IsBackground = true;
                // Matches the caller's UI culture, so exception messages passed to OnRecycleError
                // use that culture's language.
                m_recycleThread.CurrentUICulture = System.Globalization.CultureInfo.CurrentUICulture;
                m_recycleThread.Start();
            }
        }

        public void Stop()
        {
            lock (m_funcLock)
            {
                if (m_recycleThread == null)
                    return;
                // Setting the event makes the thread's current wait and its next WaitOne(0) check
                // return true.
                m_recycleStopEvent.Set();
                // The thread gets 5000 ms to notice the event and return; if it has not, it is
                // aborted.
                if (m_recycleThread.Join(5000) != true)
                {
                    m_recycleThread.Abort();
                }
                // Clearing the field lets a later Start create a fresh thread.
                m_recycleThread = null;
            }
        }

        protected void _RecycleThreadProc()
        {
            while (true)
            {
                // An unset root is polled every second instead of every period.
                if (RootPath == "")
                {
                    Thread.Sleep(1000);
                    continue;
                }

                DriveInfo driveInfo = null;
                try
                {
                    // DriveInfo throws for a path it cannot map to a drive; that pass is skipped
                    // and retried after the period.
                    driveInfo = new DriveInfo(RootPath);
                }
                catch(Exception)
                {
                    // A true result means Stop set the event, so the thread exits. False means the
                    // period elapsed, for example 30 s becomes a 30000 ms wait.
                    if (m_recycleStopEvent.WaitOne((int)m_recyclePeriodSec * 1000))
                        return;
                    continue;
                }
                if (!driveInfo.IsReady)
                {
                    if (m_recycleStopEvent.WaitOne((int)m_recyclePeriodSec * 1000))
                        return;
                    continue;
                }


                // The age pass runs first, so the size pass, which reads free space itself, sees
                // the space it freed.
                if (EnableKeepDay == true && KeepDay != 0)
                {
                    _RecycleWithKeepDayCondition((int)KeepDay);
                }
                // Stop is checked between the two passes so a stop request does not wait through
                // the size pass.
                if (m_recycleStopEvent.WaitOne(0))
                    return;

                if (EnableSizeRecycle == true && RecycleSize > 0)
                {
                    _RecycleWithSizeCondition(RecycleSize);
                }

                // Free space is read after both passes, so the low-disk event reflects what
                // deletion could not free.
                if (driveInfo.AvailableFreeSpace < MinDiskSize)
                {
                    if (OnLowDiskSize != null)
                        OnLowDiskSize(driveInfo.AvailableFreeSpace, MinDiskSize);
                }
                // Raised after every pass that reached this point, even when nothing was deleted.
                if (OnRecycleChecked != null)
                { 
                    OnRecycleChecked(driveInfo.AvailableFreeSpace);
                }

                if (m_recycleStopEvent.WaitOne((int)m_recyclePeriodSec * 1000))
                    return;
            }

        }

        /// <summary>
        /// Deletes third-level folders whose names parse as numbers below the cutoff date written
        /// as year, month and day digits. With keepDay 1 the cutoff is yesterday, so yesterday's
        /// and today's folders stay and earlier ones go.
        /// </summary>
        private void _RecycleWithKeepDayCondition(int keepDay)
        {
            // calc [today - n day]
            DateTime deadTime = DateTime.Now;
            TimeSpan span = new TimeSpan(keepDay, 0, 0, 0);
            deadTime = deadTime.Subtract(span);

            DirectoryInfo rootDir = null;
            if (RootPath == "")
                return;
            string deadFolderPath = RootPath;

            try
            {
                rootDir = new DirectoryInfo(deadFolderPath);
            }
            catch (Exception ex)
            {
                return;
            }
            if (!rootDir.Exists)
                return;

            // A four-digit year with two-digit month and day makes an eight-digit number whose
            // numeric order matches date order.
            string strDeadRule = String.Format("{0:0000}{1:00}{2:00}", deadTime.Year, deadTime.Month, deadTime.Day);
            UInt64 recovery_dtVal = UInt64.Parse(strDeadRule);

            // DIR/{IP}/{CAM}/{DATE} ...
            bool isDirDeleted = false;
            // Expected layout: root / ip / camNN or audNN / dated folder. Only the third level is
            // compared and deleted.
            foreach (DirectoryInfo diDevice in _GetDirectories(rootDir))
            {
                // A folder can vanish between listing and this check; such folders are skipped.
                if (!diDevice.Exists)
                    continue;

                // The stop event is checked once per device folder before its subfolders are
                // scanned.
                if (m_recycleStopEvent.WaitOne(0))
                    break;

                foreach (DirectoryInfo diCamera in _GetDirectories(diDevice))
                {
                    foreach (DirectoryInfo diTarget in _GetDirectories(diCamera))
                    {
                        if (!diTarget.Exists)
                            continue;

                        UInt64 dirDateVal = 0;
                        // Names that are not plain numbers are left alone.
                        if (!UInt64.TryParse(diTarget.Name, out dirDateVal))
                        {
                            continue;
                        }
                        // This break leaves only the innermost loop. The outer loop checks the
                        // event again at the next device folder.
                        if (m_recycleStopEvent.WaitOne(0))
                            break;
                        // The comparison is strict, so the folder named for the cutoff day itself
                        // is kept.
                        if (dirDateVal < recovery_dtVal)
                        {
                            try
                            {
                                // A recursive delete removes the folder together with everything
                                // inside it.
                                diTarget.Delete(true);
                                isDirDeleted = true;
                            }
                            catch (IOException ex)
                            {
                                // Each failure is reported for that folder only, and the scan goes
                                // on with the next one.
                                if (OnRecycleError != null)
                                {
                                    OnRecycleError(diTarget.FullName, ex.Message);
                                }
                            }
                            catch (System.Security.SecurityException ex)
                            {
                                if (OnRecycleError != null)
                                {
                                    OnRecycleError(diTarget.FullName, ex.Message);
                                }
                            }
                            catch (Exception ex)
                            {
                                if (OnRecycleError != null)
                                {
                                    OnRecycleError(diTarget.FullName, ex.Message);
                                }
                            }
                        }
                    }
                }
            }

            // The completion event fires only if at least one folder was actually deleted.
            if (isDirDeleted && OnRecycleCompleted != null)
                OnRecycleCompleted(RecycleActionType.RecycleActionKeepDay);
        }

        /// <summary>
        /// Here size is the free-space threshold that triggers deletion. Once triggered, deletion
        /// continues until free space reaches size plus m_recycleExtraSize.
        /// </summary>
        private void _RecycleWithSizeCondition(Int64 size)
        {
            DriveInfo driveInfo = null;
            if (RootPath == "")
                return;
            string deadFolderPath = RootPath;

            try
            {
                driveInfo = new DriveInfo(deadFolderPath);
            }
            catch (Exception ex)
            {
                return;
            }
            if (!driveInfo.IsReady)
                return;

            // With enough free space the pass ends before any file is listed.
            if (driveInfo.AvailableFreeSpace >= size)
            {
                driveInfo = null;
                return;
            }


            string[] filesAvi = null;
            string[] filesWav = null;
            try
            {
                // The whole tree under the root is searched; any error while listing ends the pass
                // without deleting.
                filesAvi = Directory.GetFiles(deadFolderPath, "*.avi", SearchOption.AllDirectories);
            }
            catch (Exception ex)
            {
                driveInfo = null;
                return;
            }
            try
            {
                filesWav = Directory.GetFiles(deadFolderPath, "*.wav", SearchOption.AllDirectories);
            }
            catch (Exception ex)
            {
                driveInfo = null;
                return;
            }

            if (m_recycleStopEvent.WaitOne(0))
                return;

            List<string> files = new List<string>();
            if (filesAvi != null)
                files.AddRange(filesAvi);
            filesAvi = null;
            if (filesWav != null)
                files.AddRange(filesWav);
            filesWav = null;
            if (files.Count == 0)
            {
                driveInfo = null;
                return;
            }
            // Files are ordered by GvFileNameComparer, and those at the front are deleted first.
            files.Sort(new GvFileNameComparer());

            if (m_recycleStopEvent.WaitOne(0))
                return;

            bool isFileDeleted = false;
            // The condition reads free space again after each delete. With size 1,073,741,824 and
            // the default extra 214,748,364, deletion starts below the first value and stops at
            // 1,288,490,188 bytes or when the list runs out.
            for (int i = 0; driveInfo.AvailableFreeSpace < (size + m_recycleExtraSize) && i < files.Count; i++)
            {
                if (m_recycleStopEvent.WaitOne(0))
                    return;

                try
                {
                    File.Delete(files[i]);
                    isFileDeleted = true;
                }
                catch (Exception ex)
                {
                    if (OnRecycleError != null)
                    {
                        OnRecycleError(files[i], ex.Message);
                    }
                }
            }
            files = null;

            // File deletions can leave dated folders empty. Only empty third-level folders are
            // removed here; empty device and camera folders stay.
            DirectoryInfo di = new DirectoryInfo(deadFolderPath);
            foreach (DirectoryInfo diDevice in _GetDirectories(di))
            {
                if (!diDevice.Exists)
                    continue;

                if(m_recycleStopEvent.WaitOne(0))
                    break;

                foreach (DirectoryInfo diCamera in _GetDirectories(diDevice))
                {
                    foreach (DirectoryInfo diChild in _GetDirectories(diCamera))
                    {
                        try
                        {
                            // Only a folder with neither subfolders nor files is deleted.
                            if (diChild.GetDirectories().Length == 0 && diChild.GetFiles().Length == 0)
                                diChild.Delete(true);
                        }
                        catch (Exception ex)
                        {
                            if (OnRecycleError != null)
                            {
                                OnRecycleError(diChild.FullName, ex.Message);
                            }
                        }
                    }
                }
            }

            // The completion event fires only if at least one file was deleted, not for folder
            // removals alone.
            if (isFileDeleted && OnRecycleCompleted != null)
                OnRecycleCompleted(RecycleActionType.RecycleActionSize);
        }

        /// <summary>
        /// The subfolders of dir. A folder that is gone or denied by the time it is read is
        /// reported and gives none, so the scan moves on.
        /// </summary>
        private DirectoryInfo[] _GetDirectories(DirectoryInfo dir)
        {
            try
            {
                return dir.GetDirectories();
            }
            catch (Exception ex)
            {
                if (OnRecycleError != null)
                {
                    OnRecycleError(dir.FullName, ex.Message);
                }
                return new DirectoryInfo[0];
            }
        }
    }
}
