namespace BDEditor.PlayListImport
{
	/// <summary>
	/// Stream number table of a play item. Each count is stored in a byte, so at most 255 entries
	/// per kind.
	/// </summary>
	public struct STN_table
	{
		public int length;
		public byte number_of_primary_video_stream_entries;
		public byte number_of_primary_audio_stream_entries;
		public byte number_of_PG_textST_stream_entries;
		public byte number_of_IG_stream_entries;
		public byte number_of_secondary_audio_stream_entries;
		public byte number_of_secondary_video_stream_entries;
		public byte number_of_PiP_PG_textST_stream_entries_plus;

		//Main views
		/// <summary>
		/// List of primary video stream entries
		/// </summary>
		public StreamEntry[] Video;
		/// <summary>
		/// List of primary video stream attributes
		/// </summary>
		public StreamAttr[] VideoAttr;
		/// <summary>
		/// List of primary audio stream entries
		/// </summary>
		public StreamEntry[] Audio;
		/// <summary>
		/// List of primary audio stream attributes
		/// </summary>
		public StreamAttr[] AudioAttr;
		/// <summary>
		/// List of PG/text-only ST stream entries
		/// </summary>
		public StreamEntry[] PGText;
		/// <summary>
		/// List of PG/text-only ST stream attributes
		/// </summary>
		public StreamAttr[] PGTextAttr;
		/// <summary>
		/// List of IG stream entries
		/// </summary>
		public StreamEntry[] IGStream;
		/// <summary>
		/// List of IG stream attributes
		/// </summary>
		public StreamAttr[] IGStreamAttr;

		/// <summary>
		/// List of secondary audio stream entries - Picture-in-Picture
		/// </summary>
		public StreamEntry[] SecAudio;
		/// <summary>
		/// List of secondary audio stream attributes - Picture-in-Picture
		/// </summary>
		public StreamAttr[] SecAudioAttr;
		/// <summary>
		/// ->primary_audio_ref_entries
		/// </summary>
		public byte[] number_of_primary_audio_ref_entries;

		//Picture-in-Picture
		/// <summary>
		/// List of secondary video stream entries
		/// </summary>
		public StreamEntry[] SecVideo;
		/// <summary>
		/// List of secondary video stream attributes
		/// </summary>
		public StreamAttr[] SecVideoAttr;
		/// <summary>
		/// ->num_sec_audio_ref_entries
		/// </summary>
		public byte[] number_of_sec_audio_ref_entries;
		/// <summary>
		/// ->num_PiP_PG_TextST_ref_entries
		/// </summary>
		public byte[] number_of_PiP_PG_textST_ref_entries;
	}
}
