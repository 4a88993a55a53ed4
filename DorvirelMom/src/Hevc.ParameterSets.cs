/*
 * Parses HEVC parameter-set and SEI payloads into public fields by reading bits in bitstream order
 * from n.reader, with fixed-width fields read through GetBits and Exp-Golomb ue(v) fields through
 * GetUe. Each parse method reads its syntax elements strictly in order, so adding, skipping or
 * reordering one read shifts every later field. The sequence parameter set reads its core fields
 * and its nested profile, scaling-list, reference-picture-set and VUI structures, then derives CTB
 * counts, and finally reads whichever range, multilayer and 3D extensions its flags announce. SEI
 * parsing builds on rbsp_with_vui, whose constructor stores the VUI before running parse, and the
 * first picture-timing message's values are copied up to the enclosing sei_rbsp. Several coded
 * counts are range-checked before arrays are sized from them, and an out-of-range count throws
 * InvalidDataException.
 */
using System.Collections.Generic;
namespace Dorvirel.Mom
{
    public partial class Hevc : MediaFile
    {
        partial class video_sequence
        {
            public partial class sps_range_extension : rbsp
            {
                /// <summary>
                /// Reads nine one-bit flags in bitstream order, each stored as 0 or 1; none is
                /// conditional, so this extension always consumes exactly nine bits.
                /// </summary>
                public override void parse(nal_unit n)
                {
                    transform_skip_rotation_enabled_flag = (byte)n.reader.GetBits(1);
                    transform_skip_context_enabled_flag = (byte)n.reader.GetBits(1);
                    implicit_rdpcm_enabled_flag = (byte)n.reader.GetBits(1);
                    explicit_rdpcm_enabled_flag = (byte)n.reader.GetBits(1);
                    extended_precision_processing_flag = (byte)n.reader.GetBits(1);
                    intra_smoothing_disabled_flag = (byte)n.reader.GetBits(1);
                    high_precision_offsets_enabled_flag = (byte)n.reader.GetBits(1);
                    persistent_rice_adaptation_enabled_flag = (byte)n.reader.GetBits(1);
                    cabac_bypass_alignment_enabled_flag = (byte)n.reader.GetBits(1);
                }
            }
            /// <summary>
            /// Multilayer SPS extension that holds a single one-bit flag.
            /// </summary>
            public class sps_multilayer_extension : rbsp
            {
                public byte inter_view_mv_vert_constraint_flag;
                public sps_multilayer_extension(nal_unit n)
                    : base(n)
                {
                }
                /// <summary>
                /// Consumes exactly one bit.
                /// </summary>
                public override void parse(nal_unit n)
                {
                    inter_view_mv_vert_constraint_flag = (byte)n.reader.GetBits(1);
                }
            }
            /// <summary>
            /// 3D SPS extension whose two-element arrays are indexed by the loop variable in parse;
            /// each index fills only its own subset of arrays, so the other entries keep their
            /// default 0.
            /// </summary>
            public class sps_3d_extension : rbsp
            {
                public byte[] iv_di_mc_enabled_flag=new byte[2];
                public byte[] iv_mv_scal_enabled_flag=new byte[2];
                public ulong[] log2_ivmc_sub_pb_size_minus3 = new ulong[2];
                public byte[] iv_res_pred_enabled_flag = new byte[2];
                public byte[] depth_ref_enabled_flag = new byte[2];
                public byte[] vsp_mc_enabled_flag = new byte[2];
                public byte[] dbbp_enabled_flag = new byte[2];
                public byte[] tex_mc_enabled_flag = new byte[2];
                public ulong[] log2_texmc_sub_pb_size_minus3 = new ulong[2];
                public byte[] intra_contour_enabled_flag = new byte[2];
                public byte[] intra_dc_only_wedge_enabled_flag = new byte[2];
                public byte[] cqt_cu_part_pred_enabled_flag = new byte[2];
                public byte[] inter_dc_only_enabled_flag = new byte[2];
                public byte[] skip_intra_enabled_flag = new byte[2];
                public override void parse(nal_unit n)
                {
                    // Two passes: both read the two iv flags, then index 0 reads one ue(v) size
                    // and four flags, and index 1 reads one flag, a ue(v) size and five more
                    // flags; for example log2_ivmc_sub_pb_size_minus3[1] and
                    // tex_mc_enabled_flag[0] are never written.
                    for (int i = 0; i <= 1; i++)
                    {
                        iv_di_mc_enabled_flag[i] = (byte)n.reader.GetBits(1);
                        iv_mv_scal_enabled_flag[i] = (byte)n.reader.GetBits(1);
                        if (i == 0)
                        {
                            log2_ivmc_sub_pb_size_minus3[i] = n.reader.GetUe();
                            iv_res_pred_enabled_flag[i] = (byte)n.reader.GetBits(1);
                            depth_ref_enabled_flag[i] = (byte)n.reader.GetBits(1);
                            vsp_mc_enabled_flag[i] = (byte)n.reader.GetBits(1);
                            dbbp_enabled_flag[i] = (byte)n.reader.GetBits(1);
                        }
                        else
                        {
                            tex_mc_enabled_flag[i] = (byte)n.reader.GetBits(1);
                            log2_texmc_sub_pb_size_minus3[i] = n.reader.GetUe();
                            intra_contour_enabled_flag[i] = (byte)n.reader.GetBits(1);
                            intra_dc_only_wedge_enabled_flag[i] = (byte)n.reader.GetBits(1);
                            cqt_cu_part_pred_enabled_flag[i] = (byte)n.reader.GetBits(1);
                            inter_dc_only_enabled_flag[i] = (byte)n.reader.GetBits(1);
                            skip_intra_enabled_flag[i] = (byte)n.reader.GetBits(1);
                        }
                    }
                }
            }
            /// <summary>
            /// Sequence parameter set whose fields mirror the syntax elements read by parse;
            /// conditional elements keep their default 0 or null when their controlling flag is
            /// clear, and the trailing CTB fields are derived rather than read.
            /// </summary>
            public class seq_parameter_set_rbsp : rbsp
            {
                public byte sps_video_parameter_set_id;
                public byte sps_max_sub_layers_minus1;
                public byte sps_temporal_id_nesting_flag;
                public profile_tier_level profile_tier_level;
                public ulong sps_seq_parameter_set_id;
                public ulong chroma_format_idc;
                public byte separate_colour_plane_flag;
                public ulong pic_width_in_luma_samples;
                public ulong pic_height_in_luma_samples;
                public byte conformance_window_flag;
                public ulong conf_win_left_offset;
                public ulong conf_win_right_offset;
                public ulong conf_win_top_offset;
                public ulong conf_win_bottom_offset;
                public ulong bit_depth_luma_minus8;
                public ulong bit_depth_chroma_minus8;
                public ulong log2_max_pic_order_cnt_lsb_minus4;
                public byte sps_sub_layer_ordering_info_present_flag;
                public ulong[] sps_max_dec_pic_buffering_minus1;
                public ulong[] sps_max_num_reorder_pics;
                public ulong[] sps_max_latency_increase_plus1;
                public ulong log2_min_luma_coding_block_size_minus3;
                public ulong log2_diff_max_min_luma_coding_block_size;
                public ulong log2_min_luma_transform_block_size_minus2;
                public ulong log2_diff_max_min_luma_transform_block_size;
                public ulong max_transform_hierarchy_depth_inter;
                public ulong max_transform_hierarchy_depth_intra;
                public byte scaling_list_enabled_flag;
                public byte sps_scaling_list_data_present_flag;
                public scaling_list_data scaling_list_data;
                public byte amp_enabled_flag;
                public byte sample_adaptive_offset_enabled_flag;
                public byte pcm_enabled_flag;
                public byte pcm_sample_bit_depth_luma_minus1;
                public byte pcm_sample_bit_depth_chroma_minus1;
                public ulong log2_min_pcm_luma_coding_block_size_minus3;
                public ulong log2_diff_max_min_pcm_luma_coding_block_size;
                public byte pcm_loop_filter_disabled_flag;
                public ulong num_short_term_ref_pic_sets;
                public st_ref_pic_set[] st_ref_pic_set;
                public byte long_term_ref_pics_present_flag;
                public ulong num_long_term_ref_pics_sps;
                public ulong[] lt_ref_pic_poc_lsb_sps;
                public byte[] used_by_curr_pic_lt_sps_flag;
                public byte sps_temporal_mvp_enabled_flag;
                public byte strong_intra_smoothing_enabled_flag;
                public byte vui_parameters_present_flag;
                /// <summary>
                /// Null unless vui_parameters_present_flag was 1; get_framerate checks for this
                /// before reading the HRD values.
                /// </summary>
                public vui_parameters vui;
                public byte sps_extension_present_flag;
                public byte sps_range_extension_flag;
                public byte sps_multilayer_extension_flag;
                public byte sps_3d_extension_flag;
                public byte sps_extension_5bits;
                public sps_range_extension sps_range_extension;
                public sps_multilayer_extension sps_multilayer_extension;
                public sps_3d_extension sps_3d_extension;
                /// <summary>
                /// These three tables are allocated with 65 entries in the constructor and are
                /// neither resized nor filled by parse.
                /// </summary>
                public int[] CtbAddrTsToRs;
                public ulong[] CtbAddrRsToTs;
                public ulong[] ColumnWidth;
                public int PicWidthInCtbs;
                public int PicHeightInCtbs;
                public int PicSizeInCtbs;
                /// <summary>
                /// Holds log2_min_luma_coding_block_size_minus3 + 3 +
                /// log2_diff_max_min_luma_coding_block_size; parse also uses it as the log2 block
                /// size when it counts the picture's width and height in blocks.
                /// </summary>
                public int Log2MinCuQpDeltaSize;
                /// <summary>
                /// Fills four outputs from the VUI HRD parameters, or from defaults when vui or
                /// vui.hrd is null. C# binds + tighter than &lt;&lt;, so num_units + 1 &lt;&lt; 6 +
                /// level means (num_units + 1) &lt;&lt; (6 + level). For example,
                /// bit_rate_value_minus1[0] = 9 with bit_rate_scale = 2 gives 10 &lt;&lt; 8 = 2560;
                /// with no HRD the results are 1 &lt;&lt; 6 = 64 and 1 &lt;&lt; 4 = 16.
                /// </summary>
                public void get_framerate(out ulong num_units_in_tick, out ulong time_scale, out byte ptl_level, out byte sub_pic_cpb)
                {
                    ulong num_units = 0;
                    ulong time = 0;
                    ptl_level = 0;
                    sub_pic_cpb = 0;
                    // Only index 0 of the sub-layer HRD arrays is read, and the two scale fields
                    // are returned as they stand through ptl_level and sub_pic_cpb.
                    if ((vui != null) && (vui.hrd != null))
                    {
                        ptl_level = vui.hrd.bit_rate_scale;
                        num_units = vui.hrd.sub_layer_hrd.bit_rate_value_minus1[0];
                        sub_pic_cpb = vui.hrd.cpb_size_scale;
                        time = vui.hrd.sub_layer_hrd.cpb_size_value_minus1[0];
                    }
                    num_units_in_tick = num_units + 1 << 6 + (int)ptl_level;
                    time_scale = time + 1 << 4 + (int)sub_pic_cpb;
                }
                /// <summary>
                /// Preallocates the three CTB address tables at a fixed 65 entries each,
                /// independent of the picture size that parse computes later.
                /// </summary>
                public seq_parameter_set_rbsp(nal_unit n) : base(n)
                {
                    CtbAddrTsToRs = new int[65];
                    CtbAddrRsToTs = new ulong[65];
                    ColumnWidth = new ulong[65];
                }
                /// <summary>
                /// Reads the SPS syntax elements in bitstream order and reads conditional elements
                /// only when their controlling flag or value allows. The derived CTB values are
                /// computed after the extension flags are read but before the extension bodies.
                /// </summary>
                public override void parse(nal_unit n)
                {
                    // The first eight bits are a 4-bit VPS id, a 3-bit sub-layer count minus one
                    // and a 1-bit nesting flag.
                    sps_video_parameter_set_id = (byte)n.reader.GetBits(4);
                    sps_max_sub_layers_minus1 = (byte)n.reader.GetBits(3);
                    sps_temporal_id_nesting_flag = (byte)n.reader.GetBits(1);
                    // The profile/tier/level structure reads itself from the same reader, so it
                    // must be built here, between the nesting flag and the SPS id.
                    profile_tier_level = new profile_tier_level(n, 1, sps_max_sub_layers_minus1);
                    sps_seq_parameter_set_id = n.reader.GetUe();
                    chroma_format_idc = n.reader.GetUe();
                    // separate_colour_plane_flag is coded only for chroma_format_idc 3; for any
                    // other value it keeps 0.
                    if (chroma_format_idc == 3)
                    {
                        separate_colour_plane_flag = (byte)n.reader.GetBits(1);
                    }
                    pic_width_in_luma_samples = n.reader.GetUe();
                    pic_height_in_luma_samples = n.reader.GetUe();
                    conformance_window_flag = (byte)n.reader.GetBits(1);
                    // When the flag is 0 all four window offsets stay 0.
                    if (conformance_window_flag != 0)
                    {
                        conf_win_left_offset = n.reader.GetUe();
                        conf_win_right_offset = n.reader.GetUe();
                        conf_win_top_offset = n.reader.GetUe();
                        conf_win_bottom_offset = n.reader.GetUe();
                    }
                    bit_depth_luma_minus8 = n.reader.GetUe();
                    bit_depth_chroma_minus8 = n.reader.GetUe();
                    log2_max_pic_order_cnt_lsb_minus4 = n.reader.GetUe();
                    sps_sub_layer_ordering_info_present_flag = (byte)n.reader.GetBits(1);
                    // One slot per sub-layer; for example, sps_max_sub_layers_minus1 = 2 gives
                    // three slots.
                    sps_max_dec_pic_buffering_minus1 = new ulong[sps_max_sub_layers_minus1 + 1];
                    sps_max_num_reorder_pics = new ulong[sps_max_sub_layers_minus1 + 1];
                    sps_max_latency_increase_plus1 = new ulong[sps_max_sub_layers_minus1 + 1];
                    int istart;
                    // Without ordering info only the highest sub-layer is coded: with
                    // sps_max_sub_layers_minus1 = 2 the loop runs once for i = 2, and slots 0 and
                    // 1 stay 0.
                    if (sps_sub_layer_ordering_info_present_flag == 0)
                        istart = (int)sps_max_sub_layers_minus1;
                    else
                        istart = 0;
                    for (int i = istart; i <= sps_max_sub_layers_minus1; i++)
                    {
                        sps_max_dec_pic_buffering_minus1[i] = n.reader.GetUe();
                        sps_max_num_reorder_pics[i] = n.reader.GetUe();
                        sps_max_latency_increase_plus1[i] = n.reader.GetUe();
                    }
                    log2_min_luma_coding_block_size_minus3 = n.reader.GetUe();
                    log2_diff_max_min_luma_coding_block_size = n.reader.GetUe();
                    log2_min_luma_transform_block_size_minus2 = n.reader.GetUe();
                    log2_diff_max_min_luma_transform_block_size = n.reader.GetUe();
                    max_transform_hierarchy_depth_inter = n.reader.GetUe();
                    max_transform_hierarchy_depth_intra = n.reader.GetUe();
                    scaling_list_enabled_flag = (byte)n.reader.GetBits(1);
                    // The scaling list body is parsed only when both flags are 1; otherwise
                    // scaling_list_data stays null.
                    if (scaling_list_enabled_flag != 0)
                    {
                        sps_scaling_list_data_present_flag = (byte)n.reader.GetBits(1);
                        if (sps_scaling_list_data_present_flag != 0)
                        {
                            scaling_list_data = new scaling_list_data(n);
                        }
                    }
                    amp_enabled_flag = (byte)n.reader.GetBits(1);
                    sample_adaptive_offset_enabled_flag = (byte)n.reader.GetBits(1);
                    pcm_enabled_flag = (byte)n.reader.GetBits(1);
                    // The two PCM bit depths are 4-bit fields, and every PCM value stays 0 when
                    // PCM is disabled.
                    if (pcm_enabled_flag != 0)
                    {
                        pcm_sample_bit_depth_luma_minus1 = (byte)n.reader.GetBits(4);
                        pcm_sample_bit_depth_chroma_minus1 = (byte)n.reader.GetBits(4);
                        log2_min_pcm_luma_coding_block_size_minus3 = n.reader.GetUe();
                        log2_diff_max_min_pcm_luma_coding_block_size = n.reader.GetUe();
                        pcm_loop_filter_disabled_flag = (byte)n.reader.GetBits(1);
                    }
                    num_short_term_ref_pic_sets = n.reader.GetUe();
                    // The count is checked before an array is sized from it, so a corrupt ue(v)
                    // cannot request a huge allocation; exactly 64 sets is still accepted.
                    if (num_short_term_ref_pic_sets > 64)
                        throw new System.IO.InvalidDataException("num_short_term_ref_pic_sets out of range");
                    st_ref_pic_set = new st_ref_pic_set[num_short_term_ref_pic_sets];
                    for (int stRpsIdx = 0; stRpsIdx < (int)num_short_term_ref_pic_sets; stRpsIdx++)
                    {
                        // Sets are built in index order, and each one receives its index and this
                        // SPS while reading from the same reader.
                        st_ref_pic_set[stRpsIdx] = new st_ref_pic_set(n, stRpsIdx, this);
                    }
                    long_term_ref_pics_present_flag = (byte)n.reader.GetBits(1);
                    if (long_term_ref_pics_present_flag != 0)
                    {
                        num_long_term_ref_pics_sps = n.reader.GetUe();
                        // Up to 32 long-term entries are accepted; a larger count throws before
                        // any allocation.
                        if (num_long_term_ref_pics_sps > 32)
                            throw new System.IO.InvalidDataException("num_long_term_ref_pics_sps out of range");
                        lt_ref_pic_poc_lsb_sps = new ulong[num_long_term_ref_pics_sps];
                        used_by_curr_pic_lt_sps_flag = new byte[num_long_term_ref_pics_sps];
                        for (int i = 0; i < (int)num_long_term_ref_pics_sps; i++)
                        {
                            // Each LSB field is log2_max_pic_order_cnt_lsb_minus4 + 4 bits wide; a
                            // coded value of 4 gives 8-bit fields.
                            lt_ref_pic_poc_lsb_sps[i] = n.reader.GetBits((byte)(log2_max_pic_order_cnt_lsb_minus4 + 4));
                            used_by_curr_pic_lt_sps_flag[i] = (byte)n.reader.GetBits(1);
                        }
                    }
                    sps_temporal_mvp_enabled_flag = (byte)n.reader.GetBits(1);
                    strong_intra_smoothing_enabled_flag = (byte)n.reader.GetBits(1);
                    vui_parameters_present_flag = (byte)n.reader.GetBits(1);
                    if (vui_parameters_present_flag != 0)
                    {
                        // The VUI is given the sub-layer count and reads itself from the same
                        // reader, right after the VUI presence flag.
                        vui = new vui_parameters(n, sps_max_sub_layers_minus1);
                    }
                    sps_extension_present_flag = (byte)n.reader.GetBits(1);
                    // Eight bits follow the flag: three extension flags and then a 5-bit field
                    // that is stored, but no payload is read for it here.
                    if (sps_extension_present_flag != 0)
                    {
                        sps_range_extension_flag = (byte)n.reader.GetBits(1);
                        sps_multilayer_extension_flag = (byte)n.reader.GetBits(1);
                        sps_3d_extension_flag = (byte)n.reader.GetBits(1);
                        sps_extension_5bits = (byte)n.reader.GetBits(5);
                    }
                    // Example: minus3 = 0 and diff = 3 give 0 + 3 + 3 = 6, which is a 64-sample
                    // block.
                    Log2MinCuQpDeltaSize = (int)(log2_min_luma_coding_block_size_minus3 + 3 + log2_diff_max_min_luma_coding_block_size);
                    // Ceiling division by 2^Log2MinCuQpDeltaSize. With a size of 6, a width of
                    // 1920 gives (1920 + 63) >> 6 = 30 and a height of 1080 gives (1080 + 63) >> 6
                    // = 17, so PicSizeInCtbs becomes 510. The & 31 keeps the int shift count
                    // within 0 to 31.
                    PicWidthInCtbs = (int)((int)pic_width_in_luma_samples + (1 << (Log2MinCuQpDeltaSize & 31)) - 1L) >> Log2MinCuQpDeltaSize;
                    PicHeightInCtbs = (int)((int)pic_height_in_luma_samples + (1 << (Log2MinCuQpDeltaSize & 31)) - 1L) >> Log2MinCuQpDeltaSize;
                    PicSizeInCtbs = PicWidthInCtbs * PicHeightInCtbs;
                    // Extension bodies are read in the same order as their flags: range, then
                    // multilayer, then 3D. Each is read only when its flag is 1 and otherwise
                    // stays null.
                    if (sps_range_extension_flag != 0)
                    {
                        sps_range_extension = new sps_range_extension(n);
                    }
                    if (sps_multilayer_extension_flag != 0)
                    {
                        sps_multilayer_extension = new sps_multilayer_extension(n);
                    }
                    if (sps_3d_extension_flag != 0)
                    {
                        sps_3d_extension = new sps_3d_extension(n);
                    }
                }
            }
            /// <summary>
            /// Video parameter set, parsed in bitstream order like the SPS, with the same rule for
            /// its sub-layer ordering arrays.
            /// </summary>
            class video_parameter_set_rbsp:rbsp {
                public byte vps_video_parameter_set_id;
                public byte vps_base_layer_internal_flag;
                public byte vps_base_layer_available_flag;
                public byte vps_max_layers_minus1;
                public byte vps_max_sub_layers_minus1;
                public byte vps_temporal_id_nesting_flag;
                public int vps_reserved_0xffff_16bits;
                public profile_tier_level profile_tier_level;
                public byte vps_sub_layer_ordering_info_present_flag;
                public ulong[] vps_max_dec_pic_buffering_minus1;
                public ulong[] vps_max_num_reorder_pics;
                public ulong[] vps_max_latency_increase_plus1;
                public byte vps_max_layer_id_plus1;
                public ulong vps_num_layer_sets_minus1;
                public byte[,] layer_id_included_flag;
                public byte vps_timing_info_present_flag;
                public uint vps_num_units_in_tick;
                public uint vps_time_scale;
                public byte vps_poc_proportional_to_timing_flag;
                public ulong vps_num_ticks_poc_diff_one_minus1;
                public ulong vps_num_hrd_parameters;
                public ulong[] hrd_layer_set_idx;
                public byte[] cprms_present_flag;
                public hrd_parameters[] hrd_parameters;
                public byte vps_extension_flag;
                public video_parameter_set_rbsp(nal_unit n):
                    base(n) {
                }
                public override void parse(nal_unit n) {
                    // The first 32 bits are fixed-width: 4 + 1 + 1 + 6 + 3 + 1 + 16, with the
                    // profile/tier/level structure following them.
                    vps_video_parameter_set_id = (byte)n.reader.GetBits(4);
                    vps_base_layer_internal_flag = (byte)n.reader.GetBits(1);
                    vps_base_layer_available_flag = (byte)n.reader.GetBits(1);
                    vps_max_layers_minus1 = (byte)n.reader.GetBits(6);
                    vps_max_sub_layers_minus1 = (byte)n.reader.GetBits(3);
                    vps_temporal_id_nesting_flag = (byte)n.reader.GetBits(1);
                    // The 16 reserved bits are stored as read and are not checked.
                    vps_reserved_0xffff_16bits = (int)n.reader.GetBits(16);
                    profile_tier_level = new profile_tier_level(n, 1, vps_max_sub_layers_minus1);
                    vps_sub_layer_ordering_info_present_flag = (byte)n.reader.GetBits(1);
                    vps_max_dec_pic_buffering_minus1 = new ulong[vps_max_sub_layers_minus1 + 1];
                    vps_max_num_reorder_pics = new ulong[vps_max_sub_layers_minus1 + 1];
                    vps_max_latency_increase_plus1 = new ulong[vps_max_sub_layers_minus1 + 1];
                    int istart;
                    // As in the SPS, only the last slot is read when the flag is 0, and the
                    // earlier slots stay 0.
                    if (vps_sub_layer_ordering_info_present_flag == 0)
                        istart = (int)vps_max_sub_layers_minus1;
                    else
                        istart = 0;
                    for (int i = istart; i <= vps_max_sub_layers_minus1; i++)
                    {
                        vps_max_dec_pic_buffering_minus1[i] = n.reader.GetUe();
                        vps_max_num_reorder_pics[i] = n.reader.GetUe();
                        vps_max_latency_increase_plus1[i] = n.reader.GetUe();
                    }
                    vps_max_layer_id_plus1 = (byte)n.reader.GetBits(6);
                    vps_num_layer_sets_minus1 = n.reader.GetUe();
                    // The count is checked before the two-dimensional array is sized from it,
                    // allowing up to 1024 layer sets.
                    if (vps_num_layer_sets_minus1 > 1023)
                        throw new System.IO.InvalidDataException("vps_num_layer_sets_minus1 out of range");
                    // Row 0 is allocated but never read, so layer set 0 keeps all its flags at 0.
                    // Each row has vps_max_layer_id_plus1 + 1 columns, and the inner loop fills
                    // all of them for rows 1 onward.
                    layer_id_included_flag = new byte[vps_num_layer_sets_minus1 + 1, vps_max_layer_id_plus1 + 1];
                    for (int i = 1; i <= (int)vps_num_layer_sets_minus1; i++)
                    {
                        for (int j = 0; j <= vps_max_layer_id_plus1; j++)
                        {
                            layer_id_included_flag[i,j] = (byte)n.reader.GetBits(1);
                        }
                    }
                    vps_timing_info_present_flag = (byte)n.reader.GetBits(1);
                    // Timing and HRD data are read only when this flag is 1; otherwise the HRD
                    // arrays stay null.
                    if (vps_timing_info_present_flag != 0)
                    {
                        // Both timing values are raw 32-bit unsigned fields.
                        vps_num_units_in_tick =
                            (uint)n.reader.GetBits(32);
                        vps_time_scale =
                            (uint)n.reader.GetBits(32);
                        vps_poc_proportional_to_timing_flag =
                            (byte)n.reader.GetBits(1);
                        // The tick difference is coded only when POC is proportional to timing;
                        // otherwise it stays 0.
                        if (vps_poc_proportional_to_timing_flag != 0)
                        {
                            vps_num_ticks_poc_diff_one_minus1 =
                                n.reader.GetUe();
                        }
                        vps_num_hrd_parameters =
                            n.reader.GetUe();
                        // The HRD count may equal the number of layer sets but not exceed it; for
                        // example, vps_num_layer_sets_minus1 = 0 allows at most one HRD entry.
                        if (vps_num_hrd_parameters > vps_num_layer_sets_minus1 + 1)
                            throw new System.IO.InvalidDataException("vps_num_hrd_parameters out of range");
                        hrd_layer_set_idx =
                            new ulong[vps_num_hrd_parameters];
                        cprms_present_flag =
                            new byte[vps_num_hrd_parameters];
                        hrd_parameters =
                            new hrd_parameters[vps_num_hrd_parameters];
                        for (int i = 0; i < (int)vps_num_hrd_parameters; i++)
                        {
                            hrd_layer_set_idx[i] = n.reader.GetUe();
                            // The first HRD entry has no coded flag; cprms_present_flag[0] is
                            // inferred to be 1, so it carries the common information.
                            if (i > 0)
                            {
                                cprms_present_flag[i] =
                                    (byte)n.reader.GetBits(1);
                            }
                            else
                            {
                                cprms_present_flag[i] = 1;
                            }
                            // Each HRD structure reads itself using its cprms flag and the
                            // sub-layer count, so the entries are consumed strictly in index
                            // order.
                            hrd_parameters[i] = new hrd_parameters(n, cprms_present_flag[i], vps_max_sub_layers_minus1);
                        }
                    }
                    // Only the extension flag is read; no VPS extension data is parsed after it.
                    vps_extension_flag =
                        (byte)n.reader.GetBits(1);
                }
            }
            /// <summary>
            /// Base class for the SEI structures. Its constructor stores vui before calling the
            /// abstract parse, so an override can use vui during construction. Because parse runs
            /// from the base constructor, a derived constructor body executes only after parsing
            /// has finished.
            /// </summary>
            abstract class rbsp_with_vui
            {
                protected vui_parameters vui;
                public abstract void parse(nal_unit n);
                public rbsp_with_vui(nal_unit n, vui_parameters vui)
                {
                    this.vui = vui;
                    parse(n);
                }
            }
            partial class sei_rbsp:rbsp_with_vui
            {
                /// <summary>
                /// Set to true together with the other copied values when the first picture-timing
                /// message is found.
                /// </summary>
                public bool filler_rbsp;
                public bool uses_pic_struct;
                public ulong max_sei_buffering_period;
                public ulong max_sei_buffering_picture;
                public byte max_sei_payload_type;
                /// <summary>
                /// Stays null when the reader has nothing to read as parse starts.
                /// </summary>
                public List<sei_message> sei_messages;
                public sei_rbsp(nal_unit n, vui_parameters vui)
                    : base(n, vui)
                {
                }
                /// <summary>
                /// Collects SEI messages until MoreRbspData is false or fewer than 8 bits remain.
                /// The buffering flag makes sure only the first message with picture-timing data is
                /// copied into the fields above. A UeofException from any nested read ends parsing
                /// without an error and keeps the messages added so far.
                /// </summary>
                public override void parse(nal_unit n)
                {
                    if (!n.reader.CanRead())
                        return;
                    sei_messages = new List<sei_message>();
                    bool buffering = true;
                    try
                    {
                        do
                        {
                            // The message's constructor runs its parse, which consumes the header
                            // and then either the timing payload or the skipped payload bytes.
                            sei_message new_message = new sei_message(n, vui);
                            if (buffering && new_message.pic_timing_sei != null)
                            {
                                filler_rbsp = true;
                                // Stored one greater than the value in the timing message.
                                max_sei_buffering_period = new_message.pic_timing_sei.max_sei_buffering_period + 1;
                                max_sei_buffering_picture = new_message.pic_timing_sei.max_sei_buffering_picture;
                                uses_pic_struct = new_message.pic_timing_sei.uses_pic_struct;
                                max_sei_payload_type = new_message.pic_timing_sei.picture_struct;
                                buffering = false;
                            }
                            sei_messages.Add(new_message);
                            // A message header needs at least one byte, so fewer than 8 remaining
                            // bits ends the loop before MoreRbspData is checked.
                            if (!n.reader.CanRead(8))
                            {
                                return;
                            }
                        } while (n.reader.MoreRbspData);
                    }
                    catch (UeofException)
                    {
                    }
                }
                public partial class sei_message : rbsp_with_vui
                {
                    public buffering_period buffering_period_sei;
                    /// <summary>
                    /// Set only for payload type 1, which is parsed with the VUI passed through.
                    /// </summary>
                    public pic_timing pic_timing_sei;
                    public sei_message(nal_unit n, vui_parameters vui)
                        : base(n, vui)
                    {
                    }
                    /// <summary>
                    /// Reads the SEI header as two ff-coded values: each byte is added to a running
                    /// sum, and another byte follows while the byte is 0xFF, so FF FF 05 gives 255
                    /// + 255 + 5 = 515. If fewer than 8 bits remain at any byte, the method returns
                    /// and both payload fields stay null.
                    /// </summary>
                    public override void parse(nal_unit n)
                    {
                        byte ff_byte;
                        int payloadType = 0;
                        do
                        {
                            if (!n.reader.CanRead(8))
                            {
                                return;
                            }
                            ff_byte = (byte)n.reader.GetBits(8);
                            payloadType += ff_byte;
                        } while (ff_byte == 0xff);
                        int payloadSize = 0;
                        do
                        {
                            if (!n.reader.CanRead(8))
                            {
                                return;
                            }
                            ff_byte = (byte)n.reader.GetBits(8);
                            payloadSize += ff_byte;
                        } while (ff_byte == 0xff);

                        int payload_type = payloadType;
                        // Type 1 goes to pic_timing, which reads from the reader itself. Every
                        // other type, including 0, is skipped by payloadSize * 8 bits, so the
                        // reader lands on the next message header.
                        switch (payload_type)
                        {
                            case (0):
                                n.reader.SkipBits(payloadSize * 8);
                                break;
                            case (1):
                                pic_timing_sei = new pic_timing(n, vui);
                                break;
                            default:
                                n.reader.SkipBits(payloadSize * 8);
                                break;
                        }

                    }
                    public partial class buffering_period : rbsp_with_vui
                    {
                        public ulong max_sei_buffering_period;
                        public byte max_sei_payload_type;
                        public ulong max_sei_buffering_picture;
                        public ulong max_sei_buffering_offset;
                        public byte max_sei_nal_type;
                        public ulong seq_parameter_set_id;
                        public ulong[] initial_cpb_removal_delay;
                        public ulong[] initial_cpb_removal_delay_offset;
                        public ulong[] initial_cpb_removal_delay_length_minus1;
                        public ulong[] initial_alt_cpb_removal_delay;
                        public ulong[] initial_alt_cpb_removal_delay_offset;
                        public ulong[] alt_cpb_delay_offset_length;
                        public ulong[] use_alt_cpb_params;
                        public ulong[] alt_cpb_removal_delay_length_minus1;
                        private byte picture_struct;
                        /// <summary>
                        /// Construction runs parse through the rbsp_with_vui constructor after vui
                        /// has been stored.
                        /// </summary>
                        public buffering_period(nal_unit n, vui_parameters vui)
                            : base(n, vui)
                        {
                        }
                    }
                }
            }
        }
    }
}
