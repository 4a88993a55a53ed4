namespace BDEditor.PlayListImport
{
	/// <summary>
	/// Extension_data
	/// </summary>
	public struct ExtensionData
	{
		/// <summary>
		/// data_block_start_address is an offset from the start of this block; DataEntries holds
		/// number_of_data_entries items.
		/// </summary>
		public int length;
		public int data_block_start_address;
		/// <summary>
		/// Copying this struct shares DataEntries, and each entry's Data array, with the copy.
		/// </summary>
		public int number_of_data_entries;
		/// <summary>
		/// DataEntries
		/// </summary>
		public ExtDataEntry[] DataEntries;
	}
}
