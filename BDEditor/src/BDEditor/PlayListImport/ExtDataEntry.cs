namespace BDEditor.PlayListImport
{
	/// <summary>
	/// Extension_data entry
	/// </summary>
	public struct ExtDataEntry
	{
		/// <summary>
		/// ID1
		/// </summary>
		public int ID1;

		/// <summary>
		/// ID2
		/// </summary>
		public int ID2;

		/// <summary>
		/// Start address of ext_data_entry
		/// </summary>
		public int ext_data_start_address;

		/// <summary>
		/// Length of ext_data_entry
		/// </summary>
		public int ext_data_length;
		/// <summary>
		/// Raw payload bytes of this entry, expected to hold ext_data_length bytes.
		/// </summary>
		public byte[] Data;
	}
}
