namespace BDEditor.PlayListImport
{
	/// <summary>
	/// Parsed data of play list
	/// </summary>
	public struct PlayList
	{
		/// <summary>
		/// PlayList ID
		/// </summary>
		public int ID;
		/// <summary>
		/// Type indicator
		/// </summary>
		public char[] type_indicator;
		/// <summary>
		/// Version number
		/// </summary>
		public char[] version_number;
		/// <summary>
		/// Start address of play list
		/// </summary>
		public int PlayList_start_address;
		/// <summary>
		/// Start address of play list mark
		/// </summary>
		public int PlayListMark_start_address;
		/// <summary>
		/// Start address of extension data
		/// </summary>
		public int ExtensionData_start_address;
		/// <summary>
		/// Application info
		/// </summary>
		public AppInfoPlayList AppInfo;
		/// <summary>
		/// Data of play list
		/// </summary>
		public PlayListData ListData;
		/// <summary>
		/// Info of play list mark
		/// </summary>
		public PlayListMark Mark;
		/// <summary>
		/// Extension data
		/// </summary>
		public ExtensionData ExData;
		/// <summary>
		/// MPEG-4 MVC PiP extension data
		/// </summary>
		public Extension_PiP_Data PipData;
	}
}
