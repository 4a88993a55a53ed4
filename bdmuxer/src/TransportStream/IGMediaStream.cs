namespace Dorvirel.TransportStream
{
	/// <summary> Interactive Graphics streams media stream. </summary>
	public class IGMediaStream : MediaStream
	{
		public override ushort GetPID()
		{
			// PID is 5120 (0x1400) plus the low five bits of the stream number, so stream 2 gives
			// 5122 and numbers above 31 wrap.
			return (ushort)(5120 | this.stream_number & 0x1f);
		}
		/// <summary>
		/// isPrimary is always passed as true. GetPID does not use that flag.
		/// </summary>
		public IGMediaStream(uint presentationStartTime, MediaStreamInfo mediaStreamInfo, Dorvirel.Project.ClipItem clipItem, byte streamNumber) : base(presentationStartTime, mediaStreamInfo, true, clipItem, streamNumber)
		{
		}
		/// <summary>
		/// One index item becomes one PES packet, with header and payload in a single array.
		/// </summary>
		protected override byte[] NextBuffer(out long PTS, out long frameSize, out long PES_data_size)
		{
			long payloadSize;
			bool needDts;
			PTS = -1L;
			frameSize = this.nextMomItem.size;
			payloadSize = 0L;
			needDts = false;
			PES_data_size = 0L;
			if (this.nextMomItem.IsLastLine)
			{
				// The end marker is stamped at its shifted time, then the source closes and null
				// ends the stream.
				this.LastPacket((uint)(this.nextMomItem.pts + (long)((ulong)this.PTS_DTS_offset)));
				this.mms.Close();
				return null;
			}
			payloadSize = this.nextMomItem.size;
			// need_dts is passed as the continue_picture argument, which decides whether the
			// header carries a DTS.
			needDts = this.nextMomItem.need_dts;
			PTS = (this.isMain ? this.nextMomItem.pts + (long)((ulong)this.PTS_DTS_offset) : -1L);
			// Stream id 189 with extension 0; the DTS is written only when the frame asks for it,
			// and both times are shifted by the same offset.
			PES_packet pesPacket = new PES_packet(189, (uint)(this.nextMomItem.pts + (long)((ulong)this.PTS_DTS_offset)), (uint)(this.nextMomItem.dts + (long)((ulong)this.PTS_DTS_offset)), needDts, (int)payloadSize, 0);
			byte[] header = pesPacket.ToArray();
			int headerSize = header.Length;
			PES_data_size = headerSize;
			byte[] buffer = new byte[headerSize + payloadSize];
			System.Array.Copy(header, buffer, headerSize);
			// Position grows by the bytes read, not the requested size.
			this.m_InFilePosition += this.mms.Read(buffer, headerSize, (int)payloadSize);
			return buffer;
		}
		/// <summary>
		/// The casts require an IGStreamInfo and an InteractiveGraphicsClipItem. Other types throw
		/// InvalidCastException.
		/// </summary>
		public override Dorvirel.ClipInfo.streams_in_ps GetClipInfo_streams_in_ps()
		{
			return ((IGStreamInfo)this.mediaStreamInfo).GetClipInfo_streams_in_ps(this.GetPID(), ((Dorvirel.Project.InteractiveGraphicsClipItem)this.clipItem).language);
		}
		public override Dorvirel.Playlist.MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_attributes GetPlayListStreamAttributes()
		{
			return ((IGStreamInfo)this.mediaStreamInfo).GetPlayListStreamAttributes(((Dorvirel.Project.InteractiveGraphicsClipItem)this.clipItem).language);
		}
	}
}
