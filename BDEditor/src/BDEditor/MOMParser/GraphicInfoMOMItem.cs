/*
 * Holds one graphic item's GOP-start and need-DTS bytes, plus its 64-bit size, offset, PTS and
 * DTS.
 */
namespace BDEditor.MOMParser
{
	public struct GraphicInfoMOMItem
	{
		public byte GopStart;
		public byte NeedDts;
		public long Size;
		public long Offset;
		public long PTS;
		public long DTS;
	}
}
