using System.Drawing;
using System.Drawing.Imaging;
using QuareDex;
using Xunit;

namespace Dorvirel.Tests
{
    public class BitmapToFormat32bppArgbTests
    {
        /// <summary>
        /// A 3-pixel row of 24-bit data is 9 bytes, which GDI+ pads to a 12-byte stride; 4 pixels
        /// fill 12 bytes with no padding. Both strides are tested.
        /// </summary>
        [Theory]
        [InlineData(4, 3)]
        [InlineData(3, 1)]
        public void A24BitBitmapKeepsItsPixels(int width, int height)
        {
            using (var source = new Bitmap(width, height, PixelFormat.Format24bppRgb))
            {
                for (int y = 0; y < height; y++)
                    for (int x = 0; x < width; x++)
                        source.SetPixel(x, y, Color.FromArgb(40 * x + 10, 60 * y + 20, 7 * (x + y) + 30));
                using (var result = BitmapToFormat32bppArgb.Convert(source))
                {
                    Assert.Equal(PixelFormat.Format32bppArgb, result.PixelFormat);
                    for (int y = 0; y < height; y++)
                        for (int x = 0; x < width; x++)
                            Assert.Equal(source.GetPixel(x, y).ToArgb(), result.GetPixel(x, y).ToArgb());
                }
            }
        }
    }
}
