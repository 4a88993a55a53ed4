namespace IxteTia.Plugin.App.Internal
{
	/// <summary>
	/// Declares no members and holds no state.
	/// </summary>
	internal class RemotePlugin
	{
	}
}
