/*
 * Models the stream kinds of a play item's STN table in an MPLS playlist and writes one
 * stereoscopic interactive-graphics entry as packed bits. Every class here is built through
 * LicenseManager, so constructing any of them needs a valid license from DRMLicenseProvider. The
 * four stream-kind classes add nothing to the shared loop base but their license check.
 * IG_stream_entry_SS extends the IG kind with offset fields and a left/right stream-entry pair,
 * which Mux writes in a fixed order to a MyBitWriter. The PropertySorter converter and the
 * PropertyOrder values set how the properties are listed when the objects are edited.
 */
using Dorvirel.Utils;
using System.ComponentModel;

namespace Dorvirel.Playlist
{
    /// <summary>
    /// The LicenseProvider attribute makes LicenseManager.Validate use DRMLicenseProvider for this
    /// type. PropertySorter orders the properties shown in the editor.
    /// </summary>
    [LicenseProvider(typeof(DRMLicenseProvider))]
    [TypeConverter(typeof(Dorvirel.ObjectEditorAttributes.PropertySorter))]
    public class MoviePlayListFileMPLSPlayListPlayItemSTN_tablePrimary_video_stream : MoviePlayListFileMPLSPlayListPlayItemSTN_tableLoop
    {
        public MoviePlayListFileMPLSPlayListPlayItemSTN_tablePrimary_video_stream()
        {
            // LicenseManager.Validate throws a LicenseException when no valid license can be
            // granted, so a failed check stops construction of the object. The same check runs in
            // each constructor below with that class's own type.
            LicenseManager.Validate(typeof(MoviePlayListFileMPLSPlayListPlayItemSTN_tablePrimary_video_stream));

        }
    }
    [LicenseProvider(typeof(DRMLicenseProvider))]
    [TypeConverter(typeof(Dorvirel.ObjectEditorAttributes.PropertySorter))]
    public class MoviePlayListFileMPLSPlayListPlayItemSTN_tablePrimary_audio_stream : MoviePlayListFileMPLSPlayListPlayItemSTN_tableLoop
    {
        public MoviePlayListFileMPLSPlayListPlayItemSTN_tablePrimary_audio_stream()
        {
            LicenseManager.Validate(typeof(MoviePlayListFileMPLSPlayListPlayItemSTN_tablePrimary_audio_stream));
        }
    }
    [LicenseProvider(typeof(DRMLicenseProvider))]
    [TypeConverter(typeof(Dorvirel.ObjectEditorAttributes.PropertySorter))]
    public class MoviePlayListFileMPLSPlayListPlayItemSTN_tablePG_textST_stream : MoviePlayListFileMPLSPlayListPlayItemSTN_tableLoop
    {
        public MoviePlayListFileMPLSPlayListPlayItemSTN_tablePG_textST_stream()
        {
            LicenseManager.Validate(typeof(MoviePlayListFileMPLSPlayListPlayItemSTN_tablePG_textST_stream));

        }
    }
    [LicenseProvider(typeof(DRMLicenseProvider))]
    [TypeConverter(typeof(Dorvirel.ObjectEditorAttributes.PropertySorter))]
    public class MoviePlayListFileMPLSPlayListPlayItemSTN_tableIG_stream : MoviePlayListFileMPLSPlayListPlayItemSTN_tableLoop
    {
        public MoviePlayListFileMPLSPlayListPlayItemSTN_tableIG_stream()
        {
            LicenseManager.Validate(typeof(MoviePlayListFileMPLSPlayListPlayItemSTN_tableIG_stream));

        }
    }
    /// <summary>
    /// Adds to the IG stream kind the data written by Mux: the offset sequence references, the
    /// plane offset used during BB video, and the optional left-eye and right-eye stream entries
    /// used when is_SS_IG is 1.
    /// </summary>
    [LicenseProvider(typeof(DRMLicenseProvider))]
    [TypeConverter(typeof(Dorvirel.ObjectEditorAttributes.PropertySorter))]
    public class IG_stream_entry_SS : MoviePlayListFileMPLSPlayListPlayItemSTN_tableIG_stream
    {
        /// <summary>
        /// Each byte field backs the property of the same name and is only read or changed through
        /// it. Mux writes the fields at set bit widths.
        /// </summary>
        private byte IG_offset_sequence_id_ref_Field;
        private byte IG_Plane_offset_direction_during_BB_video_flag_Field;
        private byte IG_Plane_offset_value_during_BB_video_Field;
        private byte is_SS_IG_Field;
        private MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_entry stream_entry_for_Left_eye_IG_Field;
        private MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_entry stream_entry_for_Right_eye_IG_Field;
        private byte SS_IG_offset_sequence_id_ref_Field;

        /// <summary>
        /// The PropertyOrder values rise by 10 from property to property, so the editor lists the
        /// properties in the same order in which Mux writes them.
        /// </summary>
        [Dorvirel.ObjectEditorAttributes.PropertyOrderAttribute(10)]
        [TypeConverter(typeof(Dorvirel.ObjectEditorAttributes.ArrayTypeConverter))]
        [Editor(typeof(System.ComponentModel.Design.ArrayEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public byte IG_offset_sequence_id_ref
        {
            get
            {
                return this.IG_offset_sequence_id_ref_Field;
            }
            set
            {
                this.IG_offset_sequence_id_ref_Field = value;
            }
        }

        [Dorvirel.ObjectEditorAttributes.PropertyOrderAttribute(20)]
        [TypeConverter(typeof(Dorvirel.ObjectEditorAttributes.ArrayTypeConverter))]
        [Editor(typeof(System.ComponentModel.Design.ArrayEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public byte IG_Plane_offset_direction_during_BB_video_flag
        {
            get
            {
                return this.IG_Plane_offset_direction_during_BB_video_flag_Field;
            }
            set
            {
                this.IG_Plane_offset_direction_during_BB_video_flag_Field = value;
            }
        }

        [Dorvirel.ObjectEditorAttributes.PropertyOrderAttribute(30)]
        [TypeConverter(typeof(Dorvirel.ObjectEditorAttributes.ArrayTypeConverter))]
        [Editor(typeof(System.ComponentModel.Design.ArrayEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public byte IG_Plane_offset_value_during_BB_video
        {
            get
            {
                return this.IG_Plane_offset_value_during_BB_video_Field;
            }
            set
            {
                this.IG_Plane_offset_value_during_BB_video_Field = value;
            }
        }

        [Dorvirel.ObjectEditorAttributes.PropertyOrderAttribute(40)]
        [TypeConverter(typeof(Dorvirel.ObjectEditorAttributes.ArrayTypeConverter))]
        [Editor(typeof(System.ComponentModel.Design.ArrayEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public byte is_SS_IG
        {
            get
            {
                return this.is_SS_IG_Field;
            }
            set
            {
                this.is_SS_IG_Field = value;
            }
        }

        [Dorvirel.ObjectEditorAttributes.PropertyOrderAttribute(50)]
        [TypeConverter(typeof(Dorvirel.ObjectEditorAttributes.ArrayTypeConverter))]
        [Editor(typeof(System.ComponentModel.Design.ArrayEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_entry stream_entry_for_Left_eye_IG
        {
            get
            {
                return this.stream_entry_for_Left_eye_IG_Field;
            }
            set
            {
                this.stream_entry_for_Left_eye_IG_Field = value;
            }
        }

        [Dorvirel.ObjectEditorAttributes.PropertyOrderAttribute(60)]
        [TypeConverter(typeof(Dorvirel.ObjectEditorAttributes.ArrayTypeConverter))]
        [Editor(typeof(System.ComponentModel.Design.ArrayEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_entry stream_entry_for_Right_eye_IG
        {
            get
            {
                return this.stream_entry_for_Right_eye_IG_Field;
            }
            set
            {
                this.stream_entry_for_Right_eye_IG_Field = value;
            }
        }

        [Dorvirel.ObjectEditorAttributes.PropertyOrderAttribute(70)]
        [TypeConverter(typeof(Dorvirel.ObjectEditorAttributes.ArrayTypeConverter))]
        [Editor(typeof(System.ComponentModel.Design.ArrayEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public byte SS_IG_offset_sequence_id_ref
        {
            get
            {
                return this.SS_IG_offset_sequence_id_ref_Field;
            }
            set
            {
                this.SS_IG_offset_sequence_id_ref_Field = value;
            }
        }

        public IG_stream_entry_SS()
        {
            LicenseManager.Validate(typeof(IG_stream_entry_SS));
        }

        /// <summary>
        /// Writes the entry in a fixed layout: 8 bits of offset sequence id, a 1-bit direction
        /// flag, a 7-bit offset value, 15 reserved zero bits and the 1-bit is_SS_IG. That fixed
        /// part is 8+1+7+8+7+1 = 32 bits, which is 4 bytes. When is_SS_IG is 1, two stream entries
        /// and one more 8-bit id follow.
        /// </summary>
        public virtual void Mux(MyBitWriter bw, byte Fixed_offset_during_PopUp_flag)
        {
            // When Fixed_offset_during_PopUp_flag is 1, a zero is written in place of the stored
            // IG_offset_sequence_id_ref. Any other flag value, 0 or 2 for example, writes the
            // stored id.
            if ((Fixed_offset_during_PopUp_flag == ((byte)(1))))
            {
                bw.SetBits(0, 8);
            }
            else
            {
                bw.SetBits(this.IG_offset_sequence_id_ref, 8);
            }
            // The direction flag and the offset value share one byte: 1 bit for the flag, then the
            // low 7 bits for the value.
            bw.SetBits(this.IG_Plane_offset_direction_during_BB_video_flag, 1);
            bw.SetBits(this.IG_Plane_offset_value_during_BB_video, 7);
            // Both calls write zeros (8 bits, then 7 bits), so that is_SS_IG lands in the lowest
            // bit of the fourth byte.
            bw.SetBits(0, 8);
            bw.SetBits(0, 7);
            bw.SetBits(this.is_SS_IG, 1);
            // Only the value 1 counts as set here. The bit written above holds just the lowest bit
            // of is_SS_IG, so the bit and this test can disagree for a value such as 3.
            if ((this.is_SS_IG == ((byte)(1))))
            {
                // Both stream entries are dereferenced on this path, so they must be assigned
                // whenever is_SS_IG is 1. The left-eye entry is always written before the
                // right-eye entry.
                this.stream_entry_for_Left_eye_IG.Mux(bw);
                this.stream_entry_for_Right_eye_IG.Mux(bw);
                // The same popup flag rule applies to SS_IG_offset_sequence_id_ref: a flag of 1
                // writes a zero byte, and any other value writes the stored id.
                if ((Fixed_offset_during_PopUp_flag == ((byte)(1))))
                {
                    bw.SetBits(0, 8);
                }
                else
                {
                    bw.SetBits(this.SS_IG_offset_sequence_id_ref, 8);
                }
            }
        }
    }
}
