/*
 * Wraps audio frames from two kinds of substream in PES packets and picks the kind for each item
 * from its stream_id. Each NextBuffer call stores that stream_id as the priority that
 * GetDefaultPriority reports and builds a header whose last argument depends on it. It then skips
 * any input bytes ahead of the item's offset and reads the frame after the header. The end marker
 * emits the last packet and closes the input.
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
	public class Ec3PrimaryMediaStream : MediaStream
	{
		/// <summary>
		/// Holds the stream_id of the item last seen by NextBuffer, and is 1 before any call.
		/// </summary>
		private byte m_DefaultPriority;

		public override ushort GetPID()
		{
			return (ushort)((!is_primary) ? ((stream_number & 31) | 6656) : ((stream_number & 31) | 4352));
		}

		public override byte GetDefaultPriority()
		{
			return m_DefaultPriority;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Ec3PrimaryMediaStream(uint presentationStartTime, MediaStreamInfo mediaStreamInfo, bool isPrimary, ClipItem clipItem, byte streamNumber)
			: base(presentationStartTime, mediaStreamInfo, isPrimary, clipItem, streamNumber)
		{
			LicenseManager.Validate(typeof(Ec3PrimaryMediaStream));
			m_DefaultPriority = 1;
		}

		protected override byte[] NextBuffer(out long PTS, out long frameSize, out long PES_data_size)
		{
			PTS = -1L;
			// This is set before the end-marker check, so the end marker's stream_id also becomes
			// the priority.
			m_DefaultPriority = nextMomItem.stream_id;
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
			PTS = ((!isMain) ? (-1) : (nextMomItem.pts + PTS_DTS_offset));
			// A stream_id of 1 selects 113; any other value selects 114, the value
			// Ec3SecondaryMediaStream always uses.
			PES_packet pesPacket = new PES_packet((byte)253, (uint)(nextMomItem.pts + PTS_DTS_offset), 0u, continue_picture: false, (int)size, ((nextMomItem.stream_id != 1) ? ((byte)114) : ((byte)113)));
			byte[] header = pesPacket.ToArray();
			int headerSize = (int)(PES_data_size = header.Length);
			byte[] buffer = new byte[headerSize + size];
			Array.Copy(header, buffer, headerSize);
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
			// The position advances by the count that Read returns, and later gap checks compare
			// it with item offsets.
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
