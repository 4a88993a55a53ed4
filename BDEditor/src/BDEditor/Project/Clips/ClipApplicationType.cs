using System.ComponentModel;

namespace BDEditor.Project.Clips
{
	/// <summary>
	/// 5.5 Clip AV stream file
	/// </summary>
	public enum ClipApplicationType
	{
		/// <summary>
		/// Main TS for a main-path of Movie
		/// </summary>
		[Description("1 - Main TS for a main-path of Movie")]
		Type1 = 1,

		/// <summary>
		/// Main TS for a main-path of Time based slide show
		/// </summary>
		[Description("2 - Main TS for a main-path of Time based slide show")]
		Type2 = 2,

		/// <summary>
		/// Main TS for a main-path of Browsable slide show
		/// </summary>
		[Description("3 - Main TS for a main-path of Browsable slide show")]
		Type3 = 3,

		/// <summary>
		/// Sub TS of Audio for a sub-path of Browsable slide show
		/// </summary>
		[Description("4 - Sub TS of Audio for a sub-path of Browsable slide show")]
		Type4 = 4,

		/// <summary>
		/// Sub TS for a sub-path of Interactive Graphics menu
		/// </summary>
		[Description("5 - Sub TS for a sub-path of Interactive Graphics menu")]
		Type5 = 5,

		/// <summary>
		/// Sub TS for a sub-path of Text subtitle
		/// </summary>
		[Description("6 - Sub TS for a sub-path of Text subtitle")]
		Type6 = 6,

		/// <summary>
		/// Sub TS for a sub-path of one or more elementary streams path or PiP or MPEG-4 MVC stream
		/// </summary>
		[Description("7 - Sub TS for a sub-path of one or more elementary streams path or PiP or MPEG-4 MVC stream")]
		Type7 = 7,

		/// <summary>
		/// Sub TS for a sub-path of MPEG-4 MVC Dependent view video stream path on the BD-ROM disc
		/// </summary>
		[Description("8 - Sub TS for a sub-path of MPEG-4 MVC Dependent view video stream path on the BD-ROM disc")]
		Type8 = 8,

		/// <summary>
		/// Sub TS for a sub-path of Stereoscopic Interactive Graphics menu
		/// </summary>
		[Description("9 - Sub TS for a sub-path of Stereoscopic Interactive Graphics menu")]
		Type9 = 9
	}
}
