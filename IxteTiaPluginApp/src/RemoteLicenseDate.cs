namespace IxteTia.Plugin.App
{
	public class RemoteLicenseDate
	{
		/// <summary>
		/// The date is kept only as text, and nothing parses it into a DateTime.
		/// </summary>
		private string dateText;
	}
}
