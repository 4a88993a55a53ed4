/*
 * Packages audio frames into PES packets for the transport stream muxer. The base MediaStream
 * supplies nextMomItem, the input stream mms, the read position and the timestamp offset. Each
 * NextBuffer call turns the current item into one buffer that holds the PES header followed by the
 * frame bytes. Input bytes that lie before the item's offset are skipped, and the end-marker item
 * closes the input. The PID and clip-info helpers describe the stream for the clip and playlist
 * files.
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
using Dorvirel.ClipInfo;
using Dorvirel.Forms;
using Dorvirel.Project;

namespace Dorvirel.TransportStream
{
	[LicenseProvider(typeof(Dorvirel.Forms.LicenseProviderKey))]
	public class Ac3MediaStream : MediaStream
	{
		public override ushort GetPID()
		{
			// Only the low five bits of stream_number are kept and ORed into a base chosen by
			// is_primary: stream 3 gives 4355 when primary and 6659 otherwise, and stream 35 wraps
			// to the same values.
			return (ushort)((!is_primary) ? ((stream_number & 31) | 6656) : ((stream_number & 31) | 4352));
		}

		public override byte GetDefaultPriority()
		{
			return 1;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Ac3MediaStream(uint presentationStartTime, MediaStreamInfo mediaStreamInfo, bool isPrimary, ClipItem clipItem, byte streamNumber)
			: base(presentationStartTime, mediaStreamInfo, isPrimary, clipItem, streamNumber)
		{
			// Validate throws a LicenseException when the provider grants no license, so no
			// instance is built without one.
			LicenseManager.Validate(typeof(Ac3MediaStream));
		}

		protected override byte[] NextBuffer(out long PTS, out long frameSize, out long PES_data_size)
		{
			PTS = -1L;
			frameSize = nextMomItem.size;
			PES_data_size = 0L;
			long size = 0L;
			if (nextMomItem.IsLastLine)
			{
				LastPacket((uint)(nextMomItem.pts + PTS_DTS_offset));
				mms.Close();
				return null;
			}
			size = nextMomItem.size;
			PTS = ((!isMain) ? (-1) : (nextMomItem.pts + PTS_DTS_offset));
			PES_packet pesPacket = new PES_packet((byte)253, (uint)(nextMomItem.pts + PTS_DTS_offset), 0u, continue_picture: false, (int)size, (byte)113);
			byte[] header = pesPacket.ToArray();
			int headerSize = header.Length;
			PES_data_size = header.Length;
			byte[] buffer = new byte[headerSize + size];
			Array.Copy(header, buffer, headerSize);
			// Input bytes before the item's offset are read into garbage_buffer and dropped;
			// position 1000 with offset 1200 discards 200 bytes.
			if (base.m_InFilePosition < nextMomItem.offset)
			{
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
			return ((AudioStreamInfo)mediaStreamInfo).GetClipInfo_streams_in_ps(GetPID(), ((AudioClipItem)clipItem).language);
		}

		public override MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_attributes GetPlayListStreamAttributes()
		{
			return ((AudioStreamInfo)mediaStreamInfo).GetPlayListStreamAttributes(((AudioClipItem)clipItem).language);
		}
	}
}
