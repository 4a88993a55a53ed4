namespace BDEditor.PlayListImport
{
	/// <summary>
	/// UO and other bytes - total 16
	/// </summary>
	public struct UOPTable
	{
		/// <summary>
		/// Each field holds one bit from the user operation mask: 1 means the operation is masked,
		/// 0 means allowed. The comment gives byte and bit, bit 7 being the most significant.
		/// </summary>
		public byte chapter_search; //1,bit-7, YES - 1, NO - 0
		/// <summary>
		/// Each flag holds 0 or 1, not the bit's weight. For example, mask byte 1 = 0x81 gives
		/// chapter_search 1 and forward_play 1 and every other byte-1 flag 0.
		/// </summary>
		public byte time_search; //1, bit-6 YES - 1, NO - 0
		public byte skip_to_next_point; //1, bit-5 YES - 1, NO - 0
		public byte skip_back_to_previous_point; //1, bit-4 YES - 1, NO - 0
		public byte stop; //1, bit-3 YES - 1, NO - 0
		public byte pause_on; //1, bit-2 YES - 1, NO - 0
		public byte still_off; //1, bit-1 YES - 1, NO - 0
		public byte forward_play; //1, bit-0 YES - 1, NO - 0
		public byte backward_play; //2, bit-7 YES - 1, NO - 0
		public byte resume; //2, bit-6 YES - 1, NO - 0
		public byte move_up_selected_button; //2, bit-5 YES - 1, NO - 0
		public byte move_down_selected_button; //2, bit-4 YES - 1, NO - 0
		public byte move_left_selected_button; //2, bit-3 YES - 1, NO - 0
		public byte move_right_selected_button; //2, bit-2 YES - 1, NO - 0
		public byte select_button; //2, bit-1 YES - 1, NO - 0
		public byte activate_button; //2, bit-0 YES - 1, NO - 0
		public byte select_button_and_activate; //3, bit-7 YES - 1, NO - 0
		public byte primary_audio_stream_number_change; //3, bit-6 YES - 1, NO - 0
		public byte angle_number_change; //3, bit-5 YES - 1, NO - 0
		public byte popup_on; //3, bit-4 YES - 1, NO - 0
		public byte popup_of; //3, bit-3 YES - 1, NO - 0
		public byte PG_textST_enable_disable; //3, bit-2 YES - 1, NO - 0
		public byte PG_textST_stream_number_change; //3, bit-1 YES - 1, NO - 0
		public byte secondary_video_enable_disable; //3, bit-0 YES - 1, NO - 0
		/// <summary>
		/// Only bits 7 to 4 of byte 4 have fields. Its lower bits survive only in UOPs, so
		/// rebuilding UOPs from the flags alone drops them.
		/// </summary>
		public byte secondary_video_stream_number_change; //4, bit-7 YES - 1, NO - 0
		public byte secondary_audio_enable_disable; //4, bit-6 YES - 1, NO - 0
		public byte secondary_audio_stream_number_change; //4, bit-5 YES - 1, NO - 0
		public byte PiP_PG_textST_stream_number_change; //4, bit-4 YES - 1, NO - 0
		/// <summary>
		/// The raw mask bytes as read, kept alongside the decoded flags; if one is changed, the
		/// other must be updated to stay consistent.
		/// </summary>
		public byte[] UOPs;
	}
}
