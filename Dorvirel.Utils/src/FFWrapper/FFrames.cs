/*
 * Returns decoded video frames by index as 24-bit bitmaps. KeyFramesAggregator reads the frame
 * count, frame rate and key-frame byte offsets from the mes and mom files located for the video.
 * FFrames seeks the Wrapper decoder to a key frame's offset and skips forward to the requested
 * frame. LastFrameIndex records where the decoder stands, so asking for the next frame in order
 * decodes without seeking.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using FFMpegWrapper;
using System.Runtime.InteropServices;
using Dorvirel.TransportStream;

namespace FFWrapper
{
	public class FFrames : IDisposable
	{
		private KeyFramesAggregator kfAggregator;
		private Wrapper wrapper;
		private int width;
		private int height;
		[DllImport("kernel32.dll", EntryPoint = "RtlMoveMemory")]
		private static extern void CopyMemory(IntPtr Destination, IntPtr Source, uint Length);
		
		/// <summary>
		/// A value of -1 means no frame has been read since the decoder was last put at byte 0.
		/// </summary>
		private int LastFrameIndex = -1;
		public FFrames(string fileName)
		{
			kfAggregator = new KeyFramesAggregator(fileName);
			wrapper = new Wrapper(fileName);
			width = wrapper.GetWidth();
			height = wrapper.GetHeight();
		}
		
		public int Count
		{get{return kfAggregator.FrameCount;}}
		public int FreqMul
		{get{return kfAggregator.FreqMul;}}
		public int FreqDiv
		{get{return kfAggregator.FreqDiv;}}
		
		public Bitmap GetFrame(int index)
		{
			return GetFrame(ref index, false);
		}
		
		/// <summary>
		/// Returns null when the wrapper returns a zero pointer; otherwise it reads the buffer as
		/// height rows of width*3 bytes.
		/// </summary>
		private Bitmap InnerGetFrame(int skip)
		{
			IntPtr Source = wrapper.GetFrame(skip);
			if(Source.ToInt64() == 0)
				return null;

			Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format24bppRgb);
			Rectangle boundsRect = new Rectangle(0, 0, width, height);
			BitmapData bitmapData = bitmap.LockBits(boundsRect, ImageLockMode.WriteOnly, bitmap.PixelFormat);
			try
			{
				// Copies width*3 bytes a row, since the bitmap pads each row to its stride. For
				// example, a 718-wide frame gives 2154 bytes a row into a stride of 2156.
				for (int y = 0; y < height; y++)
					CopyMemory(bitmapData.Scan0 + y * bitmapData.Stride, Source + y * width * 3, (uint)width * 3);
			}
			finally
			{
				bitmap.UnlockBits(bitmapData);
			}
			
			return bitmap;
		}
		
		/// <summary>
		/// Clamps index into 0..Count-1. When Count is 0, index becomes -1, no key is found and the
		/// method returns null.
		/// </summary>
		public Bitmap GetFrame(ref int index, bool JumpToKey)
		{
			if(index < 0)
				index = 0;
			if(index >= Count)
				index = Count-1;

			long pos = 0;
			int keyIndex = index;
			int skip = 0;
			if(JumpToKey)
			{
				// Moves index by ref to the closest key frame, so the caller sees which frame it
				// got; skip stays 0.
				pos = kfAggregator.GetNearestKeyOffset(ref index);
				LastFrameIndex = index;
			}
			else
			{
				// Reads straight on from the decoder's current position. This includes index 0
				// when LastFrameIndex is -1 and the decoder sits at byte 0.
				if(index == LastFrameIndex+1)
				{
					++LastFrameIndex;
					return InnerGetFrame(0);
				}
				else
				{
					// With key frames at 0, 12 and 24, index 30 gives keyIndex 24 and skip 6.
					pos = kfAggregator.GetPrevKeyOffset(ref keyIndex);
					skip = index - keyIndex;
					LastFrameIndex = index;
				}
			}
			// On -1 the decoder returns to byte 0 and LastFrameIndex resets, so a later request
			// for frame 0 takes the sequential path.
			if(pos == -1)
			{
				LastFrameIndex = -1;
				wrapper.SeekOnByte(0);
				return null;
			}
			
			wrapper.SeekOnByte(pos);
			return InnerGetFrame(skip);
		}
		
		
		/// <summary>
		/// Stored only. Bitmaps are still built from the decoder's width and height.
		/// </summary>
		private Size? m_Size = null;
		public Size? Size
		{
			set
			{
				if(m_Size == value)
					return;
				m_Size = value;
			}
			get { return m_Size; }
		}

		public void Dispose()
		{
			wrapper.Dispose();
		}
    }
	
	
	class KeyFramesAggregator
	{
		/// <summary>
		/// These are parallel arrays in ascending frame order, because they are filled in mom item
		/// order; BinarySearchPrev relies on this.
		/// </summary>
		int[] FrameIndex;
		long[] Offset;
		
		public int FrameCount{get{return m_FrameCount;}}
		private int m_FrameCount = -1;
		
		private byte m_FrameRate = 2;
		/// <summary>
		/// Maps the frame-rate code to a rate numerator over FreqDiv, e.g. code 4 gives 30000/1001
		/// ≈ 29.97 fps. Unknown codes fall back to 24/1.
		/// </summary>
		public int FreqMul
		{get{
			switch (m_FrameRate)
			{
				case 1: return 24000;
				case 2: return 24;
				case 3: return 25;
				case 4: return 30000;
				case 5: return 30;
				case 6: return 50;
				case 7: return 60000;
				case 8: return 60;
				default: return 24;
			}
		}}
		
		public int FreqDiv
		{get{
			switch (m_FrameRate)
			{
				case 1:
				case 4:
				case 7:
					return 1001;
				default:
					return 1;
			}
		}}
		
		
		/// <summary>
		/// Throws a plain Exception if either file is missing or the mes type is not 1. For
		/// interlaced input, unit_count 201 gives (200/2)-1 = 99 frames, and mom item 40 maps to
		/// frame 40&gt;&gt;2 = 10.
		/// </summary>
		public KeyFramesAggregator(string fileName)
		{
			string MESFileName = MESManager.MESManager.GetMESFileName(fileName);
			if(MESFileName == null)
				throw new Exception("Mes file not found");
			MesReader mr = new MesReader(MESFileName);
			if(mr.GetInt("type") != 1)
				throw new Exception("Mes file is not on the video");
			string MOMFileName = MESManager.MESManager.GetMOMFileName(fileName);
			if(MOMFileName == null)
				throw new Exception("Mom file not found");
			bool isInterlaced = false;
			if(mr.GetValue("subtype") == "0x1B")
			{
				byte pic_struct = mr.GetByte("pic_struct");
				isInterlaced = (pic_struct == 1 || pic_struct == 2);
			}
			m_FrameCount = mr.GetInt("unit_count");
			m_FrameCount -= 1;
			if(isInterlaced)
			{
				m_FrameCount /= 2;
				m_FrameCount -= 1;
			}
			m_FrameRate = mr.GetByte("frame_rate");
			List<int> indexes = new List<int>();
			List<long> offsets = new List<long>();
			MomItemsArray iterator = new MomItemsArray(MOMFileName);
			for(int i=0; i<iterator.Length - 2; i++)
			{
				MomItem item = iterator[i];
				if(item.IsGopStart)
				{
					int index = i;
					if(isInterlaced)
						index >>= 2;
					indexes.Add(index);
					offsets.Add(item.offset);
				}
			}
			FrameIndex = indexes.ToArray();
			Offset = offsets.ToArray();
		}

		
		/// <summary>
		/// Returns the position of the last element not greater than value, or 0 below the first.
		/// For {0,12,24}, value 30 gives 2 and value 5 gives 0.
		/// </summary>
		int BinarySearchPrev(int[] arr, int value, int start, int end)
		{
			int middle = (start+end)/2;
			if(arr[middle] == value)
				return middle;
			if(start == end)
			{
				if(arr[start]<=value || start==0)
					return start;
				else
					return (start-1);
			}
			if(arr[middle] > value)
			{
				int end1 = Math.Max(start, middle-1);
				return BinarySearchPrev(arr, value, start, end1);
			}
			else
				return BinarySearchPrev(arr, value, middle+1, end);
		}
		
		int BinarySearchPrev(int[] arr, int value)
		{
			return BinarySearchPrev(arr, value, 0, arr.Length-1);
		}
		
		internal long GetPrevKeyOffset(ref int index)
		{
			if(index < 0 || index >= FrameCount)
				return -1;
			
			int foundIndex = BinarySearchPrev(FrameIndex, index);
			index = FrameIndex[foundIndex];
			return Offset[foundIndex];
		}
		
		/// <summary>
		/// Picks the closer of the key frames before and after index, and a tie keeps the earlier
		/// one. With keys 0 and 12, index 7 gives 12 and index 6 gives 0.
		/// </summary>
		internal long GetNearestKeyOffset(ref int index)
		{
			if(index < 0 || index >= FrameCount)
				return -1;
			
			int foundIndex = BinarySearchPrev(FrameIndex, index);
			if(foundIndex == FrameIndex.Length - 1)
			{
				index = FrameIndex[foundIndex];
				return Offset[foundIndex];
			}
			int dist1 = index - FrameIndex[foundIndex];
			int dist2 = FrameIndex[foundIndex+1] - index;
			if(dist1 > dist2)
				++foundIndex;
			
			index = FrameIndex[foundIndex];
			return Offset[foundIndex];
		}
	}
	
}
