using BDEditor.Project.PlayLists;

namespace BDEditor.PlayListImport
{
	/// <summary>
	/// Play item
	/// </summary>
	public struct PlayItem
	{
		/// <summary>
		/// length
		/// </summary>
		public int length; //1-111
		/// <summary>
		/// Clip info filename
		/// </summary>
		public char[] Clip_info_filename; //2-22
		/// <summary>
		/// Clip codec ID
		/// </summary>
		public char[] Clip_codec_id; //5-24
		/// <summary>
		/// Is multi angle
		/// </summary>
		public byte is_multi_angle; //6-41
		/// <summary>
		/// Connection condition
		/// </summary>
		public byte connection_condition; //6-51
		/// <summary>
		/// Reference to STC Id
		/// </summary>
		public byte ref_to_STC_id; //7-1
		/// <summary>
		/// IN time
		/// </summary>
		public long IN_time; //8-1
		/// <summary>
		/// OUT time
		/// </summary>
		public long OUT_time; //12-1
		/// <summary>
		/// UO table
		/// </summary>
		public UOPTable UO_table; //16-1
		/// <summary>
		/// PlayItem random access flag - for seek operation
		/// </summary>
		public byte PlayItem_random_access_flag; //23-8 
		/// <summary>
		/// Still mode
		/// </summary>
		public byte still_mode; //24-1
		/// <summary>
		/// Still time in sec
		/// </summary>
		public int still_time; //26-1
		/// <summary>
		/// Number of angles
		/// </summary>
		public byte number_of_angles; //28-1
		/// <summary>
		/// is_different_audios
		/// </summary>
		public byte is_different_audios; //29-4
		/// <summary>
		/// is_seamless_angle_change
		/// </summary>
		public byte is_seamless_angle_change; //29-5
		/// <summary>
		/// Angles info
		/// </summary>
		public AnglePL[] AnglesInfo; //30-1
		/// <summary>
		/// STN table
		/// </summary>
		public STN_table STNTab;
	}
}
