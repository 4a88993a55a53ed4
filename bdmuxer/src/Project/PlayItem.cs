/*
 * Defines a play item whose construction requires a license and whose properties reach editors
 * through the PropertySorter type converter.
 */
#region Using Directives

using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Dorvirel.Licensing;

#endregion

namespace Dorvirel.Project
{
	[LicenseProvider(typeof(DorvirelLicenseProvider))]
	[TypeConverter(typeof(Dorvirel.ObjectEditorAttributes.PropertySorter))]
	public class PlayItem : Dorvirel.ObjectEditorAttributes.FilterablePropertyBase 
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public PlayItem()
		{
			// Throws a LicenseException when no license is granted, so no instance is returned.
			LicenseManager.Validate(typeof(PlayItem));
		}
	}
}
