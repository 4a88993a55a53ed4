/*
 * Identifies a clip as video by making IsVideo return true, and guards construction with a license
 * check shared by its subclasses.
 */
namespace Dorvirel.Project
{
    using Dorvirel.ObjectEditorAttributes;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    [LicenseProvider(typeof(ProductLicenseProvider)), TypeConverter(typeof(PropertySorter))]
    public class VideoClipItem : ClipItem
    {
        protected override bool IsVideo()
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public VideoClipItem()
        {
            // This throws LicenseException without a license and also runs for every
            // SecondaryVideoClipItem.
            LicenseManager.Validate(typeof(VideoClipItem));
        }
    }
}
