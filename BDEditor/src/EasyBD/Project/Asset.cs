/*
 * Holds one asset's file, language and timing; XmlSerializer saves FileName, Language, Offset and
 * ClipID but skips the XmlIgnore fields.
 */
using System.Xml.Serialization;

namespace EasyBD.Project
{
	public class Asset : object
	{
		public string FileName;
		
		public string Language;

		[XmlIgnore]
		public long Duration;
		
		public long Offset;
		
		[XmlIgnore]
		public string FileNameToMux;
		
		public int ClipID   = -1;

		[XmlIgnore]
		public int SubPathID   = -1;
	}
}
