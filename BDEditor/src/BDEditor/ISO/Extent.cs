/*
 * Holds an extent as an int lbnPos and a 64-bit size.
 */
namespace BDEditor.ISO
{
	public struct Extent
	{
		public int lbnPos;
		public long size;
	}
}
