using System;

namespace IxteTia.Plugin.App
{
	/// <summary>
	/// Code outside the assembly can read GUID, IsTrial, EndDate and Version, but only this
	/// assembly can set them.
	/// </summary>
	public class PluginLicense
	{
		/// <summary>
		/// These private fields are not the storage of the auto-properties below, which keep their
		/// own. Writing a field leaves the property of the same name unchanged.
		/// </summary>
		private string guid;

		private bool isTrial;

		private DateTime endDate;

		private double version;

		private string moduleFilePath;

		private string pluginName;

		private string pluginNameTrial;

		private string keyB;

		public string GUID
		{
			get;
			internal set;
		}

		public bool IsTrial
		{
			get;
			internal set;
		}

		public DateTime EndDate
		{
			get;
			internal set;
		}

		public double Version
		{
			get;
			internal set;
		}

		/// <summary>
		/// Get-only, so it can be set only in a constructor.
		/// </summary>
		internal string ModuleFilePath
		{
			get;
		}

		internal string PluginName
		{
			get;
			set;
		}

		internal string PluginNameTrial
		{
			get;
			set;
		}

		internal string KeyB
		{
			get;
			set;
		}
	}
}
