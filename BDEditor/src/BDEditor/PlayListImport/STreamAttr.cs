using BDEditor.Project.Element;
using System;

namespace BDEditor.PlayListImport
{
	/// <summary>
	/// Only some fields apply to each stream coding type; the others keep their default zero.
	/// </summary>
	public struct StreamAttr
	{
		/// <summary>
		/// Attribute length
		/// </summary>
		public byte length;
		/// <summary>
		/// Stream coding type
		/// </summary>
		public byte stream_coding_type;
		/// <summary>
		/// Possible values: CodecTypes.CodecValueString
		/// </summary>
		public byte video_format; //Valid for Video*
		/// <summary>
		/// Frame rate code
		/// </summary>
		public byte frame_rate; //Valid for Video*
		/// <summary>
		/// Audio presentation type
		/// </summary>
		public byte audio_pres_type; //Valid for Audio*
		/// <summary>
		/// Sampling frequency
		/// </summary>
		public byte sampling_freq; //Valid for Audio*
		/// <summary>
		/// ISO 639_2 language code
		/// </summary>
		public char[] language_code; //Valid for Audio*, PG*, IG
		/// <summary>
		/// Character code
		/// </summary>
		public byte character_code; //Valid for PG*, IG
	}
}
