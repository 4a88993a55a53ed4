/*
 * Marks an audio clip as secondary: IsPrimary returns false, and everything else comes from
 * AudioClipItem.
 */
namespace Dorvirel.Project
{
    using Dorvirel.ObjectEditorAttributes;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    [TypeConverter(typeof(PropertySorter)), LicenseProvider(typeof(ProductLicenseProvider))]
    public class SecondaryAudioClipItem : AudioClipItem
    {
        protected override bool IsPrimary()
        {
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SecondaryAudioClipItem()
        {
            // LicenseManager.Validate throws LicenseException when no valid license is granted for
            // this type, so construction fails.
            LicenseManager.Validate(typeof(SecondaryAudioClipItem));
        }
    }
}
