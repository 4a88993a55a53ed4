using Dorvirel.AvcCorrector;
using Xunit;

namespace DorvirelAvcCorrector.Tests
{
    public class BitArrayReaderTests
    {
        [Fact]
        public void AWrittenSequenceReadsBackToItsLastBit()
        {
            var writer = new BitWriter();
            writer.WriteLongBits(0xAB, 8);
            // In unsigned Exp-Golomb, 3 is 00100 (5 bits). In signed, -2 maps to code 4, which is
            // 00101.
            writer.WriteUnsignedExpGolomb(3);
            writer.WriteSignedExpGolomb(-2);
            writer.WriteLongBits(5, 3);
            writer.WriteStopBit();
            byte[] data = writer.ToByteArray();
            // 8 + 5 + 5 + 3 + 1 stop bit = 22 bits, padded with zeros to 3 bytes.
            Assert.Equal(3, data.Length);

            var reader = new BitArrayReader(data);
            Assert.Equal(0xABul, reader.ReadBits(8));
            Assert.Equal(3ul, reader.ReadUnsignedExpGolomb());
            Assert.Equal(-2L, reader.ReadSignedExpGolomb());
            Assert.Equal(5ul, reader.ReadBits(3));
            Assert.False(reader.HasMoreBits());

            reader.Reset();
            reader.SkipBits(21);
            // Only the stop bit and the zero padding follow bit 21, and they do not count as more
            // bits.
            Assert.False(reader.HasMoreBits());

            reader.Reset();
            reader.SkipBits(4);
            // From bit 4 the 20 bits are 1011 0010 0001 0110 1100 = 0xB216C, so ReadBits also
            // returns the stop bit and the padding. That ends at bit 24, the end of the data.
            Assert.Equal(0xB216Cul, reader.ReadBits(20));
            Assert.Throws<UeofException>(() => reader.ReadBits(1));
        }
    }
}
