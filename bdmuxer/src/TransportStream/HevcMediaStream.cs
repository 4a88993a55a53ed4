/*
 * Packs frames into PES packets and can merge each item with the following one into a single
 * packet. NextBuffer reads a merge flag from the stream info's reader, builds a header that
 * carries both PTS and DTS, and reads the payload after it. It reports progress once per GOP
 * start. The PID is fixed for the primary stream and derived from stream_number otherwise.
 */
using System;
using System.CodeDom.Compiler;
using System.Windows.Forms;
using System.ComponentModel;
using System.Security.Permissions;
using System.Xml.Serialization;
using MESManager;
using Dorvirel.Playlist;
using System.Management;
using System.Runtime.CompilerServices;
using Dorvirel;
using Dorvirel.ClipInfo;
using Dorvirel.Forms;
using Dorvirel.Project;
using System.Xml.XPath;
using Dorvirel.Properties;

namespace Dorvirel.TransportStream
{
	[LicenseProvider(typeof(Dorvirel.Forms.LicenseProviderKey))]
	public class HevcMediaStream : MediaStream
	{
		private int gopCount;

		public override ushort GetPID()
		{
			return (ushort)((!is_primary) ? ((stream_number & 31) | 6912) : 4113);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public HevcMediaStream(uint presentationStartTime, MediaStreamInfo mediaStreamInfo, bool isPrimary, ClipItem clipItem, byte streamNumber)
			: base(presentationStartTime, mediaStreamInfo, isPrimary, clipItem, streamNumber)
		{
			LicenseManager.Validate(typeof(HevcMediaStream));
		}

		protected override byte[] NextBuffer(out long PTS, out long frameSize, out long PES_data_size)
		{
			byte mergeMode = mediaStreamInfo.MesReader.GetByte(8086);
			// Modes 1 and 2 both merge; any other value sends one item per packet.
			bool mergeNextItem = mergeMode == 1 || mergeMode == 2;
			PTS = -1L;
			frameSize = 0L;
			long size = 0L;
			bool continue_picture = false;
			PES_data_size = 0L;
			if (nextMomItem.IsLastLine)
			{
				LastPacket((uint)(nextMomItem.pts + PTS_DTS_offset));
				mms.Close();
				return null;
			}
			size = nextMomItem.size;
			frameSize = size;
			continue_picture = nextMomItem.need_dts;
			if (mergeNextItem)
			{
				// The merged item is taken from mom here: its size is added but its timestamps are
				// not used, and both items are read as one contiguous block.
				MomItem momItem = mom.GetNextMomItem();
				size += momItem.size;
				frameSize = size;
			}
			PTS = ((nextMomItem.IsGopStart && isMain) ? (nextMomItem.pts + PTS_DTS_offset) : (-1));
			// The stream id keeps the low four bits of stream_number in 0xE0, so stream 2 gives
			// 0xE2. The timestamps are cast to uint, which drops any bits above 32.
			PES_packet pesPacket = new PES_packet((byte)((stream_number & 0xF) | 0xE0), (uint)(nextMomItem.pts + PTS_DTS_offset), (uint)(nextMomItem.dts + PTS_DTS_offset), continue_picture, (int)size, (byte)0);
			byte[] header = pesPacket.ToArray();
			int headerSize = header.Length;
			PES_data_size = headerSize;
			byte[] buffer = new byte[headerSize + size];
			Array.Copy(header, buffer, headerSize);
			m_InFilePosition += mms.Read(buffer, headerSize, (int)size);
			// Progress counts GOPs, not bytes. gopCount increases by one per GOP start and only while a
			// callback is set.
			if (progress != null && nextMomItem.IsGopStart)
			{
				progress(gopCount++);
			}
			return buffer;
		}
	}
}
