using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Json;
using System.Xml;
using System.Xml.Linq;
using Microsoft.Win32;

namespace NativeWrapper
{
	public partial class NVRUtil
	{
		/// <summary>
		/// The NVR keeps one subkey per camera under this key, each with the values IP (string),
		/// Port and Channel (zero-based, both DWORD). The subkeys are read in name order, and that
		/// order is the camera's nIndex.
		/// </summary>
		private static string REG_CAMERA_LIST_KEY = @"SOFTWARE\NVR\CameraList";

		// WaitForMultipleObjects gives WAIT_TIMEOUT when no handle is set in time.
		private const uint WAIT_TIMEOUT = 258;
		private const uint MONITOR_PERIOD_MS = 1000;

		public unsafe NVRUtil()
		{
			this.m_pSyncLock = (_RTL_CRITICAL_SECTION*)Marshal.AllocHGlobal(sizeof(_RTL_CRITICAL_SECTION));
			Module1.InitializeCriticalSection(this.m_pSyncLock);
		}

		/// <summary>
		/// Reads the NVR's camera list. A missing list gives an empty one.
		/// </summary>
		public List<CNVRCameraInfo> GetNVRCameraList()
		{
			List<CNVRCameraInfo> list = new List<CNVRCameraInfo>();
			using (RegistryKey listKey = Registry.LocalMachine.OpenSubKey(REG_CAMERA_LIST_KEY))
			{
				if (listKey == null) return list;
				string[] names = listKey.GetSubKeyNames();
				Array.Sort(names, StringComparer.Ordinal);
				foreach (string name in names)
				{
					using (RegistryKey camKey = listKey.OpenSubKey(name))
					{
						CNVRCameraInfo info = new CNVRCameraInfo();
						info.ip = (string)camKey.GetValue("IP");
						info.port = Convert.ToUInt16(camKey.GetValue("Port", 80));
						info.nvr_channel_zero_based = Convert.ToInt16(camKey.GetValue("Channel", 0));
						info.nIndex = (short)list.Count;
						list.Add(info);
					}
				}
			}
			return list;
		}

		/// <summary>
		/// Asks the camera for the files on its card written since lastSyncTime (yyyyMMddHHmmss,
		/// or "0" for all). On failure status and strAdditionInfo tell why and the list is empty.
		/// </summary>
		public List<CDeviceFile> GetDeviceFileList(CNVRCameraInfo info, ref WebExceptionStatus status, ref string strAdditionInfo, int timeoutMs, string lastSyncTime)
		{
			List<CDeviceFile> list = new List<CDeviceFile>();
			XElement root = this.RequestJson(info, "/filelist?since=" + Uri.EscapeDataString(lastSyncTime), ref status, ref strAdditionInfo, timeoutMs);
			if (root == null) return list;
			foreach (XElement item in root.Element("files").Elements())
			{
				CDeviceFile file = new CDeviceFile();
				file.filepath = (string)item.Element("path");
				file.filename = (string)item.Element("name");
				file.file_size = (UInt64)item.Element("size");
				file.file_datetime = DateTime.ParseExact((string)item.Element("time"), "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
				file.isAudio = (bool)item.Element("audio");
				file.camIndexOneBased = (int)item.Element("cam");
				list.Add(file);
			}
			return list;
		}

		/// <summary>
		/// Asks the camera for a token to download remoteFile (folder on the card and name). The
		/// token is the path on the camera to fetch; null on failure.
		/// </summary>
		public string GetDeviceFileDownloadToken(CNVRCameraInfo info, string remoteFile, ref WebExceptionStatus status, ref string strAdditionInfo, int timeoutMs)
		{
			XElement root = this.RequestJson(info, "/token?file=" + Uri.EscapeDataString(remoteFile), ref status, ref strAdditionInfo, timeoutMs);
			return root == null ? null : (string)root.Element("token");
		}

		/// <summary>
		/// GETs pathAndQuery from the camera and reads its JSON answer. An HTTP error answer gives
		/// ProtocolError, any other WebException its own status, an unreadable answer
		/// UnknownError; each returns null with the message in strAdditionInfo.
		/// </summary>
		private XElement RequestJson(CNVRCameraInfo info, string pathAndQuery, ref WebExceptionStatus status, ref string strAdditionInfo, int timeoutMs)
		{
			try
			{
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(string.Format("http://{0}:{1}{2}", info.ip, info.port, pathAndQuery));
				request.Timeout = timeoutMs;
				request.ReadWriteTimeout = timeoutMs;
				using (WebResponse response = request.GetResponse())
				using (Stream stream = response.GetResponseStream())
				{
					XElement root = XElement.Load(JsonReaderWriterFactory.CreateJsonReader(stream, XmlDictionaryReaderQuotas.Max));
					status = WebExceptionStatus.Success;
					return root;
				}
			}
			catch (WebException ex)
			{
				status = ex.Status;
				strAdditionInfo = ex.Message;
				if (ex.Response != null) ex.Response.Close();
			}
			catch (Exception ex)
			{
				status = WebExceptionStatus.UnknownError;
				strAdditionInfo = ex.Message;
			}
			return null;
		}

		/// <summary>
		/// Re-reads the camera list every MONITOR_PERIOD_MS until m_hStop is set, and raises
		/// OnCameraListChanged when a camera was added or removed.
		/// </summary>
		private unsafe void RegMonitorThreadProc()
		{
			List<CNVRCameraInfo> lastList = this.GetNVRCameraList();
			void* hStop = this.m_hStop;
			while (Module1.WaitForMultipleObjects(1, &hStop, 0, MONITOR_PERIOD_MS) == WAIT_TIMEOUT)
			{
				List<CNVRCameraInfo> list = this.GetNVRCameraList();
				bool changed = false;
				foreach (CNVRCameraInfo cam in list)
				{
					if (!this.IsCamInList(lastList, cam)) changed = true;
				}
				foreach (CNVRCameraInfo cam in lastList)
				{
					if (!this.IsCamInList(list, cam)) changed = true;
				}
				lastList = list;
				if (changed)
				{
					this.raise_OnCameraListChanged();
				}
			}
		}
	}
}
