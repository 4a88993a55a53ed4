using Dorvirel.ObjectEditorAttributes;
using System;
using System.Linq;

namespace QuareDex
{
    /// <summary>
    /// Provides methods to read bits from a binary stream.
    /// </summary>
    public abstract class BitReader
    {
        /// <summary>
        /// Reads <paramref name="count"/> bits without moving the position. 
        /// </summary>
        /// <param name="count">The number of bits to read.</param>
        /// <returns>The read bits.</returns>
        public abstract UInt64 NextBits(byte count);

        /// <summary>
        /// Reads <paramref name="count"/> bits and moves the position.
        /// </summary>
        /// <param name="count">The number of bits to read.</param>
        /// <returns>The read bits.</returns>
        public abstract UInt64 GetBits(byte count);
    }
}
