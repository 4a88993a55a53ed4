/*
 * Enumerates file-type codes with explicit values; numbering jumps from 5 to 13 and from 13 to
 * 249, so casting any value in those gaps gives an unnamed FileTypes value.
 */
namespace BDEditor.ISO
{
	public enum FileTypes
	{
		FileType_Unspecified = 0,
		FileType_UnallocatedSpace = 1,
		FileType_PartitionIntegrityEntry = 2,
		FileType_IndirectEntry = 3,
		FileType_Directory = 4,
		FileType_File = 5,
		FileType_SystemStreamDirectory = 13,
		FileType_RealtimeFile = 249, //(used for BD real-time files)
		FileType_Metadata = 250,
		FileType_MetadataMirror = 251,
		FileType_MetadataBitmap = 252
	}
}
