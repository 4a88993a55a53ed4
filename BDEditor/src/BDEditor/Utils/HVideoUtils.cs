
/*
 * Classifies a video frame as 4:3, 16:9 or undefined from its coded width and height and an
 * aspect_ratio_idc code, and reports that code's sample aspect ratio. The sar pairs for codes 1 to
 * 16 match the sample aspect ratio table that H.264 and HEVC video usability information index by
 * aspect_ratio_idc. A frame is classed only when its exact size is listed for that code. Widening
 * the width by the sar then gives roughly the displayed shape, so one size can map to different
 * shapes under different codes.
 */
namespace BDEditor.Utils
{
    public static class HVideoUtils
    {
        /// <summary>
        /// Определяет формат видеопотока
        /// </summary>
        /// <returns>
        /// 0 - Undefined
        /// 2 - 4x3
        /// 3 - 16x9
        /// </returns>
        public static int GetStandartAspect(int width, int height, int aspect_ratio_idc, out int sar_width, out int sar_height)
        {
            // A code outside 1 to 16, including 0 and negatives, matches no branch and keeps these
            // values: aspect 0 and a 1:1 sample ratio.
            int aspect = 0;
            sar_width = 1;
            sar_height = 1;
            int idc = aspect_ratio_idc;
            if (idc <= 8)
            {
                // Square samples: each listed size is classed by its own ratio, and 1920x1088 is
                // classed like 1920x1080.
                if (idc == 1)
                {
                    if (width == 7680 && height == 4320)
                    {
                        aspect = 3;
                    }
                    if (width == 3840 && height == 2160)
                    {
                        aspect = 3;
                    }
                    if (width == 1280 && height == 720)
                    {
                        aspect = 3;
                    }
                    if (width == 1920 && height == 1080)
                    {
                        aspect = 3;
                    }
                    if (width == 1920 && height == 1088)
                    {
                        aspect = 3;
                    }
                    // 640x480 is the only square-sample size classed as 4:3; any unlisted size
                    // here returns 0 with a 1:1 sar.
                    if (width == 640 && height == 480)
                    {
                        aspect = 2;
                    }
                    sar_width = 1;
                    sar_height = 1;
                    return aspect;
                }
                // Every later branch sets the sar even for an unlisted size, so callers get a
                // sample ratio with aspect 0. Example for code 2: 720x576 widened by 12/11 is
                // about 785x576, a ratio near 1.36, so it is 4:3.
                if (idc == 2)
                {
                    if (width == 720 && height == 576)
                    {
                        aspect = 2;
                    }
                    if (width == 352 && height == 288)
                    {
                        aspect = 2;
                    }
                    sar_width = 12;
                    sar_height = 11;
                    return aspect;
                }
                if (idc == 3)
                {
                    if (width == 720 && height == 486)
                    {
                        aspect = 2;
                    }
                    if (width == 352 && height == 240)
                    {
                        aspect = 2;
                    }
                    sar_width = 10;
                    sar_height = 11;
                    return aspect;
                }
                // With these wider samples a 720-wide frame becomes 16:9: 720x576 times 16/11 is
                // about 1047x576, a ratio near 1.82.
                if (idc == 4)
                {
                    if (width == 720 && height == 576)
                    {
                        aspect = 3;
                    }
                    // The narrower width under the same sar comes out at 4:3: 528*16/11 = 768, and
                    // 768/576 ≈ 1.33.
                    if (width == 528 && height == 576)
                    {
                        aspect = 2;
                    }
                    sar_width = 16;
                    sar_height = 11;
                    return aspect;
                }
                if (idc == 5)
                {
                    if (width == 720 && height == 480)
                    {
                        aspect = 3;
                    }
                    if (width == 528 && height == 480)
                    {
                        aspect = 2;
                    }
                    sar_width = 40;
                    sar_height = 33;
                    return aspect;
                }
                if (idc == 6)
                {
                    if (width == 352 && height == 576)
                    {
                        aspect = 2;
                    }
                    if (width == 480 && height == 576)
                    {
                        aspect = 3;
                    }
                    sar_width = 24;
                    sar_height = 11;
                    return aspect;
                }
                if (idc == 7)
                {
                    if (width == 352 && height == 480)
                    {
                        aspect = 2;
                    }
                    if (width == 480 && height == 480)
                    {
                        aspect = 3;
                    }
                    sar_width = 20;
                    sar_height = 11;
                    return aspect;
                }
                // Only 352x576 is listed: 352*32/11 = 1024 over 576 is about 1.78, so 16:9.
                if (idc == 8)
                {
                    if (width == 352 && height == 576)
                    {
                        aspect = 3;
                    }
                    sar_width = 32;
                    sar_height = 11;
                    return aspect;
                }
            }
            else
            {
                // Codes above 8 are tested here; 17 and above match nothing and fall through to
                // the final return.
                if (idc == 9)
                {
                    if (width == 352 && height == 480)
                    {
                        aspect = 3;
                    }
                    sar_width = 80;
                    sar_height = 33;
                    return aspect;
                }
                if (idc == 10)
                {
                    if (width == 480 && height == 576)
                    {
                        aspect = 2;
                    }
                    sar_width = 18;
                    sar_height = 11;
                    return aspect;
                }
                if (idc == 11)
                {
                    if (width == 480 && height == 480)
                    {
                        aspect = 2;
                    }
                    sar_width = 15;
                    sar_height = 11;
                    return aspect;
                }
                if (idc == 12)
                {
                    if (width == 528 && height == 576)
                    {
                        aspect = 3;
                    }
                    sar_width = 64;
                    sar_height = 33;
                    return aspect;
                }
                if (idc == 13)
                {
                    if (width == 528 && height == 480)
                    {
                        aspect = 3;
                    }
                    sar_width = 160;
                    sar_height = 99;
                    return aspect;
                }
                // 1440x1080 with 4:3 samples displays as 1920x1080, so 16:9. Codes 15 and 16 do
                // the same for the 1280 and 960 widths, since 1280*3/2 and 960*2 are both 1920.
                if (idc == 14)
                {
                    if (width == 1440 && height == 1080)
                    {
                        aspect = 3;
                    }
                    sar_width = 4;
                    sar_height = 3;
                    return aspect;
                }
                if (idc == 15)
                {
                    if (width == 1280 && height == 1080)
                    {
                        aspect = 3;
                    }
                    sar_width = 3;
                    sar_height = 2;
                    return aspect;
                }
                if (idc == 16)
                {
                    if (width == 960 && height == 1080)
                    {
                        aspect = 3;
                    }
                    sar_width = 2;
                    sar_height = 1;
                    return aspect;
                }
            }
            // Reached only for codes without a branch, where aspect is still 0 and the sar is
            // still the 1:1 set at the top.
            return aspect;
        }
    }
}
