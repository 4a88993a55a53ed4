/*
 * Produces a new 32-bit ARGB copy of a bitmap. Images of 1×1 are copied pixel by pixel. Single-row
 * images are split into all but the last pixel plus that pixel. Taller images are split into all
 * rows but the last plus that row, each converted by Clone, read into an int buffer, then joined
 * and written into a fresh bitmap.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;


namespace QuareDex {
    public static class BitmapToFormat32bppArgb {
        /// <summary>
        /// Leaves the input unchanged and undisposed; the caller owns the returned bitmap.
        /// </summary>
        public static Bitmap Convert(Bitmap value) {
            if(value.Width is not 0 && value.Height is not 0) {
                if(value.Width is 1 && value.Height is 1) {
                    Bitmap result = new Bitmap(1, 1, PixelFormat.Format32bppArgb);
                    result.SetPixel(0, 0, value.GetPixel(0, 0));
                    return result;
                } else if(value.Height is 1) {
                    // For a 5×1 input, the first 4 pixels are converted here and the fifth is set
                    // after the bulk copy.
                    Bitmap value2 = value.Clone(new Rectangle(0, 0, value.Width - 1, 1), PixelFormat.Format32bppArgb);
                    Bitmap res2 = new Bitmap(value.Width, 1, PixelFormat.Format32bppArgb);
                    Rectangle rect0 = new Rectangle(0, 0, value2.Width, value2.Height);
                    BitmapData data0 = value2.LockBits(rect0, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                    IntPtr pointer0 = data0.Scan0;
                    int size = value2.Width * value2.Height;
                    int[] buffer0 = new int[size];
                    Marshal.Copy(pointer0, buffer0, 0, size);
                    value2.UnlockBits(data0);
                    value2.Dispose();
                    var rect2 = new Rectangle(0, 0, res2.Width, res2.Height);
                    var data2 = res2.LockBits(rect2, ImageLockMode.WriteOnly, res2.PixelFormat);
                    var pointer1 = data2.Scan0;
                    // Copies only size ints, so the last pixel of res2 stays unwritten until the
                    // SetPixel below.
                    Marshal.Copy(buffer0, 0, pointer1, size);
                    res2.UnlockBits(data2);
                    res2.SetPixel(res2.Width - 1, 0, value.GetPixel(value.Width - 1, 0));
                    return res2;
                }

                // Takes every row except the last; the bottom row is converted separately below.
                Bitmap value0 = value.Clone(new Rectangle(0, 0, value.Width, value.Height - 1), PixelFormat.Format32bppArgb);
                var rect = new Rectangle(0, 0, value0.Width, value0.Height);
                var data = value0.LockBits(rect, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                var ptr0 = data.Scan0;
                var size0 = value0.Width * value0.Height;
                var buf0 = new int[size0];
                Marshal.Copy(ptr0, buf0, 0, size0);
                value0.UnlockBits(data);
                // Intermediate clones are disposed as soon as their pixels are in managed buffers.
                value0.Dispose();

                Bitmap value1 = value.Clone(new Rectangle(0, value.Height - 1, value.Width, 1), PixelFormat.Format32bppArgb);
                var rect1 = new Rectangle(0, 0, value1.Width, value1.Height);
                var data1 = value1.LockBits(rect1, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                var ptr1 = data1.Scan0;
                var size1 = value1.Width * value1.Height;
                var buf1 = new int[size1];
                Marshal.Copy(ptr1, buf1, 0, size1);
                value1.UnlockBits(data1);
                value1.Dispose();

                // For a 3×4 input, buf0 holds 9 ints and buf1 holds 3, giving 12 ints in
                // top-to-bottom order.
                var buf = new int[size0 + size1];
                Array.Copy(buf0, 0, buf, 0, size0);
                Array.Copy(buf1, 0, buf, size0, size1);

                Bitmap res = new Bitmap(value.Width, value.Height, PixelFormat.Format32bppArgb);

                var rec = new Rectangle(0, 0, res.Width, res.Height);
                var dat = res.LockBits(rec, ImageLockMode.WriteOnly, res.PixelFormat);
                var ptrr = dat.Scan0;
                // One flat copy fills every row because a 32bpp stride equals width × 4 bytes, so
                // rows are contiguous ints.
                Marshal.Copy(buf, 0, ptrr, size0 + size1);
                res.UnlockBits(dat);
                return res;
            } else {
                return new Bitmap(0, 0, PixelFormat.Format32bppArgb);
            }
        }//変換ここまで
    }
}
