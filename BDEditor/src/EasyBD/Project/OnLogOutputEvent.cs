/*
 * Callback for log messages: an ID, the text, RGB colour components and a bold flag.
 */
namespace EasyBD.Project
{
    public delegate void OnLogOutputEvent(int messageID, string messageString,
                                            int colorR, int colorG, int colorB, bool bold);
}
