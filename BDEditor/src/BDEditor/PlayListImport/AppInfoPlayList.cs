/*
 * Holds a playlist's application info: its length, playback type and count, a UOPTable of
 * user-operation flags, and three one-byte flags.
 */
using BDEditor.Project.PlayLists;

namespace BDEditor.PlayListImport
{
	public struct AppInfoPlayList
	{
		public int length;
		public byte PlayList_playback_type;
		public int Playback_count;		//16 bit
		public UOPTable UO_table;
		public byte PlayList_random_access_flag;
		public byte audio_mix_app_flag;
		public byte lossless_may_bypass_mixer_flag;
	}
}
