using System;

namespace QuareDex
{
    /// <summary>
    /// Thrown by BitStreamReader when a read runs past the end of the data.
    /// </summary>
    public class UeofException : Exception
    {
        /// <summary>
        /// The message is fixed, and no inner exception is carried.
        /// </summary>
        public UeofException()
            : base("Unexpected end of file.")
        {
        }
    }
}
