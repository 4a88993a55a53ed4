/*
 * Holds the top-level header of an interactive composition and its list of pages, and fills both
 * from a bit stream in Demux. Demux reads the header fields in a fixed order on one BitReader,
 * then hands the same reader to Page.Demux for each page, so every read here must match the stream
 * layout bit for bit. The five header properties appear in the property grid in PropertyOrder
 * order, while Pages is hidden there.
 */
using System;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.ComponentModel;
using System.IO;
using System.Drawing.Design;

using Dorvirel.ObjectEditorAttributes;
using QuareDex;

namespace QuareDex
{
	[TypeConverter(typeof(PropertySorter))]
	public class InteractiveComposition : FilterablePropertyBase
	{
		#region XML Properties
		StreamModel streamModel;
		UserInterfaceModel userInterfaceModel;
		ulong compositionTimeOutPts;
		ulong selectionTimeOutPts;
		uint userTimeOutDuration;
		internal Page[] pages;
		#endregion
		#region XML Properties Accessors
		[Browsable(false)]
		public override string Caption { get { return base.Caption; }
			set { base.Caption = value; }
		}
		/// <summary>
		/// Stream Model
		/// </summary>
		[PropertyOrder(10)]
		[DisplayName("Stream Model")]
		[TypeConverter(typeof(EnumTypeConverter))]
		public StreamModel Stream_model { 
			get { return streamModel; }
			set { streamModel = value; }
		}
		public enum StreamModel: int
		{
			[Description("0 (Multiplexed)")]
			Multiplexed = 0,
			[Description("1 (Non-Multiplexed)")]
			NonMultiplexed = 1,
		}
		/// <summary>
		/// User Interface Model
		/// </summary>
		[PropertyOrder(20)]
		[DisplayName("User Interface Model")]
		[TypeConverter(typeof(EnumTypeConverter))]
		public UserInterfaceModel User_interface_model {
			get { return userInterfaceModel; }
			set { userInterfaceModel = (UserInterfaceModel)value; }
		}
		public enum UserInterfaceModel: int
		{
			[Description("0 (Always-On)")]
			AlwaysOn = 0,
			[Description("1 (Pop-Up)")]
			PopUp = 1,
		}

		/// <summary>
		/// Composition Time-out
		/// </summary>
		[PropertyOrder(30)]
		[DisplayName("Composition Time Out Pts")]
		public ulong Composition_time_out_pts {
			get { return compositionTimeOutPts; }
			set { compositionTimeOutPts = value; }
		}

		/// <summary>
		/// Selection Time-out
		/// </summary>
		[PropertyOrder(40)]
		[DisplayName("Selection Time Out Pts")]
		public ulong Selection_time_out_pts {
			get { return selectionTimeOutPts; }
			set { selectionTimeOutPts = value; }
		}
		
		/// <summary>
		/// User Time-out Duration
		/// </summary>
		[PropertyOrder(50)]
		[DisplayName("User Time Out Duration")]
		public uint User_time_out_duration {
			get { return userTimeOutDuration; }
			set { userTimeOutDuration = (uint)value; }
		}
		
		/// <summary>
		/// Pages
		/// </summary>
		[Browsable(false)]
		[PropertyOrder(60)]
		public Page[] Pages {
			get { return pages; }
			set { pages = value; }
		}
		#endregion
		#region Functions
		public InteractiveComposition()
		{
			streamModel = StreamModel.Multiplexed;
			userInterfaceModel = UserInterfaceModel.AlwaysOn;
			compositionTimeOutPts = 0;
			selectionTimeOutPts = 0;
			userTimeOutDuration = 0;
			pages = new Page[0];
		}

		/// <summary>
		/// Reads a leading 24-bit field, then the two 1-bit model flags and 6 padding bits. The two
		/// 33-bit time-outs, each preceded by 7 padding bits, are present only in the multiplexed
		/// model, so a non-multiplexed stream leaves both time-outs at their current values.
		/// </summary>
		public InteractiveComposition Demux(BitReader br)
		{
			int count;
			{
				count =  (int)br.GetBits(24);
				// A 1-bit read yields 0 or 1, which are exactly the two values defined in each
				// model enum.
				Stream_model				= (StreamModel)br.GetBits(1);
				User_interface_model 		= (UserInterfaceModel)br.GetBits(1);
				br.GetBits(6);
				if(Stream_model == StreamModel.Multiplexed)
				{
					br.GetBits(7);
					Composition_time_out_pts	= (ulong)br.GetBits(33);
					br.GetBits(7);
					Selection_time_out_pts		= (ulong)br.GetBits(33);
				}
				User_time_out_duration = (uint)br.GetBits(24);
			}
			// The page count is 8 bits wide, so at most 255 pages. A count of 0 resizes pages to
			// an empty array, and the loop then does nothing.
			count = (byte)br.GetBits(8);
			System.Array.Resize(ref pages, count);
			for(int i=0; i<count; i++)
			{
				Pages[i] = new Page().Demux(br);
				// Captions are 1-based, so the first page becomes "Page 1".
				Pages[i].Caption = "Page "+(i+1).ToString();
			}
			return this;
		}
		#endregion
	}
}
