using System;

namespace EasyBD.Project
{
  /// <summary>
  /// Class for storing custom names.
  /// </summary>
  public class EasyBDNames
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public EasyBDNames()
    {
      // Start with empty arrays so the Add and Get methods can read Length without null checks.
      ClipNames = new ClipNameInfo[0];
      PlayListNames = new PlayListNameInfo[0];
      PlayItemNames = new PlayItemNameInfo[0];
    }

    public ClipNameInfo[] ClipNames;
    public PlayListNameInfo[] PlayListNames;
    public PlayItemNameInfo[] PlayItemNames;

    /// <summary>
    /// Adds a clip to the BD project.
    /// </summary>
    /// <param name="name">Name of the clip.</param>
    /// <param name="clipID">ID of the clip.</param>
    public void AddClip(string name, int clipID)
    {
      // Each add grows the array by one, copying every existing entry, so adding n names costs
      // O(n²) copies in total.
      Array.Resize(ref ClipNames, ClipNames.Length + 1);
      // The new last slot is filled field by field; earlier entries keep their positions.
      ClipNames[ClipNames.Length - 1].Name = name;
      ClipNames[ClipNames.Length - 1].ClipID = clipID;
    }

    /// <summary>
    /// Returns a clip name from the project.
    /// </summary>
    /// <param name="clipID">ID of the clip to search for.</param>
    /// <returns>Name of the found clip, or empty string if ClipID was not found.</returns>
    public string GetClipName( int clipID)
    {
      if (ClipNames.Length == 0) return "";

      // Adding the same ID twice appends a second entry, but the lookup returns the first match,
      // so the earlier name wins.
      for( int c = 0; c < ClipNames.Length; c++)
      {
        if (ClipNames[c].ClipID == clipID) return ClipNames[c].Name;
      }

      return "";
    }

    /// <summary>
    /// Adds a playlist to the BD project.
    /// </summary>
    /// <param name="name">Name of the playlist.</param>
    /// <param name="playListID">ID of the playlist.</param>
    public void AddPlayList(string name, int playListID)
    {
      Array.Resize(ref PlayListNames, PlayListNames.Length + 1);
      PlayListNames[PlayListNames.Length - 1].Name = name;
      PlayListNames[PlayListNames.Length - 1].PlayListID = playListID;
    }

    /// <summary>
    /// Returns a playlist name from the project.
    /// </summary>
    /// <param name="playListID">ID of the playlist to search for.</param>
    /// <returns>Name of the found playlist, or empty string if PlayListID was not found.</returns>
    public string GetPlayListName(int playListID)
    {
      // The search is linear, and the first entry with a matching ID wins; an unknown ID yields an
      // empty string.
      for (int c = 0; c < PlayListNames.Length; c++)
      {
        if (PlayListNames[c].PlayListID == playListID) return PlayListNames[c].Name;
      }

      return "";
    }

    /// <summary>
    /// Adds a playlist item to the BD project.
    /// </summary>
    /// <param name="name">Name of the playlist item.</param>
    /// <param name="playListID">ID of the playlist.</param>
    /// <param name="playItemID">ID of the playlist item.</param>
    public void AddPlayItems(string name, int playListID, int playItemID)
    {
      Array.Resize(ref PlayItemNames, PlayItemNames.Length + 1);
      PlayItemNames[PlayItemNames.Length - 1].Name = name;
      PlayItemNames[PlayItemNames.Length - 1].PlayListID = playListID;
      PlayItemNames[PlayItemNames.Length - 1].PlayItemsID = playItemID;
    }

    /// <summary>
    /// Returns a playlist item name from the project.
    /// </summary>
    /// <param name="playistID">ID of the playlist to search for.</param>
    /// <param name="playItemID">ID of the playlist item to search for.</param>
    /// <returns>Name of the found playlist item, or empty string if PlaylistID or playlist item was not found.</returns>
    public string GetPlayItemName(int playistID, int playItemID)
    {
      for (int c = 0; c < PlayItemNames.Length; c++)
      {
        // Both IDs must match, so one item ID under two playlists names two separate entries. For
        // example, (1, 0) and (2, 0) are different items.
        if ((PlayItemNames[c].PlayListID == playistID) && (PlayItemNames[c].PlayItemsID == playItemID)) return PlayItemNames[c].Name;
      }

      return "";
    }
  }
}
