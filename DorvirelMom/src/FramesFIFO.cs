/*
 * Keeps a running total over the last N ulong values, such as frame sizes, in a fixed ring buffer:
 * Add overwrites the oldest slot once full, and Size sums every slot.
 */
using MESManager;
using MESManager.CMD;
using MESManager.FileManagement;
using MESManager.Platform;
using MESManager.Serial;
using System.Collections.Concurrent;
using System.Drawing;
using System.IO.Compression;
using System.IO.Ports;
using System.Reflection.Emit;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using Microsoft.Win32;
using Mom;
using Dorvirel.Mom;
using Dorvirel.Properties;
namespace Dorvirel.Mom
{
	public class FramesFIFO
	{
		private int index;

		private ulong[] values;

		public FramesFIFO(int length)
		{
			values = new ulong[length];
		}

		public void Add(ulong value)
		{
			// Wraps before writing, so with length 3 the fourth Add overwrites slot 0.
			if (index == values.Length)
			{
				index = 0;
			}
			values[index] = value;
			index++;
		}

		public ulong Size()
		{
			ulong total = 0uL;
			int slot = 0;
			// Slots not yet written hold zero, so they add nothing to the total.
			while (slot < values.Length)
			{
				total += values[slot];
				slot++;
			}
			return total;
		}
	}
}
