/*
 * Marks a video clip as secondary: IsPrimary returns false, and IsVideo stays true from
 * VideoClipItem.
 */
namespace Dorvirel.Project
{
    using Dorvirel.ObjectEditorAttributes;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    [LicenseProvider(typeof(ProductLicenseProvider)), TypeConverter(typeof(PropertySorter))]
    public class SecondaryVideoClipItem : VideoClipItem
    {
        protected override bool IsPrimary()
        {
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SecondaryVideoClipItem()
        {
            // The base VideoClipItem constructor runs first, so both types must pass license
            // validation before this instance exists.
            LicenseManager.Validate(typeof(SecondaryVideoClipItem));
        }
    }
}
