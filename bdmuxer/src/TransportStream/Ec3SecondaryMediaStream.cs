/*
 * Packs audio frames into PES packets whose last header argument is fixed at 114, one frame per
 * NextBuffer call. The input position kept in the base class is moved up to each item's offset by
 * reading and dropping bytes. The frame is then read into the buffer behind the header. The end
 * marker emits the last packet and closes the input.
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
	public class Ec3SecondaryMediaStream : MediaStream
	{
		public override ushort GetPID()
		{
			// With stream_number 1 the PID is 6657 when is_primary is false and 4353 when it is
			// true.
			return (ushort)((!is_primary) ? ((stream_number & 31) | 6656) : ((stream_number & 31) | 4352));
		}

		public override byte GetDefaultPriority()
		{
			return 1;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Ec3SecondaryMediaStream(uint presentationStartTime, MediaStreamInfo mediaStreamInfo, bool isPrimary, ClipItem clipItem, byte streamNumber)
			: base(presentationStartTime, mediaStreamInfo, isPrimary, clipItem, streamNumber)
		{
			LicenseManager.Validate(typeof(Ec3SecondaryMediaStream));
		}

		protected override byte[] NextBuffer(out long PTS, out long frameSize, out long PES_data_size)
		{
			PTS = -1L;
			frameSize = nextMomItem.size;
			long size = 0L;
			PES_data_size = 0L;
			if (nextMomItem.IsLastLine)
			{
				LastPacket((uint)(nextMomItem.pts + PTS_DTS_offset));
				mms.Close();
				return null;
			}
			size = nextMomItem.size;
			// Only the main stream reports a PTS to the caller; the others get -1, though the PES
			// header still carries the timestamp.
			PTS = ((!isMain) ? (-1) : (nextMomItem.pts + PTS_DTS_offset));
			PES_packet pesPacket = new PES_packet((byte)253, (uint)(nextMomItem.pts + PTS_DTS_offset), 0u, continue_picture: false, (int)size, (byte)114);
			byte[] header = pesPacket.ToArray();
			int headerSize = (int)(PES_data_size = header.Length);
			byte[] buffer = new byte[headerSize + size];
			Array.Copy(header, buffer, headerSize);
			if (base.m_InFilePosition < nextMomItem.offset)
			{
				// garbage_buffer only grows, so a later, smaller gap reuses it.
				int gapSize = (int)(nextMomItem.offset - base.m_InFilePosition);
				if (garbage_buffer.Length < gapSize)
				{
					garbage_buffer = new byte[gapSize];
				}
				mms.Read(garbage_buffer, 0, gapSize);
				base.m_InFilePosition = nextMomItem.offset;
			}
			base.m_InFilePosition += mms.Read(buffer, headerSize, (int)size);
			return buffer;
		}

		public override streams_in_ps GetClipInfo_streams_in_ps()
		{
			// Both casts throw unless the stream info is an AudioStreamInfo and the clip item is
			// an AudioClipItem.
			return ((AudioStreamInfo)mediaStreamInfo).GetClipInfo_streams_in_ps(GetPID(), ((AudioClipItem)clipItem).language);
		}

		public override MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_attributes GetPlayListStreamAttributes()
		{
			return ((AudioStreamInfo)mediaStreamInfo).GetPlayListStreamAttributes(((AudioClipItem)clipItem).language);
		}
	}
}
