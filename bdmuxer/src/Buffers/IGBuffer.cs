/*
 * Moves a stream's bits through two stages on each Tick: Add queues data in TB3, Tick drains TB3
 * into CB3 at rate Rx3 and consumes CB3.DecodedObject at rate Rd3. Rates are in bits per second
 * over a 27 MHz arrival clock, and arrival times are turned into 90 kHz units by multiplying by 90
 * and dividing by 27000.
 */
using System.Collections.Generic;

namespace Dorvirel.Buffers
{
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

		/// <summary>
		/// The first piece of a frame also records the PES size and output PTS; later pieces pass
		/// only size and segment ID.
		/// </summary>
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
			ulong elapsed = 0UL;
			if (currArrival > prevArrival)
			{
				elapsed = currArrival - prevArrival;
				if (PTS2 >= START_PTS) FirstSampleOUTTime = (((double)currArrival * 90.0) / 27000.0 - (ulong)(PTS2 - START_PTS));
				PTSCurrent = PTS2 - START_PTS + 131070;
			}
			else prevArrival = currArrival;
			prevArrival = currArrival;
			double exactBits;
			long wholeBits, bitsTaken;
			if (CB3.DecodedObject > 0)
			{
				// Example: Rd3 of 64000000 and elapsed of 27000 give 64000 bits, plus the fraction
				// carried from earlier ticks.
				exactBits = ((double)Rd3 / 27000000.0 * elapsed + decodeRemainderBits);
				wholeBits = (long)exactBits;
				decodeRemainderBits = exactBits - wholeBits;
				if (CB3.DecodedObject >= wholeBits)
				{
					bitsTaken = wholeBits;
				}
				else
				{
					bitsTaken = CB3.DecodedObject;
					decodeRemainderBits = 0;
				}
				// Decode capacity not spent on DecodedObject is banked here and drains it after
				// TickIG.
				remainedEB3 += (exactBits - bitsTaken);
				CB3.DecodedObject -= bitsTaken;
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
			exactBits = (Rx3 / 27000000.0 * elapsed + prevBits);
			wholeBits = (long)exactBits;
			prevBits = exactBits - wholeBits;
			bitsTaken = 0;
			if (TB3.GetSize() >= wholeBits)
			{
				bitsTaken = wholeBits;
			}
			else
			{
				bitsTaken = TB3.GetSize();
				// The fraction is dropped when TB3 runs short, so it does not carry over.
				prevBits = 0;
			}
			List<BFrame> toCB = TB3.RemoveDataIG((int)bitsTaken);
			for (int i = 0; i < toCB.Count; i++)
			{
				// Only type 0 frames reach CB3; other types are removed and discarded.
				if (toCB[i].type == 0) CB3.AddIG(toCB[i].size, toCB[i].PTSOut, toCB[i].type, toCB[i].segmentID);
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
