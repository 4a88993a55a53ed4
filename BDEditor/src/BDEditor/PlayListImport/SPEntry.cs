/*
 * Holds one sub-path clip entry: clip info filename, codec ID and an STC reference.
 */
namespace BDEditor.PlayListImport
{
	public struct SPEntry
	{
		public char[] Clip_info_filename;
		public char[] Clip_codec_id;
		public byte ref_to_STC_id;
	}
}
