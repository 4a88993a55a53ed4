/*
 * Holds PiP extension data: a length, a metadata block count and the matching headers.
 */
namespace BDEditor.PlayListImport
{
	public struct Extension_PiP_Data
	{
		public int length;
		public int number_of_metadata_block_entries;
		public Metadata_Pip_Header[] Pip_headers;
	}
}
