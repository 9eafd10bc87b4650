using System;
using System.Collections.Generic;
using System.IO;
using NativeWrapper;

namespace GvDownloader
{
    /// <summary>
    /// One file on a device's card waiting to be synced. As a comparer it puts the oldest
    /// FileTime first, the order in which LastSyncFileTime moves forward. Whether the file is
    /// synced already is not kept: the queue holds only files still to fetch.
    /// </summary>
    internal class GvDeviceFile : IComparer<GvDeviceFile>
    {
        private string m_remotePath;
        private string m_fileName;
        private UInt64 m_fileSize;
        private DateTime m_fileTime;
        private bool m_isAudio;
        private int m_camIndexOneBased;

        public string RemotePath { get { return m_remotePath; } }
        public string FileName { get { return m_fileName; } }
        public UInt64 FileSize { get { return m_fileSize; } }
        public DateTime FileTime { get { return m_fileTime; } }
        public bool IsAudio { get { return m_isAudio; } }
        public int CamIndexOneBased { get { return m_camIndexOneBased; } }

        public GvDeviceFile(CDeviceFile file)
            : this(file.filepath, file.filename, file.file_size, file.file_datetime, file.isAudio, file.camIndexOneBased, false)
        {
        }

        public GvDeviceFile(string remotePath, string fileName, UInt64 fileSize, DateTime fileTime, bool isAudio, int camIndexOneBased, bool synced)
        {
            m_remotePath = remotePath;
            m_fileName = fileName;
            m_fileSize = fileSize;
            m_fileTime = fileTime;
            m_isAudio = isAudio;
            m_camIndexOneBased = camIndexOneBased;
        }

        public int Compare(GvDeviceFile x, GvDeviceFile y)
        {
            return x.FileTime.CompareTo(y.FileTime);
        }
    }

    internal class GvDeviceStatus
    {
        public UInt32 unsync_file_count;
        public UInt64 unsync_file_size;
        public UInt32 dl_speed;
        public DEVICE_STATUS device_status;
        public DateTime last_sync_file_time;
    }

    /// <summary>
    /// Orders recordings in the store (root\ip\camNN\yyyyMMdd\name) oldest first: by their date
    /// folder, then by name, then by the whole path.
    /// </summary>
    internal class GvFileNameComparer : IComparer<string>
    {
        public int Compare(string x, string y)
        {
            int result = string.CompareOrdinal(Path.GetFileName(Path.GetDirectoryName(x)), Path.GetFileName(Path.GetDirectoryName(y)));
            if (result == 0) result = string.CompareOrdinal(Path.GetFileName(x), Path.GetFileName(y));
            return result != 0 ? result : string.CompareOrdinal(x, y);
        }
    }
}
