/*
 * Turns a stream's frame list into PES packets, one per call to NextBuffer. Each call reads the
 * current item's timestamps and size, builds a PES header, and appends that many payload bytes
 * from mms. The stream is closed and null is returned at the last item.
 */
using System;
using Dorvirel.TransportStream.Descriptors;
using System.ComponentModel;
using MesData;
using Dorvirel.Project;

namespace Dorvirel.TransportStream
{
    [LicenseProvider(typeof(Licenser))]
    public class MvcMediaStream : MediaStream
    {
        /// <summary>
        /// Counts GOP starts passed to progress.
        /// </summary>
        int progress_cnt;

        public override ushort GetPID()
        {
            // A primary stream gets a fixed PID; any other uses the low five bits of its number,
            // so 0x23 gives 0x1b03.
            return (ushort)(is_primary ? 0x1012 : (0x1b00 + (stream_number & 0x1F)));
        }

        public MvcMediaStream(uint presentationStartTime, MediaStreamInfo mediaStreamInfo, bool isPrimary, ClipItem clipItem, byte streamNumber)
            : base(presentationStartTime, mediaStreamInfo, isPrimary, clipItem, streamNumber)
        {
            System.ComponentModel.LicenseManager.Validate(typeof(Licenser));
        }

        protected override byte[] NextBuffer(out long PTS, out long frameSize, out long PES_data_size)
        {
            bool need_dts;
            // Peeks ahead without moving the reader; value 0x01 or 0x02 folds the next item's size
            // into this packet.
            byte nal_unit_type = MesGlobals.MesReader.GetByte(MesGlobals.MesReader.Position + 8);
            bool has_extra_item = nal_unit_type == (byte)0x01 || nal_unit_type == (byte)0x02;

            PTS = -1;
            frameSize = 0;
            long size = 0;
            need_dts = false;
            PES_data_size = 0;
            // The last item only emits a closing packet at its offset PTS.
            if (nextMomItem.IsLastLine)
            {
                LastPacket((uint)(nextMomItem.pts + PTS_DTS_offset));
                mms.Close();
                return null;
            }

            size = nextMomItem.size;
            frameSize = size;
            need_dts = nextMomItem.need_dts;
            if (has_extra_item)
            {
                MomItem mi = mom.GetNextMomItem();
                size += mi.size;
                frameSize = size;
            }

            // Reports a PTS only for GOP starts on the main stream; otherwise -1.
            PTS = nextMomItem.IsGopStart && isMain ? nextMomItem.pts + PTS_DTS_offset : -1;

            // Stream id keeps the low four bits, so stream 0x12 gives 0xE2.
            PES_packet PES_header = new PES_packet((byte)(stream_number & 0x0F | 0xE0), (uint)(nextMomItem.pts + PTS_DTS_offset), (uint)(nextMomItem.dts + PTS_DTS_offset), need_dts, (int)size, 0);

            var PES_headerArray = PES_header.ToArray();
            int HEADER_SIZE = PES_headerArray.Length;
            // This reports the header length, not the payload length.
            PES_data_size = HEADER_SIZE;
            byte[] dataArray = new byte[HEADER_SIZE + size];
            Array.Copy(PES_headerArray, dataArray, HEADER_SIZE);
            m_InFilePosition += mms.Read(dataArray, HEADER_SIZE, (int)size);

            if (progress != null && nextMomItem.IsGopStart) progress(progress_cnt++);

            return dataArray;
        }
    }
}
