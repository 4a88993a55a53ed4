/*
 * Supplies one audio stream to the transport-stream muxer. It derives the PID from the primary
 * flag and stream number. Each NextBuffer call reads the next frame from mms behind a PES header
 * stamped with pts plus PTS_DTS_offset. At the last entry it sends the final timestamp to
 * LastPacket and closes mms.
 */
namespace Dorvirel.TransportStream
{
	/// <summary> Audio streams media stream. </summary>
	public class DtsHDLBRMediaStream : MediaStream
	{
		public override ushort GetPID()
		{
			// Only the low five bits of stream_number count, so primary stream 3 gives 4352|3 =
			// 4355 and secondary gives 6659.
			return (ushort)(this.is_primary ? 4352 | this.stream_number & 0x1f : 6656 | this.stream_number & 0x1f);
		}
		public override byte GetDefaultPriority()
		{
			return 0;
		}
		public DtsHDLBRMediaStream(uint presentationStartTime, MediaStreamInfo mediaStreamInfo, bool isPrimary, Dorvirel.Project.ClipItem clipItem, byte streamNumber) : base(presentationStartTime, mediaStreamInfo, isPrimary, clipItem, streamNumber)
		{
		}
		protected override byte[] NextBuffer(out long PTS, out long frameSize, out long PES_data_size)
		{
			long payloadSize;
			PTS = -1L;
			frameSize = this.nextMomItem.size;
			payloadSize = 0L;
			PES_data_size = 0L;
			// The last-line entry carries no frame data, and returning null ends the stream.
			if (this.nextMomItem.IsLastLine)
			{
				this.LastPacket((uint)(this.nextMomItem.pts + (long)((ulong)this.PTS_DTS_offset)));
				this.mms.Close();
				return null;
			}
			payloadSize = this.nextMomItem.size;
			// Only the main stream reports a PTS to the caller, though every PES header still
			// carries one.
			PTS = (this.isMain ? this.nextMomItem.pts + (long)((ulong)this.PTS_DTS_offset) : -1L);
			PES_packet pesPacket = new PES_packet(253, (uint)(this.nextMomItem.pts + (long)((ulong)this.PTS_DTS_offset)), 0u, false, (int)payloadSize, 113);
			byte[] header = pesPacket.ToArray();
			int headerSize = header.Length;
			// PES_data_size holds only the header length.
			PES_data_size = headerSize;
			byte[] buffer = new byte[headerSize + payloadSize];
			System.Array.Copy(header, buffer, headerSize);
			// The file position advances by the byte count Read actually returned.
			this.m_InFilePosition += this.mms.Read(buffer, headerSize, (int)payloadSize);
			return buffer;
		}
		public override Dorvirel.ClipInfo.streams_in_ps GetClipInfo_streams_in_ps()
		{
			return ((AudioStreamInfo)this.mediaStreamInfo).GetClipInfo_streams_in_ps(this.GetPID(), ((Dorvirel.Project.AudioClipItem)this.clipItem).language);
		}
		public override Dorvirel.Playlist.MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_attributes GetPlayListStreamAttributes()
		{
			return ((AudioStreamInfo)this.mediaStreamInfo).GetPlayListStreamAttributes(((Dorvirel.Project.AudioClipItem)this.clipItem).language);
		}
	}
}
