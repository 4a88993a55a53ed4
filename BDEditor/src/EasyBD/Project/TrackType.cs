/*
 * Numbers track kinds 0–5: regular, sub-track and menu cover, followed by their virtual forms.
 */
namespace EasyBD.Project
{
    public enum TrackType
    {
        Regular = 0,
        SubTrack = 1,
        MenuCover = 2,
        VirtualRegular = 3,
        VirtualSubTrack = 4,
        VirtualMenuCover = 5,
    }
}
