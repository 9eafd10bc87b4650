/*
 * Reads and writes an INI file at a set path through the Win32 private-profile functions in
 * kernel32. Strings go straight to the native calls. Byte arrays are copied through an unmanaged
 * buffer from AllocHGlobal, which is freed after each call.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace Ini
{
	public class IniFile
	{
		/// <summary>
		/// Every read and write goes to this path; changing it redirects later calls.
		/// </summary>
		public string path;

		[DllImport("kernel32")]
		private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);
		
		[DllImport("kernel32", CharSet = CharSet.Ansi)]
		static extern long WritePrivateProfileStruct(
			string section,
			string key,
			IntPtr val,
			uint size,
			string filePath);

		[DllImport("kernel32", CharSet = CharSet.Ansi)]
		private static extern int GetPrivateProfileString(string section, string key,
			string def, StringBuilder retVal, int size, string filePath);

		[DllImport("kernel32", CharSet = CharSet.Ansi)]
		static extern int GetPrivateProfileStruct(
			string section,
			string key,
			IntPtr ptr,
			int size,
			string filePath);

		/// <summary>
		/// INIFile Constructor.
		/// </summary>
		/// <PARAM name="INIPath"></PARAM>
		public IniFile(string INIPath)
		{
			path = INIPath;
		}
		/// <summary>
		/// Write Data to the INI File
		/// </summary>
		/// <PARAM name="Section"></PARAM>
		/// Section name
		/// <PARAM name="Key"></PARAM>
		/// Key Name
		/// <PARAM name="Value"></PARAM>
		/// Value Name
		public void IniWriteValue(string Section, string Key, string Value)
		{
			WritePrivateProfileString(Section, Key, Value, this.path);
		}
		public void IniWriteValue(string Section, string Key, byte[] Value)
		{
			if (Value == null)
				return;
			// The struct functions take a raw pointer, so the bytes are copied into an unmanaged
			// buffer of the same length first.
			IntPtr unmanagedPointer = Marshal.AllocHGlobal(Value.Length);
			Marshal.Copy(Value, 0, unmanagedPointer, Value.Length);
			WritePrivateProfileStruct(Section, Key, unmanagedPointer, (uint)Value.Length, this.path);
			Marshal.FreeHGlobal(unmanagedPointer);
		}
		/// <summary>
		/// Read Data Value From the Ini File
		/// </summary>
		/// <PARAM name="Section"></PARAM>
		/// <PARAM name="Key"></PARAM>
		/// <returns></returns>
		public string IniReadValue(string Section, string Key)
		{
			// The buffer holds 255 characters, so longer stored values come back cut short. A
			// missing key returns the empty default.
			StringBuilder temp = new StringBuilder(255);
			GetPrivateProfileString(Section, Key, "", temp, 255, this.path);
			return temp.ToString();
		}
		public bool IniReadValue(string Section, string Key, byte[] value)
		{
			// value.Length sets how many bytes are requested. The buffer is copied into value only
			// when the call reports success.
			IntPtr unmanagedPointer = Marshal.AllocHGlobal(value.Length);
			int result = GetPrivateProfileStruct(Section, Key, unmanagedPointer, value.Length, this.path);
			if (result > 0)
			{
				Marshal.Copy(unmanagedPointer, value, 0, value.Length);
			}
			Marshal.FreeHGlobal(unmanagedPointer);

			// A nonzero Win32 result means the read succeeded. On failure value keeps its previous
			// contents.
			return result != 0;
		}

	}
}
