/*
 * Holds one angle's clip info filename and codec ID as char arrays, plus an STC reference byte.
 */
namespace BDEditor.PlayListImport
{
	public struct AnglePL
	{
		public char[] Clip_info_filename;
		public char[] Clip_codec_id;
		public byte ref_to_STC_id;
	}
}
