namespace EasyBD.Project
{
  /// <summary>
  /// Class for storing an individual title.
  /// </summary>
  public class Title
  {
    public string Name;

    // Actions to perform when title ends
    public long PlayOnEnd;

    public long[] Tracks;
    public byte PlayBackType;
    public int MOID;

    /// <summary>
    /// Constructor
    /// </summary>
    public Title()
    {
      Name = AppSettings.Language["untitled"];
      // -1 marks that the title has no end action until one is assigned.
      PlayOnEnd = -1;
    }
  }
}
