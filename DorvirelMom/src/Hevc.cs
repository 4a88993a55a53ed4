/*
 * Parses HEVC (H.265) parameter-set substructures from a NAL unit's bit reader:
 * profile/tier/level, scaling lists, HRD and sub-layer HRD parameters, short-term reference
 * picture sets, VUI and the SPS range extension flags. Every parser reads sequentially from
 * nu.bits through GetBits, GetUe and GetSe, so the reader position is shared state and fields must
 * be consumed in exactly the order written here. sub_layer_hrd_parameters, st_ref_pic_set,
 * hrd_parameters and vui_parameters parse inside their constructors through a matching method
 * ending in an underscore, and their process_funcs overrides are empty. scaling_list_data instead
 * allocates in its constructor and reads in process_funcs. vui_parameters builds hrd_parameters,
 * which builds sub_layer_hrd_parameters, and st_ref_pic_set can predict from earlier sets held by
 * the SPS.
 */
using System;
using System.Linq;

namespace Dorvirel.Mom
{
    public partial class Hevc : MediaFile
    {
        private partial class video_sequence
        {
            //7.3.3 Profile, tier and level syntax
            #region profile_tier_levelc
            public partial class profile_tier_level : rbsp
            {
                /// <summary>
                /// Reads profile_tier_level in bitstream order; the caller supplies whether the
                /// general profile block is present and the sub-layer count minus one. With
                /// ProfilePresentFlag 0 only the level and the sub-layer part are read, and the
                /// general_* fields keep their existing values. When present, the general block
                /// takes 88 bits before the level: 2+1+5 bits, 32 compatibility flags, 4 source
                /// flags, 43 constraint or reserved bits and one final bit.
                /// </summary>
                public void profile_tier_level_(nal_unit nu, byte ProfilePresentFlag, byte MaxNumSubLayersMinus1)
                {
                    if (ProfilePresentFlag != 0)
                    {
                        general_profile_space = (byte)nu.bits.GetBits(2);
                        general_tier_flag = (byte)nu.bits.GetBits(1);
                        general_profile_idc = (byte)nu.bits.GetBits(5);
                        // One bit per profile index 0..31; the conditions below test particular
                        // indices of this array alongside general_profile_idc itself.
                        for (int i = 0; i < 32; i++)
                        {
                            general_profile_compatibility_flag[i] = (byte)nu.bits.GetBits(1);
                        }
                        general_progressive_source_flag = (byte)nu.bits.GetBits(1);
                        general_interlaced_source_flag = (byte)nu.bits.GetBits(1);
                        general_non_packed_constraint_flag = (byte)nu.bits.GetBits(1);
                        general_frame_only_constraint_flag = (byte)nu.bits.GetBits(1);
                        // Either branch consumes exactly 43 bits, nine 1-bit constraint flags plus
                        // 34 reserved bits or 43 reserved bits at once, so the reader position
                        // after this block is the same whatever the profile.
                        if ((general_profile_idc == 4) || (general_profile_compatibility_flag[4] != 0) ||
                            (general_profile_idc == 5) || (general_profile_compatibility_flag[5] != 0) ||
                            (general_profile_idc == 6) || (general_profile_compatibility_flag[6] != 0) ||
                            (general_profile_idc == 7) || (general_profile_compatibility_flag[7] != 0))
                        {
                            general_max_12bit_constraint_flag = (byte)nu.bits.GetBits(1);
                            general_max_10bit_constraint_flag = (byte)nu.bits.GetBits(1);
                            general_max_8bit_constraint_flag = (byte)nu.bits.GetBits(1);
                            general_max_422chroma_constraint_flag = (byte)nu.bits.GetBits(1);
                            general_max_420chroma_constraint_flag = (byte)nu.bits.GetBits(1);
                            general_max_monochrome_constraint_flag = (byte)nu.bits.GetBits(1);
                            general_intra_constraint_flag = (byte)nu.bits.GetBits(1);
                            general_one_picture_only_constraint_flag = (byte)nu.bits.GetBits(1);
                            general_lower_bit_rate_constraint_flag = (byte)nu.bits.GetBits(1);
                            general_reserved_zero_34bits = nu.bits.GetBits(34);
                        }
                        else
                        {
                            general_reserved_zero_43bits = nu.bits.GetBits(43);
                        }
                        // The trailing bit is stored as general_inbld_flag for profile idc 1 to 5
                        // or when any of compatibility flags 1 to 5 is set, and as the reserved
                        // bit otherwise; one bit is read either way.
                        if ((general_profile_idc >= 1 && general_profile_idc <= 5) ||
                            (general_profile_compatibility_flag[1] != 0 || general_profile_compatibility_flag[2] != 0 ||
                             general_profile_compatibility_flag[3] != 0 || general_profile_compatibility_flag[4] != 0 ||
                             general_profile_compatibility_flag[5] != 0))
                        {
                            general_inbld_flag = (byte)nu.bits.GetBits(1);
                        }
                        else
                        {
                            general_reserved_zero_bit = (byte)nu.bits.GetBits(1);
                        }
                    }
                    // The 8-bit level is read whether or not the profile block was present.
                    general_level_idc = (byte)nu.bits.GetBits(8);
                    // One entry per sub-layer below the highest; with MaxNumSubLayersMinus1 of 0
                    // these arrays are empty and the loop reads nothing.
                    sub_layer_profile_present_flag = new byte[MaxNumSubLayersMinus1];
                    sub_layer_level_present_flag = new byte[MaxNumSubLayersMinus1];
                    for (int i = 0; i < MaxNumSubLayersMinus1; i++)
                    {
                        sub_layer_profile_present_flag[i] = (byte)nu.bits.GetBits(1);
                        sub_layer_level_present_flag[i] = (byte)nu.bits.GetBits(1);
                    }
                    // Pads the two-bit presence pairs out to eight slots. Example:
                    // MaxNumSubLayersMinus1 = 2 reads 4 flag bits above plus 6 slots × 2 = 12
                    // padding bits, 16 bits in all. With 0 neither flags nor padding are read.
                    if (MaxNumSubLayersMinus1 > 0)
                    {
                        for (int i = MaxNumSubLayersMinus1; i < 8; i++)
                        {
                            nu.bits.GetBits(2);
                        }
                    }
                    // Per-sub-layer arrays are allocated only for at least one sub-layer; with 0
                    // the loop below never runs, so they are never indexed.
                    if (MaxNumSubLayersMinus1 > 0)
                    {
                        sub_layer_profile_space = new byte[(int)MaxNumSubLayersMinus1];
                        sub_layer_tier_flag = new byte[(int)MaxNumSubLayersMinus1];
                        sub_layer_profile_idc = new byte[(int)MaxNumSubLayersMinus1];
                        sub_layer_profile_compatibility_flag = new byte[(int)MaxNumSubLayersMinus1, 32];
                        sub_layer_progressive_source_flag = new byte[(int)MaxNumSubLayersMinus1];
                        sub_layer_interlaced_source_flag = new byte[(int)MaxNumSubLayersMinus1];
                        sub_layer_non_packed_constraint_flag = new byte[(int)MaxNumSubLayersMinus1];
                        sub_layer_frame_only_constraint_flag = new byte[(int)MaxNumSubLayersMinus1];
                        sub_layer_max_12bit_constraint_flag = new byte[(int)MaxNumSubLayersMinus1];
                        sub_layer_max_10bit_constraint_flag = new byte[(int)MaxNumSubLayersMinus1];
                        sub_layer_max_8bit_constraint_flag = new byte[(int)MaxNumSubLayersMinus1];
                        sub_layer_max_422chroma_constraint_flag = new byte[(int)MaxNumSubLayersMinus1];
                        sub_layer_max_420chroma_constraint_flag = new byte[(int)MaxNumSubLayersMinus1];
                        sub_layer_max_monochrome_constraint_flag = new byte[(int)MaxNumSubLayersMinus1];
                        sub_layer_intra_constraint_flag = new byte[(int)MaxNumSubLayersMinus1];
                        sub_layer_one_picture_only_constraint_flag = new byte[(int)MaxNumSubLayersMinus1];
                        sub_layer_lower_bit_rate_constraint_flag = new byte[(int)MaxNumSubLayersMinus1];
                        sub_layer_inbld_flag = new byte[(int)MaxNumSubLayersMinus1];
                        sub_layer_reserved_zero_bit = new byte[(int)MaxNumSubLayersMinus1];
                        sub_layer_level_idc = new byte[(int)MaxNumSubLayersMinus1];
                    }
                    // Each sub-layer repeats the general profile layout only when its profile flag
                    // is set, then reads its 8-bit level only when its level flag is set; absent
                    // entries stay 0.
                    for (int i = 0; i < MaxNumSubLayersMinus1; i++)
                    {
                        if (sub_layer_profile_present_flag[i] != 0)
                        {
                            sub_layer_profile_space[i] = (byte)nu.bits.GetBits(2);
                            sub_layer_tier_flag[i] = (byte)nu.bits.GetBits(1);
                            sub_layer_profile_idc[i] = (byte)nu.bits.GetBits(5);
                            for (int j = 0; j < 32; j++)
                            {
                                sub_layer_profile_compatibility_flag[i, j] = (byte)nu.bits.GetBits(1);
                            }
                            sub_layer_progressive_source_flag[i] = (byte)nu.bits.GetBits(1);
                            sub_layer_interlaced_source_flag[i] = (byte)nu.bits.GetBits(1);
                            sub_layer_non_packed_constraint_flag[i] = (byte)nu.bits.GetBits(1);
                            sub_layer_frame_only_constraint_flag[i] = (byte)nu.bits.GetBits(1);
                            // Same 43-bit split as the general block; the 34 or 43 reserved bits
                            // are read and discarded rather than stored.
                            if ((sub_layer_profile_idc[i] == 4) || (sub_layer_profile_compatibility_flag[i, 4] != 0) ||
                                (sub_layer_profile_idc[i] == 5) || (sub_layer_profile_compatibility_flag[i, 5] != 0) ||
                                (sub_layer_profile_idc[i] == 6) || (sub_layer_profile_compatibility_flag[i, 6] != 0) ||
                                (sub_layer_profile_idc[i] == 7) || (sub_layer_profile_compatibility_flag[i, 7] != 0))
                            {
                                sub_layer_max_12bit_constraint_flag[i] = (byte)nu.bits.GetBits(1);
                                sub_layer_max_10bit_constraint_flag[i] = (byte)nu.bits.GetBits(1);
                                sub_layer_max_8bit_constraint_flag[i] = (byte)nu.bits.GetBits(1);
                                sub_layer_max_422chroma_constraint_flag[i] = (byte)nu.bits.GetBits(1);
                                sub_layer_max_420chroma_constraint_flag[i] = (byte)nu.bits.GetBits(1);
                                sub_layer_max_monochrome_constraint_flag[i] = (byte)nu.bits.GetBits(1);
                                sub_layer_intra_constraint_flag[i] = (byte)nu.bits.GetBits(1);
                                sub_layer_one_picture_only_constraint_flag[i] = (byte)nu.bits.GetBits(1);
                                sub_layer_lower_bit_rate_constraint_flag[i] = (byte)nu.bits.GetBits(1);
                                nu.bits.GetBits(34);
                            }
                            else
                            {
                                nu.bits.GetBits(43);
                            }
                            if ((sub_layer_profile_idc[i] >= 1 && sub_layer_profile_idc[i] <= 5) ||
                                (sub_layer_profile_compatibility_flag[i, 1] != 0 || sub_layer_profile_compatibility_flag[i, 2] != 0 ||
                                 sub_layer_profile_compatibility_flag[i, 3] != 0 || sub_layer_profile_compatibility_flag[i, 4] != 0 ||
                                 sub_layer_profile_compatibility_flag[i, 5] != 0))
                            {
                                sub_layer_inbld_flag[i] = (byte)nu.bits.GetBits(1);
                            }
                            else
                            {
                                sub_layer_reserved_zero_bit[i] = (byte)nu.bits.GetBits(1);
                            }
                        }
                        // Level presence is independent of profile presence, so a sub-layer can
                        // carry a level without a profile or the reverse.
                        if (sub_layer_level_present_flag[i] != 0)
                        {
                            sub_layer_level_idc[i] = (byte)nu.bits.GetBits(8);
                        }
                    }
                }
            }
            #endregion
            //7.3.4 Scaling list data syntax
            #region scaling_list_data
            public class scaling_list_data : rbsp
            {
                /// <summary>
                /// Indexed [sizeId, matrixId]; 1 means explicit coefficients follow, 0 means only a
                /// prediction delta is read.
                /// </summary>
                public byte[,] scaling_list_pred_mode_flag;
                /// <summary>
                /// Read only when the pred-mode flag is 0; the referenced matrix is not copied into
                /// ScalingList by this class.
                /// </summary>
                public ulong[,] scaling_list_pred_matrix_id_delta;
                /// <summary>
                /// Indexed by sizeId - 2, so only rows 0 and 1 (sizeIds 2 and 3) are ever written;
                /// rows 2 and 3 stay 0.
                /// </summary>
                public long[,] scaling_list_dc_coef_delta;
                /// <summary>
                /// Holds just the most recent delta, overwritten for every coefficient read.
                /// </summary>
                public long scaling_list_delta_coef;
                /// <summary>
                /// Indexed [sizeId, matrixId, coefficient] with up to 64 coefficients each;
                /// predicted matrices and sizeId 3 matrices other than 0 and 3 keep 0.
                /// </summary>
                public int[,,] ScalingList;
                /// <summary>
                /// Only allocates storage; process_funcs does the reading and must run before any
                /// array is inspected.
                /// </summary>
                public scaling_list_data(nal_unit nu) : base(nu)
                {
                    scaling_list_pred_mode_flag = new byte[4, 6];
                    scaling_list_pred_matrix_id_delta = new ulong[4, 6];
                    scaling_list_dc_coef_delta = new long[4, 6];
                    ScalingList = new int[4, 6, 64];
                }
                public override void process_funcs(nal_unit nu)
                {
                    for (int sizeId = 0; sizeId < 4; sizeId++)
                    {
                        // For sizeId 3 matrixId steps by 3, visiting only 0 and 3; the smaller
                        // sizes visit all six matrices.
                        for (int matrixId = 0; matrixId < 6; matrixId += (sizeId == 3) ? 3 : 1)
                        {
                            scaling_list_pred_mode_flag[sizeId, matrixId] = (byte)nu.bits.GetBits(1);
                            if (scaling_list_pred_mode_flag[sizeId, matrixId] == 0)
                            {
                                // A predicted matrix reads only this delta, so its ScalingList
                                // entries keep their previous values, 0 on a fresh object.
                                scaling_list_pred_matrix_id_delta[sizeId, matrixId] = nu.bits.GetUe();
                            }
                            else
                            {
                                long nextCoef = 8;
                                // Coefficient count per matrix: sizeId 0 gives 1 << 4 = 16, sizeId
                                // 1 gives 1 << 6 = 64, sizeIds 2 and 3 give 256 and 1024, both
                                // capped to 64.
                                long coefNum = Math.Min(64, (1 << (4 + (sizeId << 1))));
                                // The two larger sizes send a signed DC delta first, and the
                                // running coefficient starts from that delta plus 8 instead of
                                // plain 8.
                                if (sizeId > 1)
                                {
                                    scaling_list_dc_coef_delta[sizeId - 2, matrixId] = nu.bits.GetSe();
                                    nextCoef = scaling_list_dc_coef_delta[sizeId - 2, matrixId] + 8;
                                }
                                for (int i = 0; i < coefNum; i++)
                                {
                                    scaling_list_delta_coef = nu.bits.GetSe();
                                    // Each coefficient is the previous value plus a signed delta,
                                    // wrapped into 0..255. Example: nextCoef 8 with delta -10
                                    // gives (8 - 10 + 256) % 256 = 254; the added 256 keeps a
                                    // slightly negative sum from leaving a negative remainder
                                    // under C#'s %.
                                    nextCoef = (nextCoef + scaling_list_delta_coef + 256) % 256;
                                    ScalingList[sizeId, matrixId, i] = (int)nextCoef;
                                }
                            }
                        }
                    }
                }
            }
            #endregion
            #region sub_layer_hrd_parameters
            /// <summary>
            /// Reads per-CPB bit rate and buffer size values for one sub-layer; hrd_parameters
            /// builds one for NAL and one for VCL parameters when each is flagged.
            /// </summary>
            public class sub_layer_hrd_parameters : rbsp
            {
                public ulong[] bit_rate_value_minus1;
                public ulong[] cpb_size_value_minus1;
                public ulong[] cpb_size_du_value_minus1;
                public ulong[] bit_rate_du_value_minus1;
                public byte[] cbr_flag;
                /// <summary>
                /// Parses immediately; the base is built without the NAL unit, so all reading
                /// happens in sub_layer_hrd_parameters_.
                /// </summary>
                public sub_layer_hrd_parameters(nal_unit nu, int i, int CpbCnt, Boolean sub_pic_hrd_params_present_flag) : base()
                {
                    sub_layer_hrd_parameters_(nu, i, CpbCnt, sub_pic_hrd_params_present_flag);
                }
                /// <summary>
                /// The constructor already parsed everything, so this override reads nothing.
                /// </summary>
                public override void process_funcs(nal_unit nu)
                {
                }
                public void sub_layer_hrd_parameters_(nal_unit nu, int i, int CpbCnt, Boolean sub_pic_hrd_params_present_flag)
                {
                    // CpbCnt is a minus-one count, so arrays hold CpbCnt + 1 entries and the loop
                    // bound is inclusive; CpbCnt 0 still reads one CPB specification.
                    bit_rate_value_minus1 = new ulong[CpbCnt + 1];
                    cpb_size_value_minus1 = new ulong[CpbCnt + 1];
                    cpb_size_du_value_minus1 = new ulong[CpbCnt + 1];
                    bit_rate_du_value_minus1 = new ulong[CpbCnt + 1];
                    cbr_flag = new byte[CpbCnt + 1];
                    for (int SchedSelIdx = 0; SchedSelIdx <= CpbCnt; SchedSelIdx++)
                    {
                        bit_rate_value_minus1[SchedSelIdx] = nu.bits.GetUe();
                        cpb_size_value_minus1[SchedSelIdx] = nu.bits.GetUe();
                        // The two DU values are read only with sub-picture parameters, otherwise
                        // those entries stay 0. Each entry reads bit rate, size, the optional DU
                        // size and DU rate, then cbr_flag.
                        if (sub_pic_hrd_params_present_flag)
                        {
                            cpb_size_du_value_minus1[SchedSelIdx] = nu.bits.GetUe();
                            bit_rate_du_value_minus1[SchedSelIdx] = nu.bits.GetUe();
                        }
                        cbr_flag[SchedSelIdx] = (byte)nu.bits.GetBits(1);
                    }
                }
            }
            #endregion
            //7.3.7 Short-term reference picture set syntax
            #region st_ref_pic_set
            public class st_ref_pic_set : rbsp
            {
                /// <summary>
                /// All delta POCs of the set share one array: negative deltas first, non-negative
                /// ones after them, up to 32 entries.
                /// </summary>
                public int[] DeltaPocS0;
                /// <summary>
                /// Total entries in DeltaPocS0; a later set predicting from this one iterates over
                /// this count plus one.
                /// </summary>
                public uint NumDeltaPocs;
                /// <summary>
                /// Count of leading negative entries in DeltaPocS0; the remaining NumDeltaPocs
                /// minus this are the non-negative ones.
                /// </summary>
                public uint NumNegativePics;
                /// <summary>
                /// Parallel to DeltaPocS0: one used-by-current-picture flag per entry, moved
                /// together with its delta whenever entries are reordered.
                /// </summary>
                public uint[] used_by_curr_pic_s0_flag;
                /// <summary>
                /// stRpsIdx is this set's index, and sps.st_ref_pic_set supplies the earlier sets
                /// used for prediction. Both arrays are allocated before parsing because either
                /// path writes into them.
                /// </summary>
                public st_ref_pic_set(nal_unit nu, int stRpsIdx, seq_parameter_set_rbsp sps) : base()
                {
                    DeltaPocS0 = new int[32];
                    used_by_curr_pic_s0_flag = new uint[32];
                    st_ref_pic_set_(nu, stRpsIdx, sps);
                }
                public override void process_funcs(nal_unit nu)
                {
                }
                /// <summary>
                /// Builds a short-term reference picture set either by predicting from an earlier
                /// set (prediction flag 1) or from explicit negative and positive delta lists.
                /// Index 0 never reads the prediction flag, so the first set is always coded
                /// explicitly.
                /// </summary>
                public void st_ref_pic_set_(nal_unit nu, int stRpsIdx, seq_parameter_set_rbsp sps)
                {
                    int j, i;
                    st_ref_pic_set[] listST;
                    listST = sps.st_ref_pic_set;
                    st_ref_pic_set refRps;
                    int RPSIdx = 0;
                    int pos_n = 0;
                    int neg_n = 0;
                    byte inter_ref_pic_set_prediction_flag = 0;
                    byte used_by_curr_pic_flag = 0;
                    if (stRpsIdx != 0)
                    {
                        inter_ref_pic_set_prediction_flag = (byte)nu.bits.GetBits(1);
                    }
                    if (inter_ref_pic_set_prediction_flag != 0)
                    {
                        // When stRpsIdx equals the list length, the reference set is chosen by a
                        // coded delta counted back from the end: length 4 and coded value 0 give
                        // 1, selecting listST[3]. Otherwise the immediately preceding set is the
                        // reference.
                        if (stRpsIdx == listST.Length)
                        {
                            uint delta_idx_minus1 = (uint)nu.bits.GetUe() + 1;
                            refRps = listST[listST.Length - delta_idx_minus1];
                        }
                        else
                        {
                            refRps = listST[stRpsIdx - 1];
                        }
                        var delta_rps_sign = (uint)nu.bits.GetBits(1);
                        var abs_delta_rps_minus1 = (uint)nu.bits.GetUe() + 1;
                        // Turns sign and magnitude into a signed offset: sign 1 and magnitude 3
                        // give (1 - 2) × 3 = -3; sign 0 gives +3.
                        var deltaRps = (1 - ((int)delta_rps_sign << 1)) * (int)abs_delta_rps_minus1;
                        // Visits every reference entry plus one extra at j == NumDeltaPocs, which
                        // stands for the reference picture itself and whose delta is deltaRps
                        // alone.
                        for (j = 0; j <= (long)refRps.NumDeltaPocs; j++)
                        {
                            // The first bit is stored in the next output slot; when it is 0 a
                            // second bit is read, and the entry is kept if either bit is 1.
                            var ref_idc = used_by_curr_pic_s0_flag[RPSIdx] = (byte)nu.bits.GetBits(1);
                            if (ref_idc == 0)
                            {
                                used_by_curr_pic_flag = (byte)nu.bits.GetBits(1);
                            }
                            // A kept entry's delta is the reference delta shifted by deltaRps:
                            // reference -2 with deltaRps -3 gives -5. Kept entries are packed from
                            // index 0 and counted as negative or non-negative.
                            if (ref_idc != 0 || used_by_curr_pic_flag != 0)
                            {
                                int deltaPoc;
                                if (j < (long)refRps.NumDeltaPocs)
                                {
                                    deltaPoc = deltaRps + refRps.DeltaPocS0[j];
                                }
                                else
                                {
                                    deltaPoc = deltaRps;
                                }
                                DeltaPocS0[RPSIdx] = deltaPoc;
                                if (deltaPoc < 0)
                                {
                                    neg_n++;
                                }
                                else
                                {
                                    pos_n++;
                                }
                                RPSIdx = RPSIdx + 1;
                            }
                        }
                        // The counts come from the entries actually kept, not from the reference
                        // set's counts.
                        NumDeltaPocs = (uint)RPSIdx;
                        NumNegativePics = (uint)neg_n;
                        int temp;
                        uint tempRef;
                        int teint;
                        // Insertion sort into ascending delta order, carrying each flag with its
                        // delta; afterwards every negative delta precedes the non-negative ones.
                        if (NumDeltaPocs != 0)
                        {
                            for (j = 1; j < (long)NumDeltaPocs; j++)
                            {
                                temp = DeltaPocS0[j];
                                tempRef = used_by_curr_pic_s0_flag[j];
                                for (i = j - 1; i >= 0; i--)
                                {
                                    teint = DeltaPocS0[i];
                                    if (temp < teint)
                                    {
                                        DeltaPocS0[i + 1] = teint;
                                        used_by_curr_pic_s0_flag[i + 1] = used_by_curr_pic_s0_flag[i];
                                        DeltaPocS0[i] = (int)temp;
                                        used_by_curr_pic_s0_flag[i] = tempRef;
                                    }
                                }
                            }
                        }
                        // Reverses the negative prefix so it runs from closest to farthest: -5,
                        // -3, -1 becomes -1, -3, -5. Runs only for two or more negatives; with
                        // three, just indices 0 and 2 swap.
                        if ((NumNegativePics >> 1) != 0)
                        {
                            i = (int)NumNegativePics - 1;
                            for (j = 0; j < (long)(NumNegativePics >> 1); j++)
                            {
                                temp = DeltaPocS0[j];
                                tempRef = used_by_curr_pic_s0_flag[j];
                                DeltaPocS0[j] = DeltaPocS0[i];
                                used_by_curr_pic_s0_flag[j] = used_by_curr_pic_s0_flag[i];
                                DeltaPocS0[i] = (int)temp;
                                used_by_curr_pic_s0_flag[i] = tempRef;
                                i--;
                            }
                        }
                    }
                    else
                    {
                        // Explicit coding: the negative and positive counts come first, then each
                        // picture's delta and flag.
                        NumNegativePics = (uint)nu.bits.GetUe();
                        uint num_positive_pics = (uint)nu.bits.GetUe();
                        // A count of 16 or more returns here, after only NumNegativePics has been
                        // assigned; NumDeltaPocs keeps its previous value and no delta bits are
                        // read, which also keeps writes within the 32-entry arrays.
                        if ((NumNegativePics >= 16) || (num_positive_pics >= 16))
                        {
                            return;
                        }
                        NumDeltaPocs = NumNegativePics + num_positive_pics;
                        if (NumDeltaPocs > 0)
                        {
                            int prev = 0;
                            // Negative deltas accumulate downward from 0: coded values 0 and 1
                            // become steps 1 and 2, stored as -1 then -3.
                            for (i = 0; i < (long)NumNegativePics; i++)
                            {
                                int delta_poc_s0_minus1 = (int)nu.bits.GetUe() + 1;
                                prev -= delta_poc_s0_minus1;
                                DeltaPocS0[i] = prev;
                                used_by_curr_pic_s0_flag[i] = (byte)nu.bits.GetBits(1);
                            }
                            prev = 0;
                            // Positive deltas restart from 0, accumulate upward and are placed
                            // right after the negatives at NumNegativePics + i.
                            for (i = 0; i < (long)num_positive_pics; i++)
                            {
                                int delta_poc_s1_minus1 = (int)nu.bits.GetUe() + 1;
                                prev += delta_poc_s1_minus1;
                                DeltaPocS0[NumNegativePics + i] = prev;
                                used_by_curr_pic_s0_flag[NumNegativePics + i] = (byte)nu.bits.GetBits(1);
                            }
                        }
                    }
                }
            }
            #endregion

            #region hrd_parameters
            /// <summary>
            /// Parses hypothetical reference decoder timing and buffer parameters; vui_parameters
            /// constructs it with commonInfPresentFlag 1.
            /// </summary>
            public class hrd_parameters : rbsp
            {
                public byte nal_hrd_parameters_present_flag;
                public byte vcl_hrd_parameters_present_flag;
                public byte sub_pic_hrd_params_present_flag;
                public byte tick_divisor_minus2;
                public byte du_cpb_removal_delay_increment_length_minus1;
                public byte sub_pic_cpb_params_in_pic_timing_sei_flag;
                public byte du_cpb_output_delay_length_minus1;
                public byte bit_rate_scale;
                public byte cpb_size_scale;
                public byte cpb_size_du_scale;
                public byte initial_cpb_removal_delay_length_minus1;
                public byte au_cpb_removal_delay_length_minus1;
                public byte dpb_output_delay_length_minus1;
                /// <summary>
                /// Per-sub-layer arrays, each sized maxNumSubLayersMinus1 + 1 during parsing.
                /// </summary>
                public byte[] fixed_pic_rate_general_flag;
                public byte[] fixed_pic_rate_within_cvs_flag;
                public ulong[] elemental_duration_in_tc_minus1;
                public byte[] low_delay_hrd_flag;
                public ulong[] cpb_cnt_minus1;
                /// <summary>
                /// Each loop iteration replaces these, so after parsing they hold the NAL and VCL
                /// parameters of the last sub-layer reached.
                /// </summary>
                public sub_layer_hrd_parameters sub_layer_hrd_parameters1;
                public sub_layer_hrd_parameters sub_layer_hrd_parameters2;
                /// <summary>
                /// Parses in the constructor; the base is built without the NAL unit.
                /// </summary>
                public hrd_parameters(nal_unit nu, int commonInfPresentFlag, int maxNumSubLayersMinus1) : base()
                {
                    hrd_parameters_(nu, commonInfPresentFlag, maxNumSubLayersMinus1);
                }
                public override void process_funcs(nal_unit nu)
                {
                }
                public void hrd_parameters_(nal_unit nu, int commonInfPresentFlag, int maxNumSubLayersMinus1)
                {
                    // With commonInfPresentFlag 0 the common block is skipped and its fields stay
                    // 0, which also disables the NAL and VCL sub-layer reads below.
                    if (commonInfPresentFlag != 0)
                    {
                        nal_hrd_parameters_present_flag = (byte)nu.bits.GetBits(1);
                        vcl_hrd_parameters_present_flag = (byte)nu.bits.GetBits(1);
                        // Sub-picture settings, scales and delay lengths are read only if at least
                        // one of the NAL or VCL parameter sets follows.
                        if ((nal_hrd_parameters_present_flag != 0) || (vcl_hrd_parameters_present_flag != 0))
                        {
                            sub_pic_hrd_params_present_flag = (byte)nu.bits.GetBits(1);
                            if (sub_pic_hrd_params_present_flag != 0)
                            {
                                tick_divisor_minus2 = (byte)nu.bits.GetBits(8);
                                du_cpb_removal_delay_increment_length_minus1 = (byte)nu.bits.GetBits(5);
                                sub_pic_cpb_params_in_pic_timing_sei_flag = (byte)nu.bits.GetBits(1);
                                du_cpb_output_delay_length_minus1 = (byte)nu.bits.GetBits(5);
                            }
                            bit_rate_scale = (byte)nu.bits.GetBits(4);
                            cpb_size_scale = (byte)nu.bits.GetBits(4);
                            if (sub_pic_hrd_params_present_flag != 0)
                            {
                                cpb_size_du_scale = (byte)nu.bits.GetBits(4);
                            }
                            initial_cpb_removal_delay_length_minus1 = (byte)nu.bits.GetBits(5);
                            au_cpb_removal_delay_length_minus1 = (byte)nu.bits.GetBits(5);
                            dpb_output_delay_length_minus1 = (byte)nu.bits.GetBits(5);
                        }
                    }
                    // Every sub-layer up to and including the highest gets timing data, hence
                    // maxNumSubLayersMinus1 + 1 entries.
                    fixed_pic_rate_general_flag = new byte[maxNumSubLayersMinus1 + 1];
                    fixed_pic_rate_within_cvs_flag = new byte[maxNumSubLayersMinus1 + 1];
                    elemental_duration_in_tc_minus1 = new ulong[maxNumSubLayersMinus1 + 1];
                    low_delay_hrd_flag = new byte[maxNumSubLayersMinus1 + 1];
                    cpb_cnt_minus1 = new ulong[maxNumSubLayersMinus1 + 1];
                    for (int i = 0; i <= maxNumSubLayersMinus1; i++)
                    {
                        fixed_pic_rate_general_flag[i] = (byte)nu.bits.GetBits(1);
                        // The within-CVS flag is read only when the general fixed-rate flag is 0;
                        // with the general flag set it stays 0, yet the condition below still
                        // takes the fixed-rate path.
                        if (fixed_pic_rate_general_flag[i] == 0)
                        {
                            fixed_pic_rate_within_cvs_flag[i] = (byte)nu.bits.GetBits(1);
                        }
                        // Fixed-rate sub-layers read a tick duration and leave low_delay_hrd_flag
                        // 0; the rest read the low-delay flag instead.
                        if ((fixed_pic_rate_general_flag[i] != 0) || (fixed_pic_rate_within_cvs_flag[i] != 0))
                        {
                            elemental_duration_in_tc_minus1[i] = nu.bits.GetUe();
                        }
                        else
                        {
                            low_delay_hrd_flag[i] = (byte)nu.bits.GetBits(1);
                        }
                        // cpb_cnt_minus1 is read only for non-low-delay sub-layers; a low-delay
                        // one keeps 0, which still yields one CPB entry.
                        if (low_delay_hrd_flag[i] == 0)
                        {
                            cpb_cnt_minus1[i] = nu.bits.GetUe();
                            // A count above 31 ends parsing at once, leaving later sub-layers and
                            // both sub-layer HRD objects for this one unread.
                            if (cpb_cnt_minus1[i] > 31)
                            {
                                return;
                            }
                        }
                        if (nal_hrd_parameters_present_flag != 0)
                        {
                            // Passes the minus-one CPB count, which the sub-layer parser turns
                            // into count + 1 entries.
                            sub_layer_hrd_parameters1 = new sub_layer_hrd_parameters(nu, i, (int)cpb_cnt_minus1[i], !(sub_pic_hrd_params_present_flag == 0));
                        }
                        if (vcl_hrd_parameters_present_flag != 0)
                        {
                            sub_layer_hrd_parameters2 = new sub_layer_hrd_parameters(nu, i, (int)cpb_cnt_minus1[i], !(sub_pic_hrd_params_present_flag == 0));
                        }
                    }
                }
            }
            #endregion

            #region vui_parameters
            /// <summary>
            /// Parses the VUI block in fixed order; each optional group is read only after its
            /// presence flag.
            /// </summary>
            public class vui_parameters : rbsp
            {
                public bool aspect_ratio_info_present_flag;
                public byte aspect_ratio_idc;
                public ushort sar_width;
                public ushort sar_height;
                public bool overscan_info_present_flag;
                public bool overscan_appropriate_flag;
                public bool video_signal_type_present_flag;
                public byte video_format;
                public bool video_full_range_flag;
                public bool colour_description_present_flag;
                public byte colour_primaries;
                public byte transfer_characteristics;
                public byte matrix_coefficients;
                public bool chroma_loc_info_present_flag;
                public long chroma_sample_loc_type_top_field;
                public long chroma_sample_loc_type_bottom_field;
                public byte neutral_chroma_indication_flag;
                public byte field_seq_flag;
                public byte frame_field_info_present_flag;
                public byte default_display_window_flag;
                public ulong def_disp_win_left_offset;
                public ulong def_disp_win_right_offset;
                public ulong def_disp_win_top_offset;
                public ulong def_disp_win_bottom_offset;
                public bool vui_timing_info_present_flag;
                public uint vui_num_units_in_tick;
                public uint vui_time_scale;
                public byte vui_poc_proportional_to_timing_flag;
                public ulong vui_num_ticks_poc_diff_one_minus1;
                public byte vui_hrd_parameters_present_flag;
                public hrd_parameters vui_hrd_parameters;
                public byte bitstream_restriction_flag;
                public byte tiles_fixed_structure_flag;
                public byte motion_vectors_over_pic_boundaries_flag;
                public byte restricted_ref_pic_lists_flag;
                public ulong min_spatial_segmentation_idc;
                public ulong max_bytes_per_pic_denom;
                public ulong max_bits_per_min_cu_denom;
                public ulong log2_max_mv_length_horizontal;
                public ulong log2_max_mv_length_vertical;
                /// <summary>
                /// A null NAL unit returns without reading, leaving every field at its default.
                /// </summary>
                public vui_parameters(nal_unit nu, byte MaxNumSubLayersMinus1) : base()
                {
                    if (nu == null)
                    {
                        return;
                    }
                    vui_parameters_(nu, MaxNumSubLayersMinus1);
                }
                public override void process_funcs(nal_unit nu)
                {
                }
                public void vui_parameters_(nal_unit nu, byte MaxNumSubLayersMinus1)
                {
                    // Presence flags are kept as bool by comparing the bit to 1; the later
                    // single-bit fields are kept as raw bytes.
                    aspect_ratio_info_present_flag = (nu.bits.GetBits(1) == 1);
                    if (aspect_ratio_info_present_flag)
                    {
                        aspect_ratio_idc = (byte)nu.bits.GetBits(8);
                        // Only aspect_ratio_idc 255 carries explicit 16-bit width and height;
                        // other values leave sar_width and sar_height 0.
                        if (aspect_ratio_idc == 255)
                        {
                            sar_width = (ushort)nu.bits.GetBits(16);
                            sar_height = (ushort)nu.bits.GetBits(16);
                        }
                    }
                    overscan_info_present_flag = (nu.bits.GetBits(1) == 1);
                    if (overscan_info_present_flag)
                    {
                        overscan_appropriate_flag = (nu.bits.GetBits(1) == 1);
                    }
                    video_signal_type_present_flag = (nu.bits.GetBits(1) == 1);
                    if (video_signal_type_present_flag)
                    {
                        video_format = (byte)nu.bits.GetBits(3);
                        video_full_range_flag = (nu.bits.GetBits(1) == 1);
                        colour_description_present_flag = (nu.bits.GetBits(1) == 1);
                        if (colour_description_present_flag)
                        {
                            colour_primaries = (byte)nu.bits.GetBits(8);
                            transfer_characteristics = (byte)nu.bits.GetBits(8);
                            matrix_coefficients = (byte)nu.bits.GetBits(8);
                        }
                    }
                    chroma_loc_info_present_flag = (nu.bits.GetBits(1) == 1);
                    if (chroma_loc_info_present_flag)
                    {
                        chroma_sample_loc_type_top_field = (long)nu.bits.GetUe();
                        chroma_sample_loc_type_bottom_field = (long)nu.bits.GetUe();
                    }
                    neutral_chroma_indication_flag = (byte)nu.bits.GetBits(1);
                    field_seq_flag = (byte)nu.bits.GetBits(1);
                    frame_field_info_present_flag = (byte)nu.bits.GetBits(1);
                    default_display_window_flag = (byte)nu.bits.GetBits(1);
                    if (default_display_window_flag != 0)
                    {
                        def_disp_win_left_offset = nu.bits.GetUe();
                        def_disp_win_right_offset = nu.bits.GetUe();
                        def_disp_win_top_offset = nu.bits.GetUe();
                        def_disp_win_bottom_offset = nu.bits.GetUe();
                    }
                    vui_timing_info_present_flag = (nu.bits.GetBits(1) == 1);
                    if (vui_timing_info_present_flag)
                    {
                        // Both are full 32-bit fields; one clock tick lasts vui_num_units_in_tick
                        // / vui_time_scale seconds, e.g. 1001 / 60000.
                        vui_num_units_in_tick = (uint)nu.bits.GetBits(32);
                        vui_time_scale = (uint)nu.bits.GetBits(32);
                        vui_poc_proportional_to_timing_flag = (byte)nu.bits.GetBits(1);
                        if (vui_poc_proportional_to_timing_flag != 0)
                        {
                            vui_num_ticks_poc_diff_one_minus1 = nu.bits.GetUe();
                        }
                        vui_hrd_parameters_present_flag = (byte)nu.bits.GetBits(1);
                        if (vui_hrd_parameters_present_flag != 0)
                        {
                            // HRD data nested in the VUI always carries its common part, and the
                            // sub-layer count given to the VUI is passed on unchanged.
                            vui_hrd_parameters = new hrd_parameters(nu, 1, MaxNumSubLayersMinus1);
                        }
                    }
                    bitstream_restriction_flag = (byte)nu.bits.GetBits(1);
                    // The restriction values are read only when this flag is set; otherwise they
                    // stay 0.
                    if (bitstream_restriction_flag != 0)
                    {
                        tiles_fixed_structure_flag = (byte)nu.bits.GetBits(1);
                        motion_vectors_over_pic_boundaries_flag = (byte)nu.bits.GetBits(1);
                        restricted_ref_pic_lists_flag = (byte)nu.bits.GetBits(1);
                        min_spatial_segmentation_idc = nu.bits.GetUe();
                        max_bytes_per_pic_denom = nu.bits.GetUe();
                        max_bits_per_min_cu_denom = nu.bits.GetUe();
                        log2_max_mv_length_horizontal = nu.bits.GetUe();
                        log2_max_mv_length_vertical = nu.bits.GetUe();
                    }
                }
            }
            #endregion

            #region sps_range_extension
            public partial class sps_range_extension : rbsp
            {
                /// <summary>
                /// Range extension flags; the constructor shown reads none of them, so they stay 0
                /// until assigned.
                /// </summary>
                public byte transform_skip_rotation_enabled_flag;
                public byte transform_skip_context_enabled_flag;
                public byte implicit_rdpcm_enabled_flag;
                public byte explicit_rdpcm_enabled_flag;
                public byte extended_precision_processing_flag;
                public byte intra_smoothing_disabled_flag;
                public byte high_precision_offsets_enabled_flag;
                public byte persistent_rice_adaptation_enabled_flag;
                public byte cabac_bypass_alignment_enabled_flag;
                /// <summary>
                /// Only passes nu to the base; nothing is read here.
                /// </summary>
                public sps_range_extension(nal_unit nu) : base(nu)
                {

                }
            }
            #endregion
        }
    }
}
