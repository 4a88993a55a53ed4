using System;

namespace BDEditor.PlayListImport
{
	/// <summary>
	/// Which ref fields are filled depends on type: a main-clip stream uses only the main-clip PID,
	/// a sub-path stream uses the sub path, sub clip and sub-clip PID.
	/// </summary>
	public struct StreamEntry
	{
		/// <summary>
		/// Entry length
		/// </summary>
		public int length;
		/// <summary>
		/// Type of entry
		/// </summary>
		public byte type;

		/// <summary>
		/// Reference to stream_PID of main clip - for primary audio stream is SP is not used
		/// </summary>
		public int ref_to_stream_PID_of_mainClip;

		/// <summary>
		/// Reference to sub_path_id - if secondary stream is out of main clip
		/// </summary>
		public int ref_to_SubPath_id;

		/// <summary>
		/// Reference to sub_clip_entry_id - if secondary stream is out of main clip
		/// </summary>
		public int ref_to_SubClip_entry_id;

		/// <summary>
		/// Reference to stream_PID of sub clip - for primary audio stream is SP is not used
		/// </summary>
		public int ref_to_stream_PID_of_subClip;

		/// <summary>
		/// ->primary_audio_stream_id_ref
		/// </summary>
		public byte[] primary_audio_stream_id_ref;

		/// <summary>
		/// ->secondary_audio_stream_id_ref
		/// </summary>
		public byte[] sec_audio_stream_id_ref;

		/// <summary>
		/// ->pip_pg_textST_stream_id_ref
		/// </summary>
		public byte[] PiP_PG_textST_stream_id_ref;
	}
}
