/*
 * Scans an interactive-graphics stream as a sequence of blocks, each made of a type byte, a
 * big-endian 16-bit length and a payload. Every run of blocks up to and including a 0x80 block is
 * treated as one display set, and each block gets a start and end time on the 90 kHz clock.
 * BuildMom drives the scan and hands each finished group, with the matching parsed display set
 * from IG.LoadFromFile, to a single IGBlocks instance. That instance estimates decode and transfer
 * durations from object, window and button areas and writes per-block records to whichever of the
 * .mom, .mom.txt and .mes outputs are enabled. IGBlocks keeps state across groups, and End must be
 * called once after the last group to write terminators, close the outputs and, if requested,
 * write CreatedMui.txt.
 */
using System;
using System.Collections.Generic;
using System.IO;
using QuareDex;

namespace Dorvirel.IGMomGenerator
{
    public class VelraNix
    {
        /// <summary>
        /// Header of one raw block: Size counts the 3-byte header plus payload, Offset is the file
        /// position of the type byte, and CompositionStateStart is the top bit of the state byte
        /// for 0x15 and 0x18 blocks and is true for every other type.
        /// </summary>
        private class IGBlock
        {
            public IGBlock(byte type, int size, long offset, bool compositionStateBit)
            {
                this.Type = type;
                this.Size = size;
                this.Offset = offset;
                this.CompositionStateStart = compositionStateBit;
            }

            public byte Type;
            public int Size;
            public long Offset;
            public bool CompositionStateStart;
        }

        // BUILD FUNCTION
        public static void BuildMom(string IGFileName, bool Mom, bool MomTxt, bool Mes, bool Mui, long[] firstPts, double[] oneFrameInPts)
        {
            // SegEndPTS holds the end time of the latest group; if the file has no 0x80 block, End
            // receives 0.
            long SegEndPTS = 0;
            // IG.DisplaySets, firstPts and oneFrameInPts are indexed by CurSegIndex in step with
            // the 0x80 blocks found by this raw scan, so each must have at least one entry per
            // 0x80 block.
            IG IG = IG.LoadFromFile(IGFileName);
            int CurSegIndex = 0;
            // PrevSegStartPTS carries timing between groups: BuildSegment starts a group's first
            // block at this value and updates it through ref.
            long PrevSegStartPTS = 0L;
            List<IGBlock> Blocks = new List<IGBlock>();
            IGBlocks IGBlocks = new IGBlocks(IGFileName, Mom, MomTxt, Mes, Mui);

            using (FileStream r_stream = new FileStream(IGFileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                long offset = 0L;
                long filesize = r_stream.Length;
                byte type;

                // The loop runs only while a full 3-byte header can remain, and it stops at the
                // first type byte that is not 0x14, 0x15, 0x18 or 0x80, so anything after that is
                // ignored.
                while (offset < filesize - 2)
                {
                    type = (byte)r_stream.ReadByte();
                    int size;
                    bool CompositionStateStart;
                    byte State;
                    if (type == 0x14 || type == 0x15 || 0x18 == type || 0x80 == type)
                    {
                        // Size is big-endian, so bytes 0x01 0x2C give 300; offset moves past the
                        // header here and past the payload in each case, so offset - 3 is the
                        // block's start.
                        size = (r_stream.ReadByte() << 8) | (byte)r_stream.ReadByte(); offset += 3;
                        switch (type)
                        {
                            case 0x15:
                                if (size >= 4)
                                {
                                    // The state byte is the fourth payload byte, and its top bit
                                    // marks a 0x15 block that starts a new object rather than
                                    // continuing the previous one; after four payload bytes are
                                    // read, size - 4 skips the rest.
                                    r_stream.Seek(3, System.IO.SeekOrigin.Current);
                                    State = (byte)r_stream.ReadByte();
                                    CompositionStateStart = ((State & 0x80) != 0);

                                    Blocks.Add(new IGBlock(type, size + 3, offset - 3, CompositionStateStart));
                                    r_stream.Seek(size - 4, System.IO.SeekOrigin.Current);
                                    offset += size;
                                }
                                else throw new Exception(string.Format("Error IGType[{0}] PDS Type Parsing.", type)); break;
                            case 0x18:
                                if (size >= 9)
                                {
                                    // For 0x18 the state byte is the ninth payload byte, hence the
                                    // minimum of nine, and size - 9 skips what remains.
                                    r_stream.Seek(8, System.IO.SeekOrigin.Current);
                                    State = (byte)r_stream.ReadByte();
                                    CompositionStateStart = ((State & 0x80) != 0);
                                }
                                else throw new Exception(string.Format("Error IGType[{0}] DEF Type Parsing.", type));

                                Blocks.Add(new IGBlock(type, size + 3, offset - 3, CompositionStateStart));
                                r_stream.Seek(size - 9, System.IO.SeekOrigin.Current);
                                offset += size; break;
                            default:
                                // 0x14 and 0x80 blocks have no state byte read and are always
                                // flagged as starts.
                                Blocks.Add(new IGBlock(type, size + 3, offset - 3, true));

                                if ((0x80 == type))
                                {
                                    // The 0x80 block is added before this call, so every group
                                    // ends with it and is never empty; firstPts is passed as an
                                    // array element by ref, so BuildSegment's rounded value stays
                                    // in the caller's array.
                                    IGBlocks.BuildSegment(ref Blocks, r_stream, IG.DisplaySets[CurSegIndex], ref PrevSegStartPTS, out SegEndPTS, ref firstPts[CurSegIndex], oneFrameInPts[CurSegIndex]);
                                    ++CurSegIndex;
                                    Blocks = new List<IGBlock>();
                                }

                                r_stream.Seek(size, System.IO.SeekOrigin.Current);
                                offset += size;

                                break;
                        }
                    }
                    else break;
                }

                // The summary uses the first group's firstPts after any rounding done by
                // BuildSegment.
                IGBlocks.End(SegEndPTS, firstPts.Length > 0 ? firstPts[0] : 0L);
                r_stream.Close();
            }
        }

        private class IGBlocks
        {
            #region Variable
            /// <summary>
            /// A writer stays null when its output is turned off, and WriteToFile and
            /// WriteToMesFile skip null writers.
            /// </summary>
            private FileStream momFile = null;
            private BinaryWriter momWriter = null;
            private FileStream momTxtFile = null;
            private StreamWriter momTxtWriter = null;
            private FileStream mesFile = null;
            private BufferedStream mesWriter = null;
            /// <summary>
            /// Running total of blocks of every type across all groups, written as OdsCount.
            /// </summary>
            private int segcount = 0;
            /// <summary>
            /// Directory of the input path with a trailing separator; only CreatedMui.txt is
            /// written here, while the other outputs are named from the input path itself.
            /// </summary>
            private string FileDir;
            private bool CreateMui;
            /// <summary>
            /// Starts false and is set on the first block ever recorded, so only that block gets
            /// mode 1 in the .mom output.
            /// </summary>
            private bool AbsMode;
            #endregion

            /// <summary>
            /// Per-block working record in BuildSegment: Size, Offset and KeyF are copied from
            /// IGBlock, StartPTS and EndPTS are 90 kHz times, and intimeflag is set when they
            /// differ.
            /// </summary>
            public struct MomMuiItem
            {
                public byte btype;
                public bool mode;
                public bool intimeflag;
                public long Size;
                public long Offset;
                public long StartPTS;
                public long EndPTS;
                public bool KeyF;
            }

            /// <summary>
            /// The flags mom, momTxt and mes turn on the .mom, .mom.txt and .mes outputs; mui turns on
            /// the summary file.
            /// </summary>
            public IGBlocks(string IGFileName, bool mom, bool momTxt, bool mes, bool mui)
            {
                this.CreateMui = mui;

                // The directory is created if missing; FileMode.Create below overwrites any
                // existing output files.
                this.FileDir = Path.GetDirectoryName(Path.GetFullPath(IGFileName));
                if (!Directory.Exists(FileDir))
                    Directory.CreateDirectory(FileDir);
                FileDir += Path.DirectorySeparatorChar;

                if (mom)
                {
                    this.momFile = new FileStream(IGFileName + ".mom", FileMode.Create, FileAccess.Write, FileShare.None);
                    this.momWriter = new BinaryWriter(momFile);
                }

                if (momTxt)
                {
                    this.momTxtFile = new FileStream(IGFileName + ".mom.txt", FileMode.Create, FileAccess.Write, FileShare.None);
                    this.momTxtWriter = new StreamWriter(momTxtFile);
                }

                if (mes)
                {
                    this.mesFile = new FileStream(IGFileName + ".mes", FileMode.Create, FileAccess.Write, FileShare.None);
                    // Uses a 256 KiB buffer; buffered data is flushed when End closes the stream.
                    this.mesWriter = new BufferedStream(mesFile, 256 * 1024);
                }
            }

            /// <summary>
            /// end - start is the span from the group's first block to decode completion; at epoch
            /// start it is raised to at least ceil(720·W·H/128000). For 1920x1080 that is
            /// 1,492,992,000/128000 = 11664, so a span of 5000 becomes 11664.
            /// </summary>
            public long GetDecTime(IGDisplaySet ds, long start, long end)
            {
                long result;
                if (ds.Interactive.Composition.State == CompositionState.EpochStart)
                    result = Math.Max(end - start, (long)Math.Ceiling(720 * ds.Interactive.Video.Width * ds.Interactive.Video.Height / 128000.0));
                else
                    result = end - start;
                return result;
            }

            /// <summary>
            /// Chooses one estimate from page 0: in-effects present gives the window-based time, a
            /// default selected button of 0xFFFF gives GetTrigTime_NS, and otherwise
            /// GetTrigTimeNorm is used, which returns 0 when there are no pages.
            /// </summary>
            public long GetTrigTime(IGDisplaySet ds)
            {
                long result;

                if (ds.Interactive.InterData.Pages.Length > 0 && ds.Interactive.InterData.Pages[0].InEffects.Effects.Length > 0)
                    result = GetTrigTimeEffect(ds);
                else if (ds.Interactive.InterData.Pages.Length > 0 && ds.Interactive.InterData.Pages[0].Default_selected_button_id_ref == 0xFFFF)
                    result = GetTrigTime_NS(ds);
                else
                    result = GetTrigTimeNorm(ds);

                return result;
            }

            /// <summary>
            /// Sums w·h·8 over page 0's in-effect windows, then takes ceil(90·area/128000); a
            /// single 1920x1080 window gives 16,588,800·90/128000 = 11664.
            /// </summary>
            private long GetTrigTimeEffect(IGDisplaySet ds)
            {
                long result;

                if (ds.Interactive.InterData.Pages.Length > 0 && ds.Interactive.InterData.Pages[0].InEffects.Windows.Length > 0)
                {
                    long win_area = 0L;
                    foreach (WindowDesc window in ds.Interactive.InterData.Pages[0].InEffects.Windows)
                        win_area += window.Width * window.Height * 8;
                    result = (long)Math.Ceiling(90L * win_area / 128000.0);
                }
                else
                    result = 0L;

                return result;
            }

            /// <summary>
            /// Sums the normal-state area of each BOG's default valid button, then swaps the
            /// default selected button's normal area for its selected area. With normal 100x50
            /// (40000) and selected 120x60 (57600): 40000-40000+57600, then 90·57600/128000 = 40.5,
            /// which rounds up to 41.
            /// </summary>
            private long GetTrigTimeNorm(IGDisplaySet ds)
            {
                long result;

                if (ds.Interactive.InterData.Pages.Length > 0 && ds.Interactive.InterData.Pages[0].BOGs.Length > 0)
                {
                    long bog_button_area = 0L;
                    foreach (BOG bog in ds.Interactive.InterData.Pages[0].BOGs)
                        bog_button_area += GetButtonArea(ds, ds.Interactive.InterData.Pages[0], bog.Default_valid_button_id_ref);

                    bog_button_area -= GetButtonArea(ds, ds.Interactive.InterData.Pages[0], ds.Interactive.InterData.Pages[0].Default_selected_button_id_ref);
                    bog_button_area += GetMaxButtonArea(ds, ds.Interactive.InterData.Pages[0], ds.Interactive.InterData.Pages[0].Default_selected_button_id_ref);
                    result = (long)Math.Ceiling(90L * bog_button_area / 128000.0);
                }
                else
                    result = 0L;

                return result;
            }

            /// <summary>
            /// Finds the first button with this id across all BOGs and returns its normal start
            /// object's area times 8; returns 0 if there is no such button, or if that first match
            /// has no object segment.
            /// </summary>
            private long GetButtonArea(IGDisplaySet ds, Page page, ushort refID)
            {
                foreach (BOG bog in page.BOGs)
                {
                    foreach (Button btn in bog.Buttons)
                        if (btn.Button_id == refID)
                        {
                            var s_seg = ds.GetObjectSegment(btn.Normal_start_object_id_ref);

                            if (s_seg != null)
                                return s_seg.Width * s_seg.Height * 8;
                            return 0L;
                        }
                }

                return 0L;
            }

            /// <summary>
            /// Same search as GetButtonArea, but measures the selected start object.
            /// </summary>
            private long GetMaxButtonArea(IGDisplaySet ds, Page page, ushort refID)
            {
                foreach (BOG bog in page.BOGs)
                {
                    foreach (Button btn in bog.Buttons)
                        if (btn.Button_id == refID)
                        {
                            var ns_seg = ds.GetObjectSegment(btn.Selected_start_object_id_ref);

                            if (ns_seg != null)
                                return ns_seg.Width * ns_seg.Height * 8;
                            return 0L;
                        }
                }

                return 0L;
            }

            /// <summary>
            /// With no default selected button, the BOG default whose largest state is biggest
            /// stands in: its largest-state area is removed and its selected area added. When idx
            /// is -1 the sum keeps only normal areas.
            /// </summary>
            private long GetTrigTime_NS(IGDisplaySet ds)
            {
                long result;

                if (ds.Interactive.InterData.Pages.Length > 0 && ds.Interactive.InterData.Pages[0].BOGs.Length > 0)
                {
                    long bog_button_area = 0L;
                    foreach (BOG bog in ds.Interactive.InterData.Pages[0].BOGs)
                        bog_button_area += GetButtonArea(ds, ds.Interactive.InterData.Pages[0], bog.Default_valid_button_id_ref);
                    int idx = Get_Default_Buttons_Normal_Selected_20150821(ds, ds.Interactive.InterData.Pages[0]);
                    if (idx >= 0)
                    {
                        bog_button_area -= GetMaximumButtonAreaIncludeAcq(ds, ds.Interactive.InterData.Pages[0], (ushort)idx);
                        bog_button_area += GetMaxButtonArea(ds, ds.Interactive.InterData.Pages[0], (ushort)idx);
                    }
                    result = (long)Math.Ceiling(90L * bog_button_area / 128000.0);
                }
                else
                    result = 0L;

                return result;
            }

            /// <summary>
            /// Returns the largest of the normal, selected and activated start-object areas times
            /// 8, with a missing object counting as 0, or 0 if no button matches.
            /// </summary>
            private long GetMaximumButtonAreaIncludeAcq(IGDisplaySet ds, Page page, ushort refID)
            {
                foreach (BOG bog in page.BOGs)
                {
                    foreach (Button btn in bog.Buttons)
                        if (btn.Button_id == refID)
                        {
                            long nc = 0;
                            long ns = 0;
                            long acq_state = 0;
                            var nc_seg = ds.GetObjectSegment(btn.Normal_start_object_id_ref);
                            if (nc_seg != null)
                                nc = nc_seg.Width * nc_seg.Height * 8;

                            var ns_seg = ds.GetObjectSegment(btn.Selected_start_object_id_ref);
                            if (ns_seg != null)
                                ns = ns_seg.Width * ns_seg.Height * 8;

                            var acq_seg = ds.GetObjectSegment(btn.Activated_start_object_id_ref);
                            if (acq_seg != null)
                                acq_state = acq_seg.Width * acq_seg.Height * 8;

                            return Math.Max(nc, Math.Max(ns, acq_state));
                        }
                }

                return 0L;
            }

            /// <summary>
            /// Returns the default valid button id of the BOG with the largest all-state area; the
            /// strict comparison keeps the first on ties, and the result is -1 when the page has no
            /// BOGs.
            /// </summary>
            private int Get_Default_Buttons_Normal_Selected_20150821(IGDisplaySet ds, Page page)
            {
                long max_area = -1;
                int max_button_id = -1;

                foreach (BOG bog in page.BOGs)
                {
                    var get_maximum_button_area = GetMaximumButtonAreaIncludeAcq(ds, page, bog.Default_valid_button_id_ref);
                    if (get_maximum_button_area > max_area)
                    {
                        max_area = get_maximum_button_area;
                        max_button_id = bog.Default_valid_button_id_ref;
                    }
                }

                return max_button_id;
            }

            /// <summary>
            /// The position in ds.Objects is the same object ordinal that GetDTS counts through the
            /// 0x15 start blocks.
            /// </summary>
            private int GetIndex(IGDisplaySet ds, ushort refID)
            {
                var seg = ds.GetObjectSegment(refID);
                if (seg == null) return -1;
                else return Array.IndexOf(ds.Objects, seg);
            }

            /// <summary>
            /// Returns the end PTS of the curIndex-th object, counted from zero, or 0 when there
            /// are fewer objects. As in BuildSegment, an object starts at the first 0x15 block and
            /// at each one with the state bit; the others continue it.
            /// </summary>
            private long GetDTS(MomMuiItem[] segList, int curIndex)
            {
                bool first = true;
                foreach (MomMuiItem item in segList)
                {
                    if (item.btype == 0x15 && (item.KeyF || first))
                    {
                        first = false;
                        if (curIndex == 0) return item.EndPTS;
                        --curIndex;
                    }
                }
                return 0L;
            }

            /// <summary>
            /// For each BOG of page 0, takes the first button whose id equals that BOG's default
            /// valid id; a BOG without such a button adds nothing.
            /// </summary>
            private Button[] Get_Normal_Buttons_20150821(IGDisplaySet ds)
            {
                List<Button> result;
                bool temp;

                if (ds.Interactive.InterData.Pages.Length == 0) return new Button[0];
                result = new List<Button>();

                foreach (BOG bog in ds.Interactive.InterData.Pages[0].BOGs)
                {
                    foreach (Button button in bog.Buttons)
                    {
                        temp = (button.Button_id == bog.Default_valid_button_id_ref);
                        if (temp)
                        {
                            result.Add(button);
                            break;
                        }
                    }
                }

                return result.ToArray();
            }

            /// <summary>
            /// Picks an object index and returns that object's decode end via GetDTS. It tries in
            /// order: a pass tied to the default selected button, the selected objects, the normal
            /// objects and the in-effect objects, then falls back to the first block's end.
            /// </summary>
            public long GetDCProcessPTS_20150821(IGDisplaySet ds, MomMuiItem[] segList)
            {
                if (ds.Interactive.InterData.Pages.Length > 0)
                {
                    int nSelectIndex = -1;

                    // This pass runs once for each page-0 button matching the default selected id
                    // and keeps the smallest index among the default buttons' selected objects.
                    foreach (BOG bog in ds.Interactive.InterData.Pages[0].BOGs)
                        foreach (Button button in bog.Buttons)
                            if (button.Button_id == ds.Interactive.InterData.Pages[0].Default_selected_button_id_ref)
                                foreach (Button default_btn in Get_Normal_Buttons_20150821(ds))
                                {
                                    int idx = GetIndex(ds, default_btn.Selected_start_object_id_ref);
                                    if (idx != -1 && (nSelectIndex == -1 || nSelectIndex > idx))
                                        nSelectIndex = idx;
                                }
                    if (nSelectIndex != -1)
                    {
                        long seg_pts = GetDTS(segList, nSelectIndex);
                        if (seg_pts != -1)
                            return seg_pts;
                    }

                    {
                        // Second try: the largest index among the default buttons' selected start
                        // objects.
                        nSelectIndex = -1;
                        foreach (Button default_btn in Get_Normal_Buttons_20150821(ds))
                        {
                            int idx = GetIndex(ds, default_btn.Selected_start_object_id_ref);
                            if (idx != -1 && nSelectIndex < idx)
                                nSelectIndex = idx;
                        }
                        if (nSelectIndex != -1)
                        {
                            long seg_pts = GetDTS(segList, nSelectIndex);
                            if (seg_pts != -1)
                                return seg_pts;
                        }
                    }

                    // Third try: the largest index among the default buttons' normal start
                    // objects.
                    nSelectIndex = -1;
                    foreach (Button default_btn in Get_Normal_Buttons_20150821(ds))
                    {
                        int idx = GetIndex(ds, default_btn.Normal_start_object_id_ref);
                        if (idx != -1 && nSelectIndex < idx)
                            nSelectIndex = idx;
                    }
                    if (nSelectIndex != -1)
                    {
                        long seg_pts = GetDTS(segList, nSelectIndex);
                        if (seg_pts != -1)
                            return seg_pts;
                    }




                    // Fourth try: the largest index among objects referenced by page 0's
                    // in-effects.
                    nSelectIndex = -1;
                    foreach (Effect effect in ds.Interactive.InterData.Pages[0].InEffects.Effects)
                    foreach (CompositionObject obj in effect.Objects)
                    {
                        int idx = GetIndex(ds, obj.ObjectIdRef);
                        if (idx != -1 && nSelectIndex < idx)
                            nSelectIndex = idx;
                    }
                    if (nSelectIndex != -1)
                    {
                        long seg_pts = GetDTS(segList, nSelectIndex);
                        if (seg_pts != -1)
                            return seg_pts;
                    }

                    // segList[0] always exists because every group contains at least its 0x80
                    // block.
                    return segList[0].EndPTS;
                }
                else
                    return segList[0].EndPTS;
            }

            /// <summary>
            /// Times the blocks in three passes: sequential decode times, then the 0x18 block
            /// durations, then a shift that puts the first block's end on a frame-rounded firstPts
            /// offset; it then writes one record per block.
            /// </summary>
            public void BuildSegment(ref List<IGBlock> Blocks, FileStream s_stream, IGDisplaySet ds, ref long PrevSegStartPTS, out long SegEndPTS, ref long firstPts, double oneFrameInPts)
            {
                MomMuiItem[] curInfo = new MomMuiItem[Blocks.Count];
                int i = 0;
                foreach (IGBlock block in Blocks)
                {
                    curInfo[i].btype = block.Type;
                    // Because AbsMode is set immediately afterwards, only the first block of the
                    // whole run gets mode true.
                    curInfo[i].mode = !AbsMode;
                    AbsMode = true;
                    curInfo[i].Offset = block.Offset;
                    curInfo[i].Size = block.Size;
                    curInfo[i].KeyF = block.CompositionStateStart;
                    ++i;
                }

                // k counts object-start 0x15 blocks and indexes ds.Objects, so there must be no
                // more such blocks than objects.
                int k = -1;
                for (i = 0; i < curInfo.Length; i++)
                {
                    if (i > 0)
                    {
                        // Each block starts where the previous one ended; the first starts at
                        // PrevSegStartPTS.
                        curInfo[i].StartPTS = curInfo[i - 1].EndPTS;
                    }
                    else
                    {
                        curInfo[i].StartPTS = PrevSegStartPTS;
                    }

                    if (curInfo[i].btype == 0x15)
                    {
                        if (curInfo[i].KeyF || k == -1)
                        {
                            k++;
                            // Decode time is ceil(W·H·9/800); a 1920x1080 object takes
                            // 18,662,400/800 = 23328 ticks.
                            curInfo[i].EndPTS = curInfo[i].StartPTS + (long)Math.Ceiling(ds.Objects[k].Width * ds.Objects[k].Height * 9 / 800.0);
                        }
                        else
                        {
                            if (i > 0)
                            {
                                // A continuation fragment copies the previous block's start and
                                // end, so it adds no time and the next block starts from that same
                                // end.
                                curInfo[i].StartPTS = curInfo[i - 1].StartPTS;
                                curInfo[i].EndPTS = curInfo[i - 1].EndPTS;
                            }
                            else
                            {
                                curInfo[i].StartPTS = PrevSegStartPTS;
                                curInfo[i].EndPTS = PrevSegStartPTS;
                            }
                        }
                    }
                    else curInfo[i].EndPTS = curInfo[i].StartPTS;
                }

                // NextDecodingStartPTS is a duration: the decode span with its epoch floor, plus
                // the trigger time.
                long NextDecodingStartPTS = GetDecTime(ds, curInfo[0].StartPTS, GetDCProcessPTS_20150821(ds, curInfo)) + GetTrigTime(ds);

                for (i = 0; i < curInfo.Length; i++)
                {
                    if (curInfo[i].btype == 0x18)
                    {
                        // Only the 0x18 end changes here; start times of later blocks are not
                        // recomputed.
                        curInfo[i].EndPTS = curInfo[i].StartPTS + NextDecodingStartPTS;

                    }
                }

                // Epoch update
                if (!(firstPts >= (curInfo[0].EndPTS - PrevSegStartPTS)))
                    firstPts = (long)Math.Truncate((Math.Ceiling((curInfo[0].EndPTS - PrevSegStartPTS) / oneFrameInPts) * oneFrameInPts));
                // If firstPts is smaller than the first block's end relative to PrevSegStartPTS,
                // it is rounded up to whole frames: 100 with a frame of 3003 gives 3003. Every
                // block then shifts by diff, so with PrevSegStartPTS 0 the end moves from 100 to
                // 3003 (diff 2903).
                long diff = firstPts - (curInfo[0].EndPTS - PrevSegStartPTS);
                for (i = 0; i < curInfo.Length; i++)
                {
                    curInfo[i].StartPTS += diff;
                    curInfo[i].EndPTS += diff;
                }
                // The next group starts at this group's last block, the 0x80 block, after the
                // shift.
                PrevSegStartPTS = curInfo[curInfo.Length - 1].EndPTS;

                // SegEndPTS is the largest end time in the group, never below 0.
                SegEndPTS = 0;
                for (i = 0; i < curInfo.Length; i++)
                {
                    if (curInfo[i].EndPTS >= SegEndPTS)
                        SegEndPTS = curInfo[i].EndPTS;
                }

                // A block that takes no time, such as a 0x14 or 0x80 block, gets intimeflag false.
                for (i = 0; i < curInfo.Length; i++)
                    curInfo[i].intimeflag = (curInfo[i].StartPTS != curInfo[i].EndPTS);

                // While false, real times are written; true would write zeros in both time fields.
                bool BUILD_WITHOUT_TIMESTAMP = false;

                for (i = 0; i < curInfo.Length; i++)
                {
                    // Arguments in order are the mode flag, the intime flag, Size, Offset,
                    // StartPTS, EndPTS, then 0 in the last field.
                    WriteToFile(momWriter, momTxtWriter, (byte)(curInfo[i].mode ? 1 : 0), (byte)(curInfo[i].intimeflag ? 1 : 0), curInfo[i].Size, curInfo[i].Offset, BUILD_WITHOUT_TIMESTAMP ? 0 : curInfo[i].StartPTS, BUILD_WITHOUT_TIMESTAMP ? 0 : curInfo[i].EndPTS, 0);
                    WriteToMesFile(mesWriter, curInfo[i].btype, (int)curInfo[i].Size, BUILD_WITHOUT_TIMESTAMP ? 0 : curInfo[i].StartPTS, BUILD_WITHOUT_TIMESTAMP ? 0 : curInfo[i].EndPTS);
                }

                segcount += Blocks.Count;
            }

            /// <summary>
            /// Writes one final .mom record with mode 2 and SegEndPTS in its last time field, then
            /// closes the outputs; it must run once, after the last BuildSegment.
            /// </summary>
            public void End(long SegEndPTS, long firstPts)
            {
                WriteToFile(momWriter, momTxtWriter, 2, 0, 0L, 0L, 0L, SegEndPTS, 0);
                if (momWriter != null) { momWriter.Close(); momFile.Close(); }
                if (momTxtWriter != null) { momTxtWriter.Close(); momTxtFile.Close(); }
                if (mesWriter != null) { 
                    // The terminator has the same 14-byte length as a .mes record.
                    byte[] term = new byte[14];
                    term[0] = 0xFF;  //file term
                    mesWriter.Write(term, 0, 14); mesWriter.Close(); mesFile.Close(); 
                }

                if (CreateMui == true)
                {
                    using (StreamWriter muiWriter = new StreamWriter(FileDir + "CreatedMui.txt"))
                    {
                        muiWriter.WriteLine("#SPH");
                        muiWriter.WriteLine("TimebaseDenom=90000");
                        muiWriter.WriteLine("Format=VideoSegout");
                        muiWriter.WriteLine("#SPH_END");
                        muiWriter.WriteLine("OdsCount=" + segcount);
                        muiWriter.WriteLine("FirstPts=" + firstPts.ToString());
                        // Converts 90 kHz ticks to 100 ns TimeSpan ticks by multiplying by 1000/9,
                        // so 90000 becomes 10,000,000 ticks, or one second.
                        muiWriter.WriteLine("Duration=" + new TimeSpan((SegEndPTS - firstPts) * 1000 / 9).ToString());
                        muiWriter.WriteLine("#SPH_END");
                        muiWriter.Close();
                    }
                }
            }

            #region WRITE SIEGOUT(MOM,MUI & MES) FILE
            /// <summary>
            /// Writes a 25-byte little-endian binary record: a flags byte (mode in the high
            /// nibble), the first time as 5 bytes (a byte holding bits 32–39, then the low 32
            /// bits), the second field as 8 bytes, the next two times as 5 bytes each, and KeyF.
            /// The text line repeats these values and adds the last two as TimeSpans.
            /// </summary>
            public static void WriteToFile(BinaryWriter writer, StreamWriter txtWriter, byte mode, byte startpts, long starttime, long disptime, long endtime, long enddisptime, byte KeyF)
            {
                if (writer != null)
                {
                    writer.Write((byte)((mode << 4) | (startpts)));
                    writer.Write((byte)(starttime >> 32));
                    writer.Write((uint)(starttime));
                    writer.Write(disptime);
                    writer.Write((byte)(endtime >> 32));
                    writer.Write((uint)(endtime));
                    writer.Write((byte)(enddisptime >> 32));
                    writer.Write((uint)(enddisptime));
                    writer.Write(KeyF);
                }
                if (txtWriter != null)
                    txtWriter.WriteLine(mode + ", " + startpts + ", " + starttime.ToString().PadLeft(13) + ", " + disptime.ToString().PadLeft(20)
                               + ", " + endtime.ToString().PadLeft(13) + ", " + new TimeSpan(endtime * 1000 / 9).ToString() + ", "
                               + enddisptime.ToString().PadLeft(13) + ", " + new TimeSpan(enddisptime * 1000 / 9).ToString() + ", " + KeyF);
            }

            /// <summary>
            /// Writes a 14-byte record: the type, two zero bytes, a big-endian 16-bit value in
            /// bytes 3–4, then the start and end PTS as 33-bit values packed most-significant first
            /// from byte 5. Bits above 32 are dropped and the last 6 bits are zero.
            /// </summary>
            public static void WriteToMesFile(Stream s, byte type, int mode, long startpts, long endpts)
            {
                if (s != null)
                {
                    byte[] data = new byte[14];
                    data[0] = type;
                    data[3] = (byte)((mode >> 8) & 0xFF);
                    data[4] = (byte)(mode & 0xFF);
                    data[5] = (byte)(startpts >> 25);
                    data[6] = (byte)(startpts >> 17);
                    data[7] = (byte)(startpts >> 9);
                    data[8] = (byte)(startpts >> 1);
                    // Bit 0 of start goes to the top bit of byte 9, so startpts 1 gives 0x80
                    // there; the end's bits 32–26 fill the low 7 bits.
                    data[9] = (byte)((startpts << 7));
                    data[9] |= (byte)((endpts >> 26) & 0x7F);
                    data[10] = (byte)(endpts >> 18);
                    data[11] = (byte)(endpts >> 10);
                    data[12] = (byte)(endpts >> 2);
                    // The end's bits 1–0 land in the top two bits of byte 13.
                    data[13] = (byte)(endpts << 6);
                    s.Write(data, 0, 14);
                }
            }
            #endregion WRITE SIEGOUT(MOM,MUI & MES) FILE
        }
    }
}
