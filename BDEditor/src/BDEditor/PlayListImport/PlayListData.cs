/*
 * Holds a playlist's length, its play item and sub path counts, and both arrays.
 */
namespace BDEditor.PlayListImport
{
	public struct PlayListData
	{
		public int length;
		public int Number_of_playitems;
		public int Number_of_subpaths;
		public PlayItem[] PlayItems;
		public SubPath[] SubPaths;
	}
}
