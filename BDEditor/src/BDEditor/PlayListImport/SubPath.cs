/*
 * Holds one sub path's length, type and repeat flag, plus its SubPlayItems with a byte count, so
 * at most 255.
 */
using BDEditor.Project.PlayLists;

namespace BDEditor.PlayListImport
{
	public struct SubPath
	{
		public int length;
		public byte SubPath_type;
		public byte is_repeat_SubPath;
		public byte number_of_SubPlayItems;
		public SubPlayItem[] SPItems;
	}
}
