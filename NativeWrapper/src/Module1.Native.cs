using System.Runtime.CompilerServices;
using System.Security;

	/// <summary>
	/// The native half of Module1: the runtime, STL and json-c state and functions that its
	/// managed code reaches. They were native code in the module and have no managed body.
	/// </summary>
	internal partial class Module1
	{
		internal static int iy;

		internal static bool iv;

		internal static bool ix;

		internal static bool iw;

		internal static bool jg;

		internal static unsafe std._Fac_node* lc;

		internal static uint mn;

		internal static unsafe delegate*<void>* mo;

		internal static unsafe delegate*<void>* mp;

		internal static int pp;

		internal static int pq;

		internal static int qv;

		internal static int qw;

		internal static int qx;

		internal static int qy;

		internal static int rc;

		internal static int rd;

		internal static uint __native_dllmain_reason;

		internal static uint __native_vcclrit_reason;

		internal static __enative_startup_state __native_startup_state;

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern bool ti();

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern bool tj();

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void tn();

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern void ub(c.LanguageSupport* p0);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void ue();

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern void vg(std._Fac_node* p0);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void vo(object p0);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern object vp();

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void vq();

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern std._Container_base_aux* wh(std._Iterator_base_aux* p0);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern void wx(std.ep* p0);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern std.eo._Node* xx(uint p0, std.eo._Node* p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern void yb(GvCamInfo* p0, GvCamInfo* p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern std._Aux_cont* ye(uint p0, std._Aux_cont* p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern void yt(std.et* p0, int p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void _app_exit_callback();

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void _exit_callback();

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern int _atexit_m_appdomain(delegate*<void> p0);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern void json_object_put(json_object* p0);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern sbyte* json_object_to_json_string(json_object* p0);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern json_object* json_tokener_parse_ex(json_tokener* p0, sbyte* p1, int p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern lh_table* lh_table_new(int p0, int p1, int p2, int p3, int p4);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern int lh_table_insert(lh_table* p0, void* p1, void* p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern lh_entry* lh_table_lookup_entry(lh_table* p0, void* p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern int lh_table_delete_entry(lh_table* p0, lh_entry* p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern void lh_table_free(lh_table* p0);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern int array_list_put_idx(array_list* p0, int p1, void* p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern void* array_list_get_idx(array_list* p0, int p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern void array_list_free(array_list* p0);
	}
