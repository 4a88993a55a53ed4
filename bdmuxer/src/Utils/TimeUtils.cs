/*
 * Decodes a 33-bit MPEG presentation timestamp from its packed 5-byte form, returning 0 for null
 * or short input.
 */
namespace Dorvirel.Utils
{
	public static class TimeUtils
	{
		public static long BytesToPTS(byte[] Bytes)
		{
            long PTS = 0L;
            byte b0 = 0, b2 = 0, b4 = 0;

            if (Bytes == null)
                return 0L;

            if (Bytes.Length < 5)
                return 0L;
            PTS = 0L;
            b0 = (byte)((Bytes[0] >> 1) & 0x07);
            b2 = (byte)((Bytes[2] >> 1) & 0x7F);
            b4 = (byte)((Bytes[4] >> 1) & 0x7F);

            // Bit widths 3+8+7+8+7 give 33 bits; the right shifts drop the low marker bit of bytes
            // 0, 2 and 4.
            PTS = (
                    (((long)b0) << 30) |
                    (((long)Bytes[1]) << 22) |
                    (((long)b2) << 15) |
                    (((long)Bytes[3]) << 7) |
                    b4
                  );


            // Bit 32 is cleared and then restored from b0's top bit; for example, byte 0 = 0x09
            // gives b0 = 4, which sets bit 32.
            PTS &= 0xFFFFFFFF;

            if (b0 >> 2 == 1)
                PTS |= 1L << 32;

            return PTS;
		}

	}
}
