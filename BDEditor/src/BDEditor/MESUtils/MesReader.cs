/*
 * Builds a MESItem1 summary of one stream from key/value text read through a MesReader opened on
 * the file name MESManager derives from the given path. Eight raw properties are parsed into
 * integers first, and later steps use them as indexes into the lookup tables and as mode arguments
 * to the time conversions, so those parses must come before the display steps. A 25-slot pair of
 * name and value arrays is then filled for the double-click view. Finally, several of those slots
 * are joined into the tab-separated mes_properties string. Every parse except the start-point
 * block throws on malformed input, so one bad key aborts the whole call.
 */
using BDEditor.Utils;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace BDEditor.MESUtils
{
    public partial class MesReader
    {
        /// <summary>
        /// Keeps the JIT from inlining this method. The result is built in one pass, and every
        /// parse before the return must succeed for an item to be returned.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]


        public static MESItem1 hevc_parse(String path, string f_dur, String size)
        {
            // The normalized duration is stored as mes_time and used as the Mux Duration and as
            // the input to the start-point conversion below.
            f_dur= TimeSpanConverter.Normalize(f_dur);
           
            MESItem1 add = new MESItem1();
            
            MesReader mesReader = new MesReader(MESManager.MESManager.GetMESFileName(path));
            // Its return value, if any, is discarded, so the call matters here only for its
            // effects before values are read.
            MOM_Read(MESManager.MESManager.GetMOMFileName(path));
            add.subclass_type = mesReader.GetValue("MovieObject.bdmv or 00000.mpls");
            // Eight slots, one per property key assigned to subclass_info_name below.
            add.subclass_info_name = new string[8];
            add.subclass_info_value = new int[8];

            // Lookup tables indexed by parsed codes. VF_ex_type takes indexes 0 to 4, sc_aspect
            // takes 0 to 8 (indexed by the aspect code), and frame_cnt takes 0 to 10 (indexed by
            // graphics.flag).
            string[] VF_ex_type = { "mpeg4 AVC", "mpeg2 MPEG-2", "vc1 VC-1", "unknown", "unknown" };
            string[] sc_aspect = { "unknown", "16:9", "4:3", "2.21:1", "2.35:1", "2.39:1", "unknown", "unknown", "unknown" };
            string[] frame_cnt = { "23.976p", "24p", "29.97p", "29.97p", "25p", "50p", "59.94p", "29.97p", "59.94p", "24p", "23.976p" };
            // There are 25 display slots, but only some get names, so the loop below matters.
            add.double_click_names = new String[25];
            add.double_click_values = new String[25];

            // Pre-filling every slot with "" means slots never assigned later hold empty text
            // rather than null. This covers names 21 to 24 and value 12 for unmatched codes.
            for (int i = 0; i < add.double_click_values.Length; i++)
            {
                add.double_click_names[i] = "";
                add.double_click_values[i] = "";
            }


            add.double_click_names[16] = "Bitrate";
            add.double_click_values[16] = "AUDIO Kb/s VIDEO kb/s TOTAL kb/s";
            add.double_click_names[18] = "Full Path";
            add.double_click_values[18] = path_cutter(path);
            add.double_click_names[19] = "File Size";
            add.double_click_values[19] = separete_str(size);

            add.double_click_names[17] = "Filename";
            add.double_click_values[17] = "00000.MPLS";

            add.mes_format = "HEVC";
            add.mes_time = f_dur;
            add.subclass_info_name[0] = "MovieObject.bdmv or 00000.mpls[MPEG.description.videoFormat.format]";
            add.subclass_info_name[1] = "MovieObject.bdmv or 00000.mpls[MPEG.description.videoFormat.rate]";
            add.subclass_info_name[2] = "MovieObject.bdmv or 00000.mpls[MPEG.description.videoFormat.aspectratio]";
            add.subclass_info_name[3] = "MovieObject.bdmv or 00000.mpls[MPEG.description.videoFormat.Width]";
            add.subclass_info_name[4] = "MovieObject.bdmv or 00000.mpls[MPEG.description.videoFormat.Height]";
            add.subclass_info_name[5] = "MovieObject.bdmv or 00000.mpls[MPEG.description.videoFormat.3D]";
            add.subclass_info_name[6] = "MovieObject.bdmv or 00000.mpls[MPEG.description.videoFormat.Codec]";
            add.subclass_info_name[7] = "MovieObject.bdmv or 00000.mpls[MPEG.description.videoFormat.Scan]";

            // Codec and scan are read as text because they are hex strings. Their first two
            // characters are dropped before hex parsing, so "0x1A" becomes "1A", which is 26.
            string tmp1 = mesReader.GetValue(add.subclass_info_name[6]);
            string tmp2 = mesReader.GetValue(add.subclass_info_name[7]);
            //변환된 값 mm 추가 정보.
            add.subclass_info_value[0] = Convert.ToInt32(mesReader.GetValue(add.subclass_info_name[0]));
            add.subclass_info_value[1] = Convert.ToInt32(mesReader.GetValue(add.subclass_info_name[1]));
            add.subclass_info_value[2] = Convert.ToInt32(mesReader.GetValue(add.subclass_info_name[2]));
            add.subclass_info_value[3] = Convert.ToInt32(mesReader.GetValue(add.subclass_info_name[3]));
            add.subclass_info_value[4] = Convert.ToInt32(mesReader.GetValue(add.subclass_info_name[4]));

            // Only the exact pair 1920 by 1084 is corrected to a height of 1080. Every other size
            // passes through unchanged.
            if (add.subclass_info_value[3] == 1920 && add.subclass_info_value[4] == 1084)
            {
                add.subclass_info_value[4] = 1080;
            }
            add.subclass_info_value[5] = Convert.ToInt32(mesReader.GetValue(add.subclass_info_name[5]));
            // A value shorter than two characters makes Remove throw ArgumentOutOfRangeException.
            add.subclass_info_value[6] = int.Parse(tmp1.Remove(0, 2), System.Globalization.NumberStyles.HexNumber);
            add.subclass_info_value[7] = int.Parse(tmp2.Remove(0, 2), System.Globalization.NumberStyles.HexNumber);

            // mm info 더블클릭 보여줌.
            add.double_click_names[20] = "";
            // Slot 20 carries the raw aspect code as a number under an empty name.
            add.double_click_values[20] = Convert.ToString(add.subclass_info_value[2]);

            String video_resolution_w = Convert.ToString(add.subclass_info_value[3]);
            String video_resolution_h_tmp1 = Convert.ToString(add.subclass_info_value[4]);
            String video_resolution_h = "";


            // Display의 Resolution 지정 부분
            if (mesReader.GetValue("MovieObject.bdmv or 00000.mpls[DiscMaker.FormatInfo]") == "BD50")
            {
                add.double_click_names[14] = "Subtitle First";
                add.double_click_values[14] = "Disable";
                video_resolution_h = video_resolution_h_tmp1 + " Opaqued";
            }
            else
            {
                add.double_click_names[14] = "Subtitle Pel";
                add.double_click_values[14] = "1920 1080 / Hint:(2500 1404)";
                video_resolution_h = video_resolution_h_tmp1 + " / m2ts Orignial Resolution";
            }
           
           
            add.double_click_names[0] = "Resolution";
            add.double_click_values[0] = video_resolution_h;

            add.double_click_names[1] = "Width";
            add.double_click_values[1] = video_resolution_w;
            
            add.double_click_names[2] = "Height";
            add.double_click_values[2] = video_resolution_h_tmp1 ;
            add.double_click_names[3] = "Video Format";
            // The format value indexes the five-entry format table. A value outside 0 to 4 throws
            // IndexOutOfRangeException.
            add.double_click_values[3] = VF_ex_type[add.subclass_info_value[0]];
   
            // 비율 계산해서 표준 aspect로 보여주기      
            if (mesReader.GetValue("MovieObject.bdmv or 00000.mpls[RealtimeEncode.sizeOrig]") != "")
            { 
                // This branch runs only when sizeOrig is present. The two ratio entries are parsed
                // unconditionally, so missing ratio keys throw here.
                int Ori_Width = int.Parse(mesReader.GetValue("MovieObject.bdmv or 00000.mpls[RealtimeEncode.sizeOrig]"));
                int Ori_x = int.Parse(mesReader.GetValue("MovieObject.bdmv or 00000.mpls[RealtimeEncode.OrigWidthHeightRatio][0]"));
                int Ori_y = int.Parse(mesReader.GetValue("MovieObject.bdmv or 00000.mpls[RealtimeEncode.OrigWidthHeightRatio][1]"));
                int compare_x = 1, compare_y = 1;
                double compare_aspect;
                // A nonzero result replaces the format slot with that table entry. A zero result
                // falls through to computing the ratio from the returned standard values.
                int result = HVideoUtils.GetStandartAspect(int.Parse(video_resolution_w), int.Parse(video_resolution_h_tmp1), Ori_Width, out compare_x, out compare_y);
                if (result != 0)
                {
                    add.double_click_values[3] = VF_ex_type[result];
                }
                else
                {
                    // Ratio entries of zero are replaced by the standard values that
                    // GetStandartAspect wrote to compare_x and compare_y.
                    if (Ori_x == 0)
                    {
                        Ori_x = compare_x;
                    }
                    if (Ori_y == 0)
                    {
                        Ori_y = compare_y;
                    }
                    // The display aspect is pixel width times Ori_x over pixel height times Ori_y.
                    // With 1920 by 1080 and a 1:1 ratio, this is 1920/1080 = 1.778 after rounding.
                    compare_aspect = (double)(Ori_x * int.Parse(video_resolution_w)) / (Ori_y * int.Parse(video_resolution_h_tmp1));
                    int gcd = MathUtils.GCD(Ori_x * int.Parse(video_resolution_w), Ori_y * int.Parse(video_resolution_h_tmp1));
                    // Both products are divided by MathUtils.GCD. If it returns 120 for 1920 and
                    // 1080, the slot reads "16:9 / 1.778)".
                    add.double_click_values[3] = (((Ori_x * int.Parse(video_resolution_w)) / gcd).ToString()) + ":" + (((Ori_y * int.Parse(video_resolution_h_tmp1)) / gcd).ToString())
                                                 + " / " + Math.Round(compare_aspect, 3) + ")";
                }
            }
            add.double_click_names[4] = "Video Duration";
            // Int64.Parse throws on empty or missing text. A zero offset switches the duration
            // source to RealtimeEncode.Length and relabels the slot.
            long HintOffset = Int64.Parse(mesReader.GetValue("MovieObject.bdmv or 00000.mpls[HintFilter.StartHintOffset]"));

            if (HintOffset==0)
            {  
                add.double_click_names[4] = "Video Duration (HINT Disable)";
                add.double_click_values[4] = separete_str(mesReader.GetValue("MovieObject.bdmv or 00000.mpls[RealtimeEncode.Length]"));
            }
            else
            {
                add.double_click_values[4] = separete_str(mesReader.GetValue("MovieObject.bdmv or 00000.mpls[HintFilter.Length]"));
            }
            
            add.double_click_names[5] = "Scan";
            // The aspect code indexes the nine-entry table, and a trailing space is appended to
            // the text.
            add.double_click_values[5] = sc_aspect[add.subclass_info_value[2]] + " ";

            add.double_click_names[6] = "Mux Duration";
            add.double_click_values[6] = f_dur;



            // start_point stays 0 if the conversion throws. If only the formatting throws,
            // start_point keeps the converted value and still feeds the end-point sums below.
            UInt64 start_point = 0;
                                    
            try
            {
                start_point = string_time_to_pts(f_dur, true, add.subclass_info_value[2], false);
                add.double_click_names[7] = "Start Point on Source";
                add.double_click_values[7] = pts_time_to_string(start_point, false, add.subclass_info_value[2], false);
            } catch
            {
                add.double_click_names[7] = "Start Point on Source";
                add.double_click_values[7] = "No value found";
            }

            add.double_click_names[8] = "Mux Start Point";
            add.double_click_values[8] = mesReader.GetValue("MovieObject.bdmv or 00000.mpls[Muxing.LocalPlaylist]");
            // An empty playlist value is replaced with a zero time pair, so the conversion below
            // always gets text. That conversion is outside any try, so its failures propagate.
            if (add.double_click_values[8] == "")
            {
                add.double_click_values[8] = "00:00:00:00 00:00:00:00";
            }
            UInt64 mux_start_point = string_time_to_pts(add.double_click_values[8], false, add.subclass_info_value[2], false);

            //in pts
            add.double_click_names[9] = "Precise Frame Num Start Point";
            // The last argument selects the precise frame-number form, matching the slot names.
            // The end-point slots differ only in that flag.
            add.double_click_values[9] = pts_time_to_string(mux_start_point, false, add.subclass_info_value[2], true);

            //in pts
            add.double_click_names[10] = "End Point";
            // The end point is the sum of the mux start and the source start point, both in PTS
            // units.
            add.double_click_values[10] = pts_time_to_string(mux_start_point + start_point, false, add.subclass_info_value[2], false);

            //in pts
            add.double_click_names[11] = "Precise Frame Num  // End Point";
            add.double_click_values[11] = pts_time_to_string(mux_start_point + start_point, false, add.subclass_info_value[2], true);

            string frame_num_tmp = mesReader.GetValue("MovieObject.bdmv or 00000.mpls[video.FG.properties]");

            // The hex code chooses the Frame Rating text. Codes other than 0 to 3 leave the slot
            // empty from the initial fill.
            int frame_num = int.Parse(frame_num_tmp.Remove(0, 2), System.Globalization.NumberStyles.HexNumber);
            add.double_click_names[12] = "Frame Rating";

            if (frame_num == 0)
                add.double_click_values[12] = "24";
            if (frame_num == 1)
                add.double_click_values[12] = "29.97i/p(3:2)";
            if (frame_num == 2)
                add.double_click_values[12] = "50";
            if (frame_num == 3)
                add.double_click_values[12] = "59.94i/p(5:4)";
            string Multiview_Component_tmp = mesReader.GetValue("MovieObject.bdmv or 00000.mpls[Multiview.Component]");
            int Multiview_Component = int.Parse(Multiview_Component_tmp.Remove(0, 2), System.Globalization.NumberStyles.HexNumber);
            // The code is split into a whole part of 30 and the remainder divided by 3. For
            // example, 0x2F (47) gives 1 and 17/3 = 5, producing "1/5".
            string temp = (Multiview_Component / 30).ToString() + "/" + ((Multiview_Component % 30) / 3).ToString();

            add.double_click_names[13] = "Field Blocking";

            add.double_click_values[13] = temp;
            
            add.double_click_names[15] = "Slide Type";
            add.double_click_values[15] = "Normal";

            // The browsable check runs second, so when both checks are true the browsable text
            // wins.
            if (FileUtils.IsTimebasedSlideshow(path))
            {
                add.double_click_values[15] = "Timebased(Playlist.mpls[0xFF])";
            }
            if (FileUtils.IsBrowsableSlideshow(path))
            {
                add.double_click_values[15] = "Browsable(Playlist.mpls[0x10], Marks)";
            }


            // The field order is fixed: filename, frame rating, field blocking, width, height,
            // resolution, subtitle, scan, format. The literal "Custom_File Name" and the "n" and
            // "p" prefixes are part of the text.
            add.mes_properties = add.double_click_values[17] + "\tCustom_File Name" +
                               "\t" + add.double_click_values[12] +
                               "\t" + add.double_click_values[13] +
                               "\t" + video_resolution_w +
                               "\tn" + video_resolution_h_tmp1 +
                               "\tp" + add.double_click_values[0] +
                               "\t" + add.double_click_values[14] +
                               "\t" + add.double_click_values[5] +
                               "\t" + add.double_click_values[3];
            

            
            // Flags 0 to 10 index frame_cnt, and 11 or more give "Not specified". A negative flag
            // throws IndexOutOfRangeException.
            int flag = int.Parse(mesReader.GetValue("MovieObject.bdmv or 00000.mpls[graphics.flag]"));
            if (flag < 11)
                add.double_click_values[21] = frame_cnt[flag];
            else 
                add.double_click_values[21] = "Not specified";

            // Only 1 and 14 map to EN(CA) and only 16 maps to KO(DS1). Any other number keeps "Not
            // specified", while non-numeric text throws.
            int captionservicename = int.Parse(mesReader.GetValue("MovieObject.bdmv or 00000.mpls[caption.flag]"));
            add.double_click_values[22] = "Not specified";
            if (captionservicename == 1 || captionservicename == 14)
                  add.double_click_values[22] = "EN(CA)";
            if (captionservicename == 16)
                add.double_click_values[22] = "KO(DS1)";

            // Date and time are joined with two spaces. The creation stamp goes in slot 23 and the
            // P1 stamp in slot 24.
            add.double_click_values[23] = mesReader.GetValue("MovieObject.bdmv or 00000.mpls[DateTime.CreateDate]") + "  " + mesReader.GetValue("MovieObject.bdmv or 00000.mpls[DateTime.CreateTime]");

            add.double_click_values[24] = mesReader.GetValue("MovieObject.bdmv or 00000.mpls[DateTime.P1Date]") + "  " + mesReader.GetValue("MovieObject.bdmv or 00000.mpls[DateTime.P1Time]");

            return add;
        }


    }

}
