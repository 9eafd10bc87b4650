using System;
using System.Runtime.InteropServices;

// Native value types that Module1 uses only through pointers. Their layouts live in the native
// runtime (msvcrt, msvcp90, json-c), so here they are plain opaque structs.
namespace std
{
	internal struct ah { }
	internal struct bd { }
	internal struct di { }
	internal struct ds { }
	internal struct ec
	{
		internal struct ed { }
		internal struct ee { }
	}
	internal struct eg { }
	internal struct eh { }
	internal struct em { }
	internal struct en { }
	internal struct eo
	{
		internal struct _Node { }
	}
	internal struct ep { }
	internal struct eq { }
	internal struct er { }
	internal struct es { }
	internal struct et { }
	internal struct ev { }
	internal struct ew { }
	internal struct exception { }
	internal struct logic_error { }
	internal struct runtime_error { }
	internal struct length_error { }
	internal struct locale
	{
		internal struct facet { }
	}
	internal struct _Container_base_aux { }
	internal struct _Iterator_base_aux { }
	internal struct _Iterator_base_secure { }
	internal struct _Aux_cont { }
	internal struct _Fac_node { }
	internal struct random_access_iterator_tag { }
	internal struct bidirectional_iterator_tag { }
	internal struct _Different_checked_iterator_base_type_tag { }
}

namespace c
{
	internal struct LanguageSupport { }
	internal struct Progress
	{
		internal enum State
		{
			BeforeRead,
			AfterRead,
			Done,
		}
	}
	internal struct ThisModule { }
}

internal struct h { }
internal enum __enative_startup_state
{
	__uninitialized,
	__initializing,
	__initialized,
}
internal struct GvCamInfo { }
internal struct CRegistryAccess { }
internal struct HKEY__ { }
internal struct _SECURITY_ATTRIBUTES { }
internal struct _EXCEPTION_POINTERS { }
internal struct _s__ThrowInfo { }
internal struct _iobuf { }

/// <summary>
/// The Windows layout, pointer fields sized for the platform. The Win32 stand-in keeps a pointer
/// to its own lock in DebugInfo.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct _RTL_CRITICAL_SECTION
{
	public IntPtr DebugInfo;
	public int LockCount;
	public int RecursionCount;
	public IntPtr OwningThread;
	public IntPtr LockSemaphore;
	public UIntPtr SpinCount;
}

// json-c
internal struct json_object { }
internal enum json_type
{
	json_type_null,
	json_type_boolean,
	json_type_double,
	json_type_int,
	json_type_object,
	json_type_array,
	json_type_string,
}
internal struct json_tokener { }
internal struct lh_table { }
internal struct lh_entry { }
internal struct array_list { }
internal struct printbuf { }
