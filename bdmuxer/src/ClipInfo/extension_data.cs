/*
 * Serializes an extension-data block: a header holding the total size and an entry table, followed
 * by up to three optional sections (extent start points, program info, CPI). ExtensionData.Mux
 * builds DataEntries from whichever sections are non-null and measures each length in advance. It
 * then writes the table with placeholder addresses, writes each section while back-filling its
 * address, and writes the total size last. Reserve and write calls on MyBitWriter are paired by
 * name, so every reserved name must later be written under the identical string.
 */
using System;
using System.ComponentModel;
using Dorvirel.ObjectEditorAttributes;
using Dorvirel.Utils;

namespace Dorvirel.ClipInfo
{
    [TypeConverter(typeof(PropertySorter))]
    public class ExtentStartPoint : FilterablePropertyBase, IDorvirel
    {
        public Int32[] SPN_extent_start;

		/// <summary>
		/// Writes 2 reserved bytes, a 16-bit count and 4 bytes per point; ExtensionData adds its
		/// own 4-byte size slot, giving the 8 + 4n length it records, e.g. 3 points → 20 bytes.
		/// </summary>
		public void Mux(MyBitWriter bw)
        {
            bw.SetBits(0, 16); //reserved
            bw.SetBits(SPN_extent_start.Length, 16);
            for (int i = 0; i < SPN_extent_start.Length; i++)
            {
                bw.SetBits(SPN_extent_start[i], 32);
            }
        }

        public ExtentStartPoint()
        {
			// Empty rather than null, so Mux writes a zero count instead of throwing on Length.
			SPN_extent_start = new Int32[0];
		}
    }

    [TypeConverter(typeof(PropertySorter))]
    public class ExtDataEntry
    {
        public int ID1;
        public Int32 ID2;
        public Int32 ext_data_start_address;
        public Int32 ext_data_length;
        public byte[] Data;

        public ExtDataEntry()
        {
		}
    }

    [TypeConverter(typeof(PropertySorter))]
    public class ExtensionData : FilterablePropertyBase, IDorvirel
    {
        public ExtDataEntry[] DataEntries;


        private ExtentStartPoint extent_start_point;
        private ProgramInfo program_info;
        private CPI cpi_info;

        [PropertyOrder(10)]
        public ExtentStartPoint ExtentStartPoint
        {
            get
            {
                return extent_start_point;
            }
            set
            {
                extent_start_point = value;
            }
        }

        [PropertyOrder(20)]
        public ProgramInfo ProgramInfo
        {
            get
            {
                return program_info;
            }
            set
            {
                program_info = value;
            }
        }

        [PropertyOrder(30)]
        public CPI cpi
        {
            get
            {
                return cpi_info;
            }
            set
            {
                cpi_info = value;
            }
        }

        void AddDataEntry(int ID2, int length)
        {
			// Grows the array by one per call; Mux clears DataEntries first, so each call lists
			// every section once.
			Array.Resize<ExtDataEntry>(ref DataEntries, DataEntries.Length + 1);
            DataEntries[DataEntries.Length - 1] = new ExtDataEntry();
            // ID1 is the same 0x0002 for every entry; ID2 selects the section (4, 5 or 6) and also
            // suffixes the address placeholder name in Mux.
            DataEntries[DataEntries.Length - 1].ID1 = 0x0002;
            DataEntries[DataEntries.Length - 1].ID2 = ID2;
            DataEntries[DataEntries.Length - 1].ext_data_length = length;
        }

        int programInfoSize()
        {
            // Measures the section by muxing into a throwaway writer and adding the same 2 fill
            // bytes the real write adds.
            MyBitWriter bw = new MyBitWriter();
            this.ProgramInfo.Mux(bw);
            bw.FillByByte(0, 2);
            return bw.Length;
        }

        int cpiSize()
        {
            MyBitWriter bw = new MyBitWriter();
            this.cpi.Mux(bw);
            return bw.Length;
        }

        public bool Present()
        {
            if (this.ExtentStartPoint != null)
                return true;
            if (this.ProgramInfo != null)
                return true;
            if (this.cpi != null)
                return true;
            return false;
        }

        public void Mux(MyBitWriter bw)
        {
			// The negated writer length at entry is passed as the offset to every WriteAddress
			// call below.
			int fileStart = -bw.Length;
            bw.ReserveSize("Size", 4);
            bw.ReserveAddress("header_start_address", 4);
            bw.SetBits(0, 24);

            // Add order fixes table order and must match the order in which sections are written
            // further down.
            DataEntries = new ExtDataEntry[0];
            if (this.ExtentStartPoint != null)
                AddDataEntry(4, 8 + this.ExtentStartPoint.SPN_extent_start.Length * 4);
            if (this.ProgramInfo != null)
                AddDataEntry(5, programInfoSize());
            if (this.cpi != null)
                AddDataEntry(6, cpiSize());


            // The 3 zero bytes above plus this count byte close a 12-byte fixed header; each entry
            // adds 12 more, so with all three sections the first section starts at byte 48.
            bw.SetBits(DataEntries.Length, 8);
            for (int i = 0; i < DataEntries.Length; i++)
            {
                bw.SetBits(DataEntries[i].ID1, 16);
                bw.SetBits(DataEntries[i].ID2, 16);
                // The name ends in ID2 and must match the literal strings used when the sections
                // are written.
                bw.ReserveAddress("ext_data_start_address" + DataEntries[i].ID2.ToString(), 4);
                bw.SetBits(DataEntries[i].ext_data_length, 32);
            }

            // Filled at this point, so the address recorded is the position just after the entry
            // table.
            bw.WriteAddress("header_start_address", fileStart);

            if (this.ExtentStartPoint != null)
            {
                bw.WriteAddress("ext_data_start_address4", fileStart);
                bw.ReserveSize("ExtentStartPoint", 4);
                this.ExtentStartPoint.Mux(bw);
                bw.WriteSize("ExtentStartPoint");
            }
            if (this.ProgramInfo != null)
            {
                bw.WriteAddress("ext_data_start_address5", fileStart);
                // No "ProgramInfo" size slot is reserved here, so the WriteSize below depends on
                // one reserved during this Mux(bw, true) call.
                this.ProgramInfo.Mux(bw, true);
                bw.FillByByte(0, 2);
                bw.WriteSize("ProgramInfo");
            }
            if (this.cpi != null)
            {
                bw.WriteAddress("ext_data_start_address6", fileStart);
                this.cpi.Mux(bw, true);
                bw.WriteSize("CPI");
            }


            // Must come after every section so the size reserved at the start covers the whole
            // block.
            bw.WriteSize("Size");
        }

        public ExtensionData()
        {
			DataEntries = new ExtDataEntry[0];
        }
    }
}
