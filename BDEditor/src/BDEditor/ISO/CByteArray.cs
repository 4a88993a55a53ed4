/*
 * Pairs a byte array with an int index; copies of this struct share the array but each keeps its
 * own idx.
 */
namespace BDEditor.ISO
{
	public struct CByteArray
	{
		public byte[] data;
		public int idx;
	}
}
