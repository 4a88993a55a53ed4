/*
 * Splits an HEVC elementary stream into groups of pictures, one ReadGOP call at a time, and builds
 * a frame_info with decode and display times for each picture. ReadGOP reads access units through
 * ReadFrameNals until the next SPS-bearing unit or the end of the stream. It splits units that
 * hold more than one unparsed first slice segment, and keeps the boundary unit in currentFrame so
 * the next call starts with it. It then marks group heads, builds frame infos, sets durations,
 * derives pts from dts and reorder counts, and swaps some pairs by field order. fieldCount,
 * fieldCountBase, gopCount, intraFrameCount and vui are shared across calls.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Dorvirel.Mom
{
    public partial class Hevc : MediaFile
    {
        private partial class video_sequence
        {
            /// <summary>
            /// Progress callback: ReadGOP passes the stream position in MiB as p0, reads p1 as a
            /// request to stop, and passes a fresh ErrorWarningList as p2.
            /// </summary>
            public delegate void OnProgressDelegate(int p0, out bool p1, ErrorWarningList p2);

            private partial class GOPsMaker
            {
                /// <summary>
                /// Returns the frames of one group, or null on cancel or when a defective last
                /// group or a truncated stream is hit. hasNext tells the caller whether more data
                /// follows. Calls must be made in order on the same stream, because the boundary
                /// frame read at the end of one call becomes the first frame of the next.
                /// </summary>
                public frame_info[] ReadGOP(out bool hasNext)
                {
                    // frames is a field that is reset on each call; the split and sizing steps
                    // below always work on its last entry.
                    frames = new List<FrameNals>();
                    hasNext = false;
                    List<frame_info> frameInfos = new List<frame_info>();
                    if (currentFrame != null)
                    {
                        // The boundary frame carried over from the previous call heads this group.
                        frames.Add(currentFrame);
                    }
                    // Once any unit is split in this call, every frame_info built here gets
                    // has_split_gop set.
                    bool hasSplitGop = false;
                    bool intraOnlySingleGop = false;
                    int progressStep = 0;
                    frame_info fn = null;
                    try
                    {
                        do
                        {
                            FrameNals nals = new FrameNals();
                            hasNext = ReadFrameNals(stream, out nals.nals, out nals.start, out nals.size);
                            // An access unit delimiter (type 0x23) gives the picture type in the
                            // top three bits of its first byte. Without one, picType stays 0 and
                            // the frame is counted as intra below.
                            if (nals.nals[0].nal_unit_type == 0x23 && nals.nals[0].reader.buffer.Length > 0)
                            {
                                nals.picType = (byte)(nals.nals[0].reader.buffer[0] >> 5);
                            }
                            nals.hasSps = ContainsSps(nals);
                            if (nals.hasSps)
                            {
                                // gopCount and intraFrameCount are fields that grow across calls
                                // and are not reset here.
                                gopCount++;
                            }
                            if (nals.picType == 0)
                            {
                                intraFrameCount++;
                            }
                            // Types 0x24 and 0x25 are end of sequence and end of bitstream; only
                            // the unit's last NAL is checked.
                            nals.endsSequence = nals.nals[nals.nals.Count - 1].nal_unit_type == 0x24 || nals.nals[nals.nals.Count - 1].nal_unit_type == 0x25;
                            // A boundary frame read while a carried frame already exists is not
                            // added here; it is kept as currentFrame for the next call.
                            if (currentFrame == null || !nals.hasSps)
                            {
                                frames.Add(nals);
                            }
                            bool beforeFirstSlice = true;
                            for (int j = 0; j < nals.nals.Count; j++)
                            {
                                // A second unparsed first slice segment in one unit starts another
                                // picture. Example: NALs [AUD, slice A first, slice A
                                // continuation, slice B first] split at index 3; the new frame
                                // starts at slice B's offset, and the previous last frame's size
                                // becomes that offset minus its start.
                                if (nals.nals[j].IsSlice() && !nals.nals[j].parsed && !beforeFirstSlice && nals.nals[j].IsFirstSliceSegment())
                                {
                                    FrameNals splitFrame = new FrameNals();
                                    splitFrame.nals = nals.nals.GetRange(j, nals.nals.Count - j);
                                    splitFrame.picType = (byte)nals.nals[j].ConvertSliceType(nals.nals[j].GetSliceType());
                                    splitFrame.start = nals.nals[j].offset;
                                    // Math.Max treats a negative start as 0 when sizing the frame
                                    // that is cut short.
                                    frames[frames.Count - 1].size = splitFrame.start - Math.Max(0L, frames[frames.Count - 1].start);
                                    frames.Add(splitFrame);
                                    hasSplitGop = true;
                                }
                                if (nals.nals[j].IsSlice() && !nals.nals[j].parsed && nals.nals[j].IsFirstSliceSegment())
                                {
                                    beforeFirstSlice = false;
                                }
                                // A split frame has size 0 until the unit's last NAL is reached;
                                // it then runs to the current stream position. This only happens
                                // for units of three or more NALs.
                                if (j == nals.nals.Count - 1 && frames[frames.Count - 1].size == 0 && j > 1)
                                {
                                    frames[frames.Count - 1].size = stream.Position - frames[frames.Count - 1].start;
                                }
                            }
                            // Progress fires once per 200 frames collected. Example: at 400 frames
                            // progressStep becomes 2, and the callback gets stream.Position >> 20,
                            // the position in MiB.
                            if (frames.Count / 200 > progressStep && sequence.OnProgress != null)
                            {
                                progressStep = frames.Count / 200;
                                bool disableAnalyses;
                                ErrorWarningList P; P = new ErrorWarningList();
                                sequence.OnProgress((int)(stream.Position >> 20), out disableAnalyses, P);
                                if (disableAnalyses)
                                {
                                    // Cancelling returns null while hasNext keeps its last value. The
                                    // catch path clears hasNext.
                                    return null;
                                }
                                // Lets the WinForms message loop run during a long read.
                                Application.DoEvents();
                            }
                            // Past 1,200,000 frames the unit is forced to act as a boundary and a
                            // sequence end, so the list stops growing. With no carried frame, this
                            // ends the loop without storing one.
                            if (frames.Count > 1200000)
                            {
                                nals.hasSps = true;
                                nals.endsSequence = true;
                            }
                            // The first boundary, or the first end of stream, is stored in
                            // currentFrame. The next boundary is stored as well and ends the loop.
                            // That stored frame is carried into the next call and added at its
                            // start.
                            if (nals.hasSps || !hasNext)
                            {
                                if (currentFrame == null)
                                {
                                    if (nals.endsSequence)
                                    {
                                        break;
                                    }
                                    currentFrame = nals;
                                }
                                else
                                {
                                    currentFrame = nals;
                                    break;
                                }
                            }
                        }
                        while (hasNext);
                        // intraOnlySingleGop needs the whole stream to have been read, exactly one
                        // SPS-bearing frame seen over all calls, and more than one frame counted
                        // as intra.
                        if (stream.Position == stream.Length && gopCount == 1 && frames.Count > 0)
                        {
                            if (intraFrameCount > 1)
                            {
                                intraOnlySingleGop = true;
                            }
                        }
                        // Each group head gets the number of frames that follow it in the group.
                        // Non-head frames are set to -1. A frame whose FirstSliceType() is below 2
                        // starts a new group. Index 0 is always treated as a head.
                        int gopStart = 0;
                        int gopLength = 0;
                        int index = 1;
                        while (index < frames.Count)
                        {
                            // FirstSliceType returns -1 when no first slice segment appears in the
                            // first seven NALs, so such a frame also starts a group. Example:
                            // values [0,2,2,1,2] give gopFrames [2,-1,-1,1,-1].
                            if (frames[index].FirstSliceType() < 2)
                            {
                                frames[gopStart].gopFrames = gopLength;
                                gopStart = index;
                                gopLength = 0;
                            }
                            else
                            {
                                frames[index].gopFrames = -1;
                                gopLength++;
                            }
                            index++;
                        }
                        // Closes the last group, which has no following head to close it.
                        frames[gopStart].gopFrames = gopLength;
                        int gopStartFrame = 0;
                        double gopDuration = 0.0;
                        int frameIndex = 0;
                        while (frameIndex < frames.Count)
                        {
                            FrameNals frameNals = frames[frameIndex];
                            seq_parameter_set_rbsp sps = null;
                            pic_parameter_set_rbsp pps = null;
                            // Frames after the first reuse the first frame's parameter sets and
                            // its VUI, so those apply to the whole call.
                            if (frameInfos.Count > 0)
                            {
                                if (frameInfos[0].sps != null)
                                {
                                    sps = frameInfos[0].sps;
                                    if (frameInfos[0].sps.vui != null)
                                    {
                                        vui = frameInfos[0].sps.vui;
                                    }
                                }
                                if (frameInfos[0].pps != null)
                                {
                                    pps = frameInfos[0].pps;
                                }
                            }
                            // fieldCount is advanced by BuildFrameInfo and then by the frame's own increment.
                            // The frame's base time is taken from the count as it stood before
                            // this frame.
                            int previousCount = fieldCount;
                            // On frame 0, sps and pps are null and vui is whatever the field holds
                            // from earlier calls.
                            fn = BuildFrameInfo(frameNals.nals, vui, sps, pps, ref fieldCount, frameNals.hasSps);
                            fn.length = frameNals.size;
                            fn.offset = frameNals.start;
                            fn.is_end_of_gop = frameNals.endsSequence;
                            fn.has_split_gop = hasSplitGop;
                            fn.intra_only_single_gop = intraOnlySingleGop;
                            byte increment = fn.GetFieldCount();
                            fieldCount += increment;
                            fn.dts = fieldCountBase + previousCount;
                            // reorder_count takes gopFrames: the number of following frames for a
                            // group head, -1 for any other frame.
                            fn.reorder_count = frameNals.gopFrames;
                            // The first frame also moves fieldCountBase forward, so later calls start after
                            // this one's first count.
                            if (frameIndex == 0)
                            {
                                fieldCountBase += previousCount;
                            }
                            frameInfos.Add(fn);
                            // Durations find group heads by the AUD pic_type rather than
                            // FirstSliceType. Each non-head adds 0.5 when its pic struct is 1 or
                            // 2, and 1.0 otherwise; the sum goes to its head. Example: a head
                            // followed by pic structs 0, 1 and 2 gets 2.0.
                            if (fn.aud.pic_type < 2)
                            {
                                frameInfos[gopStartFrame].duration = gopDuration;
                                gopStartFrame = frameIndex;
                                gopDuration = 0.0;
                            }
                            else
                            {
                                fn.duration = -1.0;
                                gopDuration += fn.GetPicStruct() == 1 || fn.GetPicStruct() == 2 ? 0.5 : 1.0;
                            }
                            frameIndex++;
                        }
                        // Closes the duration of the last group.
                        frameInfos[gopStartFrame].duration = gopDuration;
                        frame_info[] frameArray = frameInfos.ToArray();
                        // Pairs are taken at even indexes (0-1, 2-3, and so on); an odd last frame
                        // is never paired. When both frames are field pictures and only the second
                        // has a reorder count, the count is shared out: 5 becomes 2 on the first
                        // and 3 on the second.
                        for (int pair = 0; pair < frameArray.Length / 2; pair++)
                        {
                            if ((frameArray[pair * 2].GetPicStruct() == 1 || frameArray[pair * 2].GetPicStruct() == 2) && (frameArray[pair * 2 + 1].GetPicStruct() == 1 || frameArray[pair * 2 + 1].GetPicStruct() == 2) && frameArray[pair * 2 + 1].reorder_count > 0 && frameArray[pair * 2].reorder_count == 0)
                            {
                                frameArray[pair * 2].reorder_count = frameArray[pair * 2 + 1].reorder_count / 2;
                                frameArray[pair * 2 + 1].reorder_count -= frameArray[pair * 2].reorder_count;
                            }
                        }
                        for (int k = 0; k < frameArray.Length; k++)
                        {
                            frame_info info = frameArray[k];
                            long baseTime = info.dts;
                            int reorder = info.reorder_count;
                            // Pic structs of 7 and above triple the reorder step unless the
                            // reorder is -1. Example: dts 100, reorder 2, pic struct 0 gives pts
                            // 100 + (2*1 + 1)*2 = 106. A non-head with reorder -1 gets pts equal
                            // to its dts.
                            int factor = info.GetPicStruct() < 7 || info.reorder_count == -1 ? 1 : 3;
                            info.pts = baseTime + (reorder * factor + 1) * 2;
                        }
                        bool flag = false;
                        // This pass looks at frames in consecutive pairs after each frame whose
                        // pic_type is 0 or 1. If the second frame of a pair has a smaller GetFieldOrder()
                        // than the first, the two display times are swapped. Any swap sets
                        // order_swapped on frame 0.
                        for (int k = 0; k < frameArray.Length; k++)
                        {
                            // Frame 0 is never compared against a previous frame, because flag
                            // starts false and only becomes true after one frame has been passed.
                            if (frameArray[k].aud.pic_type == 0 || frameArray[k].aud.pic_type == 1)
                            {
                                flag = false;
                            }
                            else if (flag)
                            {
                                if (frameArray[k - 1].GetFieldOrder() > frameArray[k].GetFieldOrder())
                                {
                                    long temp = frameArray[k - 1].pts;
                                    frameArray[k - 1].pts = frameArray[k].pts;
                                    frameArray[k].pts = temp;
                                    frameArray[0].order_swapped = true;
                                }
                                flag = false;
                            }
                            else
                            {
                                flag = true;
                            }
                        }
                        return frameArray;
                    }
                    catch (LastGOPDefective)
                    {
                    }
                    catch (UeofException)
                    {
                    }
                    // A defective last group or a truncated stream ends the analysis with hasNext false
                    // and no frames.
                    hasNext = false;
                    return null;
                }

                /// <summary>
                /// One access unit or split-off picture as read from the stream: its NALs, byte
                /// offset and size, the AUD picture type, and the flags used to find group
                /// boundaries and sequence ends.
                /// </summary>
                private class FrameNals
                {
                    public List<nal_unit> nals;
                    public long start;
                    public long size;
                    public bool hasSps;
                    public byte picType;
                    public int gopFrames;
                    public bool endsSequence;

                    /// <summary>
                    /// Sums the raw buffer lengths of the first count NALs; count must not exceed
                    /// nals.Count.
                    /// </summary>
                    public long NalsLength(int count)
                    {
                        long result = 0L;
                        for (int j = 0; j < count; j++)
                        {
                            result += nals[j].reader.buffer.Length;
                        }
                        return result;
                    }

                    /// <summary>
                    /// Searches only the first seven NALs. The first first-slice-segment found
                    /// gives the converted slice type; otherwise the result is -1.
                    /// </summary>
                    public int FirstSliceType()
                    {
                        int result = -1;
                        for (int j = 0; j < Math.Min(nals.Count, 7); j++)
                        {
                            if (nals[j].IsSlice() && nals[j].IsFirstSliceSegment())
                            {
                                result = nals[j].ConvertSliceType(nals[j].GetSliceType());
                                return result;
                            }
                        }
                        return result;
                    }

                    public FrameNals()
                    {
                    }
                }
            }

            private class BPyrDetection
            {
                public long i5LPnOCOj;
                public long Oof0AoKdX;
                public long gv;

                /// <summary>
                /// Sets gv to 1; the other two fields start at 0.
                /// </summary>
                public BPyrDetection()
                {
                    gv = 1L;
                }
            }
        }

        /// <summary>
        /// Value type holding two bool flags, two bytes, and two signed and two unsigned 64-bit
        /// fields.
        /// </summary>
        private struct MOMTxtItem
        {
            public bool rWyP4Nubs;
            public byte nmu0lewIv;
            public byte JVltkbTdS;
            public long DRWR69bwX;
            public long ci;
            public ulong FRPmebESl;
            public ulong IQBJQV6nh;
            public bool K3BuK8lVV;
        }
    }
}
