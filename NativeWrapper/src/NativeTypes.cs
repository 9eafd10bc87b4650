using System;
using System.Runtime.InteropServices;

// Native value types that Module1 uses only through pointers. Their layouts live in the native
// runtime (msvcrt, msvcp90, json-c), so here they are plain opaque structs.
namespace std
{
	internal struct @string { }
	internal struct bd { }
	internal struct wstring { }
	internal struct ds { }
	internal struct list
	{
		internal struct const_iterator { }
		internal struct iterator { }
	}
	internal struct string_iterator { }
	internal struct value_allocator { }
	internal struct em { }
	internal struct en { }
	internal struct _List_val
	{
		internal struct _Node { }
	}
	internal struct ep { }
	internal struct aux_allocator { }
	internal struct node_allocator { }
	internal struct node_ptr_allocator { }
	internal struct string_const_iterator { }
	internal struct const_iterator_base { }
	internal struct iterator_base { }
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

namespace crt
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

internal struct gcroot { }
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
