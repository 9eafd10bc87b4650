/*
 * Declares the static state and native entry points that Module1's managed code shares:
 * per-appdomain startup flags and counters, a table of parameterless exit functions, the head of a
 * facet node list, and the json-c object, hash table and array list routines. Every method is
 * extern with MethodImplOptions.Unmanaged, so a call goes straight to a native body in the same
 * module. SuppressUnmanagedCodeSecurity skips the permission stack walk on each call, and
 * PreserveSig hands return values back unchanged, so failures arrive as return codes or null
 * pointers rather than exceptions.
 */
using System.Runtime.CompilerServices;
using System.Security;

	/// <summary>
	/// The native half of Module1: the runtime, STL and json-c state and functions that its
	/// managed code reaches. They were native code in the module and have no managed body.
	/// </summary>
	internal partial class Module1
	{
		internal static int appDomainCount;

		internal static bool defaultDomainInitializedPerProcess;

		internal static bool defaultDomainInitializedNative;

		internal static bool defaultDomainNeedsUninitialization;

		internal static bool defaultDomainRanNativeStartup;

		/// <summary>
		/// Points to a _Fac_node, the type that FacNodeDtor takes. The struct is opaque here, so
		/// managed code can pass nodes along but cannot walk them.
		/// </summary>
		internal static unsafe std._Fac_node* _Fac_head;

		internal static uint __exit_list_size;

		/// <summary>
		/// Points into an array of delegate*&lt;void&gt; entries, the same type that
		/// _atexit_m_appdomain accepts. Each entry is a function with no parameters and no result.
		/// </summary>
		internal static unsafe delegate*<void>* __onexitbegin_m;

		internal static unsafe delegate*<void>* __onexitend_m;

		internal static int _debug;

		internal static int _syslog;

		/// <summary>
		/// The json-c slots are typed int, so on this side they are plain 32-bit values.
		/// </summary>
		internal static int json_object_double_to_json_string_fn;

		internal static int json_object_int_to_json_string_fn;

		internal static int json_object_boolean_to_json_string_fn;

		internal static int json_object_generic_delete_fn;

		internal static int json_object_string_delete_fn;

		internal static int json_object_string_to_json_string_fn;

		internal static uint __native_dllmain_reason;

		internal static uint __native_vcclrit_reason;

		internal static __enative_startup_state __native_startup_state;

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern bool DefaultDomainHasPerProcess();

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern bool DefaultDomainHasNative();

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void DefaultDomainInitialize();

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern void LanguageSupportInitialize(crt.LanguageSupport* p0);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void UninitializeLastDomain();

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern void FacNodeDtor(std._Fac_node* p0);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void StoreLockObject(object p0);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern object GetLockObject();

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void FreeLockHandle();

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern std._Container_base_aux* IteratorGetContainer(std._Iterator_base_aux* p0);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern void ListBaseDtor(std.ep* p0);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern std._List_val._Node* AllocateNodes(uint p0, std._List_val._Node* p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern void GvCamInfoCopyCtor(GvCamInfo* p0, GvCamInfo* p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern std._Aux_cont* AllocateAuxConts(uint p0, std._Aux_cont* p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern void StringConstIteratorAdvance(std.string_const_iterator* p0, int p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void _app_exit_callback();

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void _exit_callback();

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern int _atexit_m_appdomain(delegate*<void> p0);

		/// <summary>
		/// Drops one reference and frees the object when the count reaches zero. Each reference a
		/// caller holds must be put exactly once.
		/// </summary>
		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern void json_object_put(json_object* p0);

		/// <summary>
		/// The returned string belongs to the object and is freed with it, so copy it before
		/// json_object_put.
		/// </summary>
		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern sbyte* json_object_to_json_string(json_object* p0);

		/// <summary>
		/// Parses p2 bytes of p1, continuing the tokener's state. A length of -1 reads up to the
		/// terminating zero. A null result, with the tokener's error set, means the input is
		/// incomplete or invalid.
		/// </summary>
		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern json_object* json_tokener_parse_ex(json_tokener* p0, sbyte* p1, int p2);

		/// <summary>
		/// The five ints carry json-c's size, name, and free, hash and equality function arguments.
		/// </summary>
		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern lh_table* lh_table_new(int p0, int p1, int p2, int p3, int p4);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern int lh_table_insert(lh_table* p0, void* p1, void* p2);

		/// <summary>
		/// Returns null when no entry has the key, which tells a miss apart from a stored null
		/// value.
		/// </summary>
		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern lh_entry* lh_table_lookup_entry(lh_table* p0, void* p1);

		/// <summary>
		/// Runs the table's free function on the entry, if the table has one, and returns 0 once
		/// the entry is removed.
		/// </summary>
		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern int lh_table_delete_entry(lh_table* p0, lh_entry* p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern void lh_table_free(lh_table* p0);

		/// <summary>
		/// Grows the list when p1 is at or past its capacity, and returns -1 if that allocation
		/// fails. An element already at p1 goes through the free function first.
		/// </summary>
		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern int array_list_put_idx(array_list* p0, int p1, void* p2);

		/// <summary>
		/// Returns null when p1 is at or past the list's length.
		/// </summary>
		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern void* array_list_get_idx(array_list* p0, int p1);

		/// <summary>
		/// Runs the free function on each element, then frees the list itself.
		/// </summary>
		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern void array_list_free(array_list* p0);
	}
