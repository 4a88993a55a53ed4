/*
 * Reads a video stream one GOP at a time, checks its sequence and picture parameter sets against a
 * fixed set of format, frame-rate, aspect, profile, level, bit-rate and GOP-length rules, and
 * writes a timing record for every frame. GOPsMaker supplies each GOP's frames. The first GOP's
 * SPS fixes the reference parameters, which are kept in fields of the enclosing class, and each
 * later GOP is compared with the GOP just before it. Every frame goes to an optional binary index,
 * an optional text listing and a GOP listing that is always written, and one end record carrying
 * the stream end time follows the last frame. Log items collect in the shared log list, which is
 * handed to Progress and then replaced after each GOP and once more at the end.
 */
namespace Dorvirel.Mom
{
    using System;
    using System.IO;
    using System.Windows.Forms;

    public partial class Mvc : MediaFile
    {
        private partial class video_sequence
        {
            /// <summary>
            /// Consumes the stream and closes it before returning. indexWriter and textWriter may
            /// be null, in which case that output is skipped. spiReader may also be null, in which
            /// case discontinuities never shift the timing and the end-of-run count check is
            /// skipped. Exceptions raised inside the loop are not rethrown: they become
            /// ExceptionLogItem entries, and the method still reaches the final Progress call. The
            /// one exception is a cancel, which returns before that call.
            /// </summary>
            public void Analyze(BufferedStream stream, BinaryWriter indexWriter, StreamWriter textWriter, Options options, string outputPath, SpiReader spiReader)
            {
                // The GOP listing sits beside the other outputs, named outputPath plus "_gop.txt".
                // An existing file is replaced, other processes may read the file while it is
                // being written, and a 64 KiB buffer sits under the writer. Closing it in the
                // finally block flushes it even when the analysis stops on an exception.
                StreamWriter gopWriter = new StreamWriter(new BufferedStream(new FileStream(outputPath + "_gop.txt", FileMode.Create, FileAccess.Write, FileShare.Read), 65536));

                // Header line of the GOP listing, written once before any frame line.
                gopWriter.WriteLine("win");
                // Zero-based GOP counter. Log entries for later GOPs report gopIndex + 1, and the
                // first GOP's checks pass a literal 1, so GOPs are numbered from 1 in the log.
                long gopIndex = 0;
                // dts and pts hold the converted timestamps of the frame being written. After the
                // loop, pts is reused for the end time of the whole stream.
                ulong dts;
                ulong pts;
                // GOPsMaker reads from the same buffered stream, so stream.Position in the
                // progress report reflects how far GOP parsing has advanced.
                GOPsMaker gopsMaker = new GOPsMaker(stream);
                bool more;
                // Declared outside the loop so that the code after it can still read the last
                // GOP's frames.
                frame_info[] frames;
                // The last* values hold the previous GOP's SPS and PPS values. They start at zero
                // or false, but they are compared only from the second GOP on, after the first GOP
                // has overwritten them at the end of its iteration.
                byte lastProfile = 0;
                byte lastLevel = 0;
                ulong lastWidth = 0, lastHeight = 0;
                byte lastAspectRatioIdc = 0;
                int lastRateNumerator = 0, lastRateDenominator = 0;
                ulong lastBitRate = 0, lastCpbSize = 0;
                // pendingDiscontinuity is set when the previous GOP ended on a discontinuity and
                // an SPI reader is present. The next GOP then folds a new correction into
                // timeOffset before its frames are written.
                bool lastFrameMbsOnly = false, lastEntropyCodingMode = false, pendingDiscontinuity = false;
                // lastDts is the raw, unshifted DTS of the last frame written. timeOffset is the
                // running correction added to every raw DTS and PTS before ToTimestamp.
                long lastDts = 0, timeOffset = 0;
                // Counts segments: one for each GOP that ends on a discontinuity, plus one after
                // the loop if the stream does not end on one.
                int discontinuityCount = 0;
                try
                {
                    do
                    {
                        // GetNextGop returns one GOP's frames and reports through more whether
                        // another GOP follows. The code reads frames[0] and the last element, so
                        // an empty array would throw IndexOutOfRangeException, which the general
                        // catch logs.
                        frames = gopsMaker.GetNextGop(out more);
                        // gopCount, frameCount and maxGopLength are fields of the enclosing class
                        // that accumulate over the whole run, including the GOP processed just
                        // before a cancel.
                        gopCount++;

                        // The Discontinuity flag of a GOP's last frame marks the end of a segment.
                        // It is counted here, and through pendingDiscontinuity it shifts the
                        // timing of the next GOP.
                        if (frames[frames.Length - 1].Discontinuity) discontinuityCount++;
                        frameCount += frames.Length;
                        if (frames.Length > maxGopLength) maxGopLength = frames.Length;

                        // The first GOP sets the reference parameters once. parametersRead stays
                        // true afterwards, so every later GOP goes to the homogeneity comparisons
                        // in the else branch instead.
                        if (!parametersRead)
                        {
                            // The SPS fields are copied into fields of the enclosing class. The
                            // pixel width and height further down are derived from these copies,
                            // not read from frames[0] again.
                            chromaFormatIdc = frames[0].Sps.ChromaFormatIdc;
                            picWidthInMbsMinus1 = frames[0].Sps.PicWidthInMbsMinus1;
                            picHeightInMapUnitsMinus1 = frames[0].Sps.PicHeightInMapUnitsMinus1;
                            frameMbsOnlyFlag = frames[0].Sps.FrameMbsOnlyFlag;
                            mbAdaptiveFrameFieldFlag = frames[0].Sps.MbAdaptiveFrameFieldFlag;
                            // frameMode and frameStructure are taken from the first frame only,
                            // like the SPS copies around them.
                            frameMode = frames[0].GetFrameMode();
                            frameCroppingFlag = frames[0].Sps.FrameCroppingFlag;
                            frameCropLeftOffset = frames[0].Sps.FrameCropLeftOffset;
                            frameCropRightOffset = frames[0].Sps.FrameCropRightOffset;
                            frameCropTopOffset = frames[0].Sps.FrameCropTopOffset;
                            frameCropBottomOffset = frames[0].Sps.FrameCropBottomOffset;
                            frameStructure = frames[0].Structure;
                            // Without VUI, or without timing info inside it, no frame rate can be
                            // derived, so the run is aborted. The thrown NotExistValueException is
                            // caught and logged by the general catch, and no frame record is
                            // written at all.
                            if (!frames[0].Sps.VuiParametersPresentFlag)
                            {
                                log.Add(new FieldNotPresentButNeedForCalculateLogItem("vui_timing_info_present_flag"));
                                throw new NotExistValueException("vui_parameters");
                            }
                            if (!frames[0].Sps.Vui.TimingInfoPresentFlag)
                            {
                                log.Add(new FieldNotPresentButNeedForCalculateLogItem("timing_info_present_flag"));
                                throw new NotExistValueException("timing_info_present_flag_cannot_be_found_in_SPS_from_sequence_start_and_need_to_decoding");
                            }
                            // A variable frame rate, gaps in frame_num, and NAL HRD parameters
                            // combined with a variable frame rate are each logged as a
                            // specification mismatch but do not stop the analysis.
                            if (!frames[0].Sps.Vui.FixedFrameRateFlag)
                            {
                                log.Add(new FieldValueNotCoincideWithSpecificationLogItem(options.AVCOptions.FieldValueNotCoincideWithSpecification.fixed_frame_rate_flag, "fixed_frame_rate_flag_always_must_be_setted_to_1", 0, 1));
                            }
                            if (frames[0].Sps.GapsInFrameNumValueAllowedFlag)
                            {
                                log.Add(new FieldValueNotCoincideWithSpecificationLogItem(options.AVCOptions.FieldValueNotCoincideWithSpecification.gaps_in_frame_num_value_allowed_flag, "gaps_in_frame_num_value_allowed_flag_always_must_be_setted_to_0", 1, 0));
                            }
                            if (frames[0].Sps.Vui.NalHrdParametersPresentFlag && !frames[0].Sps.Vui.FixedFrameRateFlag)
                            {
                                log.Add(new FieldValueNotCoincideWithSpecificationLogItem(options.AVCOptions.FieldValueNotCoincideWithSpecification.low_delay_hrd_flag, "if_nal_hrd_parameters_present_flag_sets_to_one__effect_to_another_and_low_delay_hrd_flag_must_be_setted_to_0", 0, 1));
                            }
                            // Stores the tick length scaled by 90000 as a fraction. For
                            // num_units_in_tick 1001 and time_scale 60000 the pair is 90090000 /
                            // 60000, which is 1501.5. firstPts and decodeDelay are likewise
                            // captured only from the first GOP's first frame.
                            tickNumerator = frames[0].Sps.Vui.NumUnitsInTick * 90000L;
                            tickDenominator = frames[0].Sps.Vui.TimeScale;
                            firstPts = frames[0].Pts;
                            decodeDelay = frames[0].GetDecodeDelay();
                            // progressive mirrors frame_mbs_only_flag and drives the scan-type
                            // checks in the size table that follows.
                            progressive = frames[0].Sps.FrameMbsOnlyFlag;
                            // The video format code is chosen from the coded size and from
                            // frame_mbs_only_flag. Width in pixels is (PicWidthInMbsMinus1 + 1) *
                            // 16, so 44 gives 720, 79 gives 1280, 89 gives 1440 and 119 gives
                            // 1920. When the scan type does not fit the size, videoFormatValid is
                            // cleared and the mismatch is logged, but the chosen code is kept
                            // either way.
                            switch (frames[0].Sps.PicWidthInMbsMinus1)
                            {
                                // At width 720 the height decides. Minus-one values 14, 17, 29 and
                                // 35 give 240, 288, 480 and 576 rows per map-unit column (count
                                // times 16). Codes 1 and 2 expect frame_mbs_only_flag 0, while
                                // codes 3 and 7 expect it to be 1.
                                case 44: switch (frames[0].Sps.PicHeightInMapUnitsMinus1)
                                    {
                                        case 14: videoFormat = 1; if (progressive) { videoFormatValid = false; log.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.video_format, "i103_need_to_contain_frame_mbs_only_flag_is_0", MediaFile.VideoFormatText(videoFormat), 1, new NameValue("pic_width_in_mbs_minus1", frames[0].Sps.PicWidthInMbsMinus1), new NameValue("pic_height_in_map_units_minus1", frames[0].Sps.PicHeightInMapUnitsMinus1), new NameValue("frame_mbs_only_flag", progressive))); }
                                            break;
                                        case 17: videoFormat = 2; if (progressive) { videoFormatValid = false; log.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.video_format, "i103_need_to_contain_frame_mbs_only_flag_is_0", MediaFile.VideoFormatText(videoFormat), 1, new NameValue("pic_width_in_mbs_minus1", frames[0].Sps.PicWidthInMbsMinus1), new NameValue("pic_height_in_map_units_minus1", frames[0].Sps.PicHeightInMapUnitsMinus1), new NameValue("frame_mbs_only_flag", progressive))); }
                                            break;
                                        // Codes 3 and 7 are the only paths that set interlaced to
                                        // false. Every other path leaves interlaced unchanged.
                                        case 29: videoFormat = 3; if (progressive) { interlaced = false; } else { videoFormatValid = false; log.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.video_format, "i103_need_to_contain_frame_mbs_only_flag_is_1", MediaFile.VideoFormatText(videoFormat), 1, new NameValue("pic_width_in_mbs_minus1", frames[0].Sps.PicWidthInMbsMinus1), new NameValue("pic_height_in_map_units_minus1", frames[0].Sps.PicHeightInMapUnitsMinus1), new NameValue("frame_mbs_only_flag", progressive))); }
                                            break;
                                        case 35: videoFormat = 7; if (progressive) { interlaced = false; } else { videoFormatValid = false; log.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.video_format, "i103_need_to_contain_frame_mbs_only_flag_is_1", MediaFile.VideoFormatText(videoFormat), 1, new NameValue("pic_width_in_mbs_minus1", frames[0].Sps.PicWidthInMbsMinus1), new NameValue("pic_height_in_map_units_minus1", frames[0].Sps.PicHeightInMapUnitsMinus1), new NameValue("frame_mbs_only_flag", progressive))); }
                                            break;
                                        // Any other height at width 720 falls back to code 3 for
                                        // progressive coding or code 1 for interlaced coding, and
                                        // is always marked invalid.
                                        default: if (progressive) { videoFormat = 3; } else { videoFormat = 1; } videoFormatValid = false; log.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.video_format, "i103_may_including_in_i102_I_1080_25", MediaFile.VideoFormatText(videoFormat), 1, new NameValue("pic_width_in_mbs_minus1", frames[0].Sps.PicWidthInMbsMinus1), new NameValue("pic_height_in_map_units_minus1", frames[0].Sps.PicHeightInMapUnitsMinus1), new NameValue("frame_mbs_only_flag", progressive)));
                                            break;
                                    } break;
                                // Width 1280 is accepted only with 45 map units (720 rows) and
                                // progressive coding. Any other height, or interlaced coding,
                                // keeps code 5 but marks it invalid.
                                case 79: videoFormat = 5;
                                    if (frames[0].Sps.PicHeightInMapUnitsMinus1 != 44 || !progressive) { videoFormatValid = false; log.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.video_format, "i103_need_to_contain_frame_mbs_only_flag_is_1", MediaFile.VideoFormatText(videoFormat), 1, new NameValue("pic_width_in_mbs_minus1", frames[0].Sps.PicWidthInMbsMinus1), new NameValue("pic_height_in_map_units_minus1", frames[0].Sps.PicHeightInMapUnitsMinus1), new NameValue("frame_mbs_only_flag", progressive))); }
                                    break;
                                // Widths 1440 and 1920 share one table. 34 map units (544 rows)
                                // mean code 4 and expect interlaced coding; 68 map units (1088
                                // rows) mean code 6 and expect progressive coding.
                                case 89:
                                case 119: switch (frames[0].Sps.PicHeightInMapUnitsMinus1)
                                    {
                                        case 33: videoFormat = 4; if (progressive) { videoFormatValid = false; log.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.video_format, "i103_need_to_contain_frame_mbs_only_flag_is_0", MediaFile.VideoFormatText(videoFormat), 1, new NameValue("pic_width_in_mbs_minus1", frames[0].Sps.PicWidthInMbsMinus1), new NameValue("pic_height_in_map_units_minus1", frames[0].Sps.PicHeightInMapUnitsMinus1), new NameValue("frame_mbs_only_flag", progressive))); }
                                            break;
                                        case 67: videoFormat = 6; if (!progressive) { videoFormatValid = false; log.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.video_format, "i103_need_to_contain_frame_mbs_only_flag_is_1", MediaFile.VideoFormatText(videoFormat), 1, new NameValue("pic_width_in_mbs_minus1", frames[0].Sps.PicWidthInMbsMinus1), new NameValue("pic_height_in_map_units_minus1", frames[0].Sps.PicHeightInMapUnitsMinus1), new NameValue("frame_mbs_only_flag", progressive))); }
                                            break;
                                        // Any other height at these widths falls back to code 6
                                        // for progressive coding or code 4 for interlaced coding,
                                        // always marked invalid.
                                        default: if (progressive) { videoFormat = 6; } else { videoFormat = 4; } videoFormatValid = false; log.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.video_format, "i103_may_including_in_i102_I_1080_25", MediaFile.VideoFormatText(videoFormat), 1, new NameValue("pic_width_in_mbs_minus1", frames[0].Sps.PicWidthInMbsMinus1), new NameValue("pic_height_in_map_units_minus1", frames[0].Sps.PicHeightInMapUnitsMinus1), new NameValue("frame_mbs_only_flag", progressive)));
                                            break;
                                    } break;
                                // Any width outside the listed ones falls back to code 3 or code
                                // 1, depending on frame_mbs_only_flag, and is always marked
                                // invalid.
                                default: if (frames[0].Sps.FrameMbsOnlyFlag) { videoFormat = 3; } else { videoFormat = 1; } videoFormatValid = false; log.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.video_format, "i103_may_including_in_i102_I_1080_25", MediaFile.VideoFormatText(videoFormat), 1, new NameValue("pic_width_in_mbs_minus1", frames[0].Sps.PicWidthInMbsMinus1), new NameValue("pic_height_in_map_units_minus1", frames[0].Sps.PicHeightInMapUnitsMinus1), new NameValue("frame_mbs_only_flag", progressive)));
                                    break;
                            }
                            // Crop offsets are counted in units that depend on the chroma format.
                            // chroma_format_idc 1 doubles both directions, 2 doubles only the
                            // horizontal one, and any other value leaves the units at 1 by 1.
                            ulong cropUnitX = 1;
                            ulong cropUnitY = 1;
                            switch (chromaFormatIdc)
                            {
                                case 1: cropUnitX = 2;
                                    cropUnitY = 2;
                                    break;
                                case 2: cropUnitX = 2;
                                    break;
                            }
                            // Example: PicWidthInMbsMinus1 119 with no horizontal cropping gives
                            // 120 * 16 = 1920 pixels.
                            width = (int)((picWidthInMbsMinus1 + 1) * 16 - cropUnitX * (frameCropLeftOffset + frameCropRightOffset));
                            // Example: PicHeightInMapUnitsMinus1 67, bottom offset 4 and
                            // chroma_format_idc 1 give 68 * 16 - 2 * 4 = 1080 when
                            // frame_mbs_only_flag is set. With the flag clear, 33 and bottom
                            // offset 2 give (34 * 16 - 2 * 2) * 2 = 1080, because the field height
                            // is doubled.
                            height = (int)((long)((picHeightInMapUnitsMinus1 + 1) * 16 - cropUnitY * (frameCropTopOffset + frameCropBottomOffset)) * (frameMbsOnlyFlag ? 1L : 2L));
                            // Both VUI values are narrowed to int here, and again in the
                            // homogeneity check below.
                            int timeScale = (int)frames[0].Sps.Vui.TimeScale;
                            int numUnitsInTick = (int)frames[0].Sps.Vui.NumUnitsInTick;
                            // Two ticks make one frame in this formula: time_scale 50 and
                            // num_units_in_tick 1 give 50 / 2 = 25.0. If num_units_in_tick is 0,
                            // the float division yields infinity or NaN. Neither matches any
                            // window, so such input ends in the fallback branch.
                            float fps = (float)timeScale / (numUnitsInTick * 2);
                            // Each window spans plus or minus 0.001 around its nominal rate, and
                            // the first match wins. For example, 60000 / (1001 * 2) = 29.97
                            // selects code 4. Code 5 is never produced by this chain.
                            if (fps > 24000.0 / 1001 - 0.001 && fps < 24000.0 / 1001 + 0.001)
                            {
                                // From the windows, rate codes 1, 2, 3, 4, 6 and 7 correspond to
                                // about 23.976, 24, 25, 29.97, 50 and 59.94 frames per second.
                                frameRate = 1;
                            }
                            else if (fps > 23.999 && fps < 24.001)
                            {
                                frameRate = 2;
                            }
                            else if (fps > 24.999 && fps < 25.001)
                            {
                                frameRate = 3;
                            }
                            else if (fps > 30000.0 / 1001 - 0.001 && fps < 30000.0 / 1001 + 0.001)
                            {
                                frameRate = 4;
                            }
                            else if (fps > 49.999 && fps < 50.001)
                            {
                                frameRate = 6;
                            }
                            else if (fps > 60000.0 / 1001 - 0.001 && fps < 60000.0 / 1001 + 0.001)
                            {
                                frameRate = 7;
                            }
                            else
                            {
                                // An unmatched rate is recorded as code 1 with frameRateValid
                                // cleared, so the later GOP-length checks run as if code 1 had
                                // been found.
                                frameRate = 1;
                                frameRateValid = false;
                                log.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.frame_rate, "i102_frame_rate_is_indefinite", MediaFile.FrameRateText(frameRate), 1, new NameValue("time_scale", frames[0].Sps.Vui.TimeScale), new NameValue("num_units_in_tick", frames[0].Sps.Vui.NumUnitsInTick)));
                            }
                            // Sets a provisional value from aspect_ratio_idc alone: idc 2 or 3
                            // give code 2, any other idc gives code 3, and no aspect info gives
                            // code 3. When aspect info is present, the per-format switch below
                            // overwrites this value for every video format code from 1 to 7.
                            if (frames[0].Sps.Vui.AspectRatioInfoPresentFlag)
                            {
                                aspectRatio = (frames[0].Sps.Vui.AspectRatioIdc == 2 || frames[0].Sps.Vui.AspectRatioIdc == 3) ? 2 : 3;
                            }
                            else
                            {
                                aspectRatio = 3;
                            }
                            if (frames[0].Sps.Vui.AspectRatioInfoPresentFlag)
                            {
                                // Each video format code accepts specific aspect_ratio_idc values.
                                // An unexpected idc still receives a default aspect code, but
                                // aspectRatioValid is cleared and the format and idc pair is
                                // logged.
                                switch (videoFormat)
                                {
                                    // Codes 1 and 3 accept idc 3 (aspect code 2) or idc 5 (aspect
                                    // code 3). Anything else defaults to aspect code 2.
                                    case 1:
                                    case 3:
                                        switch (frames[0].Sps.Vui.AspectRatioIdc)
                                        {
                                            case 3: aspectRatio = 2; break;
                                            case 5: aspectRatio = 3; break;
                                            default: aspectRatio = 2;
                                                aspectRatioValid = false;
                                                log.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.aspect_ration, "i103_suspicious_aspect_for_1920_resolutions", MediaFile.AspectRatioText(aspectRatio), 1, new NameValue("video_format", MediaFile.VideoFormatText(videoFormat)), new NameValue("aspect_ratio_idc", frames[0].Sps.Vui.AspectRatioIdc)));
                                                break;
                                        }
                                        break;
                                    // Codes 2 and 7 accept idc 2 (aspect code 2) or idc 4 (aspect
                                    // code 3). Anything else defaults to aspect code 2.
                                    case 2:
                                    case 7:
                                        switch (frames[0].Sps.Vui.AspectRatioIdc)
                                        {
                                            case 2: aspectRatio = 2; break;
                                            case 4: aspectRatio = 3; break;
                                            default: aspectRatio = 2;
                                                aspectRatioValid = false;
                                                log.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.aspect_ration, "i103_suspicious_aspect_for_1920_resolutions", MediaFile.AspectRatioText(aspectRatio), 1, new NameValue("video_format", MediaFile.VideoFormatText(videoFormat)), new NameValue("aspect_ratio_idc", frames[0].Sps.Vui.AspectRatioIdc)));
                                                break;
                                        }
                                        break;
                                    // Code 5 accepts only idc 1. Every path here ends with aspect
                                    // code 3, so only the validity flag and the log entry depend
                                    // on the idc.
                                    case 5:
                                        switch (frames[0].Sps.Vui.AspectRatioIdc)
                                        {
                                            case 1: aspectRatio = 3; break;
                                            default: aspectRatio = 3;
                                                aspectRatioValid = false;
                                                log.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.aspect_ration, "i103_suspicious_aspect_for_1920_resolutions", MediaFile.AspectRatioText(aspectRatio), 1, new NameValue("video_format", MediaFile.VideoFormatText(videoFormat)), new NameValue("aspect_ratio_idc", frames[0].Sps.Vui.AspectRatioIdc)));
                                                break;
                                        }
                                        break;
                                    // Codes 4 and 6 depend on the cropped pixel width computed
                                    // above. At 1920, only idc 1 is accepted; at any other width,
                                    // for example an uncropped 1440, only idc 14 or 255 is
                                    // accepted. Every branch ends with aspect code 3.
                                    case 4:
                                    case 6:
                                        if (width == 1920)
                                        {
                                            switch (frames[0].Sps.Vui.AspectRatioIdc)
                                            {
                                                case 1: aspectRatio = 3; break;
                                                default: aspectRatio = 3;
                                                    aspectRatioValid = false;
                                                    log.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.aspect_ration, "i103_suspicious_aspect_for_1920_resolutions", MediaFile.AspectRatioText(aspectRatio), 1, new NameValue("video_format", MediaFile.VideoFormatText(videoFormat)), new NameValue("aspect_ratio_idc", frames[0].Sps.Vui.AspectRatioIdc)));
                                                    break;
                                            }
                                        }
                                        else
                                        {
                                            switch (frames[0].Sps.Vui.AspectRatioIdc)
                                            {
                                                case 14:
                                                case 255: aspectRatio = 3; break;
                                                default: aspectRatio = 3;
                                                    aspectRatioValid = false;
                                                    log.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.aspect_ration, "i103_suspicious_aspect_for_1920_resolutions", MediaFile.AspectRatioText(aspectRatio), 1, new NameValue("video_format", MediaFile.VideoFormatText(videoFormat)), new NameValue("aspect_ratio_idc", frames[0].Sps.Vui.AspectRatioIdc)));
                                                    break;
                                            }
                                        }
                                        break;
                                }
                            }
                            else
                            {
                                // Missing aspect info keeps the provisional code 3, but it is
                                // always logged and marked invalid.
                                aspectRatioValid = false;
                                log.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.aspect_ration, "i103_aspect_ratio_information_present_flag_always_must_be_setted_to_1", MediaFile.AspectRatioText(aspectRatio), 1, new NameValue("video_format", MediaFile.VideoFormatText(videoFormat)), new NameValue("aspect_ratio_information_present_flag", frames[0].Sps.Vui.AspectRatioInfoPresentFlag)));
                            }
                            // profile and level are stored as found even when they fail the checks
                            // below. A profile_idc other than 128, or a level_idc outside 30, 31,
                            // 32, 40 and 41, is logged without stopping the run.
                            profile = frames[0].Sps.ProfileIdc;
                            level = frames[0].Sps.LevelIdc;
                            if (frames[0].Sps.ProfileIdc != 128)
                            {
                                log.Add(new FieldValueNotCoincideWithSpecificationEnumLogItem(options.AVCOptions.FieldValueNotCoincideWithSpecification.Profile, "profile_must_be_high_profile_i102_do_not_check_of_exception", frames[0].Sps.ProfileIdc, 1, 128));
                            }
                            if (frames[0].Sps.LevelIdc != 41 && frames[0].Sps.LevelIdc != 40 && frames[0].Sps.LevelIdc != 32 && frames[0].Sps.LevelIdc != 31 && frames[0].Sps.LevelIdc != 30)
                            {
                                log.Add(new FieldValueNotCoincideWithSpecificationEnumLogItem(options.AVCOptions.FieldValueNotCoincideWithSpecification.Level, "level_by_specification_must_be_41_40_32_31_or_30", frames[0].Sps.LevelIdc, 1, 41, 40, 32, 31, 30));
                            }

                            // Video format codes 4, 5 and 6 also need level_idc 40 or 41. Other
                            // levels are logged as an incorrect combination of profile, level and
                            // format.
                            if (videoFormat == 4 || videoFormat == 5 || videoFormat == 6)
                            {
                                if (level != 41 && level != 40)
                                {
                                    log.Add(new CombinationIncorrectLogItem(options.AVCOptions.CombinationIncorrect.profile_level_video_format,
                                        new NameValue("profile", profile), new NameValue("level", level), new NameValue("video_format", MediaFile.VideoFormatText(videoFormat))));
                                }
                            }

                            // bitRate and cpbSize come from the first GOP's SPS and stay in fields
                            // for the whole run. The GOP-length rules below keep using this
                            // bitRate even if later GOPs report a different one.
                            frames[0].Sps.GetBitRateAndCpbSize(out bitRate, out cpbSize);
                            // Values above the limits are kept as found. Only the matching
                            // validity flag is cleared and the excess is logged.
                            if (bitRate > 40000000)
                            {
                                bitRateValid = false;
                                log.Add(new BigValueLogItem(options.AVCOptions.BigValue.bit_rate, "if_bit_rate_more_than_40_000_000", bitRate, 1, 40000000));
                            }
                            if (cpbSize > 30000000)
                            {
                                cpbSizeValid = false;
                                log.Add(new BigValueLogItem(options.AVCOptions.BigValue.cpb_size, "if_cpb_size_more_than_30_000_000", cpbSize, 1, 30000000));
                            }

                            // Set only after every first-GOP check has passed. An exception thrown
                            // above leaves it false, but in that case the run has already left the
                            // loop.
                            parametersRead = true;
                        }
                        else
                        {
                            // Later GOPs are compared with the GOP immediately before, not with
                            // the first one. A change is therefore logged at the GOP where it
                            // appears, and again where it reverts. Width and height are compared
                            // as macroblock and map-unit counts, not as cropped pixels.
                            if (lastProfile != frames[0].Sps.ProfileIdc)
                            {
                                // The log item receives the option, field name, this GOP's value,
                                // the 1-based GOP number and the previous GOP's value, in that
                                // order.
                                log.Add(new HomogeneityErrorLogItem(options.AVCOptions.HomogeneityError.profile_idc, "profile_idc", frames[0].Sps.ProfileIdc, (int)gopIndex + 1, lastProfile));
                            }
                            if (lastLevel != frames[0].Sps.LevelIdc)
                            {
                                log.Add(new HomogeneityErrorLogItem(options.AVCOptions.HomogeneityError.level_idc, "level_idc", frames[0].Sps.LevelIdc, (int)gopIndex + 1, lastLevel));
                            }
                            if (lastWidth != frames[0].Sps.PicWidthInMbsMinus1)
                            {
                                log.Add(new HomogeneityErrorLogItem(options.AVCOptions.HomogeneityError.pic_width_in_mbs_minus1, "pic_width_in_mbs_minus1", frames[0].Sps.PicWidthInMbsMinus1, (int)gopIndex + 1, lastWidth));
                            }
                            if (lastHeight != frames[0].Sps.PicHeightInMapUnitsMinus1)
                            {
                                log.Add(new HomogeneityErrorLogItem(options.AVCOptions.HomogeneityError.pic_height_in_map_units_minus1, "pic_height_in_map_units_minus1", frames[0].Sps.PicHeightInMapUnitsMinus1, (int)gopIndex + 1, lastHeight));
                            }

                            // The aspect and rate checks need VUI. When a GOP lacks it, they are
                            // skipped, and the last* values keep those of the most recent GOP that
                            // had VUI.
                            if (frames[0].Sps.Vui != null)
                            {
                                if (lastAspectRatioIdc != frames[0].Sps.Vui.AspectRatioIdc)
                                {
                                    log.Add(new HomogeneityErrorLogItem(options.AVCOptions.HomogeneityError.aspect_ratio_idc, "aspect_ratio_idc", frames[0].Sps.Vui.AspectRatioIdc, (int)gopIndex + 1, lastAspectRatioIdc));
                                }
                                // The rate is compared as a reduced fraction, so time_scale 50
                                // with num_units_in_tick 1 and time_scale 100 with
                                // num_units_in_tick 2 both become 50/1 and count as equal. The
                                // previous values were reduced the same way at the end of the
                                // previous iteration.
                                int rateNumerator = (int)frames[0].Sps.Vui.TimeScale;
                                int rateDenominator = (int)frames[0].Sps.Vui.NumUnitsInTick;
                                int divisor = Gcd(rateNumerator, rateDenominator);
                                rateNumerator /= divisor;
                                rateDenominator /= divisor;
                                if (lastRateNumerator != rateNumerator || lastRateDenominator != rateDenominator)
                                {
                                    log.Add(new HomogeneityErrorLogItem(options.AVCOptions.HomogeneityError.frame_rate, "frame_rate", rateNumerator.ToString() + '/' + rateDenominator.ToString(), (int)gopIndex + 1, lastRateNumerator.ToString() + '/' + lastRateDenominator.ToString()));
                                }
                            }

                            // Unlike the bitRate field, this per-GOP bit rate and CPB size are
                            // read fresh and compared only with the previous GOP's values.
                            frames[0].Sps.GetBitRateAndCpbSize(out ulong gopBitRate, out ulong gopCpbSize);

                            if (gopBitRate != lastBitRate)
                            {
                                log.Add(new HomogeneityErrorLogItem(options.AVCOptions.HomogeneityError.bit_rate, "bit_rate", gopBitRate, (int)gopIndex + 1, lastBitRate));
                            }
                            if (gopCpbSize != lastCpbSize)
                            {
                                log.Add(new HomogeneityErrorLogItem(options.AVCOptions.HomogeneityError.cpb_size, "cpb_size", gopCpbSize, (int)gopIndex + 1, lastCpbSize));
                            }
                            if (lastFrameMbsOnly != frames[0].Sps.FrameMbsOnlyFlag)
                            {
                                log.Add(new HomogeneityErrorLogItem(options.AVCOptions.HomogeneityError.frame_mbs_only_flag, "frame_mbs_only_flag", frames[0].Sps.FrameMbsOnlyFlag, (int)gopIndex + 1, lastFrameMbsOnly));
                            }

                            // The PPS check runs only when the GOP's first frame carries a PPS.
                            // lastEntropyCodingMode also updates only from GOPs whose first frame
                            // has one.
                            if (frames[0].Pps != null && lastEntropyCodingMode != frames[0].Pps.EntropyCodingModeFlag)
                            {
                                log.Add(new HomogeneityErrorLogItem(options.AVCOptions.HomogeneityError.entropy_coding_mode_flag, "entropy_coding_mode_flag", frames[0].Pps.EntropyCodingModeFlag, (int)gopIndex + 1, lastEntropyCodingMode));
                            }
                        }

                        // GOP-length limits depend on the video format code, the frame-rate code
                        // and the first GOP's bit rate. Above 15,000,000 every limit is half of
                        // its lower-rate counterpart: 60 instead of 120, 50 instead of 100, 24
                        // instead of 48. A rate code the format does not allow is logged as a
                        // combination error, and both kinds of failure clear gopLengthValid. These
                        // checks also run for the first GOP.
                        if (bitRate > 15000000)
                        {
                            switch (videoFormat)
                            {
                                case 1:
                                    switch (frameRate)
                                    {
                                        case 4:
                                            // Example: at high bit rate, code 1 with rate code 4
                                            // allows at most 60 frames, so a GOP of 61 frames is
                                            // logged and clears gopLengthValid. The same GOP at a
                                            // lower bit rate passes.
                                            if (frames.Length > 60)
                                            {
                                                log.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_field_in_GOP, "if_number_of_field_in_GOP_more_than_60_hz", frames.Length, (int)gopIndex + 1, 60,
                                                                                new NameValue("video_format", MediaFile.VideoFormatText(videoFormat)), new NameValue("frame_rate", MediaFile.FrameRateText(frameRate)), new NameValue("overall_bitrate", bitRate)));
                                                gopLengthValid = false;
                                            }
                                            break;
                                        default:
                                            log.Add(new CombinationIncorrectLogItem(options.AVCOptions.CombinationIncorrect.video_format_frame_rate, new NameValue("video_format", MediaFile.VideoFormatText(videoFormat)),
                                                                                new NameValue("frame_rate", MediaFile.FrameRateText(frameRate))));
                                            gopLengthValid = false;
                                            break;
                                    }
                                    break;
                                // Code 2 allows only rate code 3, with a limit of 50 frames at
                                // this bit rate.
                                case 2:
                                    switch (frameRate)
                                    {
                                        case 3:
                                            if (frames.Length > 50)
                                            {
                                                log.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_field_in_GOP, "if_number_of_field_in_GOP_more_than_50_hz", frames.Length, (int)gopIndex + 1, 50,
                                                                                new NameValue("video_format", MediaFile.VideoFormatText(videoFormat)), new NameValue("frame_rate", MediaFile.FrameRateText(frameRate)), new NameValue("overall_bitrate", bitRate)));
                                                gopLengthValid = false;
                                            }
                                            break;
                                        default:
                                            log.Add(new CombinationIncorrectLogItem(options.AVCOptions.CombinationIncorrect.video_format_frame_rate, new NameValue("video_format", MediaFile.VideoFormatText(videoFormat)),
                                                                                new NameValue("frame_rate", MediaFile.FrameRateText(frameRate))));
                                            gopLengthValid = false;
                                            break;
                                    }
                                    break;
                                // Codes 3 and 7 have no GOP-length limit. Only the rate
                                // combination is checked, and a wrong combination is logged
                                // without clearing gopLengthValid.
                                case 3:
                                    if (frameRate != 1 && frameRate != 2 && frameRate != 4) log.Add(new CombinationIncorrectLogItem(options.AVCOptions.CombinationIncorrect.video_format_frame_rate, new NameValue("video_format", MediaFile.VideoFormatText(videoFormat)),
                                                                                new NameValue("frame_rate", MediaFile.FrameRateText(frameRate))));
                                    break;
                                case 7:
                                    if (frameRate != 3) log.Add(new CombinationIncorrectLogItem(options.AVCOptions.CombinationIncorrect.video_format_frame_rate, new NameValue("video_format", MediaFile.VideoFormatText(videoFormat)),
                                                                                new NameValue("frame_rate", MediaFile.FrameRateText(frameRate))));
                                    break;
                                // Code 4 allows rate code 4 (limit 60) or rate code 3 (limit 50).
                                case 4:
                                    switch (frameRate)
                                    {
                                        case 4:
                                            if (frames.Length > 60)
                                            {
                                                log.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_field_in_GOP, "if_number_of_field_in_GOP_more_than_60_hz", frames.Length, (int)gopIndex + 1, 60,
                                                                                new NameValue("video_format", MediaFile.VideoFormatText(videoFormat)), new NameValue("frame_rate", MediaFile.FrameRateText(frameRate)), new NameValue("overall_bitrate", bitRate)));
                                                gopLengthValid = false;
                                            }
                                            break;
                                        case 3:
                                            if (frames.Length > 50)
                                            {
                                                log.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_field_in_GOP, "if_number_of_field_in_GOP_more_than_50_hz", frames.Length, (int)gopIndex + 1, 50,
                                                                                new NameValue("video_format", MediaFile.VideoFormatText(videoFormat)), new NameValue("frame_rate", MediaFile.FrameRateText(frameRate)), new NameValue("overall_bitrate", bitRate)));
                                                gopLengthValid = false;
                                            }
                                            break;
                                        default:
                                            log.Add(new CombinationIncorrectLogItem(options.AVCOptions.CombinationIncorrect.video_format_frame_rate, new NameValue("video_format", MediaFile.VideoFormatText(videoFormat)),
                                                                                new NameValue("frame_rate", MediaFile.FrameRateText(frameRate))));
                                            gopLengthValid = false;
                                            break;
                                    }
                                    break;
                                // Code 6 allows rate codes 1 and 2, with a limit of 24 frames.
                                case 6:
                                    switch (frameRate)
                                    {
                                        case 1:
                                        case 2:
                                            if (frames.Length > 24)
                                            {
                                                log.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_field_in_GOP, "if_number_of_field_in_GOP_more_than_24", frames.Length, (int)gopIndex + 1, 24,
                                                                                new NameValue("video_format", MediaFile.VideoFormatText(videoFormat)), new NameValue("frame_rate", MediaFile.FrameRateText(frameRate)), new NameValue("overall_bitrate", bitRate)));
                                                gopLengthValid = false;
                                            }
                                            break;
                                        default:
                                            log.Add(new CombinationIncorrectLogItem(options.AVCOptions.CombinationIncorrect.video_format_frame_rate, new NameValue("video_format", MediaFile.VideoFormatText(videoFormat)),
                                                                                new NameValue("frame_rate", MediaFile.FrameRateText(frameRate))));
                                            gopLengthValid = false;
                                            break;
                                    }
                                    break;
                                // Code 5 allows four rate codes, each with its own limit: rate
                                // code 7 gives 60, rate code 6 gives 50, and rate codes 1 and 2
                                // give 24.
                                case 5:
                                    switch (frameRate)
                                    {
                                        case 7:
                                            if (frames.Length > 60)
                                            {
                                                log.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_field_in_GOP, "if_number_of_field_in_GOP_more_than_60_hz", frames.Length, (int)gopIndex + 1, 60,
                                                                                new NameValue("video_format", MediaFile.VideoFormatText(videoFormat)), new NameValue("frame_rate", MediaFile.FrameRateText(frameRate)), new NameValue("overall_bitrate", bitRate)));
                                                gopLengthValid = false;
                                            }
                                            break;
                                        case 6:
                                            if (frames.Length > 50)
                                            {
                                                log.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_field_in_GOP, "if_number_of_field_in_GOP_more_than_50_hz", frames.Length, (int)gopIndex + 1, 50,
                                                                                new NameValue("video_format", MediaFile.VideoFormatText(videoFormat)), new NameValue("frame_rate", MediaFile.FrameRateText(frameRate)), new NameValue("overall_bitrate", bitRate)));
                                                gopLengthValid = false;
                                            }
                                            break;
                                        case 1:
                                        case 2:
                                            if (frames.Length > 24)
                                            {
                                                log.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_field_in_GOP, "if_number_of_field_in_GOP_more_than_24", frames.Length, (int)gopIndex + 1, 24,
                                                                                new NameValue("video_format", MediaFile.VideoFormatText(videoFormat)), new NameValue("frame_rate", MediaFile.FrameRateText(frameRate)), new NameValue("overall_bitrate", bitRate)));
                                                gopLengthValid = false;
                                            }
                                            break;
                                        default:
                                            log.Add(new CombinationIncorrectLogItem(options.AVCOptions.CombinationIncorrect.video_format_frame_rate, new NameValue("video_format", MediaFile.VideoFormatText(videoFormat)),
                                                                                new NameValue("frame_rate", MediaFile.FrameRateText(frameRate))));
                                            gopLengthValid = false;
                                            break;
                                    }
                                    break;
                            }
                        }
                        else
                        {
                            // The same table applies for bit rates of 15,000,000 and below, with
                            // every frame limit doubled.
                            switch (videoFormat)
                            {
                                case 1:
                                    switch (frameRate)
                                    {
                                        case 4:
                                            if (frames.Length > 120)
                                            {
                                                log.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_field_in_GOP, "if_number_of_field_in_GOP_more_than_120", frames.Length, (int)gopIndex + 1, 120,
                                                                                new NameValue("video_format", MediaFile.VideoFormatText(videoFormat)), new NameValue("frame_rate", MediaFile.FrameRateText(frameRate)), new NameValue("overall_bitrate", bitRate)));
                                                gopLengthValid = false;
                                            }
                                            break;
                                        default:
                                            log.Add(new CombinationIncorrectLogItem(options.AVCOptions.CombinationIncorrect.video_format_frame_rate, new NameValue("video_format", MediaFile.VideoFormatText(videoFormat)),
                                                                                new NameValue("frame_rate", MediaFile.FrameRateText(frameRate))));
                                            gopLengthValid = false;
                                            break;
                                    }
                                    break;
                                case 2:
                                    switch (frameRate)
                                    {
                                        case 3:
                                            if (frames.Length > 100)
                                            {
                                                log.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_field_in_GOP, "if_number_of_field_in_GOP_more_than_100", frames.Length, (int)gopIndex + 1, 100,
                                                                                new NameValue("video_format", MediaFile.VideoFormatText(videoFormat)), new NameValue("frame_rate", MediaFile.FrameRateText(frameRate)), new NameValue("overall_bitrate", bitRate)));
                                                gopLengthValid = false;
                                            }
                                            break;
                                        default:
                                            log.Add(new CombinationIncorrectLogItem(options.AVCOptions.CombinationIncorrect.video_format_frame_rate, new NameValue("video_format", MediaFile.VideoFormatText(videoFormat)),
                                                                                new NameValue("frame_rate", MediaFile.FrameRateText(frameRate))));
                                            gopLengthValid = false;
                                            break;
                                    }
                                    break;
                                case 3:
                                    if (frameRate != 1 && frameRate != 2 && frameRate != 4) log.Add(new CombinationIncorrectLogItem(options.AVCOptions.CombinationIncorrect.video_format_frame_rate, new NameValue("video_format", MediaFile.VideoFormatText(videoFormat)),
                                                                                new NameValue("frame_rate", MediaFile.FrameRateText(frameRate))));
                                    break;
                                case 7:
                                    if (frameRate != 3) log.Add(new CombinationIncorrectLogItem(options.AVCOptions.CombinationIncorrect.video_format_frame_rate, new NameValue("video_format", MediaFile.VideoFormatText(videoFormat)),
                                                                                new NameValue("frame_rate", MediaFile.FrameRateText(frameRate))));
                                    break;
                                case 4:
                                    switch (frameRate)
                                    {
                                        case 4:
                                            if (frames.Length > 120)
                                            {
                                                log.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_field_in_GOP, "if_number_of_field_in_GOP_more_than_120", frames.Length, (int)gopIndex + 1, 120,
                                                                                new NameValue("video_format", MediaFile.VideoFormatText(videoFormat)), new NameValue("frame_rate", MediaFile.FrameRateText(frameRate)), new NameValue("overall_bitrate", bitRate)));
                                                gopLengthValid = false;
                                            }
                                            break;
                                        case 3:
                                            if (frames.Length > 100)
                                            {
                                                log.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_field_in_GOP, "if_number_of_field_in_GOP_more_than_100", frames.Length, (int)gopIndex + 1, 100,
                                                                                new NameValue("video_format", MediaFile.VideoFormatText(videoFormat)), new NameValue("frame_rate", MediaFile.FrameRateText(frameRate)), new NameValue("overall_bitrate", bitRate)));
                                                gopLengthValid = false;
                                            }
                                            break;
                                        default:
                                            log.Add(new CombinationIncorrectLogItem(options.AVCOptions.CombinationIncorrect.video_format_frame_rate, new NameValue("video_format", MediaFile.VideoFormatText(videoFormat)),
                                                                                new NameValue("frame_rate", MediaFile.FrameRateText(frameRate))));
                                            gopLengthValid = false;
                                            break;
                                    }
                                    break;
                                case 6:
                                    switch (frameRate)
                                    {
                                        case 1:
                                        case 2:
                                            if (frames.Length > 48)
                                            {
                                                log.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_field_in_GOP, "if_number_of_field_in_GOP_more_than_48", frames.Length, (int)gopIndex + 1, 48,
                                                                                new NameValue("video_format", MediaFile.VideoFormatText(videoFormat)), new NameValue("frame_rate", MediaFile.FrameRateText(frameRate)), new NameValue("overall_bitrate", bitRate)));
                                                gopLengthValid = false;
                                            }
                                            break;
                                        default:
                                            log.Add(new CombinationIncorrectLogItem(options.AVCOptions.CombinationIncorrect.video_format_frame_rate, new NameValue("video_format", MediaFile.VideoFormatText(videoFormat)),
                                                                                new NameValue("frame_rate", MediaFile.FrameRateText(frameRate))));
                                            gopLengthValid = false;
                                            break;
                                    }
                                    break;
                                case 5:
                                    switch (frameRate)
                                    {
                                        case 7:
                                            if (frames.Length > 120)
                                            {
                                                log.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_field_in_GOP, "if_number_of_field_in_GOP_more_than_120", frames.Length, (int)gopIndex + 1, 120,
                                                                                new NameValue("video_format", MediaFile.VideoFormatText(videoFormat)), new NameValue("frame_rate", MediaFile.FrameRateText(frameRate)), new NameValue("overall_bitrate", bitRate)));
                                                gopLengthValid = false;
                                            }
                                            break;
                                        case 6:
                                            if (frames.Length > 100)
                                            {
                                                log.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_field_in_GOP, "if_number_of_field_in_GOP_more_than_100", frames.Length, (int)gopIndex + 1, 100,
                                                                                new NameValue("video_format", MediaFile.VideoFormatText(videoFormat)), new NameValue("frame_rate", MediaFile.FrameRateText(frameRate)), new NameValue("overall_bitrate", bitRate)));
                                                gopLengthValid = false;
                                            }
                                            break;
                                        case 1:
                                        case 2:
                                            if (frames.Length > 48)
                                            {
                                                log.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_field_in_GOP, "if_number_of_field_in_GOP_more_than_48", frames.Length, (int)gopIndex + 1, 48,
                                                                                new NameValue("video_format", MediaFile.VideoFormatText(videoFormat)), new NameValue("frame_rate", MediaFile.FrameRateText(frameRate)), new NameValue("overall_bitrate", bitRate)));
                                                gopLengthValid = false;
                                            }
                                            break;
                                        default:
                                            log.Add(new CombinationIncorrectLogItem(options.AVCOptions.CombinationIncorrect.video_format_frame_rate, new NameValue("video_format", MediaFile.VideoFormatText(videoFormat)),
                                                                                new NameValue("frame_rate", MediaFile.FrameRateText(frameRate))));
                                            gopLengthValid = false;
                                            break;
                                    }
                                    break;
                            }
                        }
                        // After a GOP that ended on a discontinuity, the raw gap between that
                        // GOP's last DTS and this GOP's first DTS is replaced by twice the next
                        // spiReader value. Example: last DTS 1000, new first DTS 5000 and reader
                        // value 30 give timeOffset += 60 - 4000 = -3940, so the new first frame
                        // lands 60 units after the previous last frame. Running out of reader
                        // values here aborts through the general catch.
                        if (pendingDiscontinuity)
                        {
                            if (spiReader.Finish) throw new Exception(string.Format("error_in_file_skip_then_some_field_not_includes", spiReader.Count));
                            timeOffset += (long)spiReader.GetCurrentAndJumpToNext() * 2 - (frames[0].Dts - lastDts);
                        }
                        foreach (frame_info frame in frames)
                        {
                            // The largest B-frame count goes into a field. Every frame with more
                            // than 3 B-frames logs its own entry and clears bFrameCountValid, so
                            // one GOP can log several entries under the same GOP number.
                            if (frame.BFrameCount > maxBFrameCount) maxBFrameCount = frame.BFrameCount;
                            if (frame.BFrameCount > 3)
                            {
                                log.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_B_frames, "if_number_of_B_frames_is_more_than_three_the_splitting_is_impossible", frame.BFrameCount, (int)gopIndex + 1, 3));
                                bFrameCountValid = false;
                            }
                            // DTS and PTS are shifted by the accumulated offset before ToTimestamp
                            // converts them. lastDts keeps the raw value because the next gap is
                            // measured in raw units.
                            dts = ToTimestamp(frame.Dts + timeOffset);
                            lastDts = frame.Dts;
                            pts = ToTimestamp(frame.Pts + timeOffset);

                            // When indexWriter is null, only the text and GOP listings receive the
                            // frame.
                            if (indexWriter != null)
                            {
                                // Each frame becomes one fixed-layout little-endian record. It
                                // starts with a flag byte, where bit 4 means the frame carries an
                                // SPS and bit 0 means slice_type 0 or 1. Size, DTS and PTS are
                                // each split into a byte holding bits 32 to 39 and a uint holding
                                // the low 32 bits, so the casts drop any higher bits. The offset
                                // and a trailing zero byte complete the record.
                                indexWriter.Write((byte)(((frame.Sps == null ? 0 : 1) << 4) | ((frame.SliceHeader.SliceType == 0 || frame.SliceHeader.SliceType == 1) ? 1 : 0)));
                                indexWriter.Write((byte)(frame.Size >> 32));
                                indexWriter.Write((uint)(frame.Size));
                                indexWriter.Write(frame.Offset);
                                indexWriter.Write((byte)(dts >> 32));
                                indexWriter.Write((uint)(dts));
                                indexWriter.Write((byte)(pts >> 32));
                                indexWriter.Write((uint)(pts));
                                indexWriter.Write((byte)(0));
                            }
                            if (textWriter != null)
                            {
                                // The text listing mirrors the index record as
                                // semicolon-separated, left-padded columns: SPS flag, slice-type
                                // flag, size, offset, DTS and PTS. Each timestamp is written
                                // twice, once formatted with the "minutes" format string. The line
                                // ends with "end" or "win", taken from the frame's Discontinuity
                                // flag.
                                textWriter.WriteLine((frame.Sps != null ? 1 : 0).ToString().PadLeft(3) + ";" + ((frame.SliceHeader.SliceType == 0 || frame.SliceHeader.SliceType == 1) ? 1 : 0).ToString().PadLeft(2) + ";" +
                                    frame.Size.ToString().PadLeft(13) + ";" + frame.Offset.ToString().PadLeft(20) + ";" +
                                    dts.ToString().PadLeft(13) + ";" + dts.ToString("minutes") +
                                    ";" + pts.ToString().PadLeft(13) + ";" + pts.ToString("minutes") + ";" + (frame.Discontinuity ? "end" : "win"));
                            }
                            // The GOP listing gets one line per frame with its frame type, size,
                            // DTS and PTS in narrower columns. It has no SPS, offset or
                            // discontinuity column.
                            gopWriter.WriteLine(frame.GetFrameType().ToString().PadLeft(4) + ";" + frame.Size.ToString().PadLeft(8) + ";" +
                                dts.ToString().PadLeft(10) + ";" + dts.ToString("minutes") +
                                ";" + pts.ToString().PadLeft(10) + ";" + pts.ToString("minutes") + ";");
                        }
                        // pendingDiscontinuity can be true only when spiReader is non-null, so the
                        // reader calls in the next iteration's shift never see null.
                        pendingDiscontinuity = spiReader != null && frames[frames.Length - 1].Discontinuity;
                        // The last* values are refreshed from this GOP's first frame only after
                        // all comparisons, so the next GOP is checked against this one.
                        lastProfile = frames[0].Sps.ProfileIdc;
                        lastLevel = frames[0].Sps.LevelIdc;
                        lastWidth = frames[0].Sps.PicWidthInMbsMinus1;
                        lastHeight = frames[0].Sps.PicHeightInMapUnitsMinus1;
                        if (frames[0].Sps.Vui != null)
                        {
                            lastAspectRatioIdc = frames[0].Sps.Vui.AspectRatioIdc;
                            lastRateNumerator = (int)frames[0].Sps.Vui.TimeScale;
                            lastRateDenominator = (int)frames[0].Sps.Vui.NumUnitsInTick;
                            int lastDivisor = Gcd(lastRateNumerator, lastRateDenominator);
                            lastRateNumerator /= lastDivisor;
                            lastRateDenominator /= lastDivisor;
                        }
                        // Writes straight into lastBitRate and lastCpbSize for the next GOP's
                        // comparison.
                        frames[0].Sps.GetBitRateAndCpbSize(out lastBitRate, out lastCpbSize);
                        lastFrameMbsOnly = frames[0].Sps.FrameMbsOnlyFlag;
                        if (frames[0].Pps != null) lastEntropyCodingMode = frames[0].Pps.EntropyCodingModeFlag;
                        // Progress receives the stream position in whole MiB (Position >> 20, so
                        // 3,500,000 bytes report 3) together with the log items gathered since the
                        // previous call. The list is then replaced, so each item is reported once.
                        // A cancel returns at once, skipping the end records and the final
                        // Progress call, while the finally block still closes the stream and the
                        // GOP file.
                        if (Progress != null)
                        { 
                            Progress((int)(stream.Position >> 20), out bool cancel, log);
                            log = new ErrorWarningList();
                            if (cancel) return;
                        }
                        // Processes pending Windows Forms messages so the UI stays responsive
                        // during long runs.
                        Application.DoEvents();
                        gopIndex++;
                    }
                    while (more);
                    // After the loop, frames holds the last GOP, and the frame with the largest
                    // PTS is searched for there. The strict comparison keeps the earliest index on
                    // ties, and index 0 is the default.
                    int lastIndex = 0;
                    long maxPts = frames[0].Pts;
                    for (int i = 0; i < frames.Length; i++)
                    {
                        if (frames[i].Pts > maxPts)
                        {
                            lastIndex = i;
                            maxPts = frames[i].Pts;
                        }
                    }
                    // Closes the segment count: a stream that does not end on a discontinuity has
                    // one more segment than it has discontinuity-ending GOPs.
                    if (!frames[frames.Length - 1].Discontinuity) discontinuityCount++;
                    if (spiReader != null)
                    {
                        // With an SPI reader, every value must have been consumed by the end. Any
                        // leftover aborts through the general catch before any end record is
                        // written.
                        if (!spiReader.Finish) throw new Exception(string.Format("error_in_file_skip_then_some_field_not_includes2", spiReader.Count, discontinuityCount));
                        // The stream end time is the largest PTS plus that frame's duration,
                        // shifted by the accumulated offset so it lines up with the shifted frame
                        // records.
                        pts = ToTimestamp(frames[lastIndex].Pts + frames[lastIndex].GetDuration() + timeOffset);
                    }
                    else
                    {
                        // Without a reader, timeOffset is never changed from 0, so the end time is
                        // simply the largest raw PTS plus its duration.
                        pts = ToTimestamp(frames[lastIndex].Pts + frames[lastIndex].GetDuration());
                    }
                    // After subtracting the constant 131070, multiplying by 1000 / 9 converts 90
                    // kHz units into 100-ns TimeSpan ticks. For example, 90000 units become
                    // 10,000,000 ticks, which is one second.
                    duration = new TimeSpan((long)((pts - 131070) * 1000) / 9);
                    endsWithDiscontinuity = frames[frames.Length - 1].Discontinuity;
                    if (indexWriter != null)
                    {
                        // The end record keeps the frame-record layout. Flag byte 32 sets bit 5,
                        // which no frame record uses; size, offset and DTS are zero.
                        indexWriter.Write((byte)(32));
                        indexWriter.Write((byte)(0));
                        indexWriter.Write(0U);
                        indexWriter.Write(0L);
                        indexWriter.Write((byte)(0));
                        indexWriter.Write((uint)(0));
                        // The end time takes the PTS slot, split the same way as in frame records.
                        indexWriter.Write((byte)(pts >> 32));
                        indexWriter.Write((uint)(pts));
                        indexWriter.Write((byte)(0));
                    }
                    if (textWriter != null)
                    {
                        // The text end line has zero flags, size, offset and DTS, the end time as
                        // PTS, and no end or win marker.
                        textWriter.WriteLine("  0; 0;" + 0.ToString().PadLeft(13) + ";" + 0.ToString().PadLeft(20) + ";" +
                                0.ToString().PadLeft(13) + ";" + 0.ToString("minutes") +
                                ";" + pts.ToString().PadLeft(13) + ";" + pts.ToString("minutes") + ";");
                    }
                    // The GOP listing's end marker uses frame type 255, with zero size and DTS and
                    // the end time as PTS.
                    gopWriter.WriteLine(255.ToString().PadLeft(4) + ";" + 0.ToString().PadLeft(8) + ";" +
                            0.ToString().PadLeft(10) + ";" + 0.ToString("minutes") + ";" + pts.ToString().PadLeft(10) + ";" + pts.ToString("minutes") + ";");
                }
                catch (UeofException eof)
                {
                    // Running out of data is logged with false as the first ExceptionLogItem
                    // argument, and any other exception with true. Neither is rethrown, and in
                    // both cases the end records are not written.
                    log.Add(new ExceptionLogItem(false, eof));
                }
                catch (Exception ex)
                {
                    log.Add(new ExceptionLogItem(true, ex));
                }
                finally
                {
                    // The input stream and the GOP file are closed whether the run succeeds, fails or
                    // is cancelled.
                    stream.Close();
                    gopWriter.Close();
                }
                if (Progress != null)
                {
                    // The final report sends, with progress 0, whatever the catch blocks or the
                    // end-of-run code added after the last in-loop report.
                    Progress(0, out bool cancelled, log);
                    // Replaced so that the items just reported are not handed to Progress again.
                    log = new ErrorWarningList();
                    // Here the cancel flag only decides whether the DoEvents call below still
                    // runs.
                    if (cancelled) return;
                }
                // Gives the UI one more chance to process messages before control returns to the
                // caller.
                Application.DoEvents();
            }
        }
    }
}
