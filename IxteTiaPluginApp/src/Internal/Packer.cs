using System.Collections;
using System.Security.Cryptography;

namespace IxteTia.Plugin.App.Internal
{
	internal class Packer
	{
		private const string PackerName = "IxteTia.Packer";

		/// <summary>
		/// A SortedList enumerates in key order, not insertion order, and rejects duplicate keys.
		/// </summary>
		private SortedList entries;

		private byte[] key;

		private byte[] iv;

		private string password;

		private string filePath;

		private class StringMessages
		{
			public const string FileNotFound = "fffffff";

			public const string InvalidPassword = "ppppppppp";
		}
	}
}
