namespace BDEditor.PlayListImport
{
	/// <summary>
	/// Sub play item
	/// </summary>
	public struct SubPlayItem
	{
		/// <summary>
		/// length
		/// </summary>
		public int length; //1-53
		/// <summary>
		/// Clip info filename
		/// </summary>
		public char[] Clip_info_filename; //2-11
		/// <summary>
		/// Clip codec ID
		/// </summary>
		public char[] Clip_codec_id; //5-15
		/// <summary>
		/// SP connection condition
		/// </summary>
		public byte sp_connection_condition; //6-71
		/// <summary>
		/// Is MultiClip entries
		/// </summary>
		public byte is_multi_Clip_entries; //6-51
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
		/// Sync PlayItem Id
		/// </summary>
		public int sync_PlayItem_id; //16-1
		/// <summary>
		/// Sync PTS of Play Item
		/// </summary>
		public int sync_start_PTS_of_PlayItem; //20-1
		/// <summary>
		/// Number of Clip entries
		/// </summary>
		public byte number_of_Clip_entries; //24-1
		/// <summary>
		/// Sub path entries
		/// </summary>
		public SPEntry[] SPEntries; //25-all SP Entries
	}
}
