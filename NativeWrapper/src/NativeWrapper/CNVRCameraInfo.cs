using System;

namespace NativeWrapper
{
	/// <summary>
	/// One camera of the NVR's list. nIndex is the camera's place in that list and can change
	/// while the camera stays; cameras are matched on ip and port.
	/// </summary>
	public class CNVRCameraInfo
	{
		public string ip;
		public UInt16 port;
		public Int16 nvr_channel_zero_based;
		public Int16 nIndex;
	}

	/// <summary>
	/// One recording on a camera's SD card, as the camera lists it. filepath is the folder on the
	/// card, without a trailing slash.
	/// </summary>
	public class CDeviceFile
	{
		public string filename;
		public string filepath;
		public UInt64 file_size;
		public DateTime file_datetime;
		public bool isAudio;
		public int camIndexOneBased;
	}
}
