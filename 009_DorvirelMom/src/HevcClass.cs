using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Dorvirel.Mom
{
    public partial class Hevc : MediaFile
    {
        private partial class video_sequence
        {
            public delegate void OnProgressDelegate(int p0, out bool p1, ErrorWarningList p2);

            private partial class GOPsMaker
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                public frame_info[] wyo6OMnUr(out bool e)
                {
                    slHmOISyL = new List<FrameNals>();
                    e = false;
                    List<frame_info> frames = new List<frame_info>();
                    if (dgAcCp9fO != null)
                    {
                        slHmOISyL.Add(dgAcCp9fO);
                    }
                    bool hasSplitGop = false;
                    bool intraOnlySingleGop = false;
                    int progressStep = 0;
                    frame_info fn = null;
                    try
                    {
                        do
                        {
                            FrameNals nals = new FrameNals();
                            e = Oof0AoKdX(X6pSvFfOy, out nals.gs, out nals.gt, out nals.wyo6OMnUr);
                            // For type 0x23 NALs, the top three bits of the first payload byte are
                            // stored.
                            if (nals.gs[0].hAFuFOgrJ == 0x23 && nals.gs[0].XA2ZoyhMD.buffer.Length > 0)
                            {
                                nals.HBHJs6bAS = (byte)(nals.gs[0].XA2ZoyhMD.buffer[0] >> 5);
                            }
                            nals.xcfh3QcBU = gq(nals);
                            if (nals.xcfh3QcBU)
                            {
                                nYyNeoktq++;
                            }
                            if (nals.HBHJs6bAS == 0)
                            {
                                go++;
                            }
                            // A frame is terminal when its last NAL is type 0x24 or 0x25.
                            nals.gu = nals.gs[nals.gs.Count - 1].hAFuFOgrJ == 0x24 || nals.gs[nals.gs.Count - 1].hAFuFOgrJ == 0x25;
                            // When a boundary frame is already pending, it is carried into the
                            // next call instead of being added here.
                            if (dgAcCp9fO == null || !nals.xcfh3QcBU)
                            {
                                slHmOISyL.Add(nals);
                            }
                            bool liraGOP = true;
                            for (int j = 0; j < nals.gs.Count; j++)
                            {
                                // A matching NAL that appears after an earlier match in the same
                                // frame starts a new frame. The new frame takes every NAL from
                                // that point to the end. The previous frame's size is cut to end
                                // at that NAL's position.
                                if (nals.gs[j].i5LPnOCOj() && !nals.gs[j].gf && !liraGOP && nals.gs[j].xcfh3QcBU())
                                {
                                    FrameNals liraNal = new FrameNals();
                                    liraNal.gs = nals.gs.GetRange(j, nals.gs.Count - j);
                                    liraNal.HBHJs6bAS = (byte)nals.gs[j].gh(nals.gs[j].gg());
                                    liraNal.gt = nals.gs[j].X6pSvFfOy;
                                    // Math.Max guards the subtraction against a negative start
                                    // offset on the previous frame.
                                    slHmOISyL[slHmOISyL.Count - 1].wyo6OMnUr = liraNal.gt - Math.Max(0L, slHmOISyL[slHmOISyL.Count - 1].gt);
                                    slHmOISyL.Add(liraNal);
                                    hasSplitGop = true;
                                }
                                if (nals.gs[j].i5LPnOCOj() && !nals.gs[j].gf && nals.gs[j].xcfh3QcBU())
                                {
                                    liraGOP = false;
                                }
                                // This applies only to frames with at least three NALs whose size
                                // is still unset. Their size runs up to the current stream
                                // position.
                                if (j == nals.gs.Count - 1 && slHmOISyL[slHmOISyL.Count - 1].wyo6OMnUr == 0 && j > 1)
                                {
                                    slHmOISyL[slHmOISyL.Count - 1].wyo6OMnUr = X6pSvFfOy.Position - slHmOISyL[slHmOISyL.Count - 1].gt;
                                }
                            }
                            // Progress is reported once every 200 collected frames. The callback
                            // receives the stream position in MiB.
                            if (slHmOISyL.Count / 200 > progressStep && hqcH8y8Va.cj != null)
                            {
                                progressStep = slHmOISyL.Count / 200;
                                bool disableAnalyses;
                                ErrorWarningList P; P = new ErrorWarningList();
                                hqcH8y8Va.cj((int)(X6pSvFfOy.Position >> 20), out disableAnalyses, P);
                                if (disableAnalyses)
                                {
                                    // Cancelling returns null while e keeps its last value. The
                                    // catch path clears e.
                                    return null;
                                }
                                // The message loop is pumped here so the UI stays responsive and
                                // the cancel request can reach the callback.
                                Application.DoEvents();
                            }
                            // Past 1,200,000 frames, the current frame is forced to be a final
                            // group boundary. This makes the loop stop at the next break check.
                            if (slHmOISyL.Count > 1200000)
                            {
                                nals.xcfh3QcBU = true;
                                nals.gu = true;
                            }
                            // The first boundary, or the first end of stream, is stored in
                            // dgAcCp9fO. The next boundary is stored as well and ends the loop.
                            // That stored frame is carried into the next call and added at its
                            // start.
                            if (nals.xcfh3QcBU || !e)
                            {
                                if (dgAcCp9fO == null)
                                {
                                    // A boundary frame marked as terminal when nothing is pending
                                    // ends the loop without carrying it over.
                                    if (nals.gu)
                                    {
                                        break;
                                    }
                                    dgAcCp9fO = nals;
                                }
                                else
                                {
                                    dgAcCp9fO = nals;
                                    break;
                                }
                            }
                        }
                        while (e);
                        // The whole stream was read and held a single group. If it also had more
                        // than one frame with a zero leading value, it is flagged as intra-only.
                        if (X6pSvFfOy.Position == X6pSvFfOy.Length && nYyNeoktq == 1 && slHmOISyL.Count > 0)
                        {
                            if (go > 1)
                            {
                                intraOnlySingleGop = true;
                            }
                        }
                        // Each group head gets the number of frames that follow it in the group.
                        // Non-head frames are set to -1. A frame whose Oof0AoKdX() is below 2
                        // starts a new group. Index 0 is always treated as a head.
                        int gopStart = 0;
                        int gopLength = 0;
                        int index = 1;
                        while (index < slHmOISyL.Count)
                        {
                            if (slHmOISyL[index].Oof0AoKdX() < 2)
                            {
                                slHmOISyL[gopStart].hAFuFOgrJ = gopLength;
                                gopStart = index;
                                gopLength = 0;
                            }
                            else
                            {
                                slHmOISyL[index].hAFuFOgrJ = -1;
                                gopLength++;
                            }
                            index++;
                        }
                        // This closes the last group, which no later head could close.
                        slHmOISyL[gopStart].hAFuFOgrJ = gopLength;
                        int gopStartFrame = 0;
                        double gopDuration = 0.0;
                        int frameIndex = 0;
                        while (frameIndex < slHmOISyL.Count)
                        {
                            FrameNals frameNals = slHmOISyL[frameIndex];
                            seq_parameter_set_rbsp sps = null;
                            pic_parameter_set_rbsp pps = null;
                            // Frames after the first reuse the first frame's parameter sets and
                            // its fjK2GnMFb, so those apply to the whole call.
                            if (frames.Count > 0)
                            {
                                if (frames[0].gi != null)
                                {
                                    sps = frames[0].gi;
                                    if (frames[0].gi.fjK2GnMFb != null)
                                    {
                                        IIN8bqs3C = frames[0].gi.fjK2GnMFb;
                                    }
                                }
                                if (frames[0].hqcH8y8Va != null)
                                {
                                    pps = frames[0].hqcH8y8Va;
                                }
                            }
                            // XA2ZoyhMD is advanced by gp and then by the frame's own increment.
                            // The frame's base time is taken from the count as it stood before
                            // this frame.
                            int previousCount = XA2ZoyhMD;
                            fn = gp(frameNals.gs, IIN8bqs3C, sps, pps, ref XA2ZoyhMD, frameNals.xcfh3QcBU);
                            fn.IIN8bqs3C = frameNals.wyo6OMnUr;
                            fn.nYyNeoktq = frameNals.gt;
                            fn.hUZkZhEip = frameNals.gu;
                            fn.Ohqv9Pt8x = hasSplitGop;
                            fn.T8xihDSZJ = intraOnlySingleGop;
                            byte increment = fn.xcfh3QcBU();
                            XA2ZoyhMD += increment;
                            fn.gj = gm + previousCount;
                            fn.QhnExrLyw = frameNals.hAFuFOgrJ;
                            // The first frame also moves gm forward, so later calls start after
                            // this one's first count.
                            if (frameIndex == 0)
                            {
                                gm += previousCount;
                            }
                            frames.Add(fn);
                            // The group duration counts type-1 and type-2 frames as half a frame
                            // and all others as one. It is stored on the group's first frame.
                            // Every other frame in the group gets -1.
                            if (fn.XA2ZoyhMD.rWyP4Nubs < 2)
                            {
                                frames[gopStartFrame].db1BGa7Zw = gopDuration;
                                gopStartFrame = frameIndex;
                                gopDuration = 0.0;
                            }
                            else
                            {
                                fn.db1BGa7Zw = -1.0;
                                gopDuration += fn.Oof0AoKdX() == 1 || fn.Oof0AoKdX() == 2 ? 0.5 : 1.0;
                            }
                            frameIndex++;
                        }
                        // This closes the last group's duration.
                        frames[gopStartFrame].db1BGa7Zw = gopDuration;
                        frame_info[] frameArray = frames.ToArray();
                        // Frames are taken two at a time. When both frames of a pair are of type 1
                        // or 2 and only the second one carries a reorder count, that count is
                        // split between them. For example, a count of 5 becomes 2 on the first
                        // frame and 3 on the second.
                        for (int pair = 0; pair < frameArray.Length / 2; pair++)
                        {
                            if ((frameArray[pair * 2].Oof0AoKdX() == 1 || frameArray[pair * 2].Oof0AoKdX() == 2) && (frameArray[pair * 2 + 1].Oof0AoKdX() == 1 || frameArray[pair * 2 + 1].Oof0AoKdX() == 2) && frameArray[pair * 2 + 1].QhnExrLyw > 0 && frameArray[pair * 2].QhnExrLyw == 0)
                            {
                                frameArray[pair * 2].QhnExrLyw = frameArray[pair * 2 + 1].QhnExrLyw / 2;
                                frameArray[pair * 2 + 1].QhnExrLyw -= frameArray[pair * 2].QhnExrLyw;
                            }
                        }
                        for (int k = 0; k < frameArray.Length; k++)
                        {
                            frame_info info = frameArray[k];
                            long baseTime = info.gj;
                            int reorder = info.QhnExrLyw;
                            // Frame types below 7 and frames marked -1 inside a group use factor
                            // 1. Any other type triples its reorder offset.
                            int factor = info.Oof0AoKdX() < 7 || info.QhnExrLyw == -1 ? 1 : 3;
                            // The display time is the decode base plus (reorder * factor + 1) * 2.
                            // For example, base 10 with reorder 2 and factor 1 gives 10 + 6 = 16.
                            // With factor 3 it gives 10 + 14 = 24.
                            info.f9RUBC0uo = baseTime + (reorder * factor + 1) * 2;
                        }
                        bool flag = false;
                        // This pass looks at frames in consecutive pairs after each frame whose
                        // rWyP4Nubs is 0 or 1. If the second frame of a pair has a smaller gk()
                        // than the first, the two display times are swapped. Any swap sets
                        // uywrW66xN on frame 0.
                        for (int k = 0; k < frameArray.Length; k++)
                        {
                            if (frameArray[k].XA2ZoyhMD.rWyP4Nubs == 0 || frameArray[k].XA2ZoyhMD.rWyP4Nubs == 1)
                            {
                                flag = false;
                            }
                            else if (flag)
                            {
                                if (frameArray[k - 1].gk() > frameArray[k].gk())
                                {
                                    long temp = frameArray[k - 1].f9RUBC0uo;
                                    frameArray[k - 1].f9RUBC0uo = frameArray[k].f9RUBC0uo;
                                    frameArray[k].f9RUBC0uo = temp;
                                    // The swap flag is always set on the first frame, whichever
                                    // pair was swapped.
                                    frameArray[0].uywrW66xN = true;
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
                    // A defective last group or a truncated stream ends the analysis with e false
                    // and no frames.
                    e = false;
                    return null;
                }

                private class FrameNals
                {
                    public List<nal_unit> gs;
                    public long gt;
                    public long wyo6OMnUr;
                    public bool xcfh3QcBU;
                    public byte HBHJs6bAS;
                    public int hAFuFOgrJ;
                    public bool gu;

                    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                    public long i5LPnOCOj(int e)
                    {
                        long result = 0L;
                        for (int j = 0; j < e; j++)
                        {
                            result += gs[j].XA2ZoyhMD.buffer.Length;
                        }
                        return result;
                    }

                    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                    public int Oof0AoKdX()
                    {
                        int result = -1;
                        for (int j = 0; j < Math.Min(gs.Count, 7); j++)
                        {
                            if (gs[j].i5LPnOCOj() && gs[j].xcfh3QcBU())
                            {
                                result = gs[j].gh(gs[j].gg());
                                return result;
                            }
                        }
                        return result;
                    }

                    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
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

                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                public BPyrDetection()
                {
                    // gv starts at 1. The other fields start at zero.
                    gv = 1L;
                }
            }
        }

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
