using Microsoft.Win32;

namespace IxteTia.Plugin.App.Internal
{
	internal class RegistryTool
	{
		private string subKey;

		private bool showError;

		internal static Microsoft.Win32.RegistryKey baseRegistryKey;

		internal static Microsoft.Win32.RegistryKey _RegistryLocalMachine;

		internal static Microsoft.Win32.RegistryKey _RegistryClassesRoot;

		internal static Microsoft.Win32.RegistryKey _RegistryCurrentUser;

		internal static Microsoft.Win32.RegistryKey _RegistryDynData;

		internal static Microsoft.Win32.RegistryKey _RegistryPerformanceData;

		internal static Microsoft.Win32.RegistryKey _RegistryUsers;

		internal static Microsoft.Win32.RegistryKey _RegistryCurrentConfig;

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
		internal Microsoft.Win32.RegistryKey BaseRegistryKey
		{
			get;
			set;
		}

		static RegistryTool()
		{
			// The default base is HKEY_LOCAL_MACHINE, where writing usually needs administrator
			// rights.
			RegistryTool.baseRegistryKey = Microsoft.Win32.Registry.LocalMachine;
			RegistryTool._RegistryLocalMachine = Microsoft.Win32.Registry.LocalMachine;
			RegistryTool._RegistryClassesRoot = Microsoft.Win32.Registry.ClassesRoot;
			RegistryTool._RegistryCurrentUser = Microsoft.Win32.Registry.CurrentUser;
			RegistryTool._RegistryDynData = Microsoft.Win32.Registry.DynData;
			RegistryTool._RegistryPerformanceData = Microsoft.Win32.Registry.PerformanceData;
			RegistryTool._RegistryUsers = Microsoft.Win32.Registry.Users;
			RegistryTool._RegistryCurrentConfig = Microsoft.Win32.Registry.CurrentConfig;
			RegistryTool.RegistryLocalMachine = 1;
			RegistryTool.RegistryClassesRoot = 2;
			RegistryTool.RegistryCurrentUser = 3;
			RegistryTool.RegistryDynData = 4;
			RegistryTool.RegistryPerformanceData = 5;
			RegistryTool.RegistryUsers = 6;
			RegistryTool.RegistryCurrentConfig = 7;
		}
	}
}
