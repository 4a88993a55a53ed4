using Microsoft.Win32;

namespace IxteTia.Plugin.App.Internal
{
	internal class RegistryTool
	{
		private string subKey;

		private bool showError;

		internal static RegistryKey baseRegistryKey;

		internal static RegistryKey _RegistryLocalMachine;

		internal static RegistryKey _RegistryClassesRoot;

		internal static RegistryKey _RegistryCurrentUser;

		internal static RegistryKey _RegistryDynData;

		internal static RegistryKey _RegistryPerformanceData;

		internal static RegistryKey _RegistryUsers;

		internal static RegistryKey _RegistryCurrentConfig;

		/// <summary>
		/// Codes 1 to 7 name the hives in the same order as the _Registry key fields above; keep
		/// both lists aligned.
		/// </summary>
		internal static int RegistryLocalMachine;

		internal static int RegistryClassesRoot;

		internal static int RegistryCurrentUser;

		internal static int RegistryDynData;

		internal static int RegistryPerformanceData;

		internal static int RegistryUsers;

		internal static int RegistryCurrentConfig;

		internal bool ShowError
		{
			get;
			set;
		}

		internal string SubKey
		{
			get;
			set;
		}

		/// <summary>
		/// This instance property is separate from the static baseRegistryKey; setting one does not
		/// change the other.
		/// </summary>
		internal RegistryKey BaseRegistryKey
		{
			get;
			set;
		}

		/// <summary>
		/// The static constructor runs once, before any static member is first read, so every hive
		/// field and code below is set by then. BaseRegistryKey on an instance is not set here and
		/// starts as null.
		/// </summary>
		static RegistryTool()
		{
			// The default base is HKEY_LOCAL_MACHINE, where writing usually needs administrator
			// rights.
			baseRegistryKey = Registry.LocalMachine;
			_RegistryLocalMachine = Registry.LocalMachine;
			_RegistryClassesRoot = Registry.ClassesRoot;
			_RegistryCurrentUser = Registry.CurrentUser;
			_RegistryDynData = Registry.DynData;
			_RegistryPerformanceData = Registry.PerformanceData;
			_RegistryUsers = Registry.Users;
			_RegistryCurrentConfig = Registry.CurrentConfig;
			// Only numbers are assigned here. Nothing in this class turns a code into its key, so
			// callers depend on both lists keeping the same order.
			RegistryLocalMachine = 1;
			RegistryClassesRoot = 2;
			RegistryCurrentUser = 3;
			RegistryDynData = 4;
			RegistryPerformanceData = 5;
			RegistryUsers = 6;
			RegistryCurrentConfig = 7;
		}
	}
}
