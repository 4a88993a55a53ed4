/*
 * Reads an AVC video stream one GOP at a time from GOPsMaker, checks the sequence parameters of
 * the first GOP against a fixed table of picture sizes, frame rates, aspect ratios, profiles,
 * levels and rates, and adds a log item to errors for each deviation. Each later GOP is compared
 * with values saved from the GOP before it. For every frame it computes PTS and DTS and can write
 * a fixed-layout binary record through writer, a text line through txt and a frame-type entry in a
 * side text file. When B-pyramid shifting is enabled and the decode delay first grows past the
 * allowed delay, the PTS values already written are patched in place. A closing record then
 * carries the end DTS, from which duration is derived.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace Dorvirel.Mom
{
    public partial class Avc : MediaFile
    {
        private partial class video_sequence
        {
            /// <summary>
            /// Drives the whole parse in one pass: header checks on the first GOP, per-GOP
            /// homogeneity and GOP-length checks, per-frame timestamp output, then a closing
            /// record. The input stream is closed before return on every path, including early
            /// return on abort and logged exceptions. Exceptions do not leave the method, except
            /// one thrown by the final progress callback after the finally block. Instead they
            /// become ExceptionLogItem entries in errors.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Parse(BufferedStream stream, BinaryWriter writer, StreamWriter txt, Options options, string unit_mark, SpiReader spi_reader)
            {
                // When Strings.Check(24) is false the method returns at once. It reads nothing,
                // writes nothing, does not close the stream and does not call progress.
                if (!Strings.Check(24))
                    return;
                // The side file and its writer exist only when txt is given. The finally block
                // closes them under the same condition, so they stay null otherwise.
                FileStream txt_file = null;
                StreamWriter txt_stream_writer = null;
                if (txt != null)
                {
                    // FileMode.Create replaces any existing file of that name. FileShare.Read lets
                    // other readers open it while parsing runs.
                    txt_file = new FileStream(file_name + Strings.Get(4784), FileMode.Create, FileAccess.Write, FileShare.Read);
                    // Wraps the file in a 64 KiB buffer (0x10000 = 65536 bytes). Each frame adds
                    // only a short type string, so most writes stay in memory until a flush or
                    // close.
                    txt_stream_writer = new StreamWriter(new BufferedStream(txt_file, 0x10000));
                    // Writes the column header once, before any frame entries.
                    txt_stream_writer.WriteLine("File type\tOffset in file\tnDTS          DTS         \tPTS         \tType\tFrame size \tStruct size");
                }
                // Zero-based count of GOPs read so far. Log items report it as GOP_index + 1, so
                // the first GOP is number 1.
                long GOP_index = 0;
                ulong PTS;
                ulong DTS;
                // GOPsMaker consumes stream. Each NextGOP call returns the frames of one GOP and
                // reports through its out flag whether another GOP follows, which ends the
                // do-while.
                GOPsMaker GOPs_maker = new GOPsMaker(stream);
                bool stream_portion_present;
                frame_info[] GOP;
                // The video___ locals hold the previous GOP's parameters. The else branch of the
                // header check compares against them, and the end of each loop pass refreshes
                // them. They start at zero, but the first GOP always takes the header branch, so
                // those zeros are never compared.
                byte video___profile_idc = 0;
                byte video___level_idc = 0;
                ulong video___pic_width_in_mbs_minus1 = 0;
                ulong video___pic_height_in_map_units_minus1 = 0;
                byte video___aspect_ratio_idc = 0;
                int video___video_frame_rate_numerator = 0;
                int video___video_frame_rate_denominator = 0;
                ulong video___bit_rate = 0;
                ulong video___cpb_size = 0;
                byte video___video_format = 0;
                byte video___matrix_coefficients = 0;
                bool video___frame_mbs_only_flag = false;
                bool video___CABAC_flag = false;
                // True when the previous GOP ended a portion and spi_reader is present. The next
                // GOP then reads one value from spi_reader to adjust PTS_correction.
                bool read_spi = false;
                // Raw pts of the most recent frame, before correction. The portion-gap adjustment
                // measures the jump from it to the next GOP's first pts.
                long prev_PTS = 0;
                // Running timestamp adjustment in the same units as frame pts and dts. It is added
                // to every PTS and DTS computed below, and changes only at portion boundaries.
                long PTS_correction = 0;
                // Counts portions. It rises for each GOP whose last frame has portion_end set, and
                // once more after the loop if the last GOP does not end with one.
                int nFINs = 0;
                bool abort;
                // The outer try/finally closes the streams; the inner try turns any exception into
                // a log item. The finally therefore still runs after an early return on abort or a
                // caught error.
                try
                {
                    try
                    {
                        do
                        {
                            // The do-while guarantees at least one NextGOP call, so GOP is
                            // assigned before the code after the loop reads it.
                            GOP = GOPs_maker.NextGOP(out stream_portion_present);
                            // Incremented once per GOP, whatever the GOP contains.
                            total_nFINs++;
                            // Only the GOP's last frame is checked for portion_end, so a portion
                            // counts when a GOP ends it.
                            if (GOP[GOP.Length - 1].portion_end)
                                nFINs++;
                            // total_nFRMs adds every frame of every GOP, and max_GOP_length keeps
                            // the largest frame count seen in one GOP.
                            total_nFRMs += GOP.Length;
                            if (GOP.Length > max_GOP_length)
                                max_GOP_length = GOP.Length;
                            // Added to each frame's pts below. It starts at zero for every GOP.
                            int PTS_offset = 0;
                            // The header checks run only while header_checked is false. That flag
                            // is a field, so they run on the first GOP seen after it was last
                            // cleared, and every later GOP takes the homogeneity branch.
                            if (!header_checked)
                            {
                                // The first GOP's SPS supplies the picture geometry and crop
                                // offsets. The size calculation further down uses these fields
                                // rather than GOP[0].sps directly.
                                chroma_format_idc = GOP[0].sps.chroma_format_idc;
                                pic_width_in_mbs_minus1 = GOP[0].sps.pic_width_in_mbs_minus1;
                                pic_height_in_map_units_minus1 = GOP[0].sps.pic_height_in_map_units_minus1;
                                frame_mbs_only_flag = GOP[0].sps.frame_mbs_only_flag;
                                mb_adaptive_frame_field_flag = GOP[0].sps.mb_adaptive_frame_field_flag;
                                system_GOP_length = GOP[0].SystemGOPLength();
                                frame_cropping_flag = GOP[0].sps.frame_cropping_flag;
                                frame_crop_left_offset = GOP[0].sps.frame_crop_left_offset;
                                frame_crop_right_offset = GOP[0].sps.frame_crop_right_offset;
                                frame_crop_top_offset = GOP[0].sps.frame_crop_top_offset;
                                frame_crop_bottom_offset = GOP[0].sps.frame_crop_bottom_offset;
                                // Missing VUI or missing timing info is fatal here. The log item
                                // is added and the thrown exception ends parsing through the catch
                                // below. Nothing after this point runs for the stream, and no
                                // closing record is written.
                                if (!GOP[0].sps.vui_parameters_present_flag)
                                {
                                    errors.Add(new FieldNotPresentButNeedForCalculateLogItem(Strings.Get(4848)));
                                    throw new NotExistValueException(Strings.Get(4906));
                                }
                                if (!GOP[0].sps.vui.timing_info_present_flag)
                                {
                                    errors.Add(new FieldNotPresentButNeedForCalculateLogItem(Strings.Get(4936)));
                                    throw new NotExistValueException(Strings.Get(4988));
                                }
                                // Unlike the two checks above, these three rule checks only add a
                                // log item and parsing continues.
                                if (!GOP[0].sps.vui.fixed_frame_rate_flag)
                                    errors.Add(new FieldValueNotCoincideWithSpecificationLogItem(options.AVCOptions.FieldValueNotCoincideWithSpecification.fixed_frame_rate_flag, Strings.Get(5050), 0, 1));
                                if (GOP[0].sps.gaps_in_frame_num_value_allowed_flag)
                                    errors.Add(new FieldValueNotCoincideWithSpecificationLogItem(options.AVCOptions.FieldValueNotCoincideWithSpecification.gaps_in_frame_num_value_allowed_flag, Strings.Get(5096), 1, 0));
                                if (GOP[0].sps.vui.low_delay_hrd_flag && !GOP[0].sps.vui.fixed_frame_rate_flag)
                                    errors.Add(new FieldValueNotCoincideWithSpecificationLogItem(options.AVCOptions.FieldValueNotCoincideWithSpecification.low_delay_hrd_flag, Strings.Get(5172), 0, 1));
                                // Scales the tick length by 90000. For example, num_units_in_tick
                                // 1001 gives a timebase of 90,090,000, kept alongside time_scale
                                // for later timestamp arithmetic.
                                timebase = GOP[0].sps.vui.num_units_in_tick * 90000L;
                                time_scale = GOP[0].sps.vui.time_scale;
                                // first_frame_dts and field_duration come from the first frame of
                                // the first GOP only.
                                first_frame_dts = GOP[0].dts;
                                field_duration = GOP[0].FieldDuration();
                                progressive = GOP[0].sps.frame_mbs_only_flag;
                                // Picks video_format from the coded size in macroblocks. Width in
                                // pixels is (pic_width_in_mbs_minus1 + 1) × 16, so 44 means 720
                                // and 79 means 1280. Unlisted widths fall to the default branch,
                                // which marks the format invalid. Each of the seven cases below
                                // assigns one of the values 1 to 7.
                                switch (GOP[0].sps.pic_width_in_mbs_minus1)
                                {
                                    // Width 720. The height switch separates the sizes, and
                                    // progressive is checked against the one scan type each size
                                    // is accepted with.
                                    case 44:
                                        switch (GOP[0].sps.pic_height_in_map_units_minus1)
                                        {
                                            // Height units 14 give 15 × 16 = 240 rows per field,
                                            // 480 lines interlaced. A progressive stream of this
                                            // size keeps format 1 but is marked invalid.
                                            case 14:
                                                video_format = 1;
                                                if (progressive)
                                                {
                                                    video_format_valid = false;
                                                    errors.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.video_format, Strings.Get(5212), VideoFormatText(video_format), 1, new NameValue(Strings.Get(5240), GOP[0].sps.pic_width_in_mbs_minus1), new NameValue(Strings.Get(5326), GOP[0].sps.pic_height_in_map_units_minus1), new NameValue(Strings.Get(5426), progressive)));
                                                }
                                                break;
                                            // Height units 17 give 18 × 16 = 288 rows per field,
                                            // 576 lines interlaced. A progressive stream of this
                                            // size is logged as not fitting format 2.
                                            case 17:
                                                video_format = 2;
                                                if (progressive)
                                                {
                                                    video_format_valid = false;
                                                    errors.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.video_format, Strings.Get(5452), VideoFormatText(video_format), 1, new NameValue(Strings.Get(5480), GOP[0].sps.pic_width_in_mbs_minus1), new NameValue(Strings.Get(5566), GOP[0].sps.pic_height_in_map_units_minus1), new NameValue(Strings.Get(5666), progressive)));
                                                }
                                                break;
                                            // Height units 29 progressive give 30 × 16 = 480
                                            // lines. Only this case and the 35 case clear the
                                            // interlaced field; an interlaced stream here is
                                            // marked invalid instead.
                                            case 29:
                                                video_format = 3;
                                                if (progressive)
                                                {
                                                    interlaced = false;
                                                }
                                                else
                                                {
                                                    video_format_valid = false;
                                                    errors.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.video_format, Strings.Get(5692), VideoFormatText(video_format), 1, new NameValue(Strings.Get(5720), GOP[0].sps.pic_width_in_mbs_minus1), new NameValue(Strings.Get(5806), GOP[0].sps.pic_height_in_map_units_minus1), new NameValue(Strings.Get(5906), progressive)));
                                                }
                                                break;
                                            // Height units 35 progressive give 36 × 16 = 576
                                            // lines, format 7. An interlaced stream of this size
                                            // is flagged.
                                            case 35:
                                                video_format = 7;
                                                if (progressive)
                                                {
                                                    interlaced = false;
                                                }
                                                else
                                                {
                                                    video_format_valid = false;
                                                    errors.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.video_format, Strings.Get(5932), VideoFormatText(video_format), 1, new NameValue(Strings.Get(5960), GOP[0].sps.pic_width_in_mbs_minus1), new NameValue(Strings.Get(6046), GOP[0].sps.pic_height_in_map_units_minus1), new NameValue(Strings.Get(6146), progressive)));
                                                }
                                                break;
                                            // Any other height at width 720 still gets a format, 3
                                            // if progressive and 1 otherwise, so later switches
                                            // have a value to work with. The result is marked
                                            // invalid and logged.
                                            default:
                                                video_format = progressive ? 3 : 1;
                                                video_format_valid = false;
                                                errors.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.video_format, Strings.Get(6172), VideoFormatText(video_format), 1, new NameValue(Strings.Get(6200), GOP[0].sps.pic_width_in_mbs_minus1), new NameValue(Strings.Get(6286), GOP[0].sps.pic_height_in_map_units_minus1), new NameValue(Strings.Get(6386), progressive)));
                                                break;
                                        }
                                        break;
                                    // Width 1280 is accepted only with height units 44 and
                                    // progressive scan, 45 × 16 = 720 lines. Every other pairing
                                    // keeps format 5 but is logged.
                                    case 79:
                                        video_format = 5;
                                        if (!(GOP[0].sps.pic_height_in_map_units_minus1 == 44 && progressive))
                                        {
                                            video_format_valid = false;
                                            errors.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.video_format, Strings.Get(6412), VideoFormatText(video_format), 1, new NameValue(Strings.Get(6440), GOP[0].sps.pic_width_in_mbs_minus1), new NameValue(Strings.Get(6526), GOP[0].sps.pic_height_in_map_units_minus1), new NameValue(Strings.Get(6626), progressive)));
                                        }
                                        break;
                                    // Width 1440. Height units 33 interlaced give 2 × 34 × 16 =
                                    // 1088 coded lines, format 4. Height units 67 progressive give
                                    // 68 × 16 = 1088, format 6. Cropping can bring either down to
                                    // 1080.
                                    case 89:
                                        switch (GOP[0].sps.pic_height_in_map_units_minus1)
                                        {
                                            case 33:
                                                video_format = 4;
                                                if (progressive)
                                                {
                                                    video_format_valid = false;
                                                    errors.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.video_format, Strings.Get(6652), VideoFormatText(video_format), 1, new NameValue(Strings.Get(6680), GOP[0].sps.pic_width_in_mbs_minus1), new NameValue(Strings.Get(6766), GOP[0].sps.pic_height_in_map_units_minus1), new NameValue(Strings.Get(6866), progressive)));
                                                }
                                                break;
                                            case 67:
                                                video_format = 6;
                                                if (!progressive)
                                                {
                                                    video_format_valid = false;
                                                    errors.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.video_format, Strings.Get(6892), VideoFormatText(video_format), 1, new NameValue(Strings.Get(6920), GOP[0].sps.pic_width_in_mbs_minus1), new NameValue(Strings.Get(7006), GOP[0].sps.pic_height_in_map_units_minus1), new NameValue(Strings.Get(7106), progressive)));
                                                }
                                                break;
                                            default:
                                                video_format = progressive ? 6 : 4;
                                                video_format_valid = false;
                                                errors.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.video_format, Strings.Get(7132), VideoFormatText(video_format), 1, new NameValue(Strings.Get(7160), GOP[0].sps.pic_width_in_mbs_minus1), new NameValue(Strings.Get(7246), GOP[0].sps.pic_height_in_map_units_minus1), new NameValue(Strings.Get(7346), progressive)));
                                                break;
                                        }
                                        break;
                                    // Width 1920 uses the same height cases and scan-type rules as
                                    // width 1440.
                                    case 119:
                                        switch (GOP[0].sps.pic_height_in_map_units_minus1)
                                        {
                                            case 33:
                                                video_format = 4;
                                                if (progressive)
                                                {
                                                    video_format_valid = false;
                                                    errors.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.video_format, Strings.Get(7372), VideoFormatText(video_format), 1, new NameValue(Strings.Get(7400), GOP[0].sps.pic_width_in_mbs_minus1), new NameValue(Strings.Get(7486), GOP[0].sps.pic_height_in_map_units_minus1), new NameValue(Strings.Get(7586), progressive)));
                                                }
                                                break;
                                            case 67:
                                                video_format = 6;
                                                if (!progressive)
                                                {
                                                    video_format_valid = false;
                                                    errors.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.video_format, Strings.Get(7612), VideoFormatText(video_format), 1, new NameValue(Strings.Get(7640), GOP[0].sps.pic_width_in_mbs_minus1), new NameValue(Strings.Get(7726), GOP[0].sps.pic_height_in_map_units_minus1), new NameValue(Strings.Get(7826), progressive)));
                                                }
                                                break;
                                            default:
                                                video_format = progressive ? 6 : 4;
                                                video_format_valid = false;
                                                errors.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.video_format, Strings.Get(7852), VideoFormatText(video_format), 1, new NameValue(Strings.Get(7880), GOP[0].sps.pic_width_in_mbs_minus1), new NameValue(Strings.Get(7966), GOP[0].sps.pic_height_in_map_units_minus1), new NameValue(Strings.Get(8066), progressive)));
                                                break;
                                        }
                                        break;
                                    // Width 3840 adds height units 134, which progressive gives
                                    // 135 × 16 = 2160 lines. It is treated as format 6 like the 67
                                    // case.
                                    case 239:
                                        switch (GOP[0].sps.pic_height_in_map_units_minus1)
                                        {
                                            case 33:
                                                video_format = 4;
                                                if (progressive)
                                                {
                                                    video_format_valid = false;
                                                    errors.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.video_format, Strings.Get(8092), VideoFormatText(video_format), 1, new NameValue(Strings.Get(8120), GOP[0].sps.pic_width_in_mbs_minus1), new NameValue(Strings.Get(8206), GOP[0].sps.pic_height_in_map_units_minus1), new NameValue(Strings.Get(8306), progressive)));
                                                }
                                                break;
                                            case 67:
                                                video_format = 6;
                                                if (!progressive)
                                                {
                                                    video_format_valid = false;
                                                    errors.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.video_format, Strings.Get(8332), VideoFormatText(video_format), 1, new NameValue(Strings.Get(8360), GOP[0].sps.pic_width_in_mbs_minus1), new NameValue(Strings.Get(8446), GOP[0].sps.pic_height_in_map_units_minus1), new NameValue(Strings.Get(8546), progressive)));
                                                }
                                                break;
                                            case 134:
                                                video_format = 6;
                                                if (!progressive)
                                                {
                                                    video_format_valid = false;
                                                    errors.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.video_format, Strings.Get(8572), VideoFormatText(video_format), 1, new NameValue(Strings.Get(8600), GOP[0].sps.pic_width_in_mbs_minus1), new NameValue(Strings.Get(8686), GOP[0].sps.pic_height_in_map_units_minus1), new NameValue(Strings.Get(8786), progressive)));
                                                }
                                                break;
                                            default:
                                                video_format = progressive ? 6 : 4;
                                                video_format_valid = false;
                                                errors.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.video_format, Strings.Get(8812), VideoFormatText(video_format), 1, new NameValue(Strings.Get(8840), GOP[0].sps.pic_width_in_mbs_minus1), new NameValue(Strings.Get(8926), GOP[0].sps.pic_height_in_map_units_minus1), new NameValue(Strings.Get(9026), progressive)));
                                                break;
                                        }
                                        break;
                                    // Unknown widths get format 3 or 1 from frame_mbs_only_flag,
                                    // the same value as progressive. They are always marked
                                    // invalid and logged with the raw size fields.
                                    default:
                                        video_format = GOP[0].sps.frame_mbs_only_flag ? 3 : 1;
                                        video_format_valid = false;
                                        errors.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.video_format, Strings.Get(9052), VideoFormatText(video_format), 1, new NameValue(Strings.Get(9080), GOP[0].sps.pic_width_in_mbs_minus1), new NameValue(Strings.Get(9166), GOP[0].sps.pic_height_in_map_units_minus1), new NameValue(Strings.Get(9266), progressive)));
                                        break;
                                }
                                // 1 for frame-only coding, 0 when fields may occur. "2 -
                                // frame_mbs_only" is the number of fields per map unit, which
                                // doubles both the coded height and the vertical crop step for
                                // field-capable streams.
                                int frame_mbs_only = frame_mbs_only_flag ? 1 : 0;
                                byte crop_unit_x;
                                byte crop_unit_y;
                                // With no chroma (chroma_format_idc 0) the crop step is one pixel
                                // across and one or two rows down, the latter depending on field
                                // coding.
                                if (chroma_format_idc == 0)
                                {
                                    crop_unit_x = 1;
                                    crop_unit_y = (byte)(2 - frame_mbs_only);
                                }
                                else
                                {
                                    // Horizontal chroma subsampling is 1 only for
                                    // chroma_format_idc 3, otherwise 2. Vertical subsampling is 2
                                    // only for chroma_format_idc 1. For 4:2:0 progressive, a crop
                                    // offset of 1 therefore removes 2 columns or 2 rows.
                                    byte sub_width_c = (byte)(chroma_format_idc == 3 ? 1 : 2);
                                    byte sub_height_c = (byte)(chroma_format_idc == 1 ? 2 : 1);
                                    crop_unit_x = sub_width_c;
                                    crop_unit_y = (byte)(sub_height_c * (2 - frame_mbs_only));
                                }
                                // Worked example for a 1920×1080 progressive 4:2:0 stream: width =
                                // 119 × 16 + 16 = 1920 with no side crop. Height = 1 × 1088, and
                                // frame_crop_bottom_offset 4 × crop_unit_y 2 removes 8 rows,
                                // leaving 1080.
                                width = (int)(pic_width_in_mbs_minus1 * 16 + 16);
                                width -= (int)(frame_crop_left_offset + frame_crop_right_offset) * crop_unit_x;
                                // The same picture coded for fields has frame_mbs_only 0, height
                                // units 33 and crop_unit_y 4. That gives 2 × 544 = 1088, and a
                                // bottom offset of 2 × 4 also leaves 1080.
                                height = (2 - frame_mbs_only) * (int)(pic_height_in_map_units_minus1 * 16 + 16);
                                height -= (int)(frame_crop_top_offset + frame_crop_bottom_offset) * crop_unit_y;
                                int vui_time_scale = (int)GOP[0].sps.vui.time_scale;
                                int vui_num_units_in_tick = (int)GOP[0].sps.vui.num_units_in_tick;
                                // Frame rate is time_scale over twice num_units_in_tick, counting
                                // one tick per field. For example, 60000 / (1001 × 2) ≈ 29.97,
                                // which falls in the band for frame_rate 4.
                                float fps = (float)vui_time_scale / (float)(vui_num_units_in_tick * 2);
                                // Each band is a narrow window around one nominal rate: about
                                // 23.976, 24, 25, 29.97, 50 and 59.94 fps, giving codes 1, 2, 3,
                                // 4, 6 and 7. Code 5 is never chosen here. An exact 30 or 60 fps
                                // stream lands in the else branch.
                                if (fps > 23.975023976023977 && fps < 23.97702397602398)
                                    frame_rate = 1;
                                else if (fps > 23.999 && fps < 24.001)
                                    frame_rate = 2;
                                else if (fps > 24.999 && fps < 25.001)
                                    frame_rate = 3;
                                else if (fps > 29.96902997002997 && fps < 29.97102997002997)
                                    frame_rate = 4;
                                else if (fps > 49.999 && fps < 50.001)
                                    frame_rate = 6;
                                else if (fps > 59.93905994005994 && fps < 59.94105994005994)
                                    frame_rate = 7;
                                else
                                {
                                    // An unmatched rate still gets code 1, so later switches on
                                    // frame_rate have a value. frame_rate_valid records that it
                                    // was guessed, and the log item carries the raw time_scale and
                                    // num_units_in_tick.
                                    frame_rate = 1;
                                    frame_rate_valid = false;
                                    errors.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.frame_rate, Strings.Get(9292), FrameRateText(frame_rate), 1, new NameValue(Strings.Get(9316), GOP[0].sps.vui.time_scale), new NameValue(Strings.Get(9368), GOP[0].sps.vui.num_units_in_tick)));
                                }
                                // Provisional aspect_ratio from the idc alone: 2 for idc 2 or 3,
                                // otherwise 3. When the flag is set, the per-format switch below
                                // assigns aspect_ratio again in every one of its cases.
                                if (GOP[0].sps.vui.aspect_ratio_info_present_flag)
                                {
                                    aspect_ratio = GOP[0].sps.vui.aspect_ratio_idc == 2 || GOP[0].sps.vui.aspect_ratio_idc == 3 ? 2 : 3;
                                    aspect_ratio_idc = GOP[0].sps.vui.aspect_ratio_idc;
                                    sar_width = GOP[0].sps.vui.sar_width;
                                    sar_height = GOP[0].sps.vui.sar_height;
                                }
                                else
                                    aspect_ratio = 3;
                                // video_format always holds a value from 1 to 7 at this point, so
                                // exactly one of the cases below runs. Each case decides which
                                // aspect_ratio_idc values are accepted for that format.
                                if (GOP[0].sps.vui.aspect_ratio_info_present_flag)
                                {
                                    switch (video_format)
                                    {
                                        // For formats 1 and 3, idc 3 gives aspect_ratio 2, and idc
                                        // 4 or 5 gives 3. idc 255 gives 3 and is marked invalid
                                        // but not logged. Any other idc, including 2, is invalid
                                        // and logged.
                                        case 1:
                                        case 3:
                                            switch (GOP[0].sps.vui.aspect_ratio_idc)
                                            {
                                                case 3:
                                                    aspect_ratio = 2;
                                                    break;
                                                case 4:
                                                case 5:
                                                    aspect_ratio = 3;
                                                    break;
                                                case 255:
                                                    aspect_ratio = 3;
                                                    aspect_ratio_valid = false;
                                                    break;
                                                default:
                                                    aspect_ratio = 3;
                                                    aspect_ratio_valid = false;
                                                    errors.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.aspect_ration, Strings.Get(9434), AspectRatioText(aspect_ratio), 1, new NameValue(Strings.Get(9464), VideoFormatText(video_format)), new NameValue(Strings.Get(9492), GOP[0].sps.vui.aspect_ratio_idc)));
                                                    break;
                                            }
                                            break;
                                        // For formats 2 and 7 only idc 2, giving 2, and idc 4,
                                        // giving 3, are accepted. Anything else falls back to 3
                                        // and is logged.
                                        case 2:
                                        case 7:
                                            switch (GOP[0].sps.vui.aspect_ratio_idc)
                                            {
                                                case 2:
                                                    aspect_ratio = 2;
                                                    break;
                                                case 4:
                                                    aspect_ratio = 3;
                                                    break;
                                                default:
                                                    aspect_ratio = 3;
                                                    aspect_ratio_valid = false;
                                                    errors.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.aspect_ration, Strings.Get(9612), AspectRatioText(aspect_ratio), 1, new NameValue(Strings.Get(9642), VideoFormatText(video_format)), new NameValue(Strings.Get(9670), GOP[0].sps.vui.aspect_ratio_idc)));
                                                    break;
                                            }
                                            break;
                                        // Format 5 always gets aspect_ratio 3 and expects square
                                        // samples, idc 1. Any other idc is logged.
                                        case 5:
                                            aspect_ratio = 3;
                                            if (GOP[0].sps.vui.aspect_ratio_idc != 1)
                                            {
                                                aspect_ratio_valid = false;
                                                errors.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.aspect_ration, Strings.Get(9790), AspectRatioText(aspect_ratio), 1, new NameValue(Strings.Get(9820), VideoFormatText(video_format)), new NameValue(Strings.Get(9848), GOP[0].sps.vui.aspect_ratio_idc)));
                                            }
                                            break;
                                        case 4:
                                        case 6:
                                            aspect_ratio = 3;
                                            // Frames 1920 or more wide must use square samples (idc
                                            // 1). Narrower frames of the same formats are accepted
                                            // only with idc 14 or 255.
                                            if (width >= 1920)
                                            {
                                                if (GOP[0].sps.vui.aspect_ratio_idc != 1)
                                                {
                                                    aspect_ratio_valid = false;
                                                    errors.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.aspect_ration, Strings.Get(9968), AspectRatioText(aspect_ratio), 1, new NameValue(Strings.Get(9998), VideoFormatText(video_format)), new NameValue(Strings.Get(10026), GOP[0].sps.vui.aspect_ratio_idc)));
                                                }
                                            }
                                            else if (GOP[0].sps.vui.aspect_ratio_idc != 14 && GOP[0].sps.vui.aspect_ratio_idc != 255)
                                            {
                                                aspect_ratio_valid = false;
                                                errors.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.aspect_ration, Strings.Get(10146), AspectRatioText(aspect_ratio), 1, new NameValue(Strings.Get(10176), VideoFormatText(video_format)), new NameValue(Strings.Get(10204), GOP[0].sps.vui.aspect_ratio_idc)));
                                            }
                                            break;
                                    }
                                }
                                else
                                {
                                    // Without aspect ratio info the value stays at 3, set above,
                                    // and is reported with the flag's value.
                                    aspect_ratio_valid = false;
                                    errors.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.aspect_ration, Strings.Get(10482), AspectRatioText(aspect_ratio), 1, new NameValue(Strings.Get(10512), VideoFormatText(video_format)), new NameValue(Strings.Get(10540), GOP[0].sps.vui.aspect_ratio_info_present_flag)));
                                }
                                // profile_idc and level_idc are stored for the combination check
                                // just below and for reporting.
                                profile_idc = GOP[0].sps.profile_idc;
                                level_idc = GOP[0].sps.level_idc;
                                // Only profile_idc 77 or 100 is accepted. The log item lists both
                                // allowed values so the report can show them next to the actual
                                // one.
                                if (GOP[0].sps.profile_idc != 77 && GOP[0].sps.profile_idc != 100)
                                    errors.Add(new FieldValueNotCoincideWithSpecificationEnumLogItem(options.AVCOptions.FieldValueNotCoincideWithSpecification.Profile, Strings.Get(10668), GOP[0].sps.profile_idc, 1, 77, 100));
                                // Five level_idc values are accepted: 30, 31, 32, 40 and 41. Any
                                // other level is logged with that list.
                                if (GOP[0].sps.level_idc != 41 && GOP[0].sps.level_idc != 40 && GOP[0].sps.level_idc != 32 && GOP[0].sps.level_idc != 31 && GOP[0].sps.level_idc != 30)
                                    errors.Add(new FieldValueNotCoincideWithSpecificationEnumLogItem(options.AVCOptions.FieldValueNotCoincideWithSpecification.Level, Strings.Get(10730), GOP[0].sps.level_idc, 1, 41, 40, 32, 31, 30));
                                // Formats 4, 5 and 6 further need level 40 or 41. A lower accepted
                                // level such as 32 passes the check above but fails this
                                // combination check.
                                switch (video_format)
                                {
                                    case 4:
                                    case 5:
                                    case 6:
                                        if (level_idc != 41 && level_idc != 40)
                                            errors.Add(new CombinationIncorrectLogItem(options.AVCOptions.CombinationIncorrect.profile_level_video_format, new NameValue(Strings.Get(10788), profile_idc), new NameValue(Strings.Get(10806), level_idc), new NameValue(Strings.Get(10820), VideoFormatText(video_format))));
                                        break;
                                }
                                // bit_rate and cpb_size come from the first GOP's SPS and are kept
                                // in fields. The GOP-length limits below use this bit_rate for
                                // every GOP, not a per-GOP value.
                                GOP[0].sps.GetBitRate(out bit_rate, out cpb_size, out vui_video_format, out matrix_coefficients);
                                // Rate ceilings: more than 40,000,000 for bit_rate or 30,000,000
                                // for cpb_size is logged and clears the matching valid flag.
                                // Parsing continues either way.
                                if (bit_rate > 40000000)
                                {
                                    bit_rate_valid = false;
                                    errors.Add(new BigValueLogItem(options.AVCOptions.BigValue.bit_rate, Strings.Get(10848), bit_rate, 1, 40000000));
                                }
                                if (cpb_size > 30000000)
                                {
                                    cpb_size_valid = false;
                                    errors.Add(new BigValueLogItem(options.AVCOptions.BigValue.cpb_size, Strings.Get(10868), cpb_size, 1, 30000000));
                                }
                                // Set only after every check above has run. A fatal throw earlier
                                // leaves it false, but that throw also ends this parse.
                                header_checked = true;
                            }
                            else
                            {
                                // Every later GOP is compared field by field with the GOP just
                                // before it, not with the first GOP. A change therefore logs once
                                // at the GOP where it happens, with that GOP's 1-based number and
                                // the previous value.
                                if (video___profile_idc != GOP[0].sps.profile_idc)
                                    errors.Add(new HomogeneityErrorLogItem(options.AVCOptions.HomogeneityError.profile_idc, Strings.Get(10888), GOP[0].sps.profile_idc, (int)GOP_index + 1, video___profile_idc));
                                if (video___level_idc != GOP[0].sps.level_idc)
                                    errors.Add(new HomogeneityErrorLogItem(options.AVCOptions.HomogeneityError.level_idc, Strings.Get(10914), GOP[0].sps.level_idc, (int)GOP_index + 1, video___level_idc));
                                if (video___pic_width_in_mbs_minus1 != GOP[0].sps.pic_width_in_mbs_minus1)
                                    errors.Add(new HomogeneityErrorLogItem(options.AVCOptions.HomogeneityError.pic_width_in_mbs_minus1, Strings.Get(10936), GOP[0].sps.pic_width_in_mbs_minus1, (int)GOP_index + 1, video___pic_width_in_mbs_minus1));
                                if (video___pic_height_in_map_units_minus1 != GOP[0].sps.pic_height_in_map_units_minus1)
                                    errors.Add(new HomogeneityErrorLogItem(options.AVCOptions.HomogeneityError.pic_height_in_map_units_minus1, Strings.Get(10986), GOP[0].sps.pic_height_in_map_units_minus1, (int)GOP_index + 1, video___pic_height_in_map_units_minus1));
                                // Aspect ratio and frame rate are compared only when this GOP's
                                // SPS has VUI. Without it the saved values are left unchanged by
                                // the refresh below and carried forward.
                                if (GOP[0].sps.vui != null)
                                {
                                    if (video___aspect_ratio_idc != GOP[0].sps.vui.aspect_ratio_idc)
                                        errors.Add(new HomogeneityErrorLogItem(options.AVCOptions.HomogeneityError.aspect_ratio_idc, Strings.Get(11050), GOP[0].sps.vui.aspect_ratio_idc, (int)GOP_index + 1, video___aspect_ratio_idc));
                                    // Both frame-rate fractions are reduced by their greatest
                                    // common divisor before comparing. For example, 100/2 and 50/1
                                    // both become 50/1, so a different but equivalent timing
                                    // encoding is not reported.
                                    int __video_frame_rate_numerator = (int)GOP[0].sps.vui.time_scale;
                                    int __video_frame_rate_denominator = (int)GOP[0].sps.vui.num_units_in_tick;
                                    int frct = Gcd(__video_frame_rate_numerator, __video_frame_rate_denominator);
                                    __video_frame_rate_numerator /= frct;
                                    __video_frame_rate_denominator /= frct;
                                    if (video___video_frame_rate_numerator != __video_frame_rate_numerator || video___video_frame_rate_denominator != __video_frame_rate_denominator)
                                        errors.Add(new HomogeneityErrorLogItem(options.AVCOptions.HomogeneityError.frame_rate, Strings.Get(11086), __video_frame_rate_numerator.ToString() + '/' + __video_frame_rate_denominator.ToString(), (int)GOP_index + 1, video___video_frame_rate_numerator.ToString() + '/' + video___video_frame_rate_denominator.ToString()));
                                }
                                ulong __bit_rate;
                                ulong __cpb_size;
                                byte __video_format;
                                byte __matrix_coefficients;
                                // Bit rate and CPB size are recomputed from this GOP's SPS and
                                // compared with the previous GOP's values. The video_format and
                                // matrix_coefficients outputs are fetched but not compared.
                                GOP[0].sps.GetBitRate(out __bit_rate, out __cpb_size, out __video_format, out __matrix_coefficients);
                                if (__bit_rate != video___bit_rate)
                                    errors.Add(new HomogeneityErrorLogItem(options.AVCOptions.HomogeneityError.bit_rate, Strings.Get(11110), __bit_rate, (int)GOP_index + 1, video___bit_rate));
                                if (__cpb_size != video___cpb_size)
                                    errors.Add(new HomogeneityErrorLogItem(options.AVCOptions.HomogeneityError.cpb_size, Strings.Get(11130), __cpb_size, (int)GOP_index + 1, video___cpb_size));
                                if (video___frame_mbs_only_flag != GOP[0].sps.frame_mbs_only_flag)
                                    errors.Add(new HomogeneityErrorLogItem(options.AVCOptions.HomogeneityError.frame_mbs_only_flag, Strings.Get(11150), GOP[0].sps.frame_mbs_only_flag, (int)GOP_index + 1, video___frame_mbs_only_flag));
                                // The entropy coding flag is compared only when this GOP's first
                                // frame carries a PPS. Otherwise the check is skipped for this
                                // GOP.
                                if (GOP[0].pps != null && video___CABAC_flag != GOP[0].pps.entropy_coding_mode_flag)
                                    errors.Add(new HomogeneityErrorLogItem(options.AVCOptions.HomogeneityError.entropy_coding_mode_flag, Strings.Get(11192), GOP[0].pps.entropy_coding_mode_flag, (int)GOP_index + 1, video___CABAC_flag));
                            }
                            // GOP-length limits depend on video_format and frame_rate, and are
                            // half as large when the header's bit_rate is above 15,000,000. For
                            // example, format 1 at frame_rate 4 allows 60 frames in a GOP above
                            // that rate and 120 at or below it.
                            if (bit_rate > 15000000)
                                switch (video_format)
                                {
                                    // Format 1 is accepted only with frame_rate 4. Any other rate
                                    // logs a combination error and clears gop_length_valid, even
                                    // though the GOP length itself was not measured.
                                    case 1:
                                        switch (frame_rate)
                                        {
                                            case 4:
                                                if (GOP.Length > 60)
                                                {
                                                    errors.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_field_in_GOP, Strings.Get(11244), GOP.Length, (int)GOP_index + 1, 60, new NameValue(Strings.Get(11296), VideoFormatText(video_format)), new NameValue(Strings.Get(11324), FrameRateText(frame_rate)), new NameValue(Strings.Get(11348), bit_rate)));
                                                    gop_length_valid = false;
                                                }
                                                break;
                                            default:
                                                errors.Add(new CombinationIncorrectLogItem(options.AVCOptions.CombinationIncorrect.video_format_frame_rate, new NameValue(Strings.Get(11368), VideoFormatText(video_format)), new NameValue(Strings.Get(11396), FrameRateText(frame_rate))));
                                                gop_length_valid = false;
                                                break;
                                        }
                                        break;
                                    // Format 2 is accepted only with frame_rate 3, limited to 50
                                    // frames per GOP at this bit-rate tier.
                                    case 2:
                                        switch (frame_rate)
                                        {
                                            case 3:
                                                if (GOP.Length > 50)
                                                {
                                                    errors.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_field_in_GOP, Strings.Get(11420), GOP.Length, (int)GOP_index + 1, 50, new NameValue(Strings.Get(11472), VideoFormatText(video_format)), new NameValue(Strings.Get(11500), FrameRateText(frame_rate)), new NameValue(Strings.Get(11524), bit_rate)));
                                                    gop_length_valid = false;
                                                }
                                                break;
                                            default:
                                                errors.Add(new CombinationIncorrectLogItem(options.AVCOptions.CombinationIncorrect.video_format_frame_rate, new NameValue(Strings.Get(11544), VideoFormatText(video_format)), new NameValue(Strings.Get(11572), FrameRateText(frame_rate))));
                                                gop_length_valid = false;
                                                break;
                                        }
                                        break;
                                    // Formats 3 and 7 have no GOP-length limit. A wrong frame rate
                                    // is logged but, unlike the other formats, leaves
                                    // gop_length_valid untouched.
                                    case 3:
                                        switch (frame_rate)
                                        {
                                            case 1:
                                            case 2:
                                            case 4:
                                                break;
                                            default:
                                                errors.Add(new CombinationIncorrectLogItem(options.AVCOptions.CombinationIncorrect.video_format_frame_rate, new NameValue(Strings.Get(11596), VideoFormatText(video_format)), new NameValue(Strings.Get(11624), FrameRateText(frame_rate))));
                                                break;
                                        }
                                        break;
                                    case 7:
                                        if (frame_rate == 3)
                                            break;
                                        errors.Add(new CombinationIncorrectLogItem(options.AVCOptions.CombinationIncorrect.video_format_frame_rate, new NameValue(Strings.Get(11648), VideoFormatText(video_format)), new NameValue(Strings.Get(11676), FrameRateText(frame_rate))));
                                        break;
                                    // Format 4 accepts two rates: frame_rate 4 with at most 60
                                    // frames and frame_rate 3 with at most 50.
                                    case 4:
                                        switch (frame_rate)
                                        {
                                            case 4:
                                                if (GOP.Length > 60)
                                                {
                                                    errors.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_field_in_GOP, Strings.Get(11700), GOP.Length, (int)GOP_index + 1, 60, new NameValue(Strings.Get(11752), VideoFormatText(video_format)), new NameValue(Strings.Get(11780), FrameRateText(frame_rate)), new NameValue(Strings.Get(11804), bit_rate)));
                                                    gop_length_valid = false;
                                                }
                                                break;
                                            case 3:
                                                if (GOP.Length > 50)
                                                {
                                                    errors.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_field_in_GOP, Strings.Get(11824), GOP.Length, (int)GOP_index + 1, 50, new NameValue(Strings.Get(11876), VideoFormatText(video_format)), new NameValue(Strings.Get(11904), FrameRateText(frame_rate)), new NameValue(Strings.Get(11928), bit_rate)));
                                                    gop_length_valid = false;
                                                }
                                                break;
                                            default:
                                                errors.Add(new CombinationIncorrectLogItem(options.AVCOptions.CombinationIncorrect.video_format_frame_rate, new NameValue(Strings.Get(11948), VideoFormatText(video_format)), new NameValue(Strings.Get(11976), FrameRateText(frame_rate))));
                                                gop_length_valid = false;
                                                break;
                                        }
                                        break;
                                    // Format 6 accepts frame_rate 1 or 2, each limited to 24
                                    // frames per GOP at this tier.
                                    case 6:
                                        switch (frame_rate)
                                        {
                                            case 1:
                                                if (GOP.Length > 24)
                                                {
                                                    errors.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_field_in_GOP, Strings.Get(12000), GOP.Length, (int)GOP_index + 1, 24, new NameValue(Strings.Get(12052), VideoFormatText(video_format)), new NameValue(Strings.Get(12080), FrameRateText(frame_rate)), new NameValue(Strings.Get(12104), bit_rate)));
                                                    gop_length_valid = false;
                                                }
                                                break;
                                            case 2:
                                                if (GOP.Length > 24)
                                                {
                                                    errors.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_field_in_GOP, Strings.Get(12124), GOP.Length, (int)GOP_index + 1, 24, new NameValue(Strings.Get(12176), VideoFormatText(video_format)), new NameValue(Strings.Get(12204), FrameRateText(frame_rate)), new NameValue(Strings.Get(12228), bit_rate)));
                                                    gop_length_valid = false;
                                                }
                                                break;
                                            default:
                                                errors.Add(new CombinationIncorrectLogItem(options.AVCOptions.CombinationIncorrect.video_format_frame_rate, new NameValue(Strings.Get(12248), VideoFormatText(video_format)), new NameValue(Strings.Get(12276), FrameRateText(frame_rate))));
                                                gop_length_valid = false;
                                                break;
                                        }
                                        break;
                                    // Format 5 accepts four rates, with limits of 60, 50, 24 and
                                    // 24 frames for frame_rate 7, 6, 1 and 2.
                                    case 5:
                                        switch (frame_rate)
                                        {
                                            case 7:
                                                if (GOP.Length > 60)
                                                {
                                                    errors.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_field_in_GOP, Strings.Get(12300), GOP.Length, (int)GOP_index + 1, 60, new NameValue(Strings.Get(12352), VideoFormatText(video_format)), new NameValue(Strings.Get(12380), FrameRateText(frame_rate)), new NameValue(Strings.Get(12404), bit_rate)));
                                                    gop_length_valid = false;
                                                }
                                                break;
                                            case 6:
                                                if (GOP.Length > 50)
                                                {
                                                    errors.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_field_in_GOP, Strings.Get(12424), GOP.Length, (int)GOP_index + 1, 50, new NameValue(Strings.Get(12476), VideoFormatText(video_format)), new NameValue(Strings.Get(12504), FrameRateText(frame_rate)), new NameValue(Strings.Get(12528), bit_rate)));
                                                    gop_length_valid = false;
                                                }
                                                break;
                                            case 1:
                                                if (GOP.Length > 24)
                                                {
                                                    errors.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_field_in_GOP, Strings.Get(12548), GOP.Length, (int)GOP_index + 1, 24, new NameValue(Strings.Get(12600), VideoFormatText(video_format)), new NameValue(Strings.Get(12628), FrameRateText(frame_rate)), new NameValue(Strings.Get(12652), bit_rate)));
                                                    gop_length_valid = false;
                                                }
                                                break;
                                            case 2:
                                                if (GOP.Length > 24)
                                                {
                                                    errors.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_field_in_GOP, Strings.Get(12672), GOP.Length, (int)GOP_index + 1, 24, new NameValue(Strings.Get(12724), VideoFormatText(video_format)), new NameValue(Strings.Get(12752), FrameRateText(frame_rate)), new NameValue(Strings.Get(12776), bit_rate)));
                                                    gop_length_valid = false;
                                                }
                                                break;
                                            default:
                                                errors.Add(new CombinationIncorrectLogItem(options.AVCOptions.CombinationIncorrect.video_format_frame_rate, new NameValue(Strings.Get(12796), VideoFormatText(video_format)), new NameValue(Strings.Get(12824), FrameRateText(frame_rate))));
                                                gop_length_valid = false;
                                                break;
                                        }
                                        break;
                                }
                            else
                                switch (video_format)
                                {
                                    case 1:
                                        switch (frame_rate)
                                        {
                                            case 4:
                                                if (GOP.Length > 120)
                                                {
                                                    errors.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_field_in_GOP, Strings.Get(12848), GOP.Length, (int)GOP_index + 1, 120, new NameValue(Strings.Get(12900), VideoFormatText(video_format)), new NameValue(Strings.Get(12928), FrameRateText(frame_rate)), new NameValue(Strings.Get(12952), bit_rate)));
                                                    gop_length_valid = false;
                                                }
                                                break;
                                            default:
                                                errors.Add(new CombinationIncorrectLogItem(options.AVCOptions.CombinationIncorrect.video_format_frame_rate, new NameValue(Strings.Get(12972), VideoFormatText(video_format)), new NameValue(Strings.Get(13000), FrameRateText(frame_rate))));
                                                gop_length_valid = false;
                                                break;
                                        }
                                        break;
                                    case 2:
                                        switch (frame_rate)
                                        {
                                            case 3:
                                                if (GOP.Length > 100)
                                                {
                                                    errors.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_field_in_GOP, Strings.Get(13024), GOP.Length, (int)GOP_index + 1, 100, new NameValue(Strings.Get(13076), VideoFormatText(video_format)), new NameValue(Strings.Get(13104), FrameRateText(frame_rate)), new NameValue(Strings.Get(13128), bit_rate)));
                                                    gop_length_valid = false;
                                                }
                                                break;
                                            default:
                                                errors.Add(new CombinationIncorrectLogItem(options.AVCOptions.CombinationIncorrect.video_format_frame_rate, new NameValue(Strings.Get(13148), VideoFormatText(video_format)), new NameValue(Strings.Get(13176), FrameRateText(frame_rate))));
                                                gop_length_valid = false;
                                                break;
                                        }
                                        break;
                                    case 3:
                                        switch (frame_rate)
                                        {
                                            case 1:
                                            case 2:
                                            case 4:
                                                break;
                                            default:
                                                errors.Add(new CombinationIncorrectLogItem(options.AVCOptions.CombinationIncorrect.video_format_frame_rate, new NameValue(Strings.Get(13200), VideoFormatText(video_format)), new NameValue(Strings.Get(13228), FrameRateText(frame_rate))));
                                                break;
                                        }
                                        break;
                                    case 7:
                                        if (frame_rate != 3)
                                            errors.Add(new CombinationIncorrectLogItem(options.AVCOptions.CombinationIncorrect.video_format_frame_rate, new NameValue(Strings.Get(13252), VideoFormatText(video_format)), new NameValue(Strings.Get(13280), FrameRateText(frame_rate))));
                                        break;
                                    case 4:
                                        switch (frame_rate)
                                        {
                                            case 4:
                                                if (GOP.Length > 120)
                                                {
                                                    errors.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_field_in_GOP, Strings.Get(13304), GOP.Length, (int)GOP_index + 1, 120, new NameValue(Strings.Get(13356), VideoFormatText(video_format)), new NameValue(Strings.Get(13384), FrameRateText(frame_rate)), new NameValue(Strings.Get(13408), bit_rate)));
                                                    gop_length_valid = false;
                                                }
                                                break;
                                            case 3:
                                                if (GOP.Length > 100)
                                                {
                                                    errors.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_field_in_GOP, Strings.Get(13428), GOP.Length, (int)GOP_index + 1, 100, new NameValue(Strings.Get(13480), VideoFormatText(video_format)), new NameValue(Strings.Get(13508), FrameRateText(frame_rate)), new NameValue(Strings.Get(13532), bit_rate)));
                                                    gop_length_valid = false;
                                                }
                                                break;
                                            default:
                                                errors.Add(new CombinationIncorrectLogItem(options.AVCOptions.CombinationIncorrect.video_format_frame_rate, new NameValue(Strings.Get(13552), VideoFormatText(video_format)), new NameValue(Strings.Get(13580), FrameRateText(frame_rate))));
                                                gop_length_valid = false;
                                                break;
                                        }
                                        break;
                                    case 6:
                                        switch (frame_rate)
                                        {
                                            case 1:
                                                if (GOP.Length > 48)
                                                {
                                                    errors.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_field_in_GOP, Strings.Get(13604), GOP.Length, (int)GOP_index + 1, 48, new NameValue(Strings.Get(13656), VideoFormatText(video_format)), new NameValue(Strings.Get(13684), FrameRateText(frame_rate)), new NameValue(Strings.Get(13708), bit_rate)));
                                                    gop_length_valid = false;
                                                }
                                                break;
                                            case 2:
                                                if (GOP.Length > 48)
                                                {
                                                    errors.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_field_in_GOP, Strings.Get(13728), GOP.Length, (int)GOP_index + 1, 48, new NameValue(Strings.Get(13780), VideoFormatText(video_format)), new NameValue(Strings.Get(13808), FrameRateText(frame_rate)), new NameValue(Strings.Get(13832), bit_rate)));
                                                    gop_length_valid = false;
                                                }
                                                break;
                                            default:
                                                errors.Add(new CombinationIncorrectLogItem(options.AVCOptions.CombinationIncorrect.video_format_frame_rate, new NameValue(Strings.Get(13852), VideoFormatText(video_format)), new NameValue(Strings.Get(13880), FrameRateText(frame_rate))));
                                                gop_length_valid = false;
                                                break;
                                        }
                                        break;
                                    case 5:
                                        switch (frame_rate)
                                        {
                                            case 7:
                                                if (GOP.Length > 120)
                                                {
                                                    errors.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_field_in_GOP, Strings.Get(13904), GOP.Length, (int)GOP_index + 1, 120, new NameValue(Strings.Get(13956), VideoFormatText(video_format)), new NameValue(Strings.Get(13984), FrameRateText(frame_rate)), new NameValue(Strings.Get(14008), bit_rate)));
                                                    gop_length_valid = false;
                                                }
                                                break;
                                            case 6:
                                                if (GOP.Length > 100)
                                                {
                                                    errors.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_field_in_GOP, Strings.Get(14028), GOP.Length, (int)GOP_index + 1, 100, new NameValue(Strings.Get(14080), VideoFormatText(video_format)), new NameValue(Strings.Get(14108), FrameRateText(frame_rate)), new NameValue(Strings.Get(14132), bit_rate)));
                                                    gop_length_valid = false;
                                                }
                                                break;
                                            case 1:
                                                if (GOP.Length > 48)
                                                {
                                                    errors.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_field_in_GOP, Strings.Get(14152), GOP.Length, (int)GOP_index + 1, 48, new NameValue(Strings.Get(14204), VideoFormatText(video_format)), new NameValue(Strings.Get(14232), FrameRateText(frame_rate)), new NameValue(Strings.Get(14256), bit_rate)));
                                                    gop_length_valid = false;
                                                }
                                                break;
                                            case 2:
                                                if (GOP.Length > 48)
                                                {
                                                    errors.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_field_in_GOP, Strings.Get(14276), GOP.Length, (int)GOP_index + 1, 48, new NameValue(Strings.Get(14328), VideoFormatText(video_format)), new NameValue(Strings.Get(14356), FrameRateText(frame_rate)), new NameValue(Strings.Get(14380), bit_rate)));
                                                    gop_length_valid = false;
                                                }
                                                break;
                                            default:
                                                errors.Add(new CombinationIncorrectLogItem(options.AVCOptions.CombinationIncorrect.video_format_frame_rate, new NameValue(Strings.Get(14400), VideoFormatText(video_format)), new NameValue(Strings.Get(14428), FrameRateText(frame_rate))));
                                                gop_length_valid = false;
                                                break;
                                        }
                                        break;
                                }
                            // The adjustment is made at the first GOP after a portion ended.
                            // Running out of values at that point is fatal, and the exception text
                            // includes how many values were read.
                            if (read_spi)
                            {
                                if (spi_reader.Finish)
                                    throw new Exception(string.Format(Strings.Get(14452), spi_reader.Count));
                                // Replaces the pts gap between portions with twice the value read.
                                // Example: prev_PTS 9000, this GOP's first pts 12000 and a value
                                // of 1000 add 2000 − 3000 = −1000. The corrected gap becomes 3000
                                // − 1000 = 2000.
                                PTS_correction += 2L * spi_reader.GetCurrentAndJumpToNext() - (GOP[0].pts - prev_PTS);
                            }
                            foreach (frame_info frame_info_item in GOP)
                            {
                                // Converts dts into a zero-based decode position in frame
                                // durations. For example, dts 9009 with Duration 3003 gives 3 − 1
                                // = 2. The B-pyramid check compares this with frame_index, the
                                // count of frames already output.
                                dts_state.decode_index = frame_info_item.dts / (long)frame_info_item.Duration() - 1L;
                                // max_B_frames keeps the highest b_frames seen in any frame. A
                                // single frame with more than 3 logs and clears B_frames_valid.
                                if (frame_info_item.b_frames > max_B_frames)
                                    max_B_frames = frame_info_item.b_frames;
                                if (frame_info_item.b_frames > 3)
                                {
                                    errors.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_B_frames, Strings.Get(14608), max_B_frames, (int)GOP_index + 1, 3));
                                    B_frames_valid = false;
                                }
                                // Once a shift has been chosen (pts_shift above zero), later
                                // frames use ToShiftedTimestamp with argument 2. Before that, the
                                // plain timestamp has pts_shift subtracted.
                                if (pts_shift > 0)
                                    PTS = ToShiftedTimestamp(frame_info_item.pts + PTS_offset + PTS_correction, 2L);
                                else
                                    PTS = ToTimestamp(frame_info_item.pts + PTS_offset + PTS_correction) - pts_shift;
                                // The raw pts is saved, before correction, because the portion-gap
                                // step works on raw values.
                                prev_PTS = frame_info_item.pts;
                                // DTS gets the portion correction but neither PTS_offset nor
                                // pts_shift, so a shift moves PTS only.
                                DTS = ToTimestamp(frame_info_item.dts + PTS_correction);
                                // At most 5000 PTS values are kept. The patch loop below rewrites
                                // only these values and their records.
                                if (pts_values.Length < 5000)
                                {
                                    Array.Resize(ref pts_values, pts_values.Length + 1);
                                    pts_values[pts_values.Length - 1] = PTS;
                                }

                                // Each frame record is a flag byte, a 40-bit file offset, the
                                // frame size, 40-bit PTS, 40-bit DTS and a trailing zero byte. The
                                // patch loop relies on this fixed layout.
                                if (writer != null)
                                {
                                    // Flag byte: 16 when the frame carries an SPS, plus 1 when
                                    // slice_type is 0 or 1. A frame with an SPS and slice_type 0
                                    // gives 17.
                                    writer.Write((byte)((frame_info_item.sps != null ? 16 : 0) + (frame_info_item.slice_header.slice_type == 1 || frame_info_item.slice_header.slice_type == 0 ? 1 : 0)));
                                    // Large values are split into a high byte and a low 32-bit
                                    // word. The (byte) cast keeps bits 32 to 39, so offsets and
                                    // timestamps up to 2^40 − 1 survive.
                                    writer.Write((byte)(frame_info_item.offset >> 32));
                                    writer.Write((uint)frame_info_item.offset);
                                    writer.Write(frame_info_item.size);
                                    writer.Write((byte)(PTS >> 32)); //PTS
                                    writer.Write((uint)PTS); //PTS
                                    writer.Write((byte)(DTS >> 32));
                                    writer.Write((uint)DTS);
                                    writer.Write((byte)0);
                                }
                                // txt gets one fixed-width line per frame. Offset, size, PTS and
                                // DTS are padded to 13, 20, 13 and 12 characters, each followed by
                                // a second formatted copy of PTS or DTS.
                                if (txt != null)
                                {
                                    txt.WriteLine((frame_info_item.sps != null ? Strings.Get(14684) : Strings.Get(14676)) + (frame_info_item.slice_header.slice_type == 0 || frame_info_item.slice_header.slice_type == 1 ? Strings.Get(14700) : Strings.Get(14692)) + frame_info_item.offset.ToString().PadLeft(13) + Strings.Get(14708) + frame_info_item.size.ToString().PadLeft(20) + Strings.Get(14714) + PTS.ToString().PadLeft(13) + Strings.Get(14720) + PTS.ToString(Strings.Get(14732)) + Strings.Get(14742) + DTS.ToString().PadLeft(12) + Strings.Get(14752) + DTS.ToString(Strings.Get(14764)) + Strings.Get(14774) + (frame_info_item.portion_end ? Strings.Get(14788) : Strings.Get(14782)));
                                    // The type string starts from a default and is replaced for
                                    // slice_type 1 or 2, so slice_type 0 and all other values
                                    // share the default. All of a GOP's types go onto one line of
                                    // the side file.
                                    string type = Strings.Get(14794);
                                    if (frame_info_item.slice_header.slice_type == 1)
                                        type = Strings.Get(14802);
                                    if (frame_info_item.slice_header.slice_type == 2)
                                        type = Strings.Get(14810);
                                    txt_stream_writer.Write(type);
                                    // Frame details are copied only while no shift has been
                                    // applied, shifting is enabled and txt is given. The patch
                                    // loop uses them to rewrite text lines with shifted PTS, and
                                    // frames[i] lines up with pts_values[i].
                                    if (!differ_mark_was_set && options.AVCOptions.ShiftDTSForBPyramides)
                                    {
                                        Array.Resize(ref frames, frames.Length + 1);
                                        frames[frames.Length - 1].has_sps = frame_info_item.sps != null;
                                        frames[frames.Length - 1].slice_type = frame_info_item.slice_header.slice_type;
                                        frames[frames.Length - 1].offset = frame_info_item.offset;
                                        frames[frames.Length - 1].size = frame_info_item.size;
                                        frames[frames.Length - 1].pts = PTS;
                                        frames[frames.Length - 1].dts = DTS;
                                        frames[frames.Length - 1].portion_end = frame_info_item.portion_end;
                                    }
                                }
                                // B-pyramid detection runs only when binary records are being
                                // written, because the fix patches those records.
                                if (writer != null && options.AVCOptions.ShiftDTSForBPyramides)
                                {
                                    // A frame whose SPS uses pic_order_cnt_type 2 sets the allowed
                                    // delay to zero, so any later positive interval triggers the
                                    // shift.
                                    if (frame_info_item.sps != null && frame_info_item.sps.pic_order_cnt_type == 2)
                                        dts_state.max_delay = 0;
                                    // Frames output minus decode position, capped at 3. Example:
                                    // frame_index 5 with decode_index 2 gives 3, and frame_index 6
                                    // with decode_index 1 would also be capped to 3.
                                    long interval = dts_state.frame_index - dts_state.decode_index;
                                    if (interval > 3)
                                        interval = 3;
                                    // The shift is applied at most once per parse.
                                    // differ_mark_was_set blocks any later trigger, and it also
                                    // stops frames from being collected.
                                    if (interval > dts_state.max_delay && !differ_mark_was_set)
                                    {
                                        if (txt != null)
                                        {
                                            // Flushes txt, moves its stream back to the start and
                                            // writes a line there. The loop below then writes
                                            // every stored frame line again with shifted PTS
                                            // values.
                                            txt.Flush();
                                            txt.BaseStream.Position = 0;
                                            txt.WriteLine(Strings.Get(14818));
                                        }
                                        // The current write position is saved so that new records
                                        // continue after the end once the in-place patches are
                                        // done.
                                        long write_pos = writer.BaseStream.Position;
                                        // The patch assumes records 25 bytes apart, with the first
                                        // PTS high byte at stream position 21. For example, record
                                        // 2's PTS starts at 21 + 2 × 25 = 71.
                                        const int offset_diff = 25;
                                        long offset = 21;
                                        // ShiftValue(2) sets pts_shift once. From here on, frames
                                        // take the ToShiftedTimestamp branch above.
                                        pts_shift = ShiftValue(2);
                                        for (long i = 0; i < pts_values.Length; i++)
                                        {
                                            // Each stored PTS loses the same shift, and the 5-byte
                                            // PTS field of its record is overwritten with the new
                                            // value.
                                            ulong shifted_PTS = pts_values[i] - pts_shift;
                                            writer.BaseStream.Position = offset;
                                            writer.Write((byte)(shifted_PTS >> 32));
                                            writer.Write((uint)shifted_PTS);
                                            offset += offset_diff;
                                            if (txt != null)
                                            {
                                                txt.WriteLine((frames[i].has_sps ? Strings.Get(14944) : Strings.Get(14936)) + (frames[i].slice_type == 0 || frames[i].slice_type == 1 ? Strings.Get(14960) : Strings.Get(14952)) + frames[i].offset.ToString().PadLeft(13) + Strings.Get(14968) + frames[i].size.ToString().PadLeft(20) + Strings.Get(14974) + shifted_PTS.ToString().PadLeft(13) + Strings.Get(14980) + shifted_PTS.ToString(Strings.Get(14992)) + Strings.Get(15002) + frames[i].dts.ToString().PadLeft(12) + Strings.Get(15012) + frames[i].dts.ToString(Strings.Get(15024)) + Strings.Get(15034) + (frames[i].portion_end ? Strings.Get(15048) : Strings.Get(15042)));
                                            }
                                        }
                                        // Restoring the saved position is required; without it,
                                        // the next frame record would overwrite patched data.
                                        writer.BaseStream.Position = write_pos;
                                        differ_mark_was_set = true;
                                    }
                                }
                                // frame_index counts every frame output, across all GOPs, whether
                                // or not records are written.
                                dts_state.frame_index++;
                            }
                            // Ends this GOP's line of frame types in the side file.
                            if (txt != null)
                                txt_stream_writer.WriteLine("");
                            PTS = ToTimestamp(GOP[0].pts + PTS_correction);
                            DTS = ToTimestamp(GOP[0].dts + PTS_correction);
                            // Decides the gap adjustment for the next GOP, which takes place only
                            // when this GOP's last frame ends a portion and spi_reader exists.
                            read_spi = spi_reader != null && GOP[GOP.Length - 1].portion_end;
                            // Refreshes the comparison baseline from this GOP, so the next GOP's
                            // homogeneity checks measure change from this one.
                            video___profile_idc = GOP[0].sps.profile_idc;
                            video___level_idc = GOP[0].sps.level_idc;
                            video___pic_width_in_mbs_minus1 = GOP[0].sps.pic_width_in_mbs_minus1;
                            video___pic_height_in_map_units_minus1 = GOP[0].sps.pic_height_in_map_units_minus1;
                            // Without VUI, the saved aspect ratio and frame rate keep their
                            // earlier values.
                            if (GOP[0].sps.vui != null)
                            {
                                video___aspect_ratio_idc = GOP[0].sps.vui.aspect_ratio_idc;
                                video___video_frame_rate_numerator = (int)GOP[0].sps.vui.time_scale;
                                video___video_frame_rate_denominator = (int)GOP[0].sps.vui.num_units_in_tick;
                                // Stores the frame rate as a reduced fraction, matching how the
                                // next GOP's value is reduced before the comparison.
                                int frct = Gcd(video___video_frame_rate_numerator, video___video_frame_rate_denominator);
                                video___video_frame_rate_numerator /= frct;
                                video___video_frame_rate_denominator /= frct;
                            }
                            GOP[0].sps.GetBitRate(out video___bit_rate, out video___cpb_size, out video___video_format, out video___matrix_coefficients);
                            video___frame_mbs_only_flag = GOP[0].sps.frame_mbs_only_flag;
                            if (GOP[0].pps != null)
                                video___CABAC_flag = GOP[0].pps.entropy_coding_mode_flag;
                            // progress gets the stream position in MiB, for example 5,242,880 >>
                            // 20 = 5, and the errors gathered since the last call. errors is then
                            // replaced with a fresh list, so each entry is reported only once.
                            if (progress != null)
                            {
                                progress((int)(stream.Position >> 20), out abort, errors);
                                errors = new ErrorWarningList();
                                // This return is inside the try, so the finally still closes the
                                // stream and side file. No closing record is written and the final
                                // progress call is skipped.
                                if (abort) return;
                            }

                            // Pumps the Windows Forms message queue after each GOP so the user
                            // interface keeps handling input during a long parse.
                            System.Windows.Forms.Application.DoEvents();
                            GOP_index++;
                        }
                        while (stream_portion_present);
                        // GOP now holds the last GOP. The end time is taken from its frame with
                        // the largest dts, which is not necessarily its last frame in array order.
                        int biggest_portion_index = 0;
                        long biggest_portion_DTS = GOP[0].dts;
                        for (int j = 0; j < GOP.Length; j++)
                        {
                            if (GOP[j].dts > biggest_portion_DTS)
                            {
                                biggest_portion_index = j;
                                biggest_portion_DTS = GOP[j].dts;
                            }
                        }
                        // A stream whose last GOP does not close a portion still counts that
                        // unfinished portion.
                        if (!GOP[GOP.Length - 1].portion_end)
                            nFINs++;
                        if (spi_reader != null)
                        {
                            // spi_reader must be used up exactly. Values left over after the last
                            // GOP make the parse fail, and the message includes the number read
                            // and the portion count.
                            if (!spi_reader.Finish)
                                throw new Exception(string.Format(Strings.Get(15054), spi_reader.Count, nFINs));
                            // End DTS = latest dts + that frame's Duration, plus the correction
                            // when portions were adjusted. It marks the time just after the last
                            // frame ends.
                            DTS = ToTimestamp(GOP[biggest_portion_index].dts + GOP[biggest_portion_index].Duration() + PTS_correction);
                        }
                        else
                            DTS = ToTimestamp(GOP[biggest_portion_index].dts + GOP[biggest_portion_index].Duration());
                        // Converts the end DTS, minus 131070, from 90 kHz units to 100 ns TimeSpan
                        // ticks by × 1000 / 9. Example: DTS 131070 + 90000 gives 90,000,000 / 9 =
                        // 10,000,000 ticks, one second.
                        duration = new TimeSpan((long)((DTS - 131070) * 1000) / 9);
                        last_portion_end = GOP[GOP.Length - 1].portion_end;
                        // The closing record has the same 25-byte size as a frame record. Its flag
                        // is 32, its offset, size and PTS fields are zero, and its DTS field holds
                        // the end DTS.
                        if (writer != null)
                        {
                            writer.Write((byte)32);
                            writer.Write((byte)0);
                            writer.Write((uint)0);
                            writer.Write((long)0);
                            writer.Write((byte)0);
                            writer.Write((uint)0);
                            writer.Write((byte)(DTS >> 32));
                            writer.Write((uint)DTS);
                            writer.Write((byte)0);
                        }
                        if (txt != null)
                        {
                            // The last txt line likewise shows zero offset, size and PTS, with the
                            // end DTS.
                            txt.WriteLine(Strings.Get(15258) + 0.ToString().PadLeft(13) + Strings.Get(15270) + 0.ToString().PadLeft(20) + Strings.Get(15276) + 0.ToString().PadLeft(13) + Strings.Get(15282) + 0.ToString(Strings.Get(15294)) + Strings.Get(15304) + DTS.ToString().PadLeft(13) + Strings.Get(15314) + DTS.ToString(Strings.Get(15326)) + Strings.Get(15336));
                        }
                    }
                    catch (UeofException e1)
                    {
                        // End-of-input exceptions are logged with false and any other exception
                        // with true, so the log can tell the two kinds apart.
                        errors.Add(new ExceptionLogItem(false, e1));
                    }
                    catch (Exception e2)
                    {
                        errors.Add(new ExceptionLogItem(true, e2));
                    }
                }
                finally
                {
                    // The input stream and the side file are always closed, whether or not parsing
                    // succeeded or was stopped.
                    stream.Close();
                    // The side file exists only when txt was given, matching the condition under
                    // which it was opened.
                    if (txt != null)
                    {
                        txt_stream_writer.Close();
                        txt_file.Close();
                    }
                }
                // After the streams are closed, progress gets one more call with position 0 and
                // any remaining log items, and errors is cleared again.
                if (progress != null)
                {
                    progress(0, out abort, errors);
                    errors = new ErrorWarningList();
                    if (abort)
                        return;
                }
                // A final message pump before returning.
                System.Windows.Forms.Application.DoEvents();
            }
        }
    }
}
