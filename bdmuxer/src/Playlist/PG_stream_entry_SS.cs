/*
 * Defines one playlist stream-table entry that holds several one-byte values and up to four nested
 * stream entries, and serializes them into a bit writer. The properties are plain wrappers around
 * private fields and keep no rules of their own. Mux writes a fixed 16-bit header first. It then
 * writes up to three optional blocks, each guarded by its own flag. Each block's stream entry must
 * be assigned before Mux runs with that flag set to 1.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using Dorvirel;
using Dorvirel.ObjectEditorAttributes;
using Dorvirel.Utils;

namespace Dorvirel.Playlist
{
	/// <summary>
	/// Derives from the playlist PG/text stream type and adds the header bytes, flags and optional
	/// blocks that its own Mux serializes.
	/// </summary>
	[TypeConverter(typeof(PropertySorter))]
	public class PG_stream_entry_SS : MoviePlayListFileMPLSPlayListPlayItemSTN_tablePG_textST_stream
	{
		/// <summary>
		/// Written as the first full byte of the Mux output, before any of the flags.
		/// </summary>
		private byte m_PG_offset_sequence_id_ref;

		private byte m_dialog_region_offset_valid_flag;

		private byte m_is_SS_PG;

		private byte m_is_top_AS_PG;

		private byte m_is_bottom_AS_PG;

		/// <summary>
		/// These four references stay null until assigned, and Mux dereferences only the ones whose
		/// flag equals 1.
		/// </summary>
		private MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_entry m_stream_entry_for_Left_eye_PG;

		private MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_entry m_stream_entry_for_Right_eye_PG;

		private MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_entry m_stream_entry_for_Top_PG;

		private MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_entry m_stream_entry_for_Bottom_PG;

		/// <summary>
		/// Each of these three ids is emitted only inside its matching flag block, so it is ignored
		/// when that flag is not 1.
		/// </summary>
		private byte m_SS_PG_offset_sequence_id_ref;

		private byte m_top_AS_PG_offset_sequence_id_ref;

		private byte m_bottom_AS_PG_offset_sequence_id_ref;

		[PropertyOrder(10)]
		[TypeConverter(typeof(ArrayTypeConverter))]
		[Editor(typeof(ArrayEditor), typeof(global::System.Drawing.Design.UITypeEditor))]
		public byte PG_offset_sequence_id_ref
		{
			get
			{
				return m_PG_offset_sequence_id_ref;
			}
			
			set
			{
				m_PG_offset_sequence_id_ref = value;
			}
		}

		[PropertyOrder(20)]
		[Editor(typeof(ArrayEditor), typeof(global::System.Drawing.Design.UITypeEditor))]
		[TypeConverter(typeof(ArrayTypeConverter))]
		public byte dialog_region_offset_valid_flag
		{
			get
			{
				return m_dialog_region_offset_valid_flag;
			}
			
			set
			{
				m_dialog_region_offset_valid_flag = value;
			}
		}

		[TypeConverter(typeof(ArrayTypeConverter))]
		[PropertyOrder(30)]
		[Editor(typeof(ArrayEditor), typeof(global::System.Drawing.Design.UITypeEditor))]
		public byte is_SS_PG
		{
			get
			{
				return m_is_SS_PG;
			}
			
			set
			{
				m_is_SS_PG = value;
			}
		}

		[TypeConverter(typeof(ArrayTypeConverter))]
		[Editor(typeof(ArrayEditor), typeof(global::System.Drawing.Design.UITypeEditor))]
		[PropertyOrder(40)]
		public byte is_top_AS_PG
		{
			get
			{
				return m_is_top_AS_PG;
			}
			
			set
			{
				m_is_top_AS_PG = value;
			}
		}

		[Editor(typeof(ArrayEditor), typeof(global::System.Drawing.Design.UITypeEditor))]
		[PropertyOrder(50)]
		[TypeConverter(typeof(ArrayTypeConverter))]
		public byte is_bottom_AS_PG
		{
			get
			{
				return m_is_bottom_AS_PG;
			}
			
			set
			{
				m_is_bottom_AS_PG = value;
			}
		}

		[Editor(typeof(ArrayEditor), typeof(global::System.Drawing.Design.UITypeEditor))]
		[PropertyOrder(60)]
		[TypeConverter(typeof(ArrayTypeConverter))]
		public MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_entry stream_entry_for_Left_eye_PG
		{
			get
			{
				return m_stream_entry_for_Left_eye_PG;
			}
			
			set
			{
				m_stream_entry_for_Left_eye_PG = value;
			}
		}

		[TypeConverter(typeof(ArrayTypeConverter))]
		[PropertyOrder(70)]
		[Editor(typeof(ArrayEditor), typeof(global::System.Drawing.Design.UITypeEditor))]
		public MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_entry stream_entry_for_Right_eye_PG
		{
			get
			{
				return m_stream_entry_for_Right_eye_PG;
			}
			
			set
			{
				m_stream_entry_for_Right_eye_PG = value;
			}
		}

		/// <summary>
		/// Order 73 places this entry between the right-eye entry (70) and the SS offset id (80);
		/// the bottom entry uses 76 in the same way.
		/// </summary>
		[Editor(typeof(ArrayEditor), typeof(global::System.Drawing.Design.UITypeEditor))]
		[PropertyOrder(73)]
		[TypeConverter(typeof(ArrayTypeConverter))]
		public MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_entry stream_entry_for_Top_PG
		{
			get
			{
				return m_stream_entry_for_Top_PG;
			}
			
			set
			{
				m_stream_entry_for_Top_PG = value;
			}
		}

		[TypeConverter(typeof(ArrayTypeConverter))]
		[Editor(typeof(ArrayEditor), typeof(global::System.Drawing.Design.UITypeEditor))]
		[PropertyOrder(76)]
		public MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_entry stream_entry_for_Bottom_PG
		{
			get
			{
				return m_stream_entry_for_Bottom_PG;
			}
			
			set
			{
				m_stream_entry_for_Bottom_PG = value;
			}
		}

		[TypeConverter(typeof(ArrayTypeConverter))]
		[Editor(typeof(ArrayEditor), typeof(global::System.Drawing.Design.UITypeEditor))]
		[PropertyOrder(80)]
		public byte SS_PG_offset_sequence_id_ref
		{
			get
			{
				return m_SS_PG_offset_sequence_id_ref;
			}
			
			set
			{
				m_SS_PG_offset_sequence_id_ref = value;
			}
		}

		[Editor(typeof(ArrayEditor), typeof(global::System.Drawing.Design.UITypeEditor))]
		[TypeConverter(typeof(ArrayTypeConverter))]
		[PropertyOrder(90)]
		public byte top_AS_PG_offset_sequence_id_ref
		{
			get
			{
				return m_top_AS_PG_offset_sequence_id_ref;
			}
			
			set
			{
				m_top_AS_PG_offset_sequence_id_ref = value;
			}
		}

		[PropertyOrder(100)]
		[Editor(typeof(ArrayEditor), typeof(global::System.Drawing.Design.UITypeEditor))]
		[TypeConverter(typeof(ArrayTypeConverter))]
		public byte bottom_AS_PG_offset_sequence_id_ref
		{
			get
			{
				return m_bottom_AS_PG_offset_sequence_id_ref;
			}
			
			set
			{
				m_bottom_AS_PG_offset_sequence_id_ref = value;
			}
		}

		/// <summary>
		/// Writes the fields in this order: an 8-bit id, 4 zero bits and four 1-bit flags. After
		/// that it writes the left/right block, then the top block, then the bottom block. With
		/// every flag 0, the output is exactly 16 bits, or 2 bytes. With only is_SS_PG set to 1, it
		/// is 16 bits plus the two nested entries' bits plus another 16 bits.
		/// </summary>
		public virtual void Mux(MyBitWriter bw)
		{
			bw.SetBits(m_PG_offset_sequence_id_ref, 8);
			// The 4 zero bits fill the upper half of the second byte, so the four flags occupy its
			// low 4 bits.
			bw.SetBits(0L, 4);
			bw.SetBits(m_dialog_region_offset_valid_flag, 1);
			bw.SetBits(m_is_SS_PG, 1);
			bw.SetBits(m_is_top_AS_PG, 1);
			bw.SetBits(m_is_bottom_AS_PG, 1);
			// The test is for the exact value 1, so any other byte value, 0 included, skips the
			// block.
			if (m_is_SS_PG == 1)
			{
				m_stream_entry_for_Left_eye_PG.Mux(bw);
				m_stream_entry_for_Right_eye_PG.Mux(bw);
				// A zero byte comes before each block's offset id, so every block ends with 16
				// bits: 8 zero bits and then the 8-bit id.
				bw.SetBits(0L, 8);
				bw.SetBits(m_SS_PG_offset_sequence_id_ref, 8);
			}
			// The blocks are written in this fixed order regardless of how many flags are set.
			if (m_is_top_AS_PG == 1)
			{
				m_stream_entry_for_Top_PG.Mux(bw);
				bw.SetBits(0L, 8);
				bw.SetBits(m_top_AS_PG_offset_sequence_id_ref, 8);
			}
			if (m_is_bottom_AS_PG == 1)
			{
				m_stream_entry_for_Bottom_PG.Mux(bw);
				bw.SetBits(0L, 8);
				bw.SetBits(m_bottom_AS_PG_offset_sequence_id_ref, 8);
			}
		}

		/// <summary>
		/// Leaves every byte at 0 and every entry at null, so a freshly built instance writes only
		/// the 16-bit header.
		/// </summary>
		public PG_stream_entry_SS()
			: base()
		{
		}
	}
}
