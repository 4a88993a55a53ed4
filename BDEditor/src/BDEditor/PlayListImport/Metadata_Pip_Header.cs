/*
 * Describes one PiP metadata block: the play item and secondary video stream it refers to, its
 * timeline type, luma-key settings, trick-play flag, data start address and the parsed block.
 */
namespace BDEditor.PlayListImport
{
	public struct Metadata_Pip_Header
	{
		public int ref_to_Playitem_id;
		public byte ref_to_secondary_video_stream_id;
		public byte pip_timeline_type;
		public byte is_luma_key;
		public byte trick_playing_flag;
		public byte upper_limit_luma_key;
		public int metadata_block_data_start_address;
		public Metadata_pip_block pip_block;
	}
}
