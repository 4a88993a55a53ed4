namespace BDEditor.PlayListImport
{
	/// <summary>
	/// Mark data
	/// </summary>
	public struct MarkData
	{
		/// <summary>
		/// Type of Plylist mark
		/// </summary>
		public byte mark_type;

		/// <summary>
		/// Reference to PlayItem
		/// </summary>
		public int ref_to_PlayItem_id;

		/// <summary>
		/// Timestamp of mark
		/// </summary>
		public long mark_time_stamp;

		/// <summary>
		/// Entry of program stream
		/// </summary>
		public int entry_ES_PID;

		/// <summary>
		/// Duration
		/// </summary>
		public long duration;
	}
}
