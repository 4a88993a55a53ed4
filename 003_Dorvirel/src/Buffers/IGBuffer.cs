using System.Collections.Generic;

namespace Dorvirel.Buffers
{
	/// <summary>
	/// Interactive graphics model: TB3 drains into CB3 at Rx3, and CB3's decoded object drains at
	/// Rd3.
	/// </summary>
	public class IGBuffer : StreamBuffer
	{
		public IGBuffer(int PID)
			: base(PID)
		{
			this.TB3 = new TB4Buffer();
			this.CB3 = new B4Buffer();
			this.Rx3 = 48000000.0;
			this.Rd3 = 64000000.0;
			this.Rc3 = 128000000.0;
			this.CB3.SIZE = 1048576;
		}

		public void Add(bool frameStart, int dataSize, int PES_data_size, long PTSOut, byte segmentID)
		{
			if (frameStart)
			{
				TB3.AddIG(dataSize, PES_data_size, PTSOut, segmentID);
			}
			else TB3.AddIG(dataSize, segmentID);
		}

		public override void Tick(ulong currArrival, ulong PTS2)
		{
			ulong num = 0UL;
			if (currArrival > prevArrival)
			{
				num = currArrival - prevArrival;
				if (PTS2 >= START_PTS) FirstSampleOUTTime = (((double)currArrival * 90.0) / 27000.0 - (ulong)(PTS2 - START_PTS));
				// Unlike video, the current time is taken from PTS2 rather than from the arrival
				// clock.
				PTSCurrent = PTS2 - START_PTS + 131070;
			}
			else prevArrival = currArrival;
			prevArrival = currArrival;
			double num2;
			long num3, num4;
			if (CB3.DecodedObject > 0)
			{
				// Fraction of the decode step is kept in decodeRemainderBits between ticks.
				num2 = ((double)Rd3 / 27000000.0 * num + decodeRemainderBits);
				num3 = (long)num2;
				decodeRemainderBits = num2 - num3;
				if (CB3.DecodedObject >= num3)
				{
					num4 = num3;
				}
				else
				{
					num4 = CB3.DecodedObject;
					decodeRemainderBits = 0;
				}
				// Whatever this tick could decode beyond the object is saved in remainedEB3 and
				// spent right after TickIG.
				remainedEB3 += (num2 - num4);
				CB3.DecodedObject -= num4;
			}
			CB3.TickIG(PTSCurrent);
			if (remainedEB3 > 0 && CB3.DecodedObject > 0)
			{
				if (CB3.DecodedObject >= remainedEB3)
				{
					CB3.DecodedObject -= (long)(remainedEB3);
					remainedEB3 = 0;
				}
				else
				{
					remainedEB3 -= CB3.DecodedObject;
					CB3.DecodedObject = 0;
				}
			}
			num2 = (Rx3 / 27000000.0 * num + prevBits);
			num3 = (long)num2;
			prevBits = num2 - num3;
			num4 = 0;
			if (TB3.GetSize() >= num3)
			{
				num4 = num3;
			}
			else
			{
				num4 = TB3.GetSize();
				prevBits = 0;
			}
			// Only type 0 entries are passed on to CB3, keeping their segment ID.
			List<BFrame> list = TB3.RemoveDataIG((int)num4);
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i].type == 0) CB3.AddIG(list[i].size, list[i].PTSOut, list[i].type, list[i].segmentID);
			}
		}
		public TB4Buffer TB3;
		public B4Buffer CB3;
		public double Rx3;
		public double Rd3;
		public double Rc3;
		public int BitsGoneEB3ForTick;

		private double decodeRemainderBits;
		public double remainedEB3;
	}
}
