using IxteTia.Plugin.App;
using System;
using System.EnterpriseServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Threading;
using Microsoft.Win32;

namespace IxteTia.Plugin.App.Internal
{
	/// <summary>
	/// The fixed Guid gives the class a stable COM identity; ClassInterfaceType.None stops an
	/// automatic class interface from being generated.
	/// </summary>
	[Guid("8F260321-F22D-4315-AC87-A573BBCC2B05"), EventTrackingEnabled(true), ClassInterface(ClassInterfaceType.None)]
	internal class DateCondition
	{
		private const int MaxAdapterNameLength = 256;

		private const int MaxAdapterDescriptionLength = 128;

		private const int MaxAdapterAddressLength = 8;

		/// <summary>
		/// GetAdaptersInfo returns this when the buffer is too small, and writes the size it needs
		/// to pBufOutLen.
		/// </summary>
		private const int ErrorBufferOverflow = 111;

		private const int ErrorSuccess = 0;

		private PluginLicense license;

		private static byte checkByte;

		private DateTime startDate;

		private DateTime endDate;

		private int licenseLevel;

		private string licenseNumber;

		private string licenseType;

		private string registeredCompany;

		private string registeredEmail;

		private string bdTouchDownloadEnabled;

		private string createdBy;

		private string licenseText;

		private string licenseKey;

		private ThreadStart worker;

		internal static string _path;

		internal static string _sysName;

		internal static string _sysTName;

		internal static string _guid;

		private bool isValid;

		[DllImport("iphlpapi.dll", CharSet = CharSet.Ansi)]
		private static extern int GetAdaptersInfo(IntPtr pAdapterInfo, ref int pBufOutLen);

		/// <summary>
		/// Field order and sizes must match the native structure exactly, because each field is
		/// read at a fixed offset.
		/// </summary>
		private struct IP_ADAPTER_INFO
		{
			public IntPtr Next;

			public int ComboIndex;

			/// <summary>
			/// The native length is MaxAdapterNameLength + 4 = 260; changing it shifts every later
			/// field.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
			public string AdapterName;

			/// <summary>
			/// The native length is MaxAdapterDescriptionLength + 4 = 128 + 4 = 132.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 132)]
			public string AdapterDescription;

			public uint AddressLength;

			/// <summary>
			/// Only the first AddressLength bytes hold the hardware address.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
			public byte[] Address;

			public int Index;

			public uint Type;

			public uint DhcpEnabled;

			public IntPtr CurrentIpAddress;

			public IP_ADDR_STRING IpAddressList;

			public IP_ADDR_STRING GatewayList;

			public IP_ADDR_STRING DhcpServer;

			public bool HaveWins;

			public IP_ADDR_STRING PrimaryWinsServer;

			public IP_ADDR_STRING SecondaryWinsServer;

			public int LeaseObtained;

			public int LeaseExpires;
		}

		private struct IP_ADDRESS_STRING
		{
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
			public string Address;
		}

		private struct IP_ADDR_STRING
		{
			public IntPtr Next;

			public IP_ADDRESS_STRING IpAddress;

			public IP_ADDRESS_STRING Mask;

			public int Context;
		}

		internal DateTime StartDate
		{
			get;
		}

		internal DateTime EndDate
		{
			get;
		}

		internal int LicenseLevel
		{
			get;
		}

		internal string LicenseNumber
		{
			get;
		}

		internal string LicenseType
		{
			get;
		}

		internal string RegisteredCompany
		{
			get;
		}

		internal string RegisteredEmail
		{
			get;
		}

		internal string BDTouchDownloadEnabled
		{
			get;
		}

		internal string CreatedBy
		{
			get;
		}

		private static string[] NetworkId
		{
			get;
		}

		private static string WindowsId
		{
			get;
		}

		/// <summary>
		/// Runs once, before the type is first used, so every instance shares these values.
		/// </summary>
		static DateCondition()
		{
			DateCondition.checkByte = 68;
			DateCondition._path = StringDecoder.Decode(1561480277, 372642868, 670552955);
			DateCondition._sysName = StringDecoder.Decode(789970556, 372642848, 670552941);
			DateCondition._sysTName = StringDecoder.Decode(531787285, 372643018, 670552951);
			DateCondition._guid = StringDecoder.Decode(2063666689, 372643014, 670552941);
		}
	}
}
