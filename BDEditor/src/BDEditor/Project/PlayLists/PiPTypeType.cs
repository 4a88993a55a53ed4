using System.ComponentModel;

namespace BDEditor.Project.PlayLists
{
	/// <summary>
	/// Select one of method where referring to timeline in playitem
	/// </summary>
	public enum PiPTypeType
	{
		/// <summary>
		/// Implicitly numbered from 0 in order to match the stored timeline type code; keep the
		/// order.
		/// </summary>
		[Description("0 - Reserved")]
		Reserved,

		[Description("1 - Sync PiP, used timeline of PlayItem")]
		SyncPiP_PI,

		[Description("2 - Async PiP, used timeline of SubPath")]
		AsyncPiP_SP,

		[Description("3 - Async PiP, used timeline of PlayItem")]
		AsyncPiP_PI
	}
}
