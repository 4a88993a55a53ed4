/*
 * Holds a count of PiP metadata entries and the entries themselves, each a timestamp, a horizontal
 * and vertical position, and a scale byte.
 */
namespace BDEditor.PlayListImport
{
	public struct Metadata_pip_block
	{
		public int number_of_metadata_entries;
		public Pip_metadat_entry[] metadata_entries;
	}

	public struct Pip_metadat_entry
	{
		public int time_stamp;
		public int horizontal_position;
		public int vertical_position;
		public byte scale;
	}
}
