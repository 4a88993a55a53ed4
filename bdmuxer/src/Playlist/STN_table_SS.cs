/*
 * Holds a pop-up offset flag and arrays of primary video, PG and IG stream entries, exposed as
 * ordered properties for a property editor and XML serialization. MuxSS writes them in a fixed
 * order: a reserved size slot, the flag word, each video entry with its offset-sequence count,
 * each PG entry, then each IG entry given the flag. It ends with optional padding and, unless
 * skipped, the size under the same key.
 */
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Xml.Serialization;

using Dorvirel.Utils;
using Dorvirel.Subtitle;
using Dorvirel.ObjectEditorAttributes;

namespace Dorvirel.Playlist
{
    [TypeConverter(typeof(PropertySorter))]
    public class STN_table_SS : FilterablePropertyBase, IDorvirel
    {
        // 1 byte
        public byte Fixed_offset_during_PopUp_flag = 0;

        /// <summary>
        /// Starts as an empty array, so a new table writes no video entries.
        /// </summary>
        MoviePlayListFileMPLSPlayListPlayItemSTN_tablePrimary_video_stream[] Primary_video_stream = new MoviePlayListFileMPLSPlayListPlayItemSTN_tablePrimary_video_stream[] { };
        [PropertyOrder(10)]
        [TypeConverter(typeof(ArrayTypeConverter))]
        [XmlArrayItem("primary_video_stream", IsNullable = false)]
        public MoviePlayListFileMPLSPlayListPlayItemSTN_tablePrimary_video_stream[] Loop_primary_video_stream
        {
            get { return Primary_video_stream; }
            set { Primary_video_stream = value; }
        }

        // (number_of_PG_TextST_stream_entries)
        PG_stream_entry_SS[] PG_stream = new PG_stream_entry_SS[] { };
        [PropertyOrder(30)]
        [TypeConverter(typeof(ArrayTypeConverter))]
        [XmlArrayItem("PG_SS_stream", IsNullable = false)]
        public PG_stream_entry_SS[] Loop_PG_stream
        {
            get { return PG_stream; }
            set { PG_stream = value; }
        }

        // (number_of_IG_stream_entries)
        IG_stream_entry_SS[] IG_stream = new IG_stream_entry_SS[] { };
        [PropertyOrder(40)]
        [TypeConverter(typeof(ArrayTypeConverter))]
        [XmlArrayItem("IG_SS_stream", IsNullable = false)]
        public IG_stream_entry_SS[] Loop_IG_stream
        {
            get { return IG_stream; }
            set { IG_stream = value; }
        }

        /// <summary>
        /// Writes nothing; this table's output comes only from MuxSS.
        /// </summary>
        public virtual void Mux(MyBitWriter bw)
        { }

        public void MuxSS(MyBitWriter bw, bool skipWriteSize)
        {
            // Pairs with WriteSize below through the same key; the reserved slot is 2 long.
            bw.ReserveSize("size_key_11146", 2);
            bw.SetBits(Fixed_offset_during_PopUp_flag, 1);
            // One flag bit plus 15 zero bits make a 16-bit field.
            bw.SetBits(0, 15);
            for (int i = 0; i < Loop_primary_video_stream.Length; ++i)
            {
                Loop_primary_video_stream[i].Mux(bw);
                // Ten zero bits plus the 6-bit count make 16 bits after each video entry.
                bw.SetBits(0, 10);
                bw.SetBits(Loop_primary_video_stream[i].number_of_offset_sequence, 6);
            }
            for (int i = 0; i < Loop_PG_stream.Length; ++i)
            {
                Loop_PG_stream[i].Mux(bw);
            }
            for (int i = 0; i < Loop_IG_stream.Length; ++i)
            {
                Loop_IG_stream[i].Mux(bw, Fixed_offset_during_PopUp_flag);
            }
            // Padding is added only when the length is not a multiple of 4; a length of 8 skips
            // it, 10 takes it.
            if (bw.Length % 4 != 0)
            {
                bw.FillByByte(0, 2);
            }

            if (!skipWriteSize)
            {
                bw.WriteSize("size_key_11146");
            }
        }

        public STN_table_SS()
            : base()
        { }
    }
}
