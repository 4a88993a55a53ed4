/*
 * Declares a log callback carrying a message ID, text, an RGB colour, a bold flag and a
 * show-always flag.
 */
namespace BDEditor.Events
{
public delegate void OnLogOutputEvent(int messageID, string messageString, int colorR, int colorG, int colorB, bool bold, bool showAllways);
}
