namespace BDEditor.PlayListImport
{
	/// <summary>
	/// Play list mark
	/// </summary>
	public struct PlayListMark
	{
		/// <summary>
		/// Length
		/// </summary>
		public int length;

		/// <summary>
		/// Number of PlayList marks
		/// </summary>
		public int number_of_PlayList_marks;

		/// <summary>
		/// Marks
		/// </summary>
		public MarkData[] Marks;
	}
}
