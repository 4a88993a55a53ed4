/*
 * Moves video bits through three stages on each Tick: Add queues data in TB1, Tick leaks TB1 into
 * MB1 at Rx1, then MB1 into EB1 at Rbx1, limited by the free space in EB1. Arrival times are on a
 * 27 MHz clock and PTS values are in 90 kHz units. Transfers run in reverse order, EB1 before MB1
 * before TB1, so bits that enter a stage this tick do not leave it in the same tick.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dorvirel.Buffers
{
	public class VideoBuffer : StreamBuffer
	{
		public VideoBuffer(int PID)
			: base(PID)
		{
			this.TB1 = new TB4Buffer();
			this.MB1 = new B4Buffer();
			this.EB1 = new B4Buffer();
			this.Rbx1 = 40000000.0;
			this.Rx1 = 48000000.0;
			this.PTS_DTS_Diff = -1;
			MB1.SIZE = 40000;
			EB1.SIZE = 3750000;
		}

		public void Add(bool frameStart, int dataSize, int PES_data_size, long PTSOut)
		{
			if (frameStart)
			{
				TB1.AddVideo(dataSize, PES_data_size, PTSOut);
			}
			else TB1.AddVideo(dataSize);
		}

		public override void Tick(ulong currArrival, ulong PTS2)
		{
			ulong elapsed = 0UL;
			if (currArrival > prevArrival)
			{
				elapsed = currArrival - prevArrival;
				if (PTS2 >= START_PTS) FirstSampleOUTTime = (((double)currArrival * 90.0) / 27000.0 - (PTS2 - START_PTS));
				// Example: when PTS2 >= START_PTS, FirstSampleOUTTime is just arrival minus (PTS2
				// - START_PTS), so this reduces to PTS2 - START_PTS + 131070.
				PTSCurrent = ((((double)currArrival * 90.0) / 27000.0) - FirstSampleOUTTime) + 131070.0;
			}
			else prevArrival = currArrival;
			prevArrival = currArrival;
			// EB1 is not ticked until FirstSampleOUTTime has been set to a positive value.
			if (FirstSampleOUTTime > 0)
			{
				EB1.TickVideo(PTSCurrent);
			}
			// This leg keeps no fractional carry; for example, elapsed of 27000 allows 40000 bits.
			long bitsAllowed = (long)(Rbx1 / 27000000.0 * (double)elapsed);
			// Free space is SIZE times eight minus GetSize(), and is clamped to zero so that an
			// overfull EB1 receives nothing.
			long freeBits = ((long)EB1.SIZE * 8) - EB1.GetSize();
			if (freeBits < 0)
			{
				freeBits = 0;
			}
			if (freeBits > 0)
			{
				bitsAllowed = Math.Min(bitsAllowed, freeBits);
				long bitsToEB = 0;
				if (MB1.GetSize() >= bitsAllowed)
				{
					bitsToEB = bitsAllowed;
				}
				else
				{
					bitsToEB = MB1.GetSize();
				}
				if (bitsToEB > 0)
				{
					List<BFrame> toEB = MB1.RemoveData((int)bitsToEB);
					for (int i = 0; i < toEB.Count; i++)
					{
						if (toEB[i].type == 0) EB1.Add(toEB[i].size, toEB[i].PTSOut, toEB[i].type);
					}
					// Records the arrival time at which MB1 became empty.
					if (MB1.GetSize() == 0) MB1.emptyArrival = currArrival;
				}
			}
			double exactBits = Rx1 / 27000000.0 * (double)elapsed + prevBits;
			bitsAllowed = (long)exactBits;
			prevBits = exactBits - bitsAllowed;
			long bitsToMB = 0;
			if (TB1.GetSize() >= bitsAllowed)
			{
				bitsToMB = bitsAllowed;
			}
			else
			{
				bitsToMB = TB1.GetSize();
				prevBits = 0;
			}
			List<BFrame> toMB = TB1.RemoveData((int)bitsToMB);
			for (int j = 0; j < toMB.Count; j++)
			{
				// Types 0 and 1 enter MB1, but only type 0 moves on to EB1.
				if (toMB[j].type == 0 || toMB[j].type == 1) MB1.Add(toMB[j].size, toMB[j].PTSOut, toMB[j].type);
			}
		}
		public TB4Buffer TB1;
		public B4Buffer MB1;
		public B4Buffer EB1;
		public double Rbx1;
		public double Rx1;
		public int deltaForGone188;
		public int bytesGoneForTick;
		public int bitsGoneForTick;
		public int PTS_DTS_Diff;
		public long EB1OverflowTimePcr;
		public long EB1OverflowTimePcr2;
	}
}
