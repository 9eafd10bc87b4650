/*
 * Runtime support for a mixed managed and native module, together with helpers that work directly
 * on native memory. Static fields with fixed addresses hold the shared state: app-domain and
 * native startup progress, a reference-counted managed lock, encoded at-exit lists, and the head
 * of a linked list of registered locale facets. InitializeLanguageSupport increments
 * appDomainCount before running LanguageSupportInitialize. DomainUnload, or Cleanup after a failed
 * load, decrements it, and only the domain that brings it to zero calls UninitializeLastDomain.
 * The rest covers list and iterator helpers over GvCamInfo nodes, plus a JSON object model with
 * hash table, array list, tokener and print buffer; all of them read and write native structures
 * as 4-byte words at fixed byte offsets.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security;
using System.Threading;
using Microsoft.Win32;

	internal partial class Module1
	{
		/// <summary>
		/// Set to 1 by DomainUnload through Interlocked.Exchange, so the unload work runs at most
		/// once per domain; ResetUninitialized sets it back to 0.
		/// </summary>
		[FixedAddressValueType]
		internal static int uninitialized;

		/// <summary>
		/// Progress of per-app-domain initialization; ResetInitializedPerAppDomain puts it back to
		/// BeforeRead.
		/// </summary>
		[FixedAddressValueType]
		internal static crt.Progress.State initializedPerAppDomain;

		/// <summary>
		/// Cleared by ResetIsDefaultDomain.
		/// </summary>
		[FixedAddressValueType]
		internal static bool isDefaultDomain;

		/// <summary>
		/// Progress of native initialization; ResetInitializedNative puts it back to BeforeRead.
		/// </summary>
		[FixedAddressValueType]
		internal static crt.Progress.State initializedNative;

		/// <summary>
		/// DomainUnload does nothing while this is 0; ResetInitialized sets it to 0.
		/// </summary>
		[FixedAddressValueType]
		internal static int initialized;

		/// <summary>
		/// Progress of vtable initialization; ResetInitializedVtables puts it back to BeforeRead.
		/// </summary>
		[FixedAddressValueType]
		internal static crt.Progress.State initializedVtables;

		/// <summary>
		/// Progress of per-process initialization; ResetInitializedPerProcess puts it back to
		/// BeforeRead.
		/// </summary>
		[FixedAddressValueType]
		internal static crt.Progress.State initializedPerProcess;

		/// <summary>
		/// Capacity, in function-pointer slots, of the app-domain exit list; _initatexit_app_domain
		/// sets it to 32 to match the 128-byte block it allocates.
		/// </summary>
		[FixedAddressValueType]
		internal static uint __exit_list_size_app_domain;

		/// <summary>
		/// Encoded pointer to the first slot of the app-domain exit list, stored through
		/// _encode_pointer, so it has to be decoded before it is dereferenced.
		/// </summary>
		[FixedAddressValueType]
		internal static unsafe delegate*<void>* __onexitbegin_app_domain;

		/// <summary>
		/// Encoded end of the used part of the app-domain exit list; it equals the begin pointer
		/// while no entry has been added.
		/// </summary>
		[FixedAddressValueType]
		internal static unsafe delegate*<void>* __onexitend_app_domain;

		/// <summary>
		/// Raw GCHandle value for the lock object, or null when there is no lock; GetLockHandle
		/// turns it back into a GCHandle.
		/// </summary>
		[FixedAddressValueType]
		internal static unsafe void* lockHandle;

		/// <summary>
		/// Number of InitializeLock calls not yet matched by CloseLock or ReleaseLock; when it
		/// drops to 0, FreeLockHandle releases the handle.
		/// </summary>
		[FixedAddressValueType]
		internal static int lockRefCount;

		/// <summary>
		/// This has no DllImport: MethodImplOptions.Unmanaged with PreserveSig binds it to native
		/// code inside this same module, and the other declarations built the same way work alike.
		/// </summary>
		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern void* _getFiberPtrId();

		/// <summary>
		/// Imported with the Cdecl convention, so the caller pops the arguments, as for every other
		/// msvcrt.dll entry here.
		/// </summary>
		[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void _amsg_exit(int p0);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void __security_init_cookie();

		[DllImport("KERNEL32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void Sleep(uint p0);

		[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void ThrowModuleLoadException(string p0, Exception p1);

		[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void ThrowModuleLoadException(string p0);

		[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void aaa();

		[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void ThrowNestedModuleLoadException(Exception p0, Exception p1);

		[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void RegisterModuleUninitializer(EventHandler p0);

		[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void _cexit();

		/// <summary>
		/// The msvcp90.dll imports use ThisCall, so their first pointer parameter is the object the
		/// native member function runs on.
		/// </summary>
		[DllImport("msvcp90.dll", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern std.locale.facet* aae(std.locale.facet* p0);

		[DllImport("msvcp90.dll", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern std.@string* aaf(std.@string* p0, std.@string* p1);

		/// <summary>
		/// Destroys a native string in place. GvCamInfoDtor uses it to destroy the string at the
		/// start of a GvCamInfo.
		/// </summary>
		[DllImport("msvcp90.dll", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern void StringDtor(std.@string* p0);

		/// <summary>
		/// Returns the string's character buffer; LogicErrorWhat and RuntimeErrorWhat reach it
		/// through the string stored 12 bytes into the exception.
		/// </summary>
		[DllImport("msvcp90.dll", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern sbyte* StringCStr(std.@string* p0);

		/// <summary>
		/// The allocating operator; FacetRegister calls it with 8 bytes per facet node, and the
		/// two-argument placement overload below allocates nothing.
		/// </summary>
		[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern void* @new(uint p0);

		[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern void delete(void* p0);

		[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern void aai(void* p0);

		/// <summary>
		/// CRT lock calls; _Fac_tidy_m takes lock number 0 around its walk of the facet list.
		/// </summary>
		[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void _lock(int p0);

		[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void _unlock(int p0);

		[DllImport("msvcp90.dll", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern std.exception* aal(std.exception* p0, std.exception* p1);

		[DllImport("msvcp90.dll", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern void aam(std.exception* p0);

		[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void abort();

		[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void terminate();

		/// <summary>
		/// _initatexit_m and _initatexit_app_domain store their list pointers through this, so any
		/// reader must call _decode_pointer on them first.
		/// </summary>
		[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern void* _encode_pointer(void* p0);

		[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern void* _decode_pointer(void* p0);

		[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern void* _encoded_null();

		[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

		/// <summary>
		/// Declared with Unmanaged and PreserveSig and no DllImport, so the call goes to native
		/// code in this module; both the arguments and the result are pointers to native strings.
		/// </summary>
		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern std.@string* CreateFileListToken2(std.@string* p0, std.@string* p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern std.@string* CreateDownloadToken2(std.@string* p0, short p1, std.@string* p2);

		[DllImport("msvcp90.dll", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern std.@string* aaf(std.@string* p0, sbyte* p1);

		[DllImport("msvcp90.dll", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern std.@string* aan(std.@string* p0, std.@string* p1);

		[DllImport("msvcp90.dll", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern std.@string* aao(std.@string* p0, std.@string* p1);

		[DllImport("msvcp90.dll", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern std.@string* aao(std.@string* p0, sbyte* p1);

		[DllImport("msvcp90.dll", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern uint aap(std.@string* p0);

		[DllImport("msvcp90.dll", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern std.ds* aaq(std.ds* p0, std.ds* p1);

		/// <summary>
		/// array_list_expand_internal uses this to zero the slots added when the array grows.
		/// </summary>
		[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern void* memset(void* p0, int p1, uint p2);

		[DllImport("msvcp90.dll", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern sbyte* aar(std.exception* p0);

		[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern void* memcpy(void* p0, void* p1, uint p2);

		/// <summary>
		/// Native entry in this module that takes a pointer to a native list and returns a list
		/// pointer; the list helpers below walk lists of this node layout.
		/// </summary>
		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern std.list* GetGvCamList(std.list* p0);

		[DllImport("msvcp90.dll", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern std.@string* aaf(std.@string* p0);

		[DllImport("msvcp90.dll", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern std.@string* aan(std.@string* p0, sbyte* p1);

		[DllImport("msvcp90.dll", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern std.string_iterator* aas(std.@string* p0, std.string_iterator* p1);

		[DllImport("msvcp90.dll", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern std.string_iterator* aat(std.@string* p0, std.string_iterator* p1);

		[DllImport("msvcp90.dll", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern uint aau(std.@string* p0, sbyte* p1, uint p2);

		[DllImport("msvcp90.dll", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern sbyte* aav(std.@string* p0);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern std.length_error* wl(std.length_error* p0, std.length_error* p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern GvCamInfo* aaw(GvCamInfo* p0, GvCamInfo* p1);

		[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public static extern int __CxxQueryExceptionSize();

		[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern int __CxxDetectRethrow(void* p0);

		[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern void _CxxThrowException(void* p0, _s__ThrowInfo* p1);

		[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public static extern int toupper(int p0);

		[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern void __CxxUnregisterExceptionObject(void* p0, int p1);

		[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);

		[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void _invalid_parameter_noinfo();

		[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern int __CxxRegisterExceptionObject(void* p0, void* p1);

		[DllImport("msvcp90.dll", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern std.exception* aal(std.exception* p0, sbyte** p1);

		[DllImport("msvcp90.dll", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern std.exception* aal(std.exception* p0);

		/// <summary>
		/// strlen is used by json_object_get_boolean, strndup and json_object_to_file; it counts
		/// bytes up to the first 0.
		/// </summary>
		[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern uint strlen(sbyte* p0);

		[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern sbyte* strncat(sbyte* p0, sbyte* p1, uint p2);

		[DllImport("msvcp90.dll", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern std.wstring* aax(std.wstring* p0, char* p1);

		[DllImport("msvcp90.dll", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern std.wstring* aax(std.wstring* p0, std.wstring* p1);

		[DllImport("msvcp90.dll", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern void aay(std.wstring* p0);

		[DllImport("msvcp90.dll", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern char* aaz(std.wstring* p0);

		[DllImport("msvcp90.dll", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern uint aba(std.wstring* p0);

		[DllImport("KERNEL32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern int CloseHandle(void* p0);

		[DllImport("KERNEL32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern void OutputDebugStringA(sbyte* p0);

		[DllImport("KERNEL32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern void DeleteCriticalSection(_RTL_CRITICAL_SECTION* p0);

		[DllImport("ADVAPI32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern int RegNotifyChangeKeyValue(HKEY__* p0, int p1, uint p2, void* p3, int p4);

		[DllImport("KERNEL32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern uint WaitForMultipleObjects(uint p0, void** p1, int p2, uint p3);

		[DllImport("ADVAPI32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern int RegOpenKeyExW(HKEY__* p0, char* p1, uint p2, uint p3, HKEY__** p4);

		[DllImport("KERNEL32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern void* CreateEventW(_SECURITY_ATTRIBUTES* p0, int p1, int p2, char* p3);

		[DllImport("KERNEL32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern int ResetEvent(void* p0);

		[DllImport("KERNEL32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern void EnterCriticalSection(_RTL_CRITICAL_SECTION* p0);

		[DllImport("KERNEL32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern int MultiByteToWideChar(uint p0, uint p1, sbyte* p2, int p3, char* p4, int p5);

		[DllImport("KERNEL32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern void LeaveCriticalSection(_RTL_CRITICAL_SECTION* p0);

		[DllImport("KERNEL32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern int WideCharToMultiByte(uint p0, uint p1, char* p2, int p3, sbyte* p4, int p5, sbyte* p6, int* p7);

		[DllImport("KERNEL32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern void InitializeCriticalSection(_RTL_CRITICAL_SECTION* p0);

		[DllImport("KERNEL32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern int SetEvent(void* p0);

		[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern int strncmp(sbyte* p0, sbyte* p1, uint p2);

		[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern void* abb(uint p0);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern void* abc(CRegistryAccess* p0, uint p1);

		[DllImport("ADVAPI32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern int RegCloseKey(HKEY__* p0);

		[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern long _time64(long* p0);

		[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void srand(uint p0);

		[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public static extern int rand();

		[DllImport("ADVAPI32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern int RegOpenKeyExA(HKEY__* p0, sbyte* p1, uint p2, uint p3, HKEY__** p4);

		[DllImport("ADVAPI32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern int RegCreateKeyExA(HKEY__* p0, sbyte* p1, uint p2, sbyte* p3, uint p4, uint p5, _SECURITY_ATTRIBUTES* p6, HKEY__** p7, uint* p8);

		[DllImport("ADVAPI32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern int RegQueryValueExA(HKEY__* p0, sbyte* p1, uint* p2, uint* p3, byte* p4, uint* p5);

		[DllImport("ADVAPI32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern int RegSetValueExA(HKEY__* p0, sbyte* p1, uint p2, uint p3, byte* p4, uint p5);

		/// <summary>
		/// array_list_expand_internal grows its buffer with this; when it returns null, the old
		/// block stays valid and unchanged.
		/// </summary>
		[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern void* realloc(void* p0, uint p1);

		/// <summary>
		/// json_object_new, json_tokener_new and printbuf_new allocate with calloc, so every field
		/// they do not set explicitly starts at zero.
		/// </summary>
		[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern void* calloc(uint p0, uint p1);

		[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern void free(void* p0);

		[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void exit(int p0);

		[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern int vfprintf(_iobuf* p0, sbyte* p1, sbyte* p2);

		[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern _iobuf* __iob_func();

		[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern int vprintf(sbyte* p0, sbyte* p1);

		/// <summary>
		/// json_object_new_string and json_object_object_add copy keys and values with strdup, so
		/// the new object or table owns its own copy.
		/// </summary>
		[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern sbyte* strdup(sbyte* p0);

		[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern sbyte* strchr(sbyte* p0, int p1);

		[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern void* malloc(uint p0);

		[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public static extern int isspace(int p0);

		[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern int _strnicmp(sbyte* p0, sbyte* p1, uint p2);

		[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern int write(int p0, void* p1, uint p2);

		[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern int* _errno();

		[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern sbyte* strerror(int p0);

		/// <summary>
		/// json_object_to_file opens its output file with this, passing the flag and mode values as
		/// they stand.
		/// </summary>
		[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern int _open(sbyte* p0, int p1, int p2);

		[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public static extern int close(int p0);

		[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern int read(int p0, void* p1, uint p2);

		[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern int strcmp(sbyte* p0, sbyte* p1);

		/// <summary>
		/// vasprintf uses this to count the characters a format would produce, before it allocates.
		/// </summary>
		[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern int _vscprintf(sbyte* p0, sbyte* p1);

		[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern int _vsnprintf(sbyte* p0, uint p1, sbyte* p2, sbyte* p3);

		[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.Unmanaged)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern int vsprintf(sbyte* p0, sbyte* p1, sbyte* p2);

		[return: MarshalAs(UnmanagedType.U1)]
		internal static bool IsInDllMain()
		{
			// Any value other than uint.MaxValue in __native_dllmain_reason counts as being inside
			// DllMain.
			return Module1.__native_dllmain_reason != uint.MaxValue;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		internal static bool IsInProcessAttach()
		{
			// A reason of 1 is the Windows process-attach notification.
			return Module1.__native_dllmain_reason == 1u;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		internal static bool IsInProcessDetach()
		{
			// A reason of 0 is the Windows process-detach notification.
			return Module1.__native_dllmain_reason == 0u;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		internal static bool IsInVcclrit()
		{
			// Any value other than uint.MaxValue in __native_vcclrit_reason counts as being inside
			// vcclrit.
			return Module1.__native_vcclrit_reason != uint.MaxValue;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		internal static bool IsSafeForManagedCode()
		{
			// Managed code counts as safe outside DllMain, or inside it while a vcclrit reason is
			// set, or for any DllMain reason other than attach (1) or detach (0). Example: reason
			// 2 inside DllMain with no vcclrit reason gives true; reason 1 gives false.
			if (!Module1.IsInDllMain())
			{
				return true;
			}
			if (Module1.IsInVcclrit())
			{
				return true;
			}
			return !Module1.IsInProcessAttach() && !Module1.IsInProcessDetach();
		}

		internal unsafe static int DoNothing(void* cookie)
		{
			// The cookie is never read, and the result is 0 whatever the input.
			GC.KeepAlive(2147483647);
			return 0;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		internal static bool NeedsInitialization()
		{
			// True when per-process setup exists but has not run in the default domain, or when
			// native setup exists, has not run, and __native_startup_state is still
			// __uninitialized. Once UninitializeDefaultDomain resets that state, the second test
			// can succeed again.
			return (Module1.DefaultDomainHasPerProcess() && !Module1.defaultDomainInitializedPerProcess) || (Module1.DefaultDomainHasNative() && !Module1.defaultDomainInitializedNative && Module1.__native_startup_state == __enative_startup_state.__uninitialized);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		internal static bool NeedsUninitialization()
		{
			// The value comes straight from the defaultDomainNeedsUninitialization flag.
			return Module1.defaultDomainNeedsUninitialization;
		}

		internal static void ResetInitialized()
		{
			// Each Reset method puts one flag back to its starting value: 0, false or BeforeRead.
			Module1.initialized = 0;
		}

		internal static void ResetUninitialized()
		{
			Module1.uninitialized = 0;
		}

		internal static void ResetIsDefaultDomain()
		{
			Module1.isDefaultDomain = false;
		}

		internal static void ResetInitializedVtables()
		{
			Module1.initializedVtables = crt.Progress.State.BeforeRead;
		}

		internal static void ResetInitializedNative()
		{
			Module1.initializedNative = crt.Progress.State.BeforeRead;
		}

		internal static void ResetInitializedPerProcess()
		{
			Module1.initializedPerProcess = crt.Progress.State.BeforeRead;
		}

		internal static void ResetInitializedPerAppDomain()
		{
			Module1.initializedPerAppDomain = crt.Progress.State.BeforeRead;
		}

		internal unsafe static void InitializeDefaultAppDomain(crt.LanguageSupport* b)
		{
			// The message goes into the root before DefaultDomainInitialize runs, so a caller that
			// reads the root with GcRootGet after a throw gets text that names this stage.
			Module1.GcRootAssign((gcroot*)b, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
			Module1.DefaultDomainInitialize();
		}

		[DebuggerStepThrough]
		internal unsafe static void InitializeUninitializer(crt.LanguageSupport* b)
		{
			// DomainUnload is registered with this stage's failure message already in place, so a
			// failed registration reports this stage.
			Module1.GcRootAssign((gcroot*)b, "The C++ module failed to load during registration for the unload events.\n");
			Module1.RegisterModuleUninitializer(new EventHandler(Module1.DomainUnload));
		}

		internal static void UninitializeAppDomain()
		{
			// Runs only the per-app-domain exit callbacks; the process-wide ones run in
			// UninitializeDefaultDomain.
			Module1._app_exit_callback();
		}

		/// <summary>
		/// The exit callbacks run before any flag is cleared. Resetting __native_startup_state to
		/// __uninitialized makes NeedsInitialization report true again for a later load. _cexit
		/// runs only when defaultDomainRanNativeStartup is set, and clearing
		/// defaultDomainRanNativeStartup keeps it from running twice.
		/// </summary>
		internal unsafe static int UninitializeDefaultDomain(void* cookie)
		{
			Module1._exit_callback();
			Module1.defaultDomainInitializedPerProcess = false;
			if (Module1.defaultDomainRanNativeStartup)
			{
				Module1._cexit();
				Module1.__native_startup_state = __enative_startup_state.__uninitialized;
				Module1.defaultDomainRanNativeStartup = false;
			}
			// defaultDomainInitializedNative is cleared whether or not native startup ran.
			Module1.defaultDomainInitializedNative = false;
			return 0;
		}

		[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
		[PrePrepareMethod]
		internal static void DomainUnload(object source, EventArgs arguments)
		{
			// Interlocked.Exchange returns the old value, so when two unload notifications arrive
			// only the first finds 0, and a domain whose initialized flag is 0 skips the whole
			// block.
			if (Module1.initialized != 0 && Interlocked.Exchange(ref Module1.uninitialized, 1) == 0)
			{
				// The count is taken before the exit callbacks run. Only the domain that brings
				// appDomainCount to zero goes on to call UninitializeLastDomain.
				bool flag = Interlocked.Decrement(ref Module1.appDomainCount) == 0;
				Module1._app_exit_callback();
				if (flag)
				{
					Module1.UninitializeLastDomain();
				}
			}
		}

		/// <summary>
		/// Errors raised while cleaning up are handed to ThrowNestedModuleLoadException together
		/// with the exception that caused the cleanup, instead of replacing it. The second catch
		/// also covers throws that are not Exception objects.
		/// </summary>
		[DebuggerStepThrough]
		[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
		internal unsafe static void Cleanup(crt.LanguageSupport* b, Exception innerException)
		{
			try
			{
				// This undoes the increment in InitializeLanguageSupport. That method calls
				// Cleanup only after its increment has run, so appDomainCount stays balanced on a
				// failed load.
				bool flag = Interlocked.Decrement(ref Module1.appDomainCount) == 0;
				Module1.UninitializeAppDomain();
				if (flag)
				{
					Module1.UninitializeLastDomain();
				}
			}
			catch (Exception exc)
			{
				Module1.ThrowNestedModuleLoadException(innerException, exc);
			}
			catch
			{
				Module1.ThrowNestedModuleLoadException(innerException, null);
			}
		}

		/// <summary>
		/// The failure message stored in the root is passed to ThrowModuleLoadException if anything
		/// throws. The later stages overwrite it, so the message names the last stage that was
		/// reached.
		/// </summary>
		[DebuggerStepThrough]
		[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
		internal unsafe static void InitializeLanguageSupport(crt.LanguageSupport* b)
		{
			// Records whether appDomainCount has been incremented, so the catch blocks run Cleanup
			// only when there is a count to undo.
			bool flag = false;
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
				Module1.GcRootAssign((gcroot*)b, "The C++ module failed to load.\n");
				// The increment and the setting of the flag sit in the finally block of an empty
				// try. The runtime does not break into a finally block with a thread abort, so the
				// two always happen together.
				RuntimeHelpers.PrepareConstrainedRegions();
				try
				{
				}
				finally
				{
					Interlocked.Increment(ref Module1.appDomainCount);
					flag = true;
				}
				// Any exception from here on reaches the catch blocks with flag already set to
				// true.
				Module1.LanguageSupportInitialize(b);
			}
			catch (Exception innerException)
			{
				if (flag)
				{
					Module1.Cleanup(b, innerException);
				}
				// Cleanup runs first and may itself throw a nested load exception; otherwise the
				// load exception is raised with whatever message the root holds at that point.
				Module1.ThrowModuleLoadException(Module1.GcRootGet((gcroot*)b), innerException);
			}
			catch
			{
				if (flag)
				{
					Module1.Cleanup(b, null);
				}
				Module1.ThrowModuleLoadException(Module1.GcRootGet((gcroot*)b), null);
			}
		}

		internal unsafe static crt.LanguageSupport* LanguageSupportCtor(crt.LanguageSupport* b)
		{
			// LanguageSupport starts with a gcroot, so constructing it comes down to building that
			// root.
			Module1.GcRootCtor((gcroot*)b);
			return b;
		}

		internal unsafe static void LanguageSupportDtor(crt.LanguageSupport* b)
		{
			Module1.GcRootDtor((gcroot*)b);
		}

		[DebuggerStepThrough]
		internal unsafe static gcroot* GcRootCtor(gcroot* b)
		{
			// Allocates a normal GCHandle with a null target and writes its value into the first 4
			// bytes of the root. GcRootAssign and GcRootGet read the handle back from that slot.
			GCHandle gchandle = GCHandle.Alloc(null);
			*(int*)b = ((IntPtr)gchandle).ToInt32();
			return b;
		}

		[DebuggerStepThrough]
		internal unsafe static void GcRootDtor(gcroot* b)
		{
			// Frees the handle and zeroes the slot, leaving the root without a handle.
			IntPtr o = new IntPtr(*(int*)b);
			GCHandle gchandle = (GCHandle)o;
			gchandle.Free();
			*(int*)b = 0;
		}

		[DebuggerStepThrough]
		internal unsafe static gcroot* GcRootAssign(gcroot* b, string t)
		{
			// Needs a handle already made by GcRootCtor; only the handle's target changes, and the
			// slot stays the same.
			IntPtr o = new IntPtr(*(int*)b);
			GCHandle gchandle = (GCHandle)o;
			gchandle.Target = t;
			return b;
		}

		internal unsafe static string GcRootGet(gcroot* b)
		{
			// The target is cast to string, so it has to hold a string or null; the roots here
			// only ever receive messages from GcRootAssign.
			IntPtr o = new IntPtr(*(int*)b);
			GCHandle gchandle = (GCHandle)o;
			return (string)gchandle.Target;
		}

		[SpecialName]
		internal unsafe static std._Container_base_aux* ContainerBaseAuxAssign(std._Container_base_aux* b, std._Container_base_aux* d)
		{
			// Returns b as it is and copies nothing from d.
			return b;
		}

		/// <summary>
		/// The message string of the exception sits 12 bytes into the object, and StringCStr reads
		/// it from there.
		/// </summary>
		internal unsafe static sbyte* LogicErrorWhat(std.logic_error* b)
		{
			sbyte* result = Module1.StringCStr((std.@string*)((byte*)b + 12));
			return result;
		}

		internal unsafe static sbyte* RuntimeErrorWhat(std.runtime_error* b)
		{
			// Reads the message the same way as LogicErrorWhat, from the string 12 bytes into the
			// exception.
			sbyte* result = Module1.StringCStr((std.@string*)((byte*)b + 12));
			return result;
		}

		internal unsafe static void _AtModuleExit_m(delegate*<void> pf)
		{
			// A nonzero result from _atexit_m_appdomain means the function could not be
			// registered, and the process is aborted.
			if (Module1._atexit_m_appdomain(pf) != 0)
			{
				Module1.abort();
			}
		}

		internal unsafe static std._Fac_node* FacNodeCtor(std._Fac_node* b, std._Fac_node* _Nextarg, std.locale.facet* _Facptrarg)
		{
			*(int*)b = (int)_Nextarg;
			*(int*)((byte*)b + 4) = (int)_Facptrarg;
			return b;
		}

		/// <summary>
		/// _lock and _unlock bracket the walk. _lock is called in the finally of an empty try, so
		/// _unlock runs only when _lock did.
		/// </summary>
		internal unsafe static void _Fac_tidy_m()
		{
			std._Fac_node* ptr = null;
			int num = 0;
			bool flag = false;
			num = 0;
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
				RuntimeHelpers.PrepareConstrainedRegions();
				try
				{
				}
				finally
				{
					Module1._lock(num);
					flag = true;
				}
				while (Module1._Fac_head != null)
				{
					// The head is advanced before the old node is deleted, so _Fac_head never
					// points at freed memory.
					ptr = Module1._Fac_head;
					Module1._Fac_head = (std._Fac_node*)(*(int*)Module1._Fac_head);
					// A flag of 1 makes FacNodeDelete free the node as well as destroy it.
					Module1.FacNodeDelete(ptr, 1U);
				}
			}
			finally
			{
				if (flag)
				{
					Module1._unlock(num);
				}
			}
		}

		/// <summary>
		/// Bit 0 of d chooses whether the node's memory is freed after FacNodeDtor runs.
		/// </summary>
		internal unsafe static void* FacNodeDelete(std._Fac_node* b, uint d)
		{
			Module1.FacNodeDtor(b);
			if ((d & 1U) != 0U)
			{
				Module1.delete(b);
			}
			// The pointer comes back even when the node has been freed, so it must not be
			// dereferenced after a call with bit 0 set.
			return b;
		}

		internal unsafe static void FacetRegister(std.locale.facet* b)
		{
			// An empty list means this is the first registration, so _Fac_tidy_m is scheduled for
			// module exit at this point to free every node added later.
			if (Module1._Fac_head == null)
			{
				Module1._AtModuleExit_m(&Module1._Fac_tidy_m);
			}
			// The new node goes in at the head: its next field takes the old head, and _Fac_head
			// then moves to it. Example: with head H, registering F gives the node {next = H,
			// facet = F}, which becomes the new head.
			std._Fac_node* ptr = (std._Fac_node*)Module1.@new(8U);
			bool flag = false;
			std._Fac_node* ptr2;
			try
			{
				if (ptr != null)
				{
					*(int*)ptr = (int)Module1._Fac_head;
					*(int*)((byte*)ptr + 4) = (int)b;
					ptr2 = ptr;
					flag = true;
				}
				else
				{
					ptr2 = null;
					flag = true;
				}
			}
			finally
			{
				// flag stays false only if the try body was left by an exception, and in that case
				// the half-built node is freed.
				if (!flag)
				{
					Module1.delete(ptr);
				}
			}
			Module1._Fac_head = ptr2;
		}

		[SpecialName]
		internal unsafe static std.bd* CopyAssign(std.bd* b, std.bd* d)
		{
			// Returns b as it is and copies nothing from d.
			return b;
		}

		[DebuggerStepThrough]
		internal unsafe static ValueType GetLockHandle()
		{
			ValueType result;
			// A non-null lockHandle is turned back into a GCHandle and boxed as ValueType; with no
			// handle, the result is null.
			if (Module1.lockHandle != null)
			{
				IntPtr o = new IntPtr(Module1.lockHandle);
				result = (ValueType)GCHandle.FromIntPtr(o);
			}
			else
			{
				result = null;
			}
			return result;
		}

		[DebuggerStepThrough]
		internal unsafe static void SetLockObject(object value)
		{
			// lockHandle is cleared before StoreLockObject runs, so the store starts from an empty
			// handle.
			Module1.lockHandle = (void*)0;
			Module1.StoreLockObject(value);
		}

		[DebuggerStepThrough]
		[return: MarshalAs(UnmanagedType.U1)]
		internal static bool IsLockInitialized()
		{
			// The lock counts as initialized whenever GetLockObject returns a non-null object.
			return Module1.GetLockObject() != null;
		}

		/// <summary>
		/// The lock is reference counted. The first call creates the object and sets the count to 0
		/// before the increment, and every call must be matched by CloseLock or ReleaseLock.
		/// FreeLockHandle runs when the count returns to 0.
		/// </summary>
		[DebuggerStepThrough]
		internal unsafe static void InitializeLock()
		{
			if (!Module1.IsLockInitialized())
			{
				// A new lock object is created only while none exists; later calls only add to the
				// count.
				object value = new object();
				Module1.lockHandle = (void*)0;
				Module1.StoreLockObject(value);
				Module1.lockRefCount = 0;
			}
			Module1.lockRefCount++;
		}

		[DebuggerStepThrough]
		internal static void CloseLock()
		{
			// Does the same work as ReleaseLock. Each call has to match one earlier
			// InitializeLock, or the count goes off balance.
			Module1.lockRefCount--;
			if (Module1.lockRefCount == 0)
			{
				Module1.FreeLockHandle();
			}
		}

		[DebuggerStepThrough]
		internal static void Lock()
		{
			// Monitor.Enter on the shared lock object; Unlock must run on the same thread, because
			// Monitor.Exit throws when the caller does not own the monitor.
			Monitor.Enter(Module1.GetLockObject());
		}

		[DebuggerStepThrough]
		internal static void Unlock()
		{
			Monitor.Exit(Module1.GetLockObject());
		}

		[DebuggerStepThrough]
		[return: MarshalAs(UnmanagedType.U1)]
		internal static bool LockIfInitialized()
		{
			// Returns true only when the lock existed and was entered, so the caller knows whether
			// a matching UnlockIfInitialized is owed.
			bool result = false;
			if (Module1.IsLockInitialized())
			{
				Monitor.Enter(Module1.GetLockObject());
				result = true;
			}
			return result;
		}

		[DebuggerStepThrough]
		[return: MarshalAs(UnmanagedType.U1)]
		internal static bool UnlockIfInitialized()
		{
			// Exits the monitor only if the lock object still exists, and reports whether it did.
			bool result = false;
			if (Module1.IsLockInitialized())
			{
				Monitor.Exit(Module1.GetLockObject());
				result = true;
			}
			return result;
		}

		[DebuggerStepThrough]
		[return: MarshalAs(UnmanagedType.U1)]
		internal static bool InitializeLockAndCheck()
		{
			// Adds one to the reference count, then reports whether a lock object exists
			// afterwards.
			Module1.InitializeLock();
			return Module1.IsLockInitialized();
		}

		[DebuggerStepThrough]
		internal static void ReleaseLock()
		{
			// Decrements the count, and at 0 releases the handle, exactly as CloseLock does.
			Module1.lockRefCount--;
			if (Module1.lockRefCount == 0)
			{
				Module1.FreeLockHandle();
			}
		}

		/// <summary>
		/// 128 bytes gives 32 four-byte function pointer slots, and __exit_list_size records that
		/// capacity. Begin and end start equal, which marks the list as empty. The pointer is
		/// stored encoded, so readers must decode it. Returns 1 on success and 0 when the lock is
		/// unavailable.
		/// </summary>
		[DebuggerStepThrough]
		internal unsafe static int _initatexit_m()
		{
			int result = 0;
			if (Module1.InitializeLockAndCheck())
			{
				IntPtr ptr = Marshal.AllocHGlobal(128);
				Module1.__onexitbegin_m = (delegate*<void>*)Module1._encode_pointer(ptr.ToPointer());
				// Setting end equal to begin leaves the new list with no entries.
				Module1.__onexitend_m = Module1.__onexitbegin_m;
				Module1.__exit_list_size = 32U;
				result = 1;
			}
			return result;
		}

		[DebuggerStepThrough]
		internal unsafe static int _initatexit_app_domain()
		{
			// Sets up the per-app-domain exit list the same way _initatexit_m sets up the module
			// list, but returns 1 whether or not the lock was available.
			if (Module1.InitializeLockAndCheck())
			{
				IntPtr ptr = Marshal.AllocHGlobal(128);
				Module1.__onexitbegin_app_domain = (delegate*<void>*)Module1._encode_pointer(ptr.ToPointer());
				Module1.__onexitend_app_domain = Module1.__onexitbegin_app_domain;
				Module1.__exit_list_size_app_domain = 32U;
			}
			return 1;
		}

		[DebuggerStepThrough]
		internal static ModuleHandle GetThisModuleHandle()
		{
			// The handle is that of the module holding crt.ThisModule, which is this module.
			return typeof(crt.ThisModule).Module.ModuleHandle;
		}

		[DebuggerStepThrough]
		internal unsafe static delegate*<void*> ResolveMethod(delegate*<void*> methodToken)
		{
			// The value passed in is a metadata token, not a callable pointer. It is resolved
			// against this module, and the method's native entry point is returned.
			ModuleHandle moduleHandle = Module1.GetThisModuleHandle();
			RuntimeMethodHandle handle = moduleHandle.ResolveMethodHandle((int)(void*)methodToken);
			return (delegate*<void*>)handle.GetFunctionPointer().ToPointer();
		}

		internal unsafe static void* @new(uint size, void* _Where)
		{
			// Placement form: returns _Where without allocating, and size is ignored.
			void* result = _Where;
			return result;
		}

		internal unsafe static void delete(void* ptr, void* where)
		{
		}

		internal unsafe static std._Aux_cont* AuxContCtor(std._Aux_cont* b, std._Container_base_aux* _Pcont)
		{
			*(int*)b = (int)_Pcont;
			return b;
		}

		internal unsafe static std._Container_base_aux* AuxContGetContainer(std._Aux_cont* b)
		{
			std._Container_base_aux* result = (std._Container_base_aux*)(*(int*)b);
			return result;
		}

		internal unsafe static std._Container_base_aux* ContainerBaseAuxCtor(std._Container_base_aux* b)
		{
			// Builds nothing and returns b as it is; ContainerBaseAuxDtor likewise does nothing.
			return b;
		}

		internal unsafe static void ContainerBaseAuxDtor(std._Container_base_aux* b)
		{
		}

		internal unsafe static std._Iterator_base_aux* IteratorBaseAuxCtor(std._Iterator_base_aux* b)
		{
			*(int*)b = 0;
			return b;
		}

		internal unsafe static void IteratorSetContainer(std._Iterator_base_aux* b, std._Container_base_aux* _Pcont)
		{
			*(int*)b = *(int*)_Pcont;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		internal unsafe static bool IteratorSameContainer(std._Iterator_base_aux* b, std._Iterator_base_aux* _Other)
		{
			return *(int*)b == *(int*)_Other;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		internal unsafe static bool IteratorHasContainer(std._Iterator_base_aux* b)
		{
			return *(int*)b != 0;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		internal unsafe static bool SecureIteratorHasContainer(std._Iterator_base_secure* b)
		{
			return *(int*)b != 0;
		}

		internal unsafe static std.list.iterator* ListBegin(std.list* b, std.list.iterator* d)
		{
			// The list's sentinel node pointer is at offset 20, and begin is the sentinel's next
			// node. In an empty list the sentinel points to itself, so begin equals end.
			Module1.IteratorCtor(d, *Module1.NextNode((std._List_val._Node*)(*(int*)((byte*)b + 20))), b);
			std.list.iterator* result = d;
			return result;
		}

		internal unsafe static std.list.const_iterator* ListBegin(std.list* b, std.list.const_iterator* d)
		{
			// The same as the other ListBegin, but builds a const iterator.
			Module1.ConstIteratorCtor(d, *Module1.NextNode((std._List_val._Node*)(*(int*)((byte*)b + 20))), b);
			std.list.const_iterator* result = d;
			return result;
		}

		internal unsafe static std.list.iterator* ListEnd(std.list* b, std.list.iterator* d)
		{
			// End is the sentinel node itself, so dereferencing or incrementing an end iterator
			// trips the checks in the const iterator helpers.
			Module1.IteratorCtor(d, (std._List_val._Node*)(*(int*)((byte*)b + 20)), b);
			std.list.iterator* result = d;
			return result;
		}

		internal unsafe static std.list.const_iterator* ListEnd(std.list* b, std.list.const_iterator* d)
		{
			Module1.ConstIteratorCtor(d, (std._List_val._Node*)(*(int*)((byte*)b + 20)), b);
			std.list.const_iterator* result = d;
			return result;
		}

		internal unsafe static void ListTidy(std.list* b)
		{
			// Frees every element, destroys the sentinel's next and prev slots, frees the
			// sentinel, and zeroes the pointer at offset 20, so the list cannot be walked again
			// afterwards.
			Module1.ListClear(b);
			Module1.NodePtrAllocatorDestroy((std.node_ptr_allocator*)((byte*)b + 12), Module1.NextNode((std._List_val._Node*)(*(int*)((byte*)b + 20))));
			Module1.NodePtrAllocatorDestroy((std.node_ptr_allocator*)((byte*)b + 12), Module1.PrevNode((std._List_val._Node*)(*(int*)((byte*)b + 20))));
			Module1.NodeAllocatorDeallocate((std.node_allocator*)((byte*)b + 8), (std._List_val._Node*)(*(int*)((byte*)b + 20)), 1U);
			*(int*)((byte*)b + 20) = 0;
		}

		internal unsafe static std.value_allocator* AllocatorCtor(std.value_allocator* b)
		{
			std.value_allocator* result = b;
			return result;
		}

		[SpecialName]
		internal unsafe static std.value_allocator* AllocatorCtor(std.value_allocator* b, std.value_allocator* d)
		{
			std.value_allocator* result = b;
			return result;
		}

		internal unsafe static std._List_val._Node** NextNode(std._List_val._Node* _Pnode)
		{
			// Node layout: next pointer at offset 0, previous pointer at offset 4, and the
			// GcCamInfo value from offset 8.
			std._List_val._Node** result = (std._List_val._Node**)_Pnode;
			return result;
		}

		internal unsafe static std._List_val._Node** PrevNode(std._List_val._Node* _Pnode)
		{
			std._List_val._Node** result = (std._List_val._Node**)((byte*)_Pnode + 4);
			return result;
		}

		internal unsafe static void ListClear(std.list* b)
		{
			// The sentinel is linked back to itself and the count at offset 24 is zeroed before
			// any node is freed. The loop saves each node's next pointer before freeing the node
			// and stops when it gets back to the sentinel.
			std._List_val._Node* ptr = *Module1.NextNode((std._List_val._Node*)(*(int*)((byte*)b + 20)));
			*(int*)Module1.NextNode((std._List_val._Node*)(*(int*)((byte*)b + 20))) = *(int*)((byte*)b + 20);
			*(int*)Module1.PrevNode((std._List_val._Node*)(*(int*)((byte*)b + 20))) = *(int*)((byte*)b + 20);
			*(int*)((byte*)b + 24) = 0;
			while (ptr != (std._List_val._Node*)(*(int*)((byte*)b + 20)))
			{
				std._List_val._Node* ptr2 = *Module1.NextNode(ptr);
				// Destroys the GvCamInfo in place without freeing it; the next line frees the
				// node's memory.
				Module1.NodeAllocatorDestroy((std.node_allocator*)((byte*)b + 8), ptr);
				Module1.NodeAllocatorDeallocate((std.node_allocator*)((byte*)b + 8), ptr, 1U);
				ptr = ptr2;
			}
		}

		internal unsafe static void AuxAllocatorDeallocate(std.aux_allocator* b, std._Aux_cont* _Ptr, uint count)
		{
			// count is ignored, since one delete frees the whole block.
			Module1.delete(_Ptr);
		}

		internal unsafe static void NodeAllocatorDeallocate(std.node_allocator* b, std._List_val._Node* _Ptr, uint count)
		{
			Module1.delete(_Ptr);
		}

		internal unsafe static std._List_val._Node* NodeAllocatorAllocate(std.node_allocator* b, uint _Count)
		{
			// AllocateNodes is given null as its hint.
			std._List_val._Node* result = Module1.AllocateNodes(_Count, null);
			return result;
		}

		internal unsafe static void NodePtrAllocatorConstruct(std.node_ptr_allocator* b, std._List_val._Node** _Ptr, std._List_val._Node** _Val)
		{
			// Copies the node pointer into the slot at _Ptr through placement @new.
			Module1.ConstructNodePtr(_Ptr, _Val);
		}

		internal unsafe static void NodePtrAllocatorDestroy(std.node_ptr_allocator* b, std._List_val._Node** _Ptr)
		{
			Module1.DestroyNodePtr(_Ptr);
		}

		internal unsafe static std.list.iterator* IteratorCtor(std.list.iterator* b, std._List_val._Node* _Pnode, std.list* _Plist)
		{
			// A mutable iterator has the same layout as a const one, so the const constructor does
			// all the work.
			Module1.ConstIteratorCtor((std.list.const_iterator*)b, _Pnode, _Plist);
			return b;
		}

		internal unsafe static std.list.const_iterator* ConstIteratorCtor(std.list.const_iterator* b, std._List_val._Node* _Pnode, std.list* _Plist)
		{
			// The base constructor zeroes the container word, and the current node goes in at
			// offset 4.
			Module1.ConstIteratorBaseCtor((std.const_iterator_base*)b);
			*(int*)((byte*)b + 4) = (int)_Pnode;
			if (_Plist == null)
			{
				// A null list is reported through the CRT invalid-parameter handler, and the
				// container word is then set from it.
				Module1._invalid_parameter_noinfo();
			}
			Module1.IteratorSetContainer((std._Iterator_base_aux*)b, (std._Container_base_aux*)_Plist);
			return b;
		}

		internal unsafe static std._List_val._Node* IteratorNode(std.list.const_iterator* b)
		{
			std._List_val._Node* result = (std._List_val._Node*)(*(int*)((byte*)b + 4));
			return result;
		}

		internal unsafe static GvCamInfo* NodeValue(std._List_val._Node* _Pnode)
		{
			// The value starts 8 bytes into the node, after the next and previous pointers.
			GvCamInfo* ptr = (GvCamInfo*)((byte*)_Pnode + 8);
			return ptr;
		}

		internal unsafe static uint ListMaxSize(std.list* b)
		{
			// The value allocator sits at offset 16 in the list.
			uint result = Module1.ValueAllocatorMaxSize((std.value_allocator*)((byte*)b + 16));
			return result;
		}

		internal unsafe static void ValueAllocatorConstruct(std.value_allocator* b, GvCamInfo* _Ptr, GvCamInfo* _Val)
		{
			Module1.GvCamInfoCopyCtor(_Ptr, _Val);
		}

		internal unsafe static void NodeAllocatorDestroy(std.node_allocator* b, std._List_val._Node* _Ptr)
		{
			Module1.DestroyNode(_Ptr);
		}

		internal unsafe static uint ValueAllocatorMaxSize(std.value_allocator* b)
		{
			// The constant is nonzero, so the method always returns that constant.
			uint num = 119304647U;
			uint result;
			if (0U < num)
			{
				result = num;
			}
			else
			{
				result = 1U;
			}
			return result;
		}

		internal unsafe static std._Aux_cont* AuxAllocatorAllocate(std.aux_allocator* b, uint _Count)
		{
			std._Aux_cont* result = Module1.AllocateAuxConts(_Count, null);
			return result;
		}

		internal unsafe static std.node_ptr_allocator* NodePtrAllocatorRebind(std.node_ptr_allocator* b, std.value_allocator* d)
		{
			std.node_ptr_allocator* result = b;
			return result;
		}

		internal unsafe static void ConstructNodePtr(std._List_val._Node** _Ptr, std._List_val._Node** _Val)
		{
			void* voidPtr = _Ptr;
			// Placement @new returns _Ptr itself, so the null test only fails when _Ptr is null.
			std._List_val._Node** ptr = (std._List_val._Node**)Module1.@new(4U, voidPtr);
			if (ptr != null)
			{
				*(int*)ptr = *(int*)_Val;
			}
		}

		internal unsafe static void DestroyNodePtr(std._List_val._Node** _Ptr)
		{
		}

		internal unsafe static std.node_allocator* NodeAllocatorRebind(std.node_allocator* b, std.value_allocator* d)
		{
			std.node_allocator* result = b;
			return result;
		}

		internal unsafe static void DestroyNode(std._List_val._Node* _Ptr)
		{
			// A flag of 0 runs the node destructor without freeing the node; freeing is left to
			// NodeAllocatorDeallocate.
			Module1.NodeDelete(_Ptr, 0U);
		}

		internal unsafe static std.aux_allocator* AuxAllocatorRebind(std.aux_allocator* b, std.value_allocator* d)
		{
			std.aux_allocator* result = b;
			return result;
		}

		internal unsafe static sbyte* CheckedBase(std.string_iterator* _It)
		{
			std._Different_checked_iterator_base_type_tag tag = default(std._Different_checked_iterator_base_type_tag);
			// Passes straight on to StringIteratorPointer through the tagged overload.
			sbyte* result = Module1.CheckedBaseTagged(_It, tag);
			return result;
		}

		internal unsafe static std.random_access_iterator_tag* IteratorCategoryRandomAccess(std.random_access_iterator_tag* b, std.string_iterator* d, std.string_iterator* e)
		{
			// The tag methods return the tag object b and do not look at the iterators.
			std.random_access_iterator_tag* result = b;
			return result;
		}

		internal unsafe static std.bidirectional_iterator_tag* IteratorCategoryBidirectional(std.bidirectional_iterator_tag* b, std.list.const_iterator* d)
		{
			std.bidirectional_iterator_tag* result = b;
			return result;
		}

		internal unsafe static GvCamInfo* ConstIteratorDereference(std.list.const_iterator* b)
		{
			// Both an iterator with no container and one at the sentinel (end) are reported
			// through the invalid-parameter handler before the value is read.
			if (!Module1.IteratorHasContainer((std._Iterator_base_aux*)b))
			{
				Module1._invalid_parameter_noinfo();
			}
			if (*(int*)((byte*)b + 4) == *(int*)((byte*)Module1.IteratorGetContainer((std._Iterator_base_aux*)b) + 20))
			{
				Module1._invalid_parameter_noinfo();
			}
			GvCamInfo* result = Module1.NodeValue((std._List_val._Node*)(*(int*)((byte*)b + 4)));
			return result;
		}

		internal unsafe static std.list.const_iterator* ConstIteratorIncrement(std.list.const_iterator* b)
		{
			if (!Module1.IteratorHasContainer((std._Iterator_base_aux*)b))
			{
				Module1._invalid_parameter_noinfo();
			}
			// Incrementing at end is reported; otherwise the iterator moves to the next node.
			if (*(int*)((byte*)b + 4) == *(int*)((byte*)Module1.IteratorGetContainer((std._Iterator_base_aux*)b) + 20))
			{
				Module1._invalid_parameter_noinfo();
			}
			*(int*)((byte*)b + 4) = *(int*)Module1.NextNode((std._List_val._Node*)(*(int*)((byte*)b + 4)));
			std.list.const_iterator* result = b;
			return result;
		}

		internal unsafe static std.list.const_iterator* ConstIteratorDecrement(std.list.const_iterator* b)
		{
			if (!Module1.IteratorHasContainer((std._Iterator_base_aux*)b))
			{
				Module1._invalid_parameter_noinfo();
			}
			*(int*)((byte*)b + 4) = *(int*)Module1.PrevNode((std._List_val._Node*)(*(int*)((byte*)b + 4)));
			if (*(int*)((byte*)b + 4) == *(int*)((byte*)Module1.IteratorGetContainer((std._Iterator_base_aux*)b) + 20))
			{
				Module1._invalid_parameter_noinfo();
			}
			std.list.const_iterator* result = b;
			return result;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		internal unsafe static bool ConstIteratorNotEqual(std.list.const_iterator* b, std.list.const_iterator* _Right)
		{
			// Runs the same container checks as ConstIteratorEqual.
			return !Module1.ConstIteratorEqual(b, _Right);
		}

		internal unsafe static std.string_iterator* StringIteratorAdvance(std.string_iterator* b, int _Off)
		{
			// Passes the work to the const string iterator and returns b.
			Module1.StringConstIteratorAdvance((std.string_const_iterator*)b, _Off);
			std.string_iterator* result = b;
			return result;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		internal unsafe static bool ConstIteratorEqual(std.list.const_iterator* b, std.list.const_iterator* _Right)
		{
			// Comparing iterators without a container, or from different containers, is reported
			// first; then the node pointers at offset 4 are compared.
			if (!Module1.IteratorHasContainer((std._Iterator_base_aux*)b) || !Module1.IteratorSameContainer((std._Iterator_base_aux*)b, (std._Iterator_base_aux*)_Right))
			{
				Module1._invalid_parameter_noinfo();
			}
			return *(int*)((byte*)b + 4) == *(int*)((byte*)_Right + 4);
		}

		internal unsafe static sbyte* CheckedBaseTagged(std.string_iterator* _It, std._Different_checked_iterator_base_type_tag tag)
		{
			sbyte* result = Module1.StringIteratorPointer(_It);
			return result;
		}

		internal unsafe static sbyte* StringIteratorPointer(std.string_iterator* b)
		{
			// The iterator's raw character pointer is at offset 4.
			sbyte* result = (sbyte*)(*(int*)((byte*)b + 4));
			return result;
		}

		internal unsafe static GvCamInfo* IteratorDereference(std.list.iterator* b)
		{
			// Goes through the const dereference, so the same end and container checks apply.
			GvCamInfo* result = Module1.IteratorConstDereference(b);
			return result;
		}

		internal unsafe static void ListDtor(std.em* b)
		{
			// Destruction passes down through the list's layers to ListBaseDtor.
			Module1.ListNodesDtor((std.en*)b);
		}

		internal unsafe static void ListNodesDtor(std.en* b)
		{
			Module1.ListValDtor((std._List_val*)b);
		}

		internal unsafe static void ListValDtor(std._List_val* b)
		{
			Module1.ListBaseDtor((std.ep*)b);
		}

		internal unsafe static GvCamInfo* IteratorConstDereference(std.list.iterator* b)
		{
			GvCamInfo* result = Module1.ConstIteratorDereference((std.list.const_iterator*)b);
			return result;
		}

		internal unsafe static std.list.iterator* IteratorIncrement(std.list.iterator* b)
		{
			// Moves forward through ConstIteratorIncrement and returns the same iterator.
			Module1.ConstIteratorIncrement((std.list.const_iterator*)b);
			std.list.iterator* result = b;
			return result;
		}

		internal unsafe static std.const_iterator_base* ConstIteratorBaseCtor(std.const_iterator_base* b)
		{
			Module1.IteratorBaseCtor((std.iterator_base*)b);
			return b;
		}

		internal unsafe static std.iterator_base* IteratorBaseCtor(std.iterator_base* b)
		{
			Module1.IteratorBaseAuxCtor((std._Iterator_base_aux*)b);
			return b;
		}

		internal unsafe static void* NodeDelete(std._List_val._Node* b, uint d)
		{
			// Bit 0 of d chooses whether the node's memory is freed after the destructor runs.
			Module1.NodeDtor(b);
			if ((d & 1U) != 0U)
			{
				Module1.delete(b);
			}
			void* result = b;
			return result;
		}

		internal unsafe static void NodeDtor(std._List_val._Node* b)
		{
			// The GvCamInfo in a node starts at offset 8.
			Module1.GvCamInfoDtor((GvCamInfo*)((byte*)b + 8));
		}

		internal unsafe static void GvCamInfoDtor(GvCamInfo* b)
		{
			// A GvCamInfo begins with a native string, and destroying it means destroying that
			// string.
			Module1.StringDtor((std.@string*)b);
		}

		internal unsafe static int array_list_expand_internal(array_list* arr, int max)
		{
			// Layout: element array pointer at offset 0, length at 4, capacity at 8. A max below
			// the capacity changes nothing and gives 0, while a max equal to the capacity still
			// grows the array.
			if (max < *(int*)((byte*)arr + 8))
			{
				return 0;
			}
			int num;
			// The new capacity is the larger of twice the old capacity and max. Example: capacity
			// 32 and max 40 give 64; capacity 32 and max 100 give 100.
			if (*(int*)((byte*)arr + 8) << 1 > max)
			{
				num = *(int*)((byte*)arr + 8) << 1;
			}
			else
			{
				num = max;
			}
			int num2 = num;
			void* voidPtr = Module1.realloc((void*)(*(int*)arr), (uint)(num2 * 4));
			int result;
			// When realloc fails, -1 is returned and the array, length and capacity all stay as
			// they were.
			if (voidPtr == null)
			{
				result = -1;
			}
			else
			{
				*(int*)arr = (int)voidPtr;
				// Only the added slots are zeroed: from the old capacity to the new one, 4 bytes
				// each.
				Module1.memset((void*)(*(int*)arr + *(int*)((byte*)arr + 8) * 4), 0, (uint)((num2 - *(int*)((byte*)arr + 8)) * 4));
				*(int*)((byte*)arr + 8) = num2;
				result = 0;
			}
			return result;
		}

		internal unsafe static int array_list_add(array_list* arr, void* data)
		{
			// Appends by putting the item at index length.
			int result = Module1.array_list_put_idx(arr, *(int*)((byte*)arr + 4), data);
			return result;
		}

		internal unsafe static int array_list_length(array_list* arr)
		{
			// The length sits at offset 4.
			int result = *(int*)((byte*)arr + 4);
			return result;
		}

		internal static void mc_set_debug(int debug)
		{
			// mc_set_debug, mc_get_debug and mc_set_syslog only store or read the _debug and
			// _syslog fields.
			Module1._debug = debug;
		}

		internal static int mc_get_debug()
		{
			int result = Module1._debug;
			return result;
		}

		internal static void mc_set_syslog(int syslog)
		{
			Module1._syslog = syslog;
		}

		internal unsafe static json_object* json_object_get(json_object* jso)
		{
			// The reference count is at offset 12; a null object passes through unchanged.
			if (jso != null)
			{
				*(int*)((byte*)jso + 12) = *(int*)((byte*)jso + 12) + 1;
			}
			json_object* result = jso;
			return result;
		}

		internal unsafe static void json_object_generic_delete(json_object* jso)
		{
			// Frees the cached print buffer at offset 16, then the object itself.
			Module1.printbuf_free((printbuf*)(*(int*)((byte*)jso + 16)));
			Module1.free(jso);
		}

		internal unsafe static json_object* json_object_new(json_type o_type)
		{
			// Objects are 32 zeroed bytes: type at 0, delete callback at 4, to-string callback at
			// 8, reference count at 12 (starting at 1), print buffer at 16, and the value from 24.
			json_object* ptr = (json_object*)Module1.calloc(32U, 1U);
			json_object* result;
			if (ptr == null)
			{
				result = null;
			}
			else
			{
				*(int*)ptr = (int)o_type;
				*(int*)((byte*)ptr + 12) = 1;
				*(int*)((byte*)ptr + 4) = Module1.json_object_generic_delete_fn;
				result = ptr;
			}
			return result;
		}

		internal unsafe static int json_object_is_type(json_object* jso, json_type type)
		{
			// Compares the type word at offset 0.
			return *(int*)jso == (int)type ? 1 : 0;
		}

		internal unsafe static json_type json_object_get_type(json_object* jso)
		{
			json_type result = (json_type)(*(int*)jso);
			return result;
		}

		internal unsafe static void json_object_lh_entry_free(lh_entry* ent)
		{
			// Frees the entry's key at offset 0 and releases one reference on the value at offset
			// 4.
			Module1.free((void*)(*(int*)ent));
			Module1.json_object_put((json_object*)(*(int*)((byte*)ent + 4)));
		}

		internal unsafe static void json_object_object_delete(json_object* jso)
		{
			// Frees the hash table at offset 24, then does the generic cleanup.
			Module1.lh_table_free((lh_table*)(*(int*)((byte*)jso + 24)));
			Module1.json_object_generic_delete(jso);
		}

		/// <summary>
		/// A null object or one of any type other than json_type_object gives null.
		/// </summary>
		internal unsafe static lh_table* json_object_get_object(json_object* jso)
		{
			lh_table* result;
			if (jso == null)
			{
				result = null;
			}
			else if (*(int*)jso != (int)json_type.json_type_object)
			{
				result = null;
			}
			else
			{
				result = (lh_table*)(*(int*)((byte*)jso + 24));
			}
			return result;
		}

		internal unsafe static void json_object_object_add(json_object* jso, sbyte* key, json_object* val)
		{
			// Any existing entry for the key is deleted first, so adding a key twice replaces the
			// value. The key is copied with strdup, and val goes in without json_object_get, which
			// hands the caller's reference to the table.
			Module1.lh_table_delete((lh_table*)(*(int*)((byte*)jso + 24)), key);
			Module1.lh_table_insert((lh_table*)(*(int*)((byte*)jso + 24)), (void*)Module1.strdup(key), (void*)val);
		}

		internal unsafe static json_object* json_object_object_get(json_object* jso, sbyte* key)
		{
			// Returns null when the key is missing.
			json_object* result = (json_object*)Module1.lh_table_lookup((lh_table*)(*(int*)((byte*)jso + 24)), key);
			return result;
		}

		internal unsafe static void json_object_object_del(json_object* jso, sbyte* key)
		{
			// Deletes the key's entry; a missing key leaves the table unchanged.
			Module1.lh_table_delete((lh_table*)(*(int*)((byte*)jso + 24)), key);
		}

		internal unsafe static json_object* json_object_new_boolean(byte b)
		{
			// The boolean is kept as one byte at offset 24, with the boolean to-string callback.
			json_object* ptr = Module1.json_object_new(json_type.json_type_boolean);
			json_object* result;
			if (ptr == null)
			{
				result = null;
			}
			else
			{
				*(int*)((byte*)ptr + 8) = Module1.json_object_boolean_to_json_string_fn;
				*(byte*)((byte*)ptr + 24) = b;
				result = ptr;
			}
			return result;
		}

		/// <summary>
		/// A boolean reads the stored byte. A double or int is true when nonzero. A string is true
		/// when non-empty. A null object and every other type give 0.
		/// </summary>
		internal unsafe static byte json_object_get_boolean(json_object* jso)
		{
			byte result;
			if (jso == null)
			{
				result = 0;
			}
			else
			{
				switch ((json_type)(*(int*)jso))
				{
				case json_type.json_type_boolean:
					result = *(byte*)((byte*)jso + 24);
					break;
				case json_type.json_type_double:
					if (*(double*)((byte*)jso + 24) != 0.0)
					{
						result = 1;
					}
					else
					{
						result = 0;
					}
					break;
				case json_type.json_type_int:
					if (*(int*)((byte*)jso + 24) != 0)
					{
						result = 1;
					}
					else
					{
						result = 0;
					}
					break;
				case json_type.json_type_string:
					if (Module1.strlen((sbyte*)(*(int*)((byte*)jso + 24))) != 0U)
					{
						result = 1;
					}
					else
					{
						result = 0;
					}
					break;
				default:
					result = 0;
					break;
				}
			}
			return result;
		}

		internal unsafe static json_object* json_object_new_int(int i)
		{
			// The int is kept at offset 24, with the int to-string callback.
			json_object* ptr = Module1.json_object_new(json_type.json_type_int);
			json_object* result;
			if (ptr == null)
			{
				result = null;
			}
			else
			{
				*(int*)((byte*)ptr + 8) = Module1.json_object_int_to_json_string_fn;
				*(int*)((byte*)ptr + 24) = i;
				result = ptr;
			}
			return result;
		}

		internal unsafe static json_object* json_object_new_double(double d)
		{
			// The double takes the 8 bytes from offset 24, the last 8 of the 32-byte object.
			json_object* ptr = Module1.json_object_new(json_type.json_type_double);
			json_object* result;
			if (ptr == null)
			{
				result = null;
			}
			else
			{
				*(int*)((byte*)ptr + 8) = Module1.json_object_double_to_json_string_fn;
				*(double*)((byte*)ptr + 24) = d;
				result = ptr;
			}
			return result;
		}

		internal unsafe static void json_object_string_delete(json_object* jso)
		{
			// Frees the copied text at offset 24, then does the generic cleanup.
			Module1.free((void*)(*(int*)((byte*)jso + 24)));
			Module1.json_object_generic_delete(jso);
		}

		internal unsafe static json_object* json_object_new_string(sbyte* s)
		{
			// The delete callback is swapped for json_object_string_delete so that the strdup copy
			// is freed with the object.
			json_object* ptr = Module1.json_object_new(json_type.json_type_string);
			json_object* result;
			if (ptr == null)
			{
				result = null;
			}
			else
			{
				*(int*)((byte*)ptr + 4) = Module1.json_object_string_delete_fn;
				*(int*)((byte*)ptr + 8) = Module1.json_object_string_to_json_string_fn;
				*(int*)((byte*)ptr + 24) = (int)Module1.strdup(s);
				result = ptr;
			}
			return result;
		}

		internal unsafe static json_object* json_object_new_string_len(sbyte* s, int len)
		{
			// strndup copies at most len bytes and stops earlier at a 0 byte. Example: "hello"
			// with len 3 stores "hel".
			json_object* ptr = Module1.json_object_new(json_type.json_type_string);
			json_object* result;
			if (ptr == null)
			{
				result = null;
			}
			else
			{
				*(int*)((byte*)ptr + 4) = Module1.json_object_string_delete_fn;
				*(int*)((byte*)ptr + 8) = Module1.json_object_string_to_json_string_fn;
				*(int*)((byte*)ptr + 24) = (int)Module1.strndup(s, (uint)len);
				result = ptr;
			}
			return result;
		}

		internal unsafe static sbyte* json_object_get_string(json_object* jso)
		{
			sbyte* result;
			// For a string, the stored buffer itself comes back, not a copy; any other type gives
			// the text made by json_object_to_json_string.
			if (jso == null)
			{
				result = null;
			}
			else if (*(int*)jso != (int)json_type.json_type_string)
			{
				result = Module1.json_object_to_json_string(jso);
			}
			else
			{
				result = (sbyte*)(*(int*)((byte*)jso + 24));
			}
			return result;
		}

		internal unsafe static void json_object_array_entry_free(void* data)
		{
			// Array entries are released one reference each through json_object_put.
			Module1.json_object_put((json_object*)data);
		}

		internal unsafe static void json_object_array_delete(json_object* jso)
		{
			// Frees the array list at offset 24, then does the generic cleanup.
			Module1.array_list_free((array_list*)(*(int*)((byte*)jso + 24)));
			Module1.json_object_generic_delete(jso);
		}

		/// <summary>
		/// A null object or one of any type other than json_type_array gives null.
		/// </summary>
		internal unsafe static array_list* json_object_get_array(json_object* jso)
		{
			array_list* result;
			if (jso == null)
			{
				result = null;
			}
			else if (*(int*)jso != (int)json_type.json_type_array)
			{
				result = null;
			}
			else
			{
				result = (array_list*)(*(int*)((byte*)jso + 24));
			}
			return result;
		}

		internal unsafe static int json_object_array_length(json_object* jso)
		{
			// Reads the length of the array list stored at offset 24.
			int result = Module1.array_list_length((array_list*)(*(int*)((byte*)jso + 24)));
			return result;
		}

		internal unsafe static int json_object_array_add(json_object* jso, json_object* val)
		{
			// Appends through array_list_add, which puts the item at index length.
			int result = Module1.array_list_add((array_list*)(*(int*)((byte*)jso + 24)), val);
			return result;
		}

		internal unsafe static int json_object_array_put_idx(json_object* jso, int idx, json_object* val)
		{
			// Stores the item in the array list through array_list_put_idx.
			int result = Module1.array_list_put_idx((array_list*)(*(int*)((byte*)jso + 24)), idx, (void*)val);
			return result;
		}

		internal unsafe static json_object* json_object_array_get_idx(json_object* jso, int idx)
		{
			// Reads the item from the array list through array_list_get_idx.
			json_object* result = (json_object*)Module1.array_list_get_idx((array_list*)(*(int*)((byte*)jso + 24)), idx);
			return result;
		}

		internal unsafe static json_tokener* json_tokener_new()
		{
			// The tokener is 676 zeroed bytes with its print buffer at offset 4;
			// json_tokener_reset clears its state before use.
			json_tokener* ptr = (json_tokener*)Module1.calloc(1U, 676U);
			json_tokener* result;
			if (ptr == null)
			{
				result = null;
			}
			else
			{
				*(int*)((byte*)ptr + 4) = (int)Module1.printbuf_new();
				Module1.json_tokener_reset(ptr);
				result = ptr;
			}
			return result;
		}

		internal unsafe static void json_tokener_free(json_tokener* tok)
		{
			Module1.json_tokener_reset(tok);
			if (tok != null)
			{
				Module1.printbuf_free((printbuf*)(*(int*)((byte*)tok + 4)));
			}
			Module1.free(tok);
		}

		internal unsafe static void json_tokener_reset_level(json_tokener* tok, int depth)
		{
			*(int*)((byte*)tok + 36 + depth * 20) = 0;
			*(int*)((byte*)tok + 36 + depth * 20 + 4) = 1;
			Module1.json_object_put((json_object*)(*(int*)((byte*)tok + 36 + depth * 20 + 12)));
			*(int*)((byte*)tok + 36 + depth * 20 + 12) = 0;
			Module1.free((void*)(*(int*)((byte*)tok + 36 + depth * 20 + 16)));
			*(int*)((byte*)tok + 36 + depth * 20 + 16) = 0;
		}

		internal unsafe static void json_tokener_reset(json_tokener* tok)
		{
			if (tok != null)
			{
				// The depth sits at offset 8. Every level from the current depth down to 0 is
				// reset, and then the depth and the word at offset 24 are set to 0.
				for (int num = *(int*)((byte*)tok + 8); num >= 0; num--)
				{
					Module1.json_tokener_reset_level(tok, num);
				}
				*(int*)((byte*)tok + 8) = 0;
				*(int*)((byte*)tok + 24) = 0;
			}
		}

		internal unsafe static json_object* json_tokener_parse(sbyte* str)
		{
			json_tokener* ptr = Module1.json_tokener_new();
			// A length of -1 is passed for str.
			json_object* ptr2 = Module1.json_tokener_parse_ex(ptr, str, -1);
			// When the word at offset 24 is nonzero, the result becomes that value negated and
			// cast to a pointer. Callers have to check for such values before they dereference.
			// Example: a stored 3 gives the pointer value -3.
			if (*(int*)((byte*)ptr + 24) != 0)
			{
				ptr2 = (json_object*)(-*(int*)((byte*)ptr + 24));
			}
			Module1.json_tokener_free(ptr);
			json_object* result = ptr2;
			return result;
		}

		internal unsafe static sbyte* strndup(sbyte* str, uint n)
		{
			sbyte* result;
			if (str != null)
			{
				// The copy length is the smaller of strlen and n, plus one byte for the 0.
				// Example: "abcdef" with n 4 allocates 5 bytes holding "abcd". A null input gives
				// null.
				uint num = Module1.strlen(str);
				uint num2;
				if (num < n)
				{
					num2 = num;
				}
				else
				{
					num2 = n;
				}
				uint num3 = num2;
				sbyte* ptr = (sbyte*)Module1.malloc(num3 + 1U);
				if (ptr != null)
				{
					Module1.memcpy(ptr, str, num3);
					*(sbyte*)((byte*)ptr + (int)num3) = 0;
				}
				result = ptr;
			}
			else
			{
				result = null;
			}
			return result;
		}

		internal unsafe static int json_object_to_file(sbyte* filename, json_object* obj)
		{
			int result;
			// -1 is returned for a null object, a failed open, a failed conversion to text or a
			// failed write, and the file is closed on every path after a successful open.
			if (obj == null)
			{
				result = -1;
			}
			else
			{
				int num = Module1._open(filename, 769, 420);
				if (num < 0)
				{
					result = -1;
				}
				else
				{
					sbyte* ptr = Module1.json_object_to_json_string(obj);
					if (ptr == null)
					{
						Module1.close(num);
						result = -1;
					}
					else
					{
						uint num2 = Module1.strlen(ptr);
						uint num3 = 0U;
						// write may write fewer bytes than asked, so the loop goes on from the
						// offset reached until every byte is written.
						while (num3 < num2)
						{
							int num4 = Module1.write(num, (void*)((byte*)ptr + (int)num3), num2 - num3);
							if (num4 < 0)
							{
								Module1.close(num);
								result = -1;
								return result;
							}
							num3 = num3 + (uint)num4;
						}
						Module1.close(num);
						result = 0;
					}
				}
			}
			return result;
		}

		internal unsafe static uint lh_ptr_hash(void* k)
		{
			// The pointer's value is multiplied by a constant with 32-bit wraparound, then shifted
			// right by 4.
			uint result = (uint)((uint)((int)k * -1640562687) >> 4);
			return result;
		}

		internal unsafe static int lh_ptr_equal(void* k1, void* k2)
		{
			return k1 == k2 ? 1 : 0;
		}

		internal unsafe static uint lh_char_hash(void* k)
		{
			uint num = 0U;
			sbyte* ptr = (sbyte*)k;
			while (*ptr != 0)
			{
				// For each byte: hash = hash times 129, plus the byte, plus a constant, with
				// 32-bit wraparound. Bytes are signed, so values of 128 and above are added as
				// sign-extended negatives. An empty string hashes to 0.
				num = num * 129U + (uint)(*ptr) + 2654404609U;
				ptr++;
			}
			uint result = num;
			return result;
		}

		internal unsafe static int lh_char_equal(void* k1, void* k2)
		{
			// Two keys are equal when strcmp reports no difference.
			return Module1.strcmp((sbyte*)k1, (sbyte*)k2) == 0 ? 1 : 0;
		}

		internal unsafe static void lh_table_resize(lh_table* t, int new_size)
		{
			// A new table of new_size is built with the old table's callbacks at offsets 28, 48
			// and 52. Entries are then reinserted by following the list from the head at offset 32
			// through each entry's next pointer at offset 8, so keys and values are shared, not
			// copied.
			lh_table* ptr = Module1.lh_table_new(new_size, *(int*)((byte*)t + 28), 0, *(int*)((byte*)t + 48), *(int*)((byte*)t + 52));
			for (lh_entry* ptr2 = (lh_entry*)(*(int*)((byte*)t + 32)); ptr2 != null; ptr2 = (lh_entry*)(*(int*)((byte*)ptr2 + 8)))
			{
				Module1.lh_table_insert(ptr, (void*)(*(int*)ptr2), (void*)(*(int*)((byte*)ptr2 + 4)));
			}
			// The old bucket array is freed and the new one adopted together with the head and
			// tail at 32 and 36. The size at offset 0 is set and the counter at offset 12 goes up
			// by one; the new table's header is freed last, while its array now belongs to t.
			Module1.free((void*)(*(int*)((byte*)t + 40)));
			*(int*)((byte*)t + 40) = *(int*)((byte*)ptr + 40);
			*(int*)t = new_size;
			*(int*)((byte*)t + 32) = *(int*)((byte*)ptr + 32);
			*(int*)((byte*)t + 36) = *(int*)((byte*)ptr + 36);
			*(int*)((byte*)t + 12) = *(int*)((byte*)t + 12) + 1;
			Module1.free(ptr);
		}

		internal unsafe static void* lh_table_lookup(lh_table* t, void* k)
		{
			void* result;
			lh_entry* ptr = Module1.lh_table_lookup_entry(t, k);
			if (ptr != null)
			{
				// The value is at offset 4 of the entry. A missing key and a stored null value
				// both give null.
				result = (void*)(*(int*)((byte*)ptr + 4));
			}
			else
			{
				result = null;
			}
			return result;
		}

		internal unsafe static int lh_table_delete(lh_table* t, void* k)
		{
			int result;
			lh_entry* ptr = Module1.lh_table_lookup_entry(t, k);
			if (ptr == null)
			{
				// A missing key gives -1; otherwise the result comes from lh_table_delete_entry.
				result = -1;
			}
			else
			{
				result = Module1.lh_table_delete_entry(t, ptr);
			}
			return result;
		}

		internal unsafe static printbuf* printbuf_new()
		{
			// A print buffer is 12 bytes: data pointer at 0, 0 at offset 4, and size 32 at offset
			// 8. If the 32-byte data block cannot be allocated, the header is freed and null is
			// returned.
			printbuf* ptr = (printbuf*)Module1.calloc(1U, 12U);
			printbuf* result;
			if (ptr == null)
			{
				result = null;
			}
			else
			{
				*(int*)((byte*)ptr + 8) = 32;
				*(int*)((byte*)ptr + 4) = 0;
				*(int*)ptr = (int)Module1.malloc((uint)(*(int*)((byte*)ptr + 8)));
				if (*(int*)ptr == 0)
				{
					Module1.free(ptr);
					result = null;
				}
				else
				{
					result = ptr;
				}
			}
			return result;
		}

		internal unsafe static int vasprintf(sbyte** buf, sbyte* fmt, sbyte* ap)
		{
			if (buf == null)
			{
				return -1;
			}
			// One byte more than the formatted length is allocated, for the 0. Example: output
			// "abc" gives 3 from _vscprintf, a 4-byte block, and 3 as the result.
			int num = Module1._vscprintf(fmt, ap) + 1;
			sbyte* ptr = (sbyte*)Module1.malloc((uint)num);
			if (ptr == null)
			{
				return -1;
			}
			num = Module1.vsprintf(ptr, fmt, ap);
			// When formatting fails, the block is freed and *buf is left as it was; on success
			// *buf receives the block, which the caller then owns.
			if (num < 0)
			{
				Module1.free(ptr);
			}
			else
			{
				*(int*)buf = (int)ptr;
			}
			return num;
		}

		internal unsafe static void printbuf_free(printbuf* p)
		{
			// A null buffer is ignored; otherwise the data block is freed first, then the header.
			if (p != null)
			{
				Module1.free((void*)(*(int*)p));
				Module1.free(p);
			}
		}
	}
