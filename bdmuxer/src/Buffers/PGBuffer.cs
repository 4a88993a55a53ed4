/*
 * IGBuffer with a CB3 size of 10670 and doubled Rd3 and Rc3.
 */
namespace Dorvirel.Buffers
{
	public class PGBuffer : IGBuffer
	{
		public PGBuffer(int PID)
			: base(PID)
		{
			CB3.SIZE = 10670;
			Rx3 = 48000000.0;
			Rd3 = 128000000.0;
			Rc3 = 256000000.0;
		}
	}
}
