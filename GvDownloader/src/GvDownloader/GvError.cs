/*
 * Defines the status and error codes reported while syncing a device, and the delegate that passes
 * an error code, its message and the reporting device.
 */
namespace GvDownloader
{
    public enum DEVICE_STATUS
    {
        DEVICE_STATUS_IDLE = 0,
        DEVICE_STATUS_SYNC_LIST,
        DEVICE_STATUS_SYNC_FILE,
        DEVICE_STATUS_NOT_SUPPORT,
        DEVICE_STATUS_SYNC_FAIL,
        DEVICE_STATUS_SYNC_COMPLETE,
    }
    public enum SYNC_ERROR
    {
        /// <summary>
        /// Success is zero; the other codes count up from it in the order declared.
        /// </summary>
        SYNC_ERROR_SUCCESS = 0,
        SYNC_ERROR_UNSUPPORT,
        SYNC_ERROR_NETWORK,
        SYNC_ERROR_DISK,
        SYNC_ERROR_DISK_FULL,
        SYNC_ERROR_REMOTE_FILE_NOT_EXIST,
        SYNC_ERROR_OTHER,
    }
    internal delegate void GvErrorHandler(SYNC_ERROR err, string msg, GvDevice sender);
}
