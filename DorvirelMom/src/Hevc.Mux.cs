/*
 * Reads an HEVC elementary stream one GOP at a time and writes a fixed-size index record for each
 * frame to the binary writer. It can also write a padded text listing and a side file of per-frame
 * keys. The first GOP fills the sequence header fields: dimensions, timing, frame-rate code,
 * aspect ratio, profile, level and HRD values. Each frame's PTS is derived from its picture order
 * count, and its DTS is moved by the offset built up at split points. When the reorder delay first
 * exceeds its limit, the DTS of every record written so far is rewritten in place. After the last
 * GOP, a terminating record carries the end PTS, and Duration is set from it.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace Dorvirel.Mom
{
  public partial class Hevc : MediaFile
  {
    private partial class video_sequence
    {
      [MethodImpl(MethodImplOptions.NoInlining)]

      public void Mux(BufferedStream pes_substream, BinaryWriter mom, StreamWriter MOM_txt, Options g_opt, string folder, SpiReader spi)
      {
	// The whole body runs only when this check passes; otherwise nothing is read, written or
	// closed.
	if (ProtectionHelper.Check(152))
	{
	  FileStream MOMTxt = null;
	  StreamWriter MOM_txt_o = null;
	  if (MOM_txt != null)
	  {
	    // The side file exists only when a listing writer is supplied, and from then on it is
	    // written in step with that listing.
	    MOMTxt = new FileStream(Folder + ProtectionHelper.GetString(16122), FileMode.Create, FileAccess.Write, FileShare.Read);
	    MOM_txt_o = new StreamWriter(new BufferedStream(MOMTxt, 65536));
	    MOM_txt_o.WriteLine(ProtectionHelper.GetString(16142));
	  }
	  // Counts GOPs processed and is passed to every log item, so messages can be placed in the
	  // stream.
	  long prelim = 0;
	  ulong DTS_;
	  ulong PTS;
	  FramesFIFO fifo = null;
	  var gop_maker = new GOPsMaker(pes_substream, this);
	  bool hasnext;
	  frame_info[] Item_p;
	  try
	  {
	    try
	    {
	      bool stop = false;
	      // Holds the DTS of the last frame handled, so the next split can measure the gap it
	      // bridges.
	      long PTS_ = 0;
	      // Accumulated offset added to every DTS and PTS after the first split point.
	      long PTS_shift = 0;
	      // Counts GOPs whose last frame is a split point, plus one at the end if the stream does
	      // not end on one; the total is reported when split data runs short.
	      int BuferizationError_FWidth = 0;
	      float FrameRate_f = 0;

	      while (true)
	      {
		Item_p = gop_maker.ReadGOP(out hasnext);
		count_GOPs++;
		// The split count here is checked against the split reader only after the loop.
		if (Item_p[Item_p.Length - 1].SplitPoint) BuferizationError_FWidth++;
		count1 += Item_p.Length;
		// c_frame keeps the largest GOP length seen, and count1 the total frame count.
		if (Item_p.Length > c_frame) c_frame = Item_p.Length;
		var dtsCorrection = 0;
		// Header fields are taken from the first frame of the first GOP only; later GOPs are not
		// compared against them.
		if (!HeaderParsed)
		{
		  FirstSps = Item_p[0].Sps;
		  FirstPicStruct = Item_p[0].PicStruct;
		  FormatIdc = Item_p[0].Sps.FormatIdc;
		  PicWidth = Item_p[0].Sps.PicWidth;
		  PicHeight = Item_p[0].Sps.PicHeight;
		  SeqInfo = Item_p[0].GetSeqInfo();
		  if (Item_p[0].Sps.VuiParametersPresentFlag == 0 && Item_p[0].Timing == null)
		  {
		    Messages.Add(new FieldNotPresentButNeedForCalculateLogItem(ProtectionHelper.GetString(16186)));
		  }
		  if (Item_p[0].Sps.Vui == null) Item_p[0].Sps.Vui = new vui_parameters(null, 0);
		  if (Item_p[0].Sps.VuiParametersPresentFlag != 0)
		  {
		    // Timing comes from the VUI first, then from the separate timing data, and falls back
		    // to 1 so the divisor is never zero. For example, NumUnitsInTick 1001 and TimeScale
		    // 48000 give TimeScale 90,090,000 and TimeDivisor 96,000.
		    TimeScale = Item_p[0].Sps.Vui.NumUnitsInTick * 90000L;
		    TimeDivisor = Item_p[0].Sps.Vui.TimeScale * 2L;
		  }
		  if (TimeDivisor == 0 && Item_p[0].Timing != null)
		  {
		    TimeScale = Item_p[0].Timing.NumUnitsInTick * 90000L;
		    TimeDivisor = Item_p[0].Timing.TimeScale * 2L;
		  }
		  if (TimeDivisor == 0) TimeDivisor = 1;
		  FirstPts = Item_p[0].Pts;
		  SeqFlags = Item_p[0].GetSeqFlags();
		  if (Item_p[0].Sps.VuiParametersPresentFlag != 0 && Item_p[0].Sps.Vui != null)
		  {
		    VuiVideoFormat = Item_p[0].Sps.Vui.VideoFormat;
		    VuiFullRange = Item_p[0].Sps.Vui.FullRange;
		  }
		  // The DTS shift is the DPB size plus 8, so a DPB of 6 gives 14.
		  DtsShift = (int)Item_p[0].Sps.DpbSize + 8;

		  ProgressiveFlag = Item_p[0].Sps.ProfileTierLevel.ProgressiveSourceFlag != 0;

		  InterlacedFlag = Item_p[0].Sps.ProfileTierLevel.InterlacedSourceFlag != 0;
		  // A stream without the interlaced source flag is treated as progressive, whatever its
		  // progressive flag says.
		  if (!InterlacedFlag)
		  {
		    ProgressiveFlag = true;
		  }
		  // VideoFormat is filled in only when it is still 0, and then only for progressive 2160
		  // or 1080 line pictures; the guess is flagged.
		  if (VideoFormat == 0 &&
		    PicHeight == 2160 &&
		    ProgressiveFlag)
		  {
		    VideoFormat = 8;
		    VideoFormatGuessed = true;
		  }
		  if (VideoFormat == 0 &&
		    PicHeight == 1080 &&
		    ProgressiveFlag)
		  {
		    VideoFormat = 6;
		    VideoFormatGuessed = true;
		  }
		  Width = (int)PicWidth;
		  Height = (int)PicHeight;
		  int render_width = (int)Item_p[0].Sps.Vui.TimeScale;
		  int render_height = (int)Item_p[0].Sps.Vui.NumUnitsInTick;

		  if (Item_p[0].Sps.VuiParametersPresentFlag == 0 && Item_p[0].Timing != null)
		  {
		    render_width = (int)Item_p[0].Timing.TimeScale;
		    render_height = (int)Item_p[0].Timing.NumUnitsInTick;
		  }
		  // The rate is the timing TimeScale divided by NumUnitsInTick; for example, 24000/1001 is
		  // about 23.976, which lands in the first band and gives code 1.
		  if (render_height != 0) FrameRate_f = (float)render_width / (float)render_height;
		  if ((FrameRate_f > 23.975023976023977) && (FrameRate_f < 23.97702397602398))
		  {
		    FrameRate = 1;
		  }
		  else if ((FrameRate_f > 23.999) && (FrameRate_f < 24.001))
		  {
		    FrameRate = 2;
		  }
		  else if ((FrameRate_f > 24.999) && (FrameRate_f < 25.001))
		  {
		    FrameRate = 3;
		  }
		  else if ((FrameRate_f > 29.96902997002997) && (FrameRate_f < 29.97102997002997))
		  {
		    FrameRate = 4;
		  }
		  else if ((FrameRate_f > 49.999) && (FrameRate_f < 50.001))
		  {
		    FrameRate = 6;
		  }
		  else if ((FrameRate_f > 59.93905994005994) && (FrameRate_f < 59.94105994005994))
		  {
		    FrameRate = 7;
		  }
		  else
		  {
		    FrameRate = 1;
		    FrameRateValid = false;
		    Messages.Add(new IndefiniteValueForFieldLogItem(
		      g_opt.AVCOptions.IndefiniteValueForField.frame_rate,
		      ProtectionHelper.GetString(16256),
		      MediaFile.FrameRateText(FrameRate),
		      1,
		      new NameValue(ProtectionHelper.GetString(16280), Item_p[0].Sps.Vui.TimeScale),
		      new NameValue(ProtectionHelper.GetString(16332), Item_p[0].Sps.Vui.NumUnitsInTick)
		      ));
		  }
		  if (Item_p[0].Sps.Vui.AspectRatioInfoPresent)
		  {
		    // The first pass maps idc 2 or 3 to 2 and anything else to 3; the switch below can
		    // then refine the result for known video formats.
		    AspectRatio = ((Item_p[0].Sps.Vui.AspectRatioIdc == 2) || (Item_p[0].Sps.Vui.AspectRatioIdc == 3)) ? 2 : 3;
		    AspectRatioIdc = Item_p[0].Sps.Vui.AspectRatioIdc;
		    SarWidth = Item_p[0].Sps.Vui.SarWidth;
		    SarHeight = Item_p[0].Sps.Vui.SarHeight;
		  }
		  else
		  {
		    AspectRatio = 3;
		  }
		  if (Item_p[0].Sps.Vui.AspectRatioInfoPresent)
		  {
		    // Each format accepts only certain idc values. Any other value keeps code 3, clears
		    // AspectRatioValid and logs the format and the idc.
		    switch (VideoFormat)
		    {
		      case 1:
		      case 3:
			switch (Item_p[0].Sps.Vui.AspectRatioIdc)
			{
			  case 3:
			    AspectRatio = 2;
			    break;
			  case 5:
			    AspectRatio = 3;
			    break;
			  default:
			    AspectRatio = 3;
			    AspectRatioValid = false;
			    Messages.Add(new IndefiniteValueForFieldLogItem(
			      g_opt.AVCOptions.IndefiniteValueForField.aspect_ration,
			      ProtectionHelper.GetString(16398),
			      MediaFile.AspectRatioText(AspectRatio),
			      1,
			      new NameValue(ProtectionHelper.GetString(16428), MediaFile.VideoFormatText(VideoFormat)),
			      new NameValue(ProtectionHelper.GetString(16456), Item_p[0].Sps.Vui.AspectRatioIdc)
			    ));
			    break;
			}
			break;

		      case 2:
		      case 7:
			switch (Item_p[0].Sps.Vui.AspectRatioIdc)
			{
			  case 2:
			    AspectRatio = 2;
			    break;
			  case 4:
			    AspectRatio = 3;
			    break;
			  default:
			    AspectRatio = 3;
			    AspectRatioValid = false;
			    Messages.Add(new IndefiniteValueForFieldLogItem(
			      g_opt.AVCOptions.IndefiniteValueForField.aspect_ration,
			      ProtectionHelper.GetString(16576),
			      MediaFile.AspectRatioText(AspectRatio),
			      1,
			      new NameValue(ProtectionHelper.GetString(16606), MediaFile.VideoFormatText(VideoFormat)),
			      new NameValue(ProtectionHelper.GetString(16634), Item_p[0].Sps.Vui.AspectRatioIdc)));
			    break;
			}
			break;

		      case 5:
			if (Item_p[0].Sps.Vui.AspectRatioIdc == 1)
			{
			  AspectRatio = 3;
			}
			else
			{
			  AspectRatio = 3;
			  AspectRatioValid = false;
			  Messages.Add(new IndefiniteValueForFieldLogItem(
			    g_opt.AVCOptions.IndefiniteValueForField.aspect_ration,
			    ProtectionHelper.GetString(16754),
			    MediaFile.AspectRatioText(AspectRatio),
			    1,
			    new NameValue(ProtectionHelper.GetString(16784), MediaFile.VideoFormatText(VideoFormat)),
			    new NameValue(ProtectionHelper.GetString(16812), Item_p[0].Sps.Vui.AspectRatioIdc)));
			}
			break;

		      case 4:
		      case 6:
			// Formats 4 and 6 accept idc 1 at width 1920, and idc 14 or 255 at any other width.
			if (Width == 1920)
			{
			  if (Item_p[0].Sps.Vui.AspectRatioIdc == 1)
			  {
			    AspectRatio = 3;
			  }
			  else
			  {
			    AspectRatio = 3;
			    AspectRatioValid = false;
			    Messages.Add(new IndefiniteValueForFieldLogItem(
			      g_opt.AVCOptions.IndefiniteValueForField.aspect_ration,
			      ProtectionHelper.GetString(16932),
			      MediaFile.AspectRatioText(AspectRatio),
			      1,
			      new NameValue(ProtectionHelper.GetString(16960), MediaFile.VideoFormatText(VideoFormat)),
			      new NameValue(ProtectionHelper.GetString(16988), Item_p[0].Sps.Vui.AspectRatioIdc)));
			  }
			}
			else
			{
			  if ((Item_p[0].Sps.Vui.AspectRatioIdc == 14) || (Item_p[0].Sps.Vui.AspectRatioIdc == 255))
			  {
			    AspectRatio = 3;
			  }
			  else
			  {
			    AspectRatio = 3;
			    AspectRatioValid = false;
			    Messages.Add(new IndefiniteValueForFieldLogItem(
			      g_opt.AVCOptions.IndefiniteValueForField.aspect_ration,
			      ProtectionHelper.GetString(17108),
			      MediaFile.AspectRatioText(AspectRatio),
			      1,
			      new NameValue(ProtectionHelper.GetString(17136), MediaFile.VideoFormatText(VideoFormat)),
			      new NameValue(ProtectionHelper.GetString(17164), Item_p[0].Sps.Vui.AspectRatioIdc)
			    ));
			  }
			}
			break;

		      default:
			break;
		    }
		  }
		  else
		  {
		    if ((Width == 0) || (Height == 0))
		    {
		      Messages.Add(new AspectRatioMissingLogItem(false, prelim));
		      AspectRatio = 3;
		      AspectRatioValid = false;
		    }
		    // Without VUI aspect data, only an exact 16:9 float ratio, such as 1920/1080, is
		    // accepted without a warning.
		    if ((float)Width / (float)Height == 1.7777778f)
		    {
		      AspectRatio = 3;
		    }
		    else
		    {
		      Messages.Add(new AspectRatioMissingLogItem(false, prelim));
		      AspectRatio = 3;
		      AspectRatioValid = false;
		    }
		  }
		  if (Item_p[0].Sps.ProfileTierLevel != null)
		  {
		    ProfileIdc = Item_p[0].Sps.ProfileTierLevel.ProfileIdc;
		    LevelIdc = Item_p[0].Sps.ProfileTierLevel.LevelIdc;
		  }
		  // HRD bit rate, buffer size, CBR and low-delay flags are read once from the first SPS.
		  Item_p[0].Sps.GetHrdInfo(out HrdBitRate, out HrdCpbSize, out HrdCbrFlag, out HrdLowDelay);
		  HeaderParsed = true;
		}
		bool NeedToExitFromLoop;

		// The previous GOP ended on a split point. The next value from the split reader replaces
		// the raw DTS gap, so the timeline continues across the split. A reader already at its end
		// is treated as an error.
		if (stop)
		{
		  if (spi.Finish)
		  {
		    throw new Exception(string.Format(ProtectionHelper.GetString(20492),
		      spi.Count));
		  }
		  // For example, a split value of 1000, a first DTS of 5000 and a previous DTS of 4990 add
		  // 2000 - 10 = 1990 to the shift.
		  PTS_shift += 2L * spi.GetCurrentAndJumpToNext() -
		    (Item_p[0].Dts - PTS_);
		}
		// This is reset for every GOP, so frames before the GOP's first key frame take their POC
		// from their existing PTS.
		seq_parameter_set_rbsp prevFrameInfo = null;
		byte prevFramePriority = 0;
		byte nextFramePriority = 0;
		byte hwLevel = 1;
		int k_p;
		for (k_p = 0; k_p < Item_p.Length; k_p++)
		{
		  frame_info CurrentFrame = Item_p[k_p];
		  if (k_p != Item_p.Length - 1)
		  {
		    // The neighbours' temporal IDs feed GetHwLevel. The first frame sees 0 as its previous
		    // ID. The last frame keeps the value set one step earlier, which is its own ID.
		    nextFramePriority = Item_p[k_p + 1].NalHeader.TemporalId;
		  }
		  if (k_p != 0)
		  {
		    prevFramePriority = Item_p[k_p - 1].NalHeader.TemporalId;
		  }
		  if (CurrentFrame.IsKeyFrame)
		  {
		    prevFrameInfo = CurrentFrame.Sps;
		  }
		  if (prevFrameInfo != null)
		  {
		    // The POC wraps at 2^(Log2MaxPicOrderCntLsbMinus4 + 4). PTS becomes (POC + 1) frame
		    // durations, so POC 3 with duration 2 gives PTS 8.
		    Reorder.Poc =
		      ComputePoc(CurrentFrame, (int)(prevFrameInfo.Log2MaxPicOrderCntLsbMinus4 + 4));
		    CurrentFrame.Pts = Reorder.Poc * CurrentFrame.FrameDuration() +
		      CurrentFrame.FrameDuration();
		  }
		  else
		  {
		    // This is the inverse of the formula above: PTS 8 with duration 2 gives POC 3.
		    Reorder.Poc =
		      CurrentFrame.Pts / (long)CurrentFrame.FrameDuration() - 1;
		  }
		  // Each warning is added once per message list. The list is replaced after every progress
		  // callback, so a warning can recur in a later batch.
		  if (CurrentFrame.PicTypeMismatch && !Messages.IsInList(
		    typeof(PicTypeNotSameLogItem)))
		  {
		    Messages.Add(new PicTypeNotSameLogItem(false, prelim));
		  }
		  if (CurrentFrame.AudMissing && !Messages.IsInList(
		    typeof(AUDUnitMissingLogItem)))
		  {
		    Messages.Add(new AUDUnitMissingLogItem(false, prelim));
		  }
		  if (CurrentFrame.IsOpenGop && !Messages.IsInList(
		    typeof(OpenGOPLogItem)))
		  {
		    Messages.Add(new OpenGOPLogItem(false, prelim));
		  }
		  if (FrameRate_f == 0 && !Messages.IsInList(
		    typeof(FrameRateMissingLogItem)))
		  {
		    // A missing rate is replaced here so the FIFO below is sized for 24 frames.
		    FrameRate_f = 23.976f;
		    Messages.Add(new FrameRateMissingLogItem(false, prelim));
		  }
		  if (CurrentFrame.ReorderDepth > MaxReorderDepth)
		  {
		    MaxReorderDepth = CurrentFrame.ReorderDepth;
		  }
		  if (CurrentFrame.ReorderDepth > 3)
		  {
		    ReorderDepthValid = false;
		  }
		  // This fallback applies only when neither VUI nor separate timing set a time base.
		  if (TimeScale == 0 && TimeDivisor == 1)
		  {
		    TimeScale = 24000000000;
		    TimeDivisor = 12787213;
		  }
		  // Once the DTS rebase has set a positive offset, later frames are converted with that
		  // offset applied.
		  if (DtsOffset > 0)
		  {
		    DTS_ = ToClockWithOffset(CurrentFrame.Dts + dtsCorrection + PTS_shift, 2);
		  }
		  else
		  {
		    DTS_ = ToClock(CurrentFrame.Dts + dtsCorrection + PTS_shift) - DtsOffset;
		  }
		  PTS_ = CurrentFrame.Dts;
		  PTS = ToClock(CurrentFrame.Pts + PTS_shift);
		  // Only the first 5000 DTS values are kept, and only these are rewritten by the rebase
		  // below.
		  if (DtsList.Length < 5000)
		  {
		    Array.Resize(ref DtsList, DtsList.Length + 1);
		    DtsList[DtsList.Length - 1] = DTS_;
		  }
		  hwLevel = GetHwLevel(CurrentFrame.NalHeader.TemporalId, prevFramePriority, nextFramePriority);
		  if (mom != null)
		  {
		    if (fifo == null)
		    {
		      // The FIFO is created on the first frame, with a capacity of the rounded frame rate,
		      // and it tracks the largest total size seen.
		      fifo = new FramesFIFO((int)Math.Round(FrameRate_f));
		    }
		    fifo.Add((ulong)CurrentFrame.Size);
		    ulong fifo_size = fifo.Size();
		    if (fifo_size > MaxFifoSize)
		    {
		      MaxFifoSize = fifo_size;
		    }
		    // An open-GOP frame with temporal ID 0 is promoted to a key frame and counted as a GOP
		    // start. This only happens when an index is being written.
		    if ((CurrentFrame.IsOpenGop == true) && (CurrentFrame.NalHeader.TemporalId == 0))
		    {
		      CurrentFrame.IsKeyFrame = true;
		      count_GOPs++;
		      ClosedGops = false;
		    }
		    // Each record is 25 bytes: a flags byte (key bit 4, hw level in the low bits), 5-byte
		    // size, 8-byte offset, 5-byte DTS, 5-byte PTS and a zero byte. Each 40-bit value is
		    // stored high byte first, then the low 32 bits.
		    mom.Write((byte)(((CurrentFrame.IsKeyFrame == true) ? 1 : 0) << 4 | hwLevel));
		    mom.Write((byte)((CurrentFrame.Size) >> 32));
		    mom.Write((uint)(CurrentFrame.Size));

		    // Negative offsets are clamped to 0 before writing, and the clamped value is also
		    // stored in the listing entry.
		    if (CurrentFrame.Offset < 0) CurrentFrame.Offset = 0;

		    mom.Write((CurrentFrame.Offset));

		    mom.Write((byte)(DTS_ >> 32));
		    mom.Write((uint)(DTS_));
		    mom.Write((byte)(PTS >> 32));
		    mom.Write((uint)(PTS));
		    mom.Write((byte)0);
		  }
		  if (MOM_txt != null)
		  {
		    long Pte_p = CurrentFrame.Pts / (long)CurrentFrame.FrameDuration() - 1;
		    MOM_txt.WriteLine((CurrentFrame.Sps != null ? ProtectionHelper.GetString(20656)
		      : ProtectionHelper.GetString(20648)) + hwLevel + ProtectionHelper.GetString(20664) +
		      CurrentFrame.Size.ToString().PadLeft(13) +
		      ProtectionHelper.GetString(20670) + CurrentFrame.Offset.ToString().PadLeft(20) + ProtectionHelper.GetString(20676) +
		      DTS_.ToString().PadLeft(13) + ProtectionHelper.GetString(20682) + DTS_.ToString(ProtectionHelper.GetString(20694)) +
		      ProtectionHelper.GetString(20704) + PTS.ToString().PadLeft(12) + ProtectionHelper.GetString(20714) +
		      (PTS.ToString(ProtectionHelper.GetString(20726))) + ProtectionHelper.GetString(20736) +
		      (CurrentFrame.SplitPoint ? ProtectionHelper.GetString(20750) : ProtectionHelper.GetString(20744)));

		    string keyst = ProtectionHelper.GetString(20756) + Pte_p.ToString() + ProtectionHelper.GetString(20764);
		    if (CurrentFrame.NalHeader.TemporalId == 1) keyst = ProtectionHelper.GetString(20772) + Pte_p.ToString() +
		      ProtectionHelper.GetString(20780);
		    if (CurrentFrame.NalHeader.TemporalId == 2) keyst = ProtectionHelper.GetString(20788) + Pte_p.ToString() +
		      ProtectionHelper.GetString(20796);
		    MOM_txt_o.Write(keyst);

		    // Every listed frame is remembered so that the rebase can rewrite its line with
		    // corrected DTS values.
		    Array.Resize(ref MomTxtItems, MomTxtItems.Length + 1);
		    MomTxtItems[MomTxtItems.Length - 1].IsKey = (CurrentFrame.Sps == null) ? false : true;
		    MomTxtItems[MomTxtItems.Length - 1].TemporalId = CurrentFrame.NalHeader.TemporalId;
		    MomTxtItems[MomTxtItems.Length - 1].HwLevel = hwLevel;
		    MomTxtItems[MomTxtItems.Length - 1].Size = CurrentFrame.Size;
		    MomTxtItems[MomTxtItems.Length - 1].Offset = CurrentFrame.Offset;
		    MomTxtItems[MomTxtItems.Length - 1].Dts = DTS_;
		    MomTxtItems[MomTxtItems.Length - 1].Pts = PTS;
		    MomTxtItems[MomTxtItems.Length - 1].SplitPoint = CurrentFrame.SplitPoint;
		  }

		  // The gap between the decode index and the display POC measures the reorder delay. The
		  // first time it exceeds MaxDelay, the DTS values written so far are rebased.
		  long stime = Reorder.DecodeIndex - Reorder.Poc;

		  if (stime > Reorder.MaxDelay && !(DtsRebased))
		  {
		    if (MOM_txt != null)
		    {
		      MOM_txt.Flush();
		      // The listing is rewritten from its start. Numeric columns are padded to fixed
		      // widths so that rewritten lines match the earlier layout.
		      MOM_txt.BaseStream.Position = 0;
		      MOM_txt.WriteLine(ProtectionHelper.GetString(20804));
		    }

		    long PosOfCount = mom != null ? mom.BaseStream.Position : 0;
		    // The DTS field sits 14 bytes into each 25-byte record. Starting at byte 21 therefore
		    // assumes the first record begins at byte 7, and each step moves to the next record's
		    // DTS.
		    long recordPos = 21;
		    DtsOffset = GetDtsOffset(2);
		    for (long m = 0; m < DtsList.Length; m++)
		    {
		      ulong DTSN = DtsList[m] - DtsOffset;
		      if (mom != null)
		      {
			mom.BaseStream.Position = recordPos;
			mom.Write((byte)(DTSN >> 32));
			mom.Write((uint)(DTSN));
		      }

		      recordPos = recordPos + 25;

		      if (MOM_txt != null) MOM_txt.WriteLine((MomTxtItems[m].IsKey ?
			ProtectionHelper.GetString(20930) : ProtectionHelper.GetString(20922)) + MomTxtItems[m].HwLevel +
			ProtectionHelper.GetString(20938) + MomTxtItems[m].Size.ToString().PadLeft(13) +
			ProtectionHelper.GetString(20944) + MomTxtItems[m].Offset.ToString().PadLeft(20) +
			ProtectionHelper.GetString(20950) + DTSN.ToString().PadLeft(13) +
			ProtectionHelper.GetString(20956) + DTSN.ToString(ProtectionHelper.GetString(20968)) +
			ProtectionHelper.GetString(20978) + MomTxtItems[m].Pts.ToString().PadLeft(12) +
			ProtectionHelper.GetString(20988) + (MomTxtItems[m].Pts.ToString(ProtectionHelper.GetString(21000))) +
			ProtectionHelper.GetString(21010) + (MomTxtItems[m].SplitPoint ? ProtectionHelper.GetString(21024) : ProtectionHelper.GetString(21018)));
		    }
		    // The write position is restored so that new records follow the last one written.
		    if (mom != null) mom.BaseStream.Position = PosOfCount;
		    DtsRebased = true;
		  }

		  // Rebasing happens at most once, because DtsRebased stays set.
		  Reorder.DecodeIndex++;
		}
		if (MOM_txt != null)
		{
		  MOM_txt_o.WriteLine("");
		}
		DTS_ = ToClock(Item_p[0].Dts + PTS_shift);
		PTS = ToClock(Item_p[0].Pts + PTS_shift);
		// A split point at the end of this GOP makes the next iteration apply a new shift, but
		// only when a split reader exists.
		stop = spi != null && Item_p[Item_p.Length - 1].SplitPoint;

		if (ProgressCallback != null)
		{
		  // Progress is reported in MiB read, so 5,242,880 bytes reports 5. A stop request returns
		  // at once, and the finally block still runs.
		  ProgressCallback((int)(pes_substream.Position >> 20), out NeedToExitFromLoop, Messages);
		  Messages = new ErrorWarningList();
		  if (NeedToExitFromLoop) return;
		}
		Application.DoEvents();

		prelim++;
		if (!hasnext) break;
	      }

	      // Item_p now holds the final GOP. The frame with the largest PTS is found, taking the
	      // first such frame on ties, and its PTS plus one duration gives the end time.
	      int lastIndex = 0;
	      long maxPts = Item_p[0].Pts;
	      for (int j = 0; j < Item_p.Length; j++)
	      {
		if (Item_p[j].Pts > maxPts)
		{
		  lastIndex = j;
		  maxPts = Item_p[j].Pts;
		}
	      }
	      if (!Item_p[Item_p.Length - 1].SplitPoint) BuferizationError_FWidth++;
	      if (spi != null)
	      {
		// Split data that was not fully used is an error, reported with the reader count and the
		// split tally.
		if (!spi.Finish) throw new Exception(
		  string.Format(ProtectionHelper.GetString(21030), spi.Count, BuferizationError_FWidth));
		PTS = ToClock(Item_p[lastIndex].Pts +
		  Item_p[lastIndex].FrameDuration() + PTS_shift);
	      }
	      else
	      {
		PTS = ToClock(Item_p[lastIndex].Pts +
		  Item_p[lastIndex].FrameDuration());
	      }
	      // PTS is converted to TimeSpan ticks at 1000/9 ticks per unit after 131070 is
	      // subtracted; for example, PTS 221070 gives 10,000,000 ticks, which is 1 second.
	      Duration = new TimeSpan(((long)((PTS - 131070) * 1000)) / 9);
	      EndsWithSplit = Item_p[Item_p.Length - 1].SplitPoint;

	      if (mom != null)
	      {
		// The terminating record has the same 25-byte layout, with flags 32, zero size, offset and
		// DTS, and the end PTS.
		mom.Write((byte)32);
		mom.Write((byte)(0));
		mom.Write((uint)(0));
		mom.Write(0L);
		mom.Write((byte)(0));
		mom.Write((uint)(0));
		mom.Write((byte)(PTS >> 32));
		mom.Write((uint)PTS);
		mom.Write((byte)0);
	      }

	      if (MOM_txt != null)
	      {
		MOM_txt.WriteLine(ProtectionHelper.GetString(21234) + 0.ToString().PadLeft(13) +
		  ProtectionHelper.GetString(21246) + 0.ToString().PadLeft(20) + ProtectionHelper.GetString(21252) +
		  0.ToString().PadLeft(13) + ProtectionHelper.GetString(21258) + 0.ToString(ProtectionHelper.GetString(21270)) +
		  ProtectionHelper.GetString(21280) + PTS.ToString().PadLeft(13) + ProtectionHelper.GetString(21290) +
		  PTS.ToString(ProtectionHelper.GetString(21302)) + ProtectionHelper.GetString(21312));
	      }
	    }
	    catch (UeofException ueofException)
	    {
	      // An unexpected end of data is only logged, and the index already written is kept. Any
	      // other exception is logged twice with both flag values and marks the run as failed.
	      Messages.Add(new ExceptionLogItem(false, ueofException));
	    }
	    catch (System.Exception exception)
	    {
	      Messages.Add(new ExceptionLogItem(true, exception));
	      Messages.Add(new ExceptionLogItem(false, exception));
	      Failed = true;
	    }
	  }
	  finally
	  {
	    // The input stream and the listing are closed on every path, including failure, the
	    // end of the data and a stop from the progress callback.
	    pes_substream.Close();
	    if (MOM_txt != null)
	    {
	      MOM_txt_o.Close();
	      MOMTxt.Close();
	    }
	  }
	  if (ProgressCallback != null)
	  {
	    bool exitRequested;
	    // A final report with position 0 passes on any messages left after the loop or an
	    // exception.
	    ProgressCallback(0, out exitRequested, Messages);
	    Messages = new ErrorWarningList();
	    if (exitRequested) return;
	  }
	  Application.DoEvents();
	}
      }
    }
  }
}
