using System;

namespace BDEditor.ISO
{
	/// <summary>
	/// Values follow the UDF descriptor tag identifiers; 0 to 9 are volume structures and 256 to
	/// 266 are file structures, so the gap between 9 and 256 is intentional and values must not be
	/// renumbered.
	/// </summary>
	public enum DescriptorTag
	{
		DESC_TYPE_SpoaringTable = 0,
		DESC_TYPE_PrimVol = 1, //Primary Volume Descriptor
		DESC_TYPE_AnchorVolPtr = 2,
		DESC_TYPE_VolPtr = 3,
		DESC_TYPE_ImplUseVol = 4,   //Implementation Use Volume Descriptor
		DESC_TYPE_Partition = 5,   //Partition Descriptor
		DESC_TYPE_LogicalVol = 6,
		DESC_TYPE_UnallocSpace = 7,
		DESC_TYPE_Terminating = 8, //Terminating Descriptor
		DESC_TYPE_LogicalVolIntegrity = 9,
		DESC_TYPE_FileSet = 256,  //File Set Descriptor
		DESC_TYPE_FileId = 257,  //File Identifier
		DESC_TYPE_AllocationExtent = 258,  //Allocation Extent
		DESC_TYPE_Indirect = 259, //Indirect Entry
		DESC_TYPE_Terminal = 260, //Terminal Entry
		DESC_TYPE_File = 261, //File Entry
		DESC_TYPE_ExtendedAttrHeader = 262, //Extended Attribute Header
		DESC_TYPE_UnallocatedSpace = 263, //Unallocated Space Entry
		DESC_TYPE_SpaceBitmap = 264, //Space Bitmap Descriptor
		DESC_TYPE_PartitionIntegrity = 265, //Partition Integrity Entry
		DESC_TYPE_ExtendedFile = 266  //Extended file entry
	}
}
