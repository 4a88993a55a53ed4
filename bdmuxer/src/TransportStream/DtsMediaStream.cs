/*
 * Builds PES packets from audio frames for the transport stream, one frame per NextBuffer call,
 * using the item list, input stream and read position held by the base MediaStream. The header and
 * the frame bytes share one buffer. The end-marker item emits the last packet and closes the
 * input.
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
	public class DtsMediaStream : MediaStream
	{
		public override ushort GetPID()
		{
			return (ushort)((!is_primary) ? ((stream_number & 31) | 6656) : ((stream_number & 31) | 4352));
		}

		public override byte GetDefaultPriority()
		{
			return 1;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DtsMediaStream(uint presentationStartTime, MediaStreamInfo mediaStreamInfo, bool isPrimary, ClipItem clipItem, byte streamNumber)
			: base(presentationStartTime, mediaStreamInfo, isPrimary, clipItem, streamNumber)
		{
			LicenseManager.Validate(typeof(DtsMediaStream));
		}

		protected override byte[] NextBuffer(out long PTS, out long frameSize, out long PES_data_size)
		{
			PTS = -1L;
			frameSize = nextMomItem.size;
			long size = 0L;
			PES_data_size = 0L;
			// The end-marker item carries no payload: its timestamp goes to LastPacket, the input
			// is closed, and null tells the caller to stop.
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
			// PES_data_size reports only the header length, not the frame.
			int headerSize = (int)(PES_data_size = header.Length);
			byte[] buffer = new byte[headerSize + size];
			Array.Copy(header, buffer, headerSize);
			// The frame is read from the current position with no skip to nextMomItem.offset, so
			// the input frames must follow one another with no gap.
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
