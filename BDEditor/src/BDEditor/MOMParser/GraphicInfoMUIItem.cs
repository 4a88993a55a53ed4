/*
 * Holds one encoded graphic item's type, size, DTS, PTS and a reserved-bits byte.
 */
namespace BDEditor.MOMParser
{
	public struct GraphicInfoMUIItem
	{
		public byte graphic_enc_item_type;
		public int enc_item_size;
		public long DTS;
		public long PTS;
		public byte reserved_bits1;
	}
}
