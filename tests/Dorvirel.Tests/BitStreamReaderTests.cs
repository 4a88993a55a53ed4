using System.IO;
using QuareDex;
using Xunit;

namespace Dorvirel.Tests
{
    public class BitStreamReaderTests
    {
        [Fact]
        public void ReadBytesPastTheEndOfAShortFileThrows()
        {
            string path = Path.GetTempFileName();
            try
            {
                File.WriteAllBytes(path, new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 });
                using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read))
                {
                    var reader = new BitStreamReader(stream);
                    Assert.Equal(0x01ul, reader.GetBits(8));
                    var array = new byte[4];
                    reader.ReadBytes(array, 0, 4);
                    Assert.Equal(new byte[] { 2, 3, 4, 5 }, array);
                    // The file has 10 bytes: 1 was read bit by bit and 4 as bytes, leaving 5, so
                    // asking for 6 must throw.
                    Assert.Throws<UeofException>(() => reader.ReadBytes(new byte[6], 0, 6));
                }
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
