/*
 * Splits an HEVC byte stream into access units, cuts each unit into NAL units at their start codes
 * and summarises each unit as a frame_info, while nested classes read SEI buffering-period and
 * picture-timing payloads through each NAL unit's bit reader. GOPsMaker keeps one growable byte
 * buffer across calls: ReadAccessUnit appends stream bytes until a boundary pattern appears,
 * ReadFrameNals slices the buffer into nal_unit objects with stream offsets and then trims it to a
 * five-byte lead-in, and BuildFrameInfo parses parameter sets, delimiter, first slice header and
 * SEI messages from that list. frame_info then answers picture-structure, field-count and
 * field-order queries from that parsed data. The pic_timing, pic_timing_loop, frame_info and
 * GOPsMaker constructors call LicenseManager.Validate before setting any field.
 */
using Dorvirel.Mom.License;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;

namespace Dorvirel.Mom
{
	public partial class Hevc : MediaFile
	{
		private partial class video_sequence
		{
			[LicenseProvider(typeof(MomLicenseProvider))]
			public partial class nal_unit
			{
				/// <summary>
				/// HEVC NAL unit header values; IsSlice, GetSliceType and BuildFrameInfo all branch
				/// on nal_unit_type.
				/// </summary>
				public byte nal_unit_type;

				public byte nuh_layer_id;

				public byte nuh_temporal_id_plus1;

				public byte reserved;

				/// <summary>
				/// Bit reader over this unit's bytes; GetSliceType calls Reset after its reads.
				/// </summary>
				public BitArrayReader reader;

				/// <summary>
				/// Set by BuildFrameInfo once a slice header has been parsed from this unit.
				/// </summary>
				public bool parsed;

				/// <summary>
				/// Stream byte position computed by ReadFrameNals, clamped so it is never negative.
				/// </summary>
				public long offset;

				/// <summary>
				/// True for the VCL types 0-9 and 16-21, the same set BuildFrameInfo treats as
				/// slices; the reserved VCL types 10-15 and 22-23 and every non-VCL type give
				/// false.
				/// </summary>
				public bool IsSlice()
				{
					if (this.nal_unit_type == 0 || this.nal_unit_type == 1 || this.nal_unit_type == 2 || this.nal_unit_type == 3 || this.nal_unit_type == 4 || this.nal_unit_type == 5 || this.nal_unit_type == 6 || this.nal_unit_type == 7 || this.nal_unit_type == 8)
					{
						return true;
					}
					if (this.nal_unit_type != 9 && this.nal_unit_type != 16 && this.nal_unit_type != 17 && this.nal_unit_type != 18 && this.nal_unit_type != 19 && this.nal_unit_type != 20 && this.nal_unit_type != 21)
					{
						return false;
					}
					return true;
				}

				/// <summary>
				/// Tests the top bit of the reader's first byte, where the HEVC
				/// first_slice_segment_in_pic_flag sits when the buffer starts at the slice header;
				/// a null or empty buffer gives false.
				/// </summary>
				public bool IsFirstSliceSegment()
				{
					return this.reader.buffer != null && this.reader.buffer.Length > 0 && this.reader.buffer[0] >> 7 != 0;
				}

				/// <summary>
				/// Rounds log2 up, e.g. 5 gives ceil(2.32) = 3, while 8 gives exactly 3.
				/// </summary>
				private int Log2Ceil(int value)
				{
					return (int)Math.Ceiling(Math.Log(value, 2.0));
				}

				/// <summary>
				/// Reads in HEVC slice-header order: one flag bit, a second bit for the IRAP types
				/// 16-23, the PPS id as ue(v), then slice_type as ue(v). The value is slice_type
				/// when the first bit is set and the PPS puts no extra header bits before
				/// slice_type.
				/// </summary>
				public int GetSliceType()
				{
					int sliceType = 0;
					this.reader.GetBits(1);
					if (this.nal_unit_type >= 16 && this.nal_unit_type <= 23)
					{
						this.reader.GetBits(1);
					}
					this.reader.GetUe();
					sliceType = (int)this.reader.GetUe();
					// Reset follows the reads so the reader is not left part-way through the
					// header for later parsers.
					this.reader.Reset();
					return sliceType;
				}

				/// <summary>
				/// Maps HEVC slice_type B=0, P=1, I=2 to 2, 1, 0, so intra becomes 0; any other
				/// value also returns 0. ReadAccessUnit compares the result with 0 to find intra
				/// first slices.
				/// </summary>
				public int ConvertSliceType(int sliceType)
				{
					int result = 0;
					int value = sliceType;
					switch (value)
					{
					case 0:
						result = 2;
						break;
					case 1:
						result = 1;
						break;
					case 2:
						result = 0;
						break;
					}
					return result;
				}

				/// <summary>
				/// Copies data from start onward, dropping each 3 whose two preceding input bytes
				/// are zero, then trims the copy to the kept length. Example: data 00 00 03 01 from
				/// start 2 keeps only 01. start must be at least 2 so data[i - 2] stays in range.
				/// </summary>
				private byte[] RemoveEmulationPrevention(byte[] data, int start)
				{
					byte[] array = new byte[data.Length];
					int count = 0;
					for (int i = start; i < data.Length; i++)
					{
						if (data[i] != 3 || data[i - 1] != 0 || data[i - 2] != 0)
						{
							array[count++] = data[i];
						}
					}
					Array.Resize<byte>(ref array, count);
					return array;
				}
			}

			private partial class sei_rbsp : rbsp_with_vui
			{
				public partial class sei_message : rbsp_with_vui
				{
					public partial class buffering_period : rbsp_with_vui
					{
						/// <summary>
						/// Reads a buffering-period SEI in HEVC syntax order, taking every field
						/// width from the VUI HRD parameters. With no HRD the delay lengths stay 0,
						/// so those reads get a width of 0, and the initial-delay section is
						/// skipped. irap_cpb_params_present_flag is read only when sub-picture HRD
						/// parameters are absent; otherwise it keeps its current value.
						/// </summary>
						public override void Parse(nal_unit nal)
						{
							byte cpbDelayLength = 0;
							byte dpbDelayLength = 0;
							this.seq_parameter_set_id = nal.reader.GetUe();
							if (this.vui.hrd == null || this.vui.hrd.sub_pic_hrd_params_present_flag == 0)
							{
								this.irap_cpb_params_present_flag = (byte)nal.reader.GetBits(1);
							}
							// The removal delay length also sizes the delta read after the IRAP
							// parameters, so it is taken whether or not they are present.
							if (this.vui.hrd != null)
							{
								cpbDelayLength = (byte)(this.vui.hrd.au_cpb_removal_delay_length_minus1 + 1);
							}
							// Example: au_cpb_removal_delay_length_minus1 = 23 makes
							// cpb_delay_offset a 24-bit read.
							if (this.irap_cpb_params_present_flag != 0)
							{
								this.cpb_delay_offset = nal.reader.GetBits((int)cpbDelayLength);
								if (this.vui.hrd != null)
								{
									dpbDelayLength = (byte)(this.vui.hrd.dpb_output_delay_length_minus1 + 1);
								}
								this.dpb_delay_offset = nal.reader.GetBits((int)dpbDelayLength);
							}
							this.concatenation_flag = (byte)nal.reader.GetBits(1);
							this.au_cpb_removal_delay_delta_minus1 = nal.reader.GetBits((int)cpbDelayLength);
							// Without HRD parameters no initial delays follow.
							if (this.vui.hrd == null)
							{
								return;
							}
							byte initialDelayLength = (byte)(this.vui.hrd.initial_cpb_removal_delay_length_minus1 + 1);
							// Each delay array gets cpb_cnt_minus1[0] + 1 entries; a value of 1
							// gives two entries per array.
							int cpbCount = (int)this.vui.hrd.cpb_cnt_minus1[0];
							if (this.vui.hrd.nal_hrd_parameters_present_flag != 0)
							{
								// The alternate-delay arrays are allocated in this branch
								// regardless, but stay zero unless sub-picture or IRAP CPB
								// parameters are present.
								this.initial_cpb_removal_delay = new ulong[cpbCount + 1];
								this.initial_cpb_removal_delay_offset = new ulong[cpbCount + 1];
								this.initial_alt_cpb_removal_delay = new ulong[cpbCount + 1];
								this.initial_alt_cpb_removal_delay_offset = new ulong[cpbCount + 1];
								for (int i = 0; i <= cpbCount; i++)
								{
									this.initial_cpb_removal_delay[i] = nal.reader.GetBits((int)initialDelayLength);
									this.initial_cpb_removal_delay_offset[i] = nal.reader.GetBits((int)initialDelayLength);
									if (this.vui.hrd.sub_pic_hrd_params_present_flag != 0 || this.irap_cpb_params_present_flag != 0)
									{
										this.initial_alt_cpb_removal_delay[i] = nal.reader.GetBits((int)initialDelayLength);
										this.initial_alt_cpb_removal_delay_offset[i] = nal.reader.GetBits((int)initialDelayLength);
									}
								}
							}
							// VCL HRD delays follow the NAL ones, using the same width and entry
							// count.
							if (this.vui.hrd.vcl_hrd_parameters_present_flag != 0)
							{
								this.vcl_initial_cpb_removal_delay = new ulong[cpbCount + 1];
								this.vcl_initial_cpb_removal_offset = new ulong[cpbCount + 1];
								this.vcl_initial_alt_cpb_removal_delay = new ulong[cpbCount + 1];
								this.vcl_initial_alt_cpb_removal_offset = new ulong[cpbCount + 1];
								for (int j = 0; j <= cpbCount; j++)
								{
									this.vcl_initial_cpb_removal_delay[j] = nal.reader.GetBits((int)initialDelayLength);
									this.vcl_initial_cpb_removal_offset[j] = nal.reader.GetBits((int)initialDelayLength);
									if (this.vui.hrd.sub_pic_hrd_params_present_flag != 0 || this.irap_cpb_params_present_flag != 0)
									{
										this.vcl_initial_alt_cpb_removal_delay[j] = nal.reader.GetBits((int)initialDelayLength);
										this.vcl_initial_alt_cpb_removal_offset[j] = nal.reader.GetBits((int)initialDelayLength);
									}
								}
							}
						}
					}

					/// <summary>
					/// Picture-timing SEI; Parse fills the picture-structure and HRD delay fields,
					/// and GetTime reports a time code from timing_loops.
					/// </summary>
					[LicenseProvider(typeof(MomLicenseProvider))]
					public class pic_timing : rbsp_with_vui
					{
						/// <summary>
						/// True once Parse has read the CPB/DPB delays, which happens when the VUI
						/// HRD has NAL or VCL HRD parameters.
						/// </summary>
						public bool cpb_dpb_delays_present;

						public byte pic_struct;

						public byte source_scan_type;

						public byte duplicate_flag;

						public ulong au_cpb_removal_delay_minus1;

						public ulong pic_dpb_output_delay;

						public ulong pic_dpb_output_du_delay;

						public ulong num_decoding_units_minus1;

						public byte du_common_cpb_removal_delay_flag;

						public ulong du_common_cpb_removal_delay_increment_minus1;

						public ulong[] num_nalus_in_du_minus1;

						public ulong[] du_cpb_removal_delay_increment_minus1;

						public int timing_loop_count;

						public pic_timing_loop[] timing_loops;

						/// <summary>
						/// Uses only the first timing loop; null when the array is null or empty.
						/// </summary>
						public video_sequence.TimeWithFrames GetTime()
						{
							byte hours = 0;
							byte minutes = 0;
							byte seconds = 0;
							byte frames = 0;
							if (this.timing_loops == null || this.timing_loops.Length == 0)
							{
								return null;
							}
							hours = this.timing_loops[0].hours_value;
							minutes = this.timing_loops[0].minutes_value;
							seconds = this.timing_loops[0].seconds_value;
							frames = this.timing_loops[0].n_frames;
							return new video_sequence.TimeWithFrames(hours, minutes, seconds, frames);
						}

						/// <summary>
						/// The vui passed in supplies every flag and field width that Parse uses.
						/// </summary>
						[MethodImpl(MethodImplOptions.NoInlining)]
						public pic_timing(video_sequence.nal_unit nal, video_sequence.vui_parameters vui) : base(nal, vui)
						{
							LicenseManager.Validate(typeof(pic_timing));
							this.vui = vui;
						}

						/// <summary>
						/// Follows the HEVC pic_timing SEI layout: picture-structure fields when
						/// the VUI signals frame/field info, then the delays only when HRD
						/// parameters exist.
						/// </summary>
						public override void Parse(video_sequence.nal_unit nal)
						{
							if (this.vui.frame_field_info_present_flag != 0)
							{
								this.pic_struct = (byte)nal.reader.GetBits(4);
								this.source_scan_type = (byte)nal.reader.GetBits(2);
								this.duplicate_flag = (byte)nal.reader.GetBits(1);
							}
							bool flag = false;
							// hrd is dereferenced only when vui_hrd_parameters_present_flag is
							// set, so a VUI without HRD skips every delay read.
							if (this.vui.vui_hrd_parameters_present_flag != 0)
							{
								flag = (this.vui.hrd.nal_hrd_parameters_present_flag != 0 || this.vui.hrd.vcl_hrd_parameters_present_flag != 0);
							}
							if (flag)
							{
								this.cpb_dpb_delays_present = true;
								this.au_cpb_removal_delay_minus1 = nal.reader.GetBits((int)(this.vui.hrd.au_cpb_removal_delay_length_minus1 + 1));
								this.pic_dpb_output_delay = nal.reader.GetBits((int)(this.vui.hrd.dpb_output_delay_length_minus1 + 1));
								if (this.vui.hrd.sub_pic_hrd_params_present_flag != 0)
								{
									this.pic_dpb_output_du_delay = nal.reader.GetBits((int)(this.vui.hrd.dpb_output_delay_du_length_minus1 + 1));
								}
								if (this.vui.hrd.sub_pic_hrd_params_present_flag != 0 && this.vui.hrd.sub_pic_cpb_params_in_pic_timing_sei_flag != 0)
								{
									this.num_decoding_units_minus1 = nal.reader.GetUe();
									int availableBytes = (nal.reader.buffer == null) ? 0 : nal.reader.buffer.Length;
									// Each decoding unit costs at least one bit in the loop below,
									// so a count at or above the payload's bit total cannot fit;
									// e.g. a 10-byte buffer rejects 80 or more. This check also
									// bounds the two array allocations.
									if (this.num_decoding_units_minus1 >= (ulong)availableBytes * 8uL)
									{
										throw new InvalidDataException("num_decoding_units_minus1 exceeds the size of the SEI payload.");
									}
									this.du_common_cpb_removal_delay_flag = (byte)nal.reader.GetBits(1);
									if (this.du_common_cpb_removal_delay_flag != 0)
									{
										this.du_common_cpb_removal_delay_increment_minus1 = nal.reader.GetBits((int)(this.vui.hrd.du_cpb_removal_delay_increment_length_minus1 + 1));
									}
									this.num_nalus_in_du_minus1 = new ulong[this.num_decoding_units_minus1 + 1uL];
									this.du_cpb_removal_delay_increment_minus1 = new ulong[this.num_decoding_units_minus1 + 1uL];
									// Without a common delay, increments are read for every unit
									// except the last; e.g. num_decoding_units_minus1 = 2 reads
									// three NAL counts and increments at indices 0 and 1, leaving
									// index 2 at 0.
									for (int i = 0; i <= (int)this.num_decoding_units_minus1; i++)
									{
										this.num_nalus_in_du_minus1[i] = nal.reader.GetUe();
										if (this.du_common_cpb_removal_delay_flag == 0 && i < (int)this.num_decoding_units_minus1)
										{
											this.du_cpb_removal_delay_increment_minus1[i] = nal.reader.GetBits((int)(this.vui.hrd.du_cpb_removal_delay_increment_length_minus1 + 1));
										}
									}
								}
							}
						}

						/// <summary>
						/// One clock-timestamp set; pic_timing.GetTime reads hours, minutes,
						/// seconds and n_frames from the first instance, and its Parse reads no
						/// bits.
						/// </summary>
						[LicenseProvider(typeof(MomLicenseProvider))]
						public class pic_timing_loop : rbsp_with_vui
						{
							private bool clock_timestamp_flag;

							private byte ct_type;

							private bool nuit_field_based_flag;

							private byte counting_type;

							private bool full_timestamp_flag;

							private bool discontinuity_flag;

							private bool cnt_dropped_flag;

							public byte n_frames;

							public byte seconds_value;

							public byte minutes_value;

							public byte hours_value;

							private bool seconds_flag;

							private bool minutes_flag;

							private bool hours_flag;

							private byte time_offset_length;

							private long time_offset;

							[MethodImpl(MethodImplOptions.NoInlining)]
							public pic_timing_loop(video_sequence.nal_unit nal, video_sequence.vui_parameters vui) : base(nal, vui)
							{
								LicenseManager.Validate(typeof(pic_timing_loop));
								this.vui = vui;
							}

							public override void Parse(video_sequence.nal_unit nal)
							{
							}
						}
					}
				}
			}

			/// <summary>
			/// Summary of one access unit built by BuildFrameInfo: parameter sets, delimiter, first
			/// slice header and SEI list.
			/// </summary>
			[LicenseProvider(typeof(MomLicenseProvider))]
			private class frame_info
			{
				public video_sequence.access_unit_delimiter_rbsp aud;

				public video_sequence.seq_parameter_set_rbsp sps;

				public video_sequence.video_parameter_set_rbsp vps;

				public video_sequence.pic_parameter_set_rbsp pps;

				public video_sequence.slice_header slice;

				public List<video_sequence.sei_rbsp> seis;

				public long offset;

				public long length;

				public long dts;

				public long pts;

				public double duration;

				public int index;

				public bool is_keyframe;

				public bool is_reference;

				public bool has_sps;

				public bool has_vps;

				/// <summary>
				/// Set when the first slice's picture order count differs from that of a delimiter
				/// already recorded for the same unit.
				/// </summary>
				public bool poc_changed;

				public bool is_open_gop;

				public bool is_end_of_gop;

				public bool is_processed;

				/// <summary>
				/// A frame with no slice header counts as intra.
				/// </summary>
				public bool IsIntra()
				{
					if (this.slice == null)
					{
						return true;
					}
					return this.slice.IsIntra();
				}

				/// <summary>
				/// Priority: the first SEI carrying picture timing, then the slice's field_pic_flag
				/// (0 for a frame, 1 for a field), then 255 when there is neither.
				/// </summary>
				public byte GetPicStruct()
				{
					byte result;
					if (this.seis != null)
					{
						foreach (video_sequence.sei_rbsp current in this.seis)
						{
							if (current.has_pic_timing)
							{
								return current.pic_struct;
							}
						}
					}
					if (this.slice != null)
					{
						if (this.slice.field_pic_flag == 0ul)
						{
							result = 0;
						}
						else
						{
							result = 1;
						}
					}
					else
					{
						result = byte.MaxValue;
					}
					return result;
				}

				public ulong GetTimeOffset()
				{
					return 0uL;
				}

				/// <summary>
				/// Maps HEVC pic_struct to displayed fields: single fields 1, frames and field
				/// pairs 2, three-field patterns 3, frame doubling 4, frame tripling 6; unknown
				/// values, including the 255 from GetPicStruct, count as 2.
				/// </summary>
				public byte GetFieldCount()
				{
					byte picStruct = this.GetPicStruct();
					switch (picStruct)
					{
					case 1:
					case 2:
						return 1;
					case 0:
					case 3:
					case 4:
						return 2;
					case 5:
					case 6:
						return 3;
					case 7:
						return 4;
					case 8:
						return 6;
					default:
						return 2;
					}
				}

				/// <summary>
				/// Single fields get poc * 2 + pic_struct + 3, so with POC 5 a top field gives 14
				/// and a bottom field 15; other pictures get poc + 1, here 6. The result is
				/// truncated to a byte, and aud must be set.
				/// </summary>
				public byte GetFieldOrder()
				{
					if (this.GetPicStruct() == 1 || this.GetPicStruct() == 2)
					{
						return (byte)(this.aud.pic_order_cnt * 2 + this.GetPicStruct() + 3);
					}
					return (byte)(this.aud.pic_order_cnt + 1);
				}

				public video_sequence.TimeWithFrames GetTime()
				{
					return new video_sequence.TimeWithFrames();
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				public frame_info()
				{
					LicenseManager.Validate(typeof(frame_info));
				}
			}

			[LicenseProvider(typeof(MomLicenseProvider))]
			private partial class GOPsMaker
			{
				/// <summary>
				/// The buffer starts at 1 MiB and grows by 100 KiB each time an access unit fills
				/// it.
				/// </summary>
				private const int InitialBufferSize = 1048576;

				private const int BufferGrowth = 102400;

				private int bufferCapacity;

				/// <summary>
				/// Bytes of the access unit being assembled; its first five bytes carry over as the
				/// lead-in of the next unit.
				/// </summary>
				private byte[] buffer;

				private int bufferLength;

				private long streamOffset;

				private int frameCount;

				/// <summary>
				/// -1 until the first ReadFrameNals copies the prefix count from ReadAccessUnit; it
				/// is subtracted from every NAL offset.
				/// </summary>
				private int prefixLength;

				private BufferedStream stream;

				private video_sequence sequence;

				private GOPsMaker.FrameNals currentFrame;

				private List<GOPsMaker.FrameNals> frames;

				private video_sequence.vui_parameters vui;

				private int gopCount;

				private int frameIndex;

				/// <summary>
				/// Appends stream bytes to buffer until a boundary is found (true) or the stream
				/// ends (false). start is where this scan began; size counts stream bytes from the
				/// buffered data's base up to, not including, the boundary bytes; prefix is how
				/// many bytes were written into the buffer at stream start that the stream itself
				/// lacks.
				/// </summary>
				private bool ReadAccessUnit(BufferedStream input, out long start, out long size, out int prefix)
				{
					prefix = 0;
					// Only at the very start of a stream longer than seven bytes: peeks five
					// bytes, seeds the buffer by the opening pattern, then rewinds so the scan
					// below rereads from 0.
					if (input.Position == 0L && input.Length > 7L)
					{
						byte[] header = new byte[]
						{
							(byte)input.ReadByte(),
							(byte)input.ReadByte(),
							(byte)input.ReadByte(),
							(byte)input.ReadByte(),
							(byte)input.ReadByte()
						};
						bool found = false;
						// A three-byte start code followed by byte 70 gets one zero byte in front,
						// so it takes the four-byte form the boundary tests below look for.
						if (header[0] == 0 && header[1] == 0 && header[2] == 1 && header[3] == 70)
						{
							this.buffer[0] = 0;
							this.bufferLength = 1;
							found = true;
							input.Seek(0L, SeekOrigin.Begin);
							prefix = 1;
						}
						// A four-byte start code followed by byte 64 gets a seven-byte lead-in
						// written ahead of it.
						if (header[0] == 0 && header[1] == 0 && header[2] == 0 && header[3] == 1 && header[4] == 64)
						{
							this.buffer[0] = 0;
							this.buffer[1] = 0;
							this.buffer[2] = 0;
							this.buffer[3] = 1;
							this.buffer[4] = 70;
							this.buffer[5] = 1;
							this.buffer[6] = 16;
							this.bufferLength = 7;
							found = true;
							input.Seek(0L, SeekOrigin.Begin);
							prefix = 7;
						}
						if (!found)
						{
							input.Seek(0L, SeekOrigin.Begin);
						}
					}
					long position = input.Position;
					start = input.Position;
					long length = input.Length;
					// baseOffset is where the buffered bytes would begin in the stream, so size
					// also counts the carried-over lead-in.
					long baseOffset = position - (long)this.bufferLength;
					while (position < length)
					{
						if (this.bufferLength == this.bufferCapacity)
						{
							this.bufferCapacity += BufferGrowth;
							Array.Resize<byte>(ref this.buffer, this.bufferCapacity);
						}
						this.buffer[this.bufferLength] = (byte)input.ReadByte();
						position += 1L;
						// Splits before a four-byte start code followed by byte 70; requiring more
						// than four buffered bytes keeps the unit's own lead-in from matching. The
						// five matched bytes are not reread, since the next unit reuses the
						// buffer's first five.
						if (this.bufferLength > 4 && this.buffer[this.bufferLength - 4] == 0 && this.buffer[this.bufferLength - 3] == 0 && this.buffer[this.bufferLength - 2] == 0 && this.buffer[this.bufferLength - 1] == 1 && this.buffer[this.bufferLength] == 70)
						{
							this.bufferLength++;
							size = input.Position - baseOffset - 5L;
							return true;
						}
						// Same split before a four-byte start code followed by byte 64, but only
						// once more than 11 bytes are buffered.
						if (this.bufferLength > 11 && this.buffer[this.bufferLength - 4] == 0 && this.buffer[this.bufferLength - 3] == 0 && this.buffer[this.bufferLength - 2] == 0 && this.buffer[this.bufferLength - 1] == 1 && this.buffer[this.bufferLength] == 64)
						{
							this.bufferLength++;
							size = input.Position - baseOffset - 5L;
							return true;
						}
						// Past 100000 buffered bytes, a three-byte start code whose second
						// following byte is 1 is also tested: six bytes from the start code are
						// parsed as a NAL header, and the unit is split when it is a first slice
						// segment whose converted slice type is 0 (intra or unrecognised).
						if (this.bufferLength > 100000 && this.buffer[this.bufferLength - 5] == 0 && this.buffer[this.bufferLength - 4] == 0 && this.buffer[this.bufferLength - 3] == 1 && this.buffer[this.bufferLength - 1] == 1)
						{
							byte[] nalHeader = new byte[6];
							Array.Copy(this.buffer, this.bufferLength - 5, nalHeader, 0, 6);
							video_sequence.nal_unit candidate = new video_sequence.nal_unit(nalHeader);
							if (candidate.IsSlice() && candidate.IsFirstSliceSegment() && candidate.ConvertSliceType(candidate.GetSliceType()) == 0)
							{
								this.bufferLength++;
								size = input.Position - baseOffset - 6L;
								// Net effect moves the stream back six bytes to the start code, or
								// seven when the byte before it is zero, so the next call rereads
								// the whole start code.
								input.Position -= 6L;
								input.Position -= 1L;
								if (input.ReadByte() == 0)
								{
									input.Position -= 1L;
								}
								// When buffer[5] is not 1, the bytes from index 5 are moved two
								// places right and 1 and 16 are written at indices 5 and 6, first
								// growing the array if it is shorter than size + 2.
								if (this.buffer[5] != 1)
								{
									if ((long)this.buffer.Length < size + 2L)
									{
										Array.Resize<byte>(ref this.buffer, (int)size + 2);
									}
									this.bufferLength += 2;
									Array.Copy(this.buffer, 5L, this.buffer, 7L, size);
									this.buffer[5] = 1;
									this.buffer[6] = 16;
								}
								candidate = null;
								return true;
							}
							candidate = null;
						}
						this.bufferLength++;
					}
					// End of stream: size covers everything read, and false tells ReadFrameNals to
					// emit the trailing NAL.
					size = input.Position - baseOffset;
					return false;
				}

				/// <summary>
				/// Reads one access unit, then cuts the buffer at each three- or four-byte start
				/// code into nal_unit objects whose arrays include their own start code. Offsets
				/// are position + nalStart - prefixLength, clamped to 0; e.g. prefixLength 7 at
				/// position 0 gives the first NAL max(0, -7) = 0.
				/// </summary>
				private bool ReadFrameNals(BufferedStream input, out List<video_sequence.nal_unit> nals, out long start, out long size)
				{
					long position = input.Position;
					int prefix = 0;
					bool result = this.ReadAccessUnit(input, out start, out size, out prefix);
					if (this.prefixLength == -1)
					{
						this.prefixLength = prefix;
					}
					nals = new List<video_sequence.nal_unit>();
					int nalStart = 0;
					int nalEnd = 0;
					int nalSize = 0;
					// Starting at 5 keeps the lead-in start code at the buffer head from being a
					// cut point, and stopping three short of the end keeps i + 2 inside the data.
					for (int i = 5; i < this.bufferLength - 3; i++)
					{
						if (this.buffer[i] != 0 || this.buffer[i + 1] != 0 || this.buffer[i + 2] != 1)
						{
							continue;
						}
						// A zero before 00 00 01 makes a four-byte start code; the cut moves back
						// one byte so that zero belongs to the next NAL.
						if (this.buffer[i - 1] == 0)
						{
							nalEnd = i - 1;
						}
						else
						{
							nalEnd = i;
						}
						nalSize = nalEnd - nalStart;
						byte[] data = new byte[nalSize];
						Array.Copy(this.buffer, nalStart, data, 0, nalSize);
						nals.Add(new video_sequence.nal_unit(data));
						nals[nals.Count - 1].offset = Math.Max(0L, position + (long)nalStart - (long)this.prefixLength);
						nalStart = nalEnd;
					}
					// When a boundary was found, the last match sits at it and closes the final
					// NAL; only at end of stream is the remainder after the last cut added here.
					if (!result && nalStart < this.bufferLength)
					{
						nalSize = this.bufferLength - nalStart;
						byte[] rest = new byte[nalSize];
						Array.Copy(this.buffer, nalStart, rest, 0, nalSize);
						nals.Add(new video_sequence.nal_unit(rest));
						nals[nals.Count - 1].offset = Math.Max(0L, position + (long)nalStart - (long)this.prefixLength);
					}
					// Keeps just the five-byte lead-in for the next call.
					if (result)
					{
						this.bufferLength = 5;
					}
					return result;
				}

				/// <summary>
				/// Fills a frame_info from one unit's NAL list. sps and pps, when given, take
				/// precedence; otherwise the first of each type in the list wins, and slices fall
				/// back to the sequence's sets. Only the first slice NAL is parsed, since
				/// afterwards slice and aud are both set. skipCount is cleared on a slice or SEI
				/// when resetSkip is true.
				/// </summary>
				private video_sequence.frame_info BuildFrameInfo(List<video_sequence.nal_unit> inList, video_sequence.vui_parameters vuiParameters, video_sequence.seq_parameter_set_rbsp sps, video_sequence.pic_parameter_set_rbsp pps, ref int skipCount, bool resetSkip)
				{
					video_sequence.frame_info frame_info = new video_sequence.frame_info();
					if (sps != null)
					{
						frame_info.sps = sps;
					}
					if (pps != null)
					{
						frame_info.pps = pps;
					}
					foreach (video_sequence.nal_unit current in inList)
					{
						switch (current.nal_unit_type)
						{
						case 0:
						case 1:
						case 2:
						case 3:
						case 4:
						case 5:
						case 6:
						case 7:
						case 8:
						case 9:
						case 16:
						case 17:
						case 18:
						case 19:
						case 20:
						case 21:
						{
							if (resetSkip && skipCount != 0)
							{
								skipCount = 0;
							}
							if (frame_info.aud == null || frame_info.slice == null)
							{
								if (frame_info.sps == null)
								{
									frame_info.sps = this.sequence.sps;
								}
								if (frame_info.pps == null)
								{
									frame_info.pps = this.sequence.pps;
								}
								video_sequence.slice_header slice_header = new video_sequence.slice_header(current, frame_info.sps, frame_info.pps, this.sequence);
								if (frame_info.slice == null)
								{
									frame_info.slice = slice_header;
								}
								if (frame_info.aud == null)
								{
									frame_info.aud = slice_header.GetAccessUnitDelimiter();
								}
								current.parsed = true;
								video_sequence.access_unit_delimiter_rbsp access_unit_delimiter_rbsp = slice_header.GetAccessUnitDelimiter();
								// A delimiter recorded earlier with a different picture order
								// count gives way to the slice's, and poc_changed records the
								// swap.
								if (frame_info.aud.pic_order_cnt != access_unit_delimiter_rbsp.pic_order_cnt)
								{
									frame_info.aud = access_unit_delimiter_rbsp;
									frame_info.poc_changed = true;
								}
							}
							break;
						}
						case 32:
							if (frame_info.vps == null)
							{
								frame_info.vps = new video_sequence.video_parameter_set_rbsp(current);
							}
							frame_info.has_vps = true;
							break;
						case 33:
							if (frame_info.sps == null)
							{
								frame_info.sps = new video_sequence.seq_parameter_set_rbsp(current);
							}
							// has_sps is set even when a passed-in sps keeps this SPS from being
							// parsed.
							frame_info.has_sps = true;
							break;
						case 34:
							if (frame_info.pps == null)
							{
								frame_info.pps = new video_sequence.pic_parameter_set_rbsp(current);
							}
							break;
						case 35:
							if (frame_info.aud == null)
							{
								frame_info.aud = new video_sequence.access_unit_delimiter_rbsp(current);
							}
							break;
						case 39:
							if (frame_info.seis == null)
							{
								frame_info.seis = new List<video_sequence.sei_rbsp>();
							}
							// SEI parsing uses vuiParameters when given, otherwise the SPS VUI,
							// which needs an SPS known by this point in the list.
							frame_info.seis.Add(new video_sequence.sei_rbsp(current, (vuiParameters == null) ? frame_info.sps.vui : vuiParameters));
							if (resetSkip && skipCount != 0)
							{
								skipCount = 0;
							}
							break;
						}
					}
					return frame_info;
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				public GOPsMaker(BufferedStream stream, video_sequence sequence)
				{
					LicenseManager.Validate(typeof(GOPsMaker));
					this.bufferCapacity = InitialBufferSize;
					this.buffer = new byte[InitialBufferSize];
					// -1 marks prefixLength as not yet captured.
					this.prefixLength = -1;
					this.stream = stream;
					this.sequence = sequence;
				}

				/// <summary>
				/// True when any NAL in the frame has type 33, the type BuildFrameInfo parses as an
				/// SPS.
				/// </summary>
				private bool ContainsSps(GOPsMaker.FrameNals frame)
				{
					foreach (video_sequence.nal_unit current in frame.nals)
					{
						if (current.nal_unit_type == 33)
						{
							return true;
						}
					}
					return false;
				}
			}
		}
	}
}
