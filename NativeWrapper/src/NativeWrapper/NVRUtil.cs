/*
 * Runs a background monitor thread that is started and stopped under a native critical section,
 * with a native event handle as its stop signal, and raises a camera-list-changed event to
 * subscribers. StartMonitor creates or resets the stop event and starts a thread only when none
 * exists, while StopMonitor sets the event and clears the thread. Dispose(true) runs Destroy,
 * which stops monitoring before releasing the event handle and the critical section.
 */
using NativeWrapper;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;

namespace NativeWrapper
{
	public partial class NVRUtil : IDisposable
	{
		public delegate void CameraListChangedEventHandler();

		/// <summary>
		/// Backing delegate for the event; add and remove are Synchronized so concurrent
		/// subscriptions don't lose a combine or remove.
		/// </summary>
		private CameraListChangedEventHandler m_hCameraListChanged;
		private unsafe _RTL_CRITICAL_SECTION* m_pSyncLock;
		private Thread m_monitorThread;
		private unsafe void* m_hStop;
		public event CameraListChangedEventHandler OnCameraListChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.m_hCameraListChanged = (CameraListChangedEventHandler)Delegate.Combine(this.m_hCameraListChanged, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.m_hCameraListChanged = (CameraListChangedEventHandler)Delegate.Remove(this.m_hCameraListChanged, value);
			}
		}
		protected void raise_OnCameraListChanged()
		{
			// Copying to a local first means a handler removed on another thread between the null
			// check and the call can't lead to a null invocation.
			CameraListChangedEventHandler cameraListChangedEventHandler = this.m_hCameraListChanged;
			if (cameraListChangedEventHandler != null)
			{
				cameraListChangedEventHandler();
			}
		}
		private unsafe void Destroy()
		{
			this.StopMonitor();
			if (this.m_hStop != null)
			{
				Module1.CloseHandle(this.m_hStop);
			}
			// Comes after StopMonitor, which itself enters this critical section, so the lock must
			// still exist until then.
			Module1.DeleteCriticalSection(this.m_pSyncLock);
			Marshal.FreeHGlobal((IntPtr)this.m_pSyncLock);
		}
		public unsafe void StartMonitor()
		{
			Module1.EnterCriticalSection(this.m_pSyncLock);
			if (this.m_hStop == null)
			{
				// Manual-reset (1) and initially non-signaled (0), so once SetEvent runs it stays
				// signaled until ResetEvent.
				this.m_hStop = Module1.CreateEventW(null, 1, 0, null);
			}
			else
			{
				Module1.ResetEvent(this.m_hStop);
			}
			// A repeated StartMonitor while a thread exists only resets the event and starts no
			// second thread.
			if (this.m_monitorThread != null)
			{
				Module1.LeaveCriticalSection(this.m_pSyncLock);
			}
			else
			{
				this.m_monitorThread = new Thread(new ThreadStart(this.RegMonitorThreadProc));
                this.m_monitorThread.IsBackground = true;
				this.m_monitorThread.Start();
				Module1.LeaveCriticalSection(this.m_pSyncLock);
			}
		}
		public unsafe void StopMonitor()
		{
			Module1.EnterCriticalSection(this.m_pSyncLock);
			if (this.m_hStop == null)
			{
				Module1.LeaveCriticalSection(this.m_pSyncLock);
			}
			else
			{
				Module1.SetEvent(this.m_hStop);
				// Waits for the thread to see the stop signal before a later StartMonitor can reset
				// it, then clears it so the next StartMonitor creates a new thread.
				if (this.m_monitorThread != null)
				{
					this.m_monitorThread.Join();
				}
				this.m_monitorThread = null;
				Module1.LeaveCriticalSection(this.m_pSyncLock);
			}
		}
		private void MyCameraListChangedEventHandler()
		{
		}
		[return: MarshalAs(UnmanagedType.U1)]
		private bool IsCamInList(List<CNVRCameraInfo> list, CNVRCameraInfo camInfo)
		{
			foreach (CNVRCameraInfo cam in list)
			{
				// Cameras match on ip and port together, ignoring other fields; an empty list
				// gives false.
				if ((cam.ip == camInfo.ip) && (cam.port == camInfo.port))
				{
					return true;
				}
			}
			return false;
		}
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// With disposing false nothing is released.
			if (disposing)
			{
				this.Destroy();
			}
		}
		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
