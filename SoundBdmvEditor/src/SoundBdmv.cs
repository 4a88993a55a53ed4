using System;
using System.IO;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using Dorvirel.ObjectEditorAttributes;
using System.Xml;
using System.Xml.Serialization;

namespace SoundBdmvEditor {

    /// <summary>
    /// Exception indicating unexpected end of file.
    /// </summary>
    class UeofException : Exception {

        /// <summary>
        /// Initializes a new instance of the UeofException class.
        /// </summary>
        public UeofException() : base("Unexpected end of file.") {
        }

        /// <summary>
        /// Initializes a new instance of the UeofException class
        /// with specified message.
        /// </summary>
        /// <param name="message">The message try to describe the exception.</param>
        public UeofException(String message) : base(message) {
        }

    }

    /// <summary>
    /// Class to parse bit data from a stream.
    /// </summary>
    public class BitStreamReader {

        private FileStream stream;
        /// <summary>
        /// File offset of buffer[0]. Position is this plus bufferPos.
        /// </summary>
        private long bufferInFileOffset;
        private int bufferPos;
        /// <summary>
        /// Bits of buffer[bufferPos] already consumed, 0 to 7. Zero means the reader is byte
        /// aligned.
        /// </summary>
        private byte bufferPosAdditional;
        private const int resetBufferPos = 65536;
        /// <summary>
        /// The 8 bytes past resetBufferPos let one read of up to 64 bits that starts before index
        /// 65536 finish without a refill. GetBits refills only after the read.
        /// </summary>
        private byte[] buffer = new byte[resetBufferPos + 8];
        /// <summary>
        /// Number of valid bytes in buffer. A read at or past this index throws UeofException.
        /// </summary>
        private int maxBufferPos = resetBufferPos + 8;

        /// <summary>
        /// Initializes a new instance of the BitStreamReader class
        /// that is used to parse bit data from the specified stream.
        /// </summary>
        /// <param name="stream">The input stream.</param>
        public BitStreamReader(FileStream stream) {
            // Buffer index 0 is taken as file offset 0, so the stream is expected to be at its
            // start.
            this.stream = stream;
            // A file shorter than the buffer reads fewer bytes, and maxBufferPos then holds only
            // that count.
            int read = stream.Read(buffer, 0, resetBufferPos + 8);
            maxBufferPos = read;
        }

        #region Implementation

        /// <summary>
        /// Returns count bits, 0 to 64, right-aligned in the result. A count of 0 returns 0 and
        /// moves nothing. The caller does any refill.
        /// </summary>
        private ulong GetBufferBits(byte count) {

            // Only the first byte is checked here. Later bytes are checked as they are reached.
            if (bufferPos >= maxBufferPos) {
                throw new UeofException();
            }

            ulong value;
            if (count <= (8 - bufferPosAdditional)) {

                // Bits are taken most significant first. The byte cast drops the bits already
                // consumed before the right shift. Example: with bufferPosAdditional 2, count 4
                // and byte 10110110, the shift gives 11011000 and then 1101.
                value = (ulong)((byte)(buffer[bufferPos] << bufferPosAdditional) >> (8 - count));
                bufferPosAdditional += count;
                if (bufferPosAdditional == 8) {
                    bufferPos += 1;
                    bufferPosAdditional = 0;
                }

            } else {

                // count now holds the bits still needed after the rest of the current byte.
                count -= (byte)(8 - bufferPosAdditional);
                value = (byte)(buffer[bufferPos] << bufferPosAdditional);
                // Moves the remaining 8 - bufferPosAdditional bits of the current byte up to bit
                // position count, so whole bytes and the last partial byte can be ORed in below
                // them.
                if (count >= bufferPosAdditional) {
                    value <<= count - bufferPosAdditional;
                } else {
                    value >>= bufferPosAdditional - count;
                }
                bufferPos += 1;

                // Example: with 2 bits left in the current byte and count 12, 10 bits are still
                // needed. One whole byte gives 8, and the top 2 bits of the next byte give the
                // rest.
                while (count >= 8) {
                    if (bufferPos >= maxBufferPos) {
                        throw new UeofException();
                    }
                    count -= 8;
                    value |= ((ulong)buffer[bufferPos]) << count;
                    bufferPos += 1;
                }

                // When count is zero, the shift by 8 below yields zero. The byte read then adds
                // nothing, so no end check is needed.
                if (count != 0 && bufferPos >= maxBufferPos) {
                    throw new UeofException();
                }

                value |= (ulong)(buffer[bufferPos] >> (8 - count));
                // The rest of the last byte is still unread, so bufferPos stays on that byte.
                bufferPosAdditional = count;

            }

            return value;
        }

        private void resetBuffer() {
            // The 8-byte tail moves to the front and stays in the window. Example: a buffer
            // covering file offsets 0..65543 leaves the stream at 65544. The new window then
            // starts at 65536, those bytes move to indexes 0..7, and bufferPos 65537 becomes 1.
            bufferInFileOffset = stream.Position - 8;
            for (int i = 0; i < 8; i++) {
                buffer[i] = buffer[resetBufferPos + i];
            }
            // Near the end of the file fewer bytes come back, which shrinks the valid part of the
            // window.
            int read = stream.Read(buffer, 8, resetBufferPos);
            bufferPos -= resetBufferPos;
            maxBufferPos = read + 8;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets/sets file position.
        /// </summary>
        public long Position {
            get {
                // Ignores the bit offset. Mid-byte, this is the offset of the byte that holds the
                // next bit.
                return bufferInFileOffset + bufferPos;
            }
            set {

                // A partly read byte counts as consumed, so seeking always lands on a byte
                // boundary.
                if (bufferPosAdditional != 0) {
                    bufferPosAdditional = 0;
                    bufferPos += 1;
                    if (bufferPos >= maxBufferPos) {
                        throw new UeofException();
                    }
                    if (bufferPos >= resetBufferPos) {
                        resetBuffer();
                    }
                }

                // A target within the first 65536 bytes of the window only moves the index. Any
                // other target seeks the stream and reloads the buffer.
                if (value >= bufferInFileOffset && value < bufferInFileOffset + resetBufferPos) {
                    bufferPos = (int)(value - bufferInFileOffset);
                    return;
                }

                // A target past the end reads nothing, so maxBufferPos becomes 0 and the next read
                // throws UeofException. A negative target throws from the stream.
                stream.Position = value;
                bufferInFileOffset = value;
                int read = stream.Read(buffer, 0, resetBufferPos + 8);
                bufferPos = 0;
                maxBufferPos = read;

            }
        }

        /// <summary>
        /// Gets size of data in the stream.
        /// </summary>
        public long Length {
            get {
                return stream.Length;
            }
        }

        /// <summary>
        /// Gets data file name.
        /// </summary>
        public String FileName {
            get {
                return stream.Name;
            }
        }

        /// <summary>
        /// Returns wether the stream reach the end of data.
        /// </summary>
        public bool Eof {
            get {
                // True once the byte index passes the valid data. A partly read last byte still
                // counts as not at the end.
                return bufferPos >= maxBufferPos;
            }
        }

        /// <summary>
        /// Returns wether the current stream position is located at byte boundary or not.
        /// </summary>
        public bool ByteAligned {
            get {
                return bufferPosAdditional == 0;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns next value in the stream without moving stream position.
        /// </summary>
        /// <param name="count">Specify how many bits to return.</param>
        public UInt64 NextBits(byte count) {

            int pos = bufferPos;
            byte posAdd = bufferPosAdditional;

            // GetBufferBits advances the index, which is restored below. No refill happens, so
            // peeking leaves the window as it was.
            UInt64 re = GetBufferBits(count);

            bufferPos = pos;
            bufferPosAdditional = posAdd;

            return re;
        }

        /// <summary>
        /// Returns next value and increase stream position.
        /// </summary>
        /// <param name="count">Specify how many bits to return.</param>
        public UInt64 GetBits(byte count) {

            UInt64 re = GetBufferBits(count);
            // Refilling once the index reaches resetBufferPos keeps every read starting inside the
            // first 65536 bytes, which the 8-byte tail relies on.
            if (bufferPos >= resetBufferPos) {
                resetBuffer();
            }
            return re;

        }

        /// <summary>
        /// Close the stream.
        /// </summary>
        public void Close() {
            // Demux(String) closes its own FileStream directly, so a reader built over it is never
            // closed there.
            stream.Close();
        }

        /// <summary>
        /// Skip the specified number of bytes on the stream.
        /// </summary>
        /// <param name="Length">Specify number of bytes to skip.</param>
        public void SkipBytes(long Length) {

            if (bufferPosAdditional != 0) {
                bufferPosAdditional = 0;
                bufferPos += 1;
                if (bufferPos >= maxBufferPos) {
                    throw new UeofException();
                }
                if (bufferPos >= resetBufferPos) {
                    resetBuffer();
                }
            }

            // A skip inside the window only moves the index. A skip past the end of the data
            // leaves maxBufferPos at 0, so the next read throws UeofException.
            if (bufferPos + Length < resetBufferPos) {
                bufferPos += (int)Length;
                return;
            }

            // The new window starts at the absolute target offset, byte aligned.
            bufferInFileOffset += bufferPos + Length;

            stream.Position = bufferInFileOffset;
            maxBufferPos = stream.Read(buffer, 0, resetBufferPos + 8);
            bufferPos = 0;
            bufferPosAdditional = 0;
        }

        /// <summary>
        /// Reads a sequence of bytes from the stream and advances the file position by the number of bytes read.
        /// </summary>
        /// <param name="array">When this method returns, contains the specified byte array with the values between offset and (offset+count-1) replaced by the bytes read from the stream.</param>
        /// <param name="offset">The byte offset in array at which the read bytes will be placed.</param>
        /// <param name="count">The maximum number of bytes to read.</param>
        public void ReadBytes(byte[] array, int offset, int count) {

            if (bufferPosAdditional != 0) {
                bufferPosAdditional = 0;
                bufferPos += 1;
                if (bufferPos >= maxBufferPos) {
                    throw new UeofException();
                }
                if (bufferPos >= resetBufferPos) {
                    resetBuffer();
                }
            }

            // Short reads are copied from the buffer, as far as it holds data. Longer ones go
            // straight from the stream into the array, and the buffer is reloaded after them.
            if (bufferPos + count < resetBufferPos) {
                // The block must lie within the valid bytes, so a short file throws before
                // anything is copied.
                if (bufferPos + count > maxBufferPos) {
                    throw new UeofException();
                }
                Array.Copy(buffer, bufferPos, array, offset, count);
                bufferPos += count;
                return;
            }

            stream.Position = bufferInFileOffset + bufferPos;

            // Fewer bytes than requested means the file ended inside the block.
            if (stream.Read(array, offset, count) < count) {
                throw new UeofException();
            }

            // The buffer restarts right after the block, so the next read continues there.
            bufferInFileOffset = stream.Position;
            maxBufferPos = stream.Read(buffer, 0, resetBufferPos + 8);
            bufferPos = 0;
            bufferPosAdditional = 0;
        }

        #endregion

    }

    /// <summary>
    /// Custom type converter to sort property order in PropertyGrid control.
    /// </summary>
    public class PropertySorter : ExpandableObjectConverter {
        /// <summary>
        /// Sorts the properties of System.ComponentModel.PropertyDescriptor by
        /// properties that has a custom attribute named PropertyOrderAttribute.
        /// </summary>
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes) {

            // The attributes filter is passed through, so only the properties the grid asked for
            // are sorted.
            PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(value, attributes);

            ArrayList orderedNames = new ArrayList();
            foreach (PropertyDescriptor pd in pdc) {

                Attribute attr = pd.Attributes[typeof(PropertyOrderAttribute)];

                if (attr != null) {
                    PropertyOrderAttribute poa = (PropertyOrderAttribute)attr;
                    orderedNames.Add(new PropertyOrderPair(pd.Name, poa.Order));
                }
                else {
                    // Properties without PropertyOrderAttribute get order 0.
                    orderedNames.Add(new PropertyOrderPair(pd.Name, 0));
                }

            }

            // ArrayList.Sort uses the elements' own comparison, so PropertyOrderPair must be
            // comparable or Sort throws InvalidOperationException.
            orderedNames.Sort();

            ArrayList names = new ArrayList();
            foreach (PropertyOrderPair pop in orderedNames) {
                names.Add(pop.Name);
            }

            // Returns the same descriptors, reordered to match the sorted names.
            return pdc.Sort((string[])names.ToArray(typeof(string)));
        }

        /// <summary>
        /// Returns whether this object supports properties, using the specified context.
        /// </summary>
        public override bool GetPropertiesSupported(ITypeDescriptorContext context) {
            // True lets the property grid expand the object into its properties.
            return true;
        }
    }

    /// <summary>
    /// Custom attribute used to sort properties of PropertyDescriptor.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class PropertyOrderAttribute : Attribute {
        private int _order;

        /// <summary>
        /// Initializes a new instance of the PropertyOrderAttribute class
        /// with order value specified.
        /// </summary>
        /// <param name="order">The order value.</param>
        public PropertyOrderAttribute(int order) {
            _order = order;
        }

        /// <summary>
        /// Order value represents the order of properties.
        /// </summary>
        public int Order {
            get {
                return _order;
            }
        }

    }

    /// <summary>
    /// Class used to enrich enumeration with custom description strings.
    /// </summary>
    class EnumTypeConverter : EnumConverter {

        Type _enumType;

        public EnumTypeConverter(Type type) : base(type) {
            _enumType = type;
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destType) {
            return destType == typeof(string);
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destType) {

            // Shows the DescriptionAttribute text when the field has one, the enum name
            // otherwise, and the number of a value that the enum doesn't name.
            string name = Enum.GetName(_enumType, value);
            if (name == null)
                return value.ToString();
            System.Reflection.FieldInfo fi = _enumType.GetField(name);
            DescriptionAttribute dna = (DescriptionAttribute)Attribute.GetCustomAttribute(fi, typeof(DescriptionAttribute));

            if (dna != null) {
                return dna.Description;
            }

            return value.ToString();
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type srcType) {
            return srcType == typeof(string);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value) {
            // A description is matched first, and only then is the text parsed as an enum name.
            // Enum.Parse throws ArgumentException when neither matches.
            foreach (System.Reflection.FieldInfo fi in _enumType.GetFields()) {

                DescriptionAttribute dna = (DescriptionAttribute)Attribute.GetCustomAttribute(fi, typeof(DescriptionAttribute));

                // The cast expects a string, which is the only source type CanConvertFrom accepts.
                if (dna != null && (string)value == dna.Description) {
                    return Enum.Parse(_enumType, fi.Name);
                }
            }

            return Enum.Parse(_enumType, (string)value);
        }
    }

    /// <summary>
    /// Class used to display array count instead of elements.
    /// </summary>
    class ArrayTypeConverter : ArrayConverter {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destType) {
            return destType == typeof(string);
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destType) {
            // Example: a three-element array displays as "[3]"; a null array as empty text.
            if (value == null)
                return string.Empty;
            return "[" + (value as Array).Length.ToString() + "]";
        }
    }

    /// <summary>
    /// Class to represent the content of sound.bdmv file.
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    public class SoundBdmv : FilterablePropertyBase, IDorvirel {

        private ExtensionData _ExtensionData;

        #region Properties

        /// <summary>
        /// Gets indicator of the AVCHD audio file.
        /// </summary>
        [PropertyOrder(10)]
        public String type_indicator {
            // This property has only a getter, so XmlSerializer does not write it. XML loading and
            // saving therefore keep the "BCLK" initializer.
            get {
                return _type_indicator;
            }
        }

        /// <summary>
        /// Gets/sets the version_number of the AVCHD audio file.
        /// Valid values are "0100" and "0200".
        /// </summary>
        [PropertyOrder(20)]
        [TypeConverter(typeof(VersionNumberTypeConverter))]
        public String version_number {
            get {
                return _version_number;
            }
            set {
                // Mux writes this string as it is, and Demux reads back exactly 4 bytes. Only a
                // 4-character ASCII value keeps the later header fields at their offsets.
                _version_number = value;
            }
        }

        /// <summary>
        /// Gets/sets the attributes information of the stored sound.
        /// </summary>
        [PropertyOrder(30)]
        public SoundIndex SoundIndexes {
            get {
                // May be null after XML loading, and Mux then writes an empty index.
                return _SoundIndexes;
            }
            set {
                _SoundIndexes = value;
            }
        }

        /// <summary>
        /// Gets/sets the extension data associated with this audio file.
        /// </summary>
        [PropertyOrder(40)]
        public ExtensionData ExtensionData {
            get {
                // Null leaves the extension address in the header at zero, which Demux reads as no
                // extension data. An empty instance still gets an address.
                return _ExtensionData;
            }
            set {
                _ExtensionData = value;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Load xml file and convert to SoundBdmv instance.
        /// </summary>
        /// <param name="fileName">The .xml file name.</param>
        public static SoundBdmv LoadFromXML(String fileName) {

            using (XmlTextReader xr = new XmlTextReader(fileName)) {
                // With no resolver, DTD and external entity references are not fetched.
                xr.XmlResolver = null;
                return (SoundBdmv)xmlSerializer.Deserialize(xr);
            }
        }

        /// <summary>
        /// Convert the SoundBdmv instance to xml file.
        /// </summary>
        /// <param name="fileName">The .xml file name.</param>
        public void SaveToXML(String fileName) {

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.IndentChars = "\t";
            // The file is written as UTF-16 with tab indentation.
            settings.Encoding = System.Text.Encoding.Unicode;

            // The writer buffers its output, so the file is complete only after Close.
            XmlWriter xw = XmlWriter.Create(fileName, settings);

            xmlSerializer.Serialize(xw, this);
            xw.Close();

        }

        /// <summary>
        /// Demuxes the specified sound.bdmv file to generate SoundBdmv instance.
        /// </summary>
        /// <param name="fileName">The file to demux.</param>
        public static SoundBdmv Demux(String fileName) {

            // FileAccess.Read with the default sharing lets other readers open the file at the
            // same time.
            FileStream fb = new FileStream(fileName, FileMode.Open, FileAccess.Read);

            try {

                BitStreamReader br = new BitStreamReader(fb);
                return Demux(br);

            } finally {
                // The stream closes even when parsing throws. The returned object keeps no
                // reference to it, because each clip is copied into a new array.
                fb.Close();
            }
        }

        /// <summary>
        /// Demuxes a sound.bdmv file contained in the specified BitStreamReader
        /// to generate SoundBdmv instance.
        /// </summary>
        /// <param name="br">The BitStreamReader that may contains a .bdmv file.</param>
        public static SoundBdmv Demux(BitStreamReader br) {

            SoundBdmv sb = new SoundBdmv();

            // Bits are read most significant first, so the first file byte is the top byte of this
            // value. Mux writes type_indicator as ASCII at this spot.
            UInt32 type_indicator = (UInt32)br.GetBits(32);
            // Any other value in the first 32 bits rejects the file before anything more is read.
            if (type_indicator != 0x42434C4B) {
                throw new Exception("Incorrect file format.");
            }

            byte[] version_number = new byte[4];
            br.ReadBytes(version_number, 0, 4);
            // Bytes above 0x7F decode as '?' in ASCII.
            sb.version_number = System.Text.Encoding.ASCII.GetString(version_number);

            // SoundData is the absolute offset of the first clip. ExtensionDataAddress is absolute
            // too, and 0 means there is none.
            UInt32 SoundData = (UInt32)br.GetBits(32);
            UInt32 ExtensionDataAddress = (UInt32)br.GetBits(32);

            // The header so far is a 4-byte indicator, a 4-byte version, the SoundData address,
            // the extension address, and then 24 reserved bytes. This is the same order that Mux
            // writes.
            br.SkipBytes(24);

            // Size of the sound index after this field. The code below only tells zero from
            // nonzero.
            UInt32 Length = (UInt32)br.GetBits(32);

            // On a zero length, SoundIndexes keeps the empty instance from its field initializer.
            if (Length != 0) {

                // A reserved byte before the count, matching the 8 zero bits Mux writes.
                br.SkipBytes(1);
                // The entry count is one byte, so at most 255 entries are read.
                int count = (int)br.GetBits(8);

                sb.SoundIndexes = new SoundIndex();
                // A nonzero length with a count of 0 gives an empty array, not null.
                sb.SoundIndexes.Sound_entries = new Sound_entry[count];

                UInt64[] sound_data_starts = new UInt64[count];
                UInt64[] sound_data_sizes = new UInt64[count];

                // Each entry takes 10 bytes: 4, 4, 2 and 6 bits of attributes and reserved bits,
                // then a 32-bit start and a 32-bit size.
                for (int i = 0; i < count; i++) {
                    sb.SoundIndexes.Sound_entries[i] = new Sound_entry();
                    sb.SoundIndexes.Sound_entries[i].channel_configuration = (Sound_entry.ChannelConfigurationType)br.GetBits(4);
                    sb.SoundIndexes.Sound_entries[i].sampling_frequency = (Sound_entry.SamplingFrequency)br.GetBits(4);
                    sb.SoundIndexes.Sound_entries[i].bits_per_sample = (Sound_entry.BitsPerSample)br.GetBits(2);
                    br.GetBits(6);

                    // The start is relative to SoundData, and the size is in bytes.
                    sound_data_starts[i] = br.GetBits(32);
                    sound_data_sizes[i] = br.GetBits(32);
                }

                for (int i = 0; i < count; i++) {
                    // Starts are relative to the SoundData address. Both terms are below 2^32, so
                    // their sum fits in a long.
                    long soundDataStart = (long)(SoundData + sound_data_starts[i]);
                    // Clips that start or end past the end of the file are rejected before their
                    // arrays are allocated.
                    if (soundDataStart > br.Length || sound_data_sizes[i] > (UInt64)(br.Length - soundDataStart)) {
                        throw new UeofException();
                    }
                    br.Position = soundDataStart;
                    sb.SoundIndexes.Sound_entries[i].sound_data = new byte[sound_data_sizes[i]];
                    br.ReadBytes(sb.SoundIndexes.Sound_entries[i].sound_data, 0, (int)sound_data_sizes[i]);
                }

            }

            // Mux writes the address whenever ExtensionData is set, also for a block with no
            // entries, which then points at the end of the file.
            if (ExtensionDataAddress != 0) {
                sb.ExtensionData = new ExtensionData();
                // An address at or past the end of the file keeps the empty Entries array from the
                // initializer.
                if (ExtensionDataAddress < br.Length)
                    sb.ExtensionData.Entries = ExtensionData.Demux(br, ExtensionDataAddress);
            }

            return sb;
        }

        /// <summary>
        /// Muxes the sound index to bit stream.
        /// </summary>
        /// <param name="bw">The stream to store the sound index data.</param>
        public void Mux(BitWriter bw) {

            // Fields must be written in the same order that Demux reads them.
            bw.WriteASCIIString(this.type_indicator);
            bw.WriteASCIIString(this.version_number);

            // Offsets in the writer start at 0, so both addresses are absolute offsets in the
            // finished file.
            bw.ReserveAddress("SoundData", 4);
            bw.ReserveAddress("ExtensionData", 4);
            // Matches the 24 bytes that Demux skips.
            bw.FillByByte(0, 24);
            // Without entries, neither this size nor the SoundData address is filled in. Both stay
            // zero, and Demux reads the zero size as an empty index.
            bw.ReserveSize("SoundIndexes", 4);

            // Every entry needs non-null sound_data for both loops below.
            if (this.SoundIndexes != null && this.SoundIndexes.Sound_entries != null && this.SoundIndexes.Sound_entries.Length > 0) {

                // Matches the reserved byte that Demux skips before the count.
                bw.SetBits(0x0, 8);
                // The count is written as 8 bits, matching the one-byte count that Demux reads.
                bw.SetBits(this.SoundIndexes.Sound_entries.Length, 8);

                long positionInSoundData = 0;

                foreach (Sound_entry se in this.SoundIndexes.Sound_entries) {
                    bw.SetBits((int)se.channel_configuration, 4);
                    bw.SetBits((int)se.sampling_frequency, 4);
                    bw.SetBits((int)se.bits_per_sample, 2);
                    bw.SetBits(0x0, 6);

                    bw.SetBits(positionInSoundData, 32);
                    // Writes the low 32 bits of the length.
                    bw.SetBits(se.sound_data.Length, 32);

                    // Starts are rounded up to a multiple of 4, matching the padding written after
                    // each clip. Example: clips of 10 and 8 bytes get starts 0 and 12.
                    positionInSoundData += (se.sound_data.Length + 3) / 4 * 4;
                }

                // Taken after the last header, so it counts the reserved byte, the count byte and
                // 10 bytes per entry. Example: 3 clips give 32.
                bw.WriteSize("SoundIndexes");

                // The stored starts count from this point, and Demux adds them to the SoundData
                // address. The address must therefore be taken just before the first clip.
                bw.WriteAddress("SoundData");

                int alignment;

                foreach (Sound_entry se in this.SoundIndexes.Sound_entries) {

                    // AddBuffer pads any pending bits first, so each clip starts on a byte
                    // boundary.
                    bw.AddBuffer(se.sound_data);

                    // Pads each clip to a 4-byte boundary. Example: a 10-byte clip gets 2 zero
                    // bytes. A length already divisible by 4 gives 4, which is skipped.
                    alignment = 4 - se.sound_data.Length % 4;
                    if (alignment < 4) {
                        bw.SetBits(0, alignment * 8);

                    }
                }

            }

            if (this.ExtensionData != null) {

                // The extension section follows the padded clips, so its address is taken after
                // them.
                bw.WriteAddress("ExtensionData");
                // Addresses inside the extension block are relative to that block, unlike the
                // absolute ones in this header.
                this.ExtensionData.Mux(bw);

            }

        }

        /// <summary>
        /// Muxes the sound.bdmv data to a specified file.
        /// </summary>
        /// <param name="fileName">The file name where to store the sound.bdmv data.</param>
        public void MuxToFile(String fileName) {
            BitWriter bw = new BitWriter();
            this.Mux(bw);
            // The whole file is built in memory first, so an exception in Mux leaves an existing
            // file untouched.
            bw.WriteToFile(fileName);
        }

        #endregion

        #region Implementation

        private String _type_indicator = "BCLK";
        private String _version_number = "0200";
        private SoundIndex _SoundIndexes = new SoundIndex();

        /// <summary>
        /// Built once and shared, since constructing an XmlSerializer for a type is costly.
        /// </summary>
        private static XmlSerializer xmlSerializer = new XmlSerializer(typeof(SoundBdmv));

        class VersionNumberTypeConverter : StringConverter {

            #region StringConverter Members

            public override bool GetStandardValuesSupported(ITypeDescriptorContext context) {
                return true;
            }

            /// <summary>
            /// Exclusive standard values make the grid offer only these two values. The setter and
            /// XML loading accept any string.
            /// </summary>
            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) {
                return true;
            }

            public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) {
                // The grid lists the values in the order they are added.
                StringCollection sc = new StringCollection();
                sc.Add("0100");
                sc.Add("0200");
                return new TypeConverter.StandardValuesCollection(sc);
            }

            #endregion
        }

        #endregion

    }
}
