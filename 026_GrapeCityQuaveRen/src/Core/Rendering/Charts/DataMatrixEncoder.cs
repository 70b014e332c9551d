/*
 * Turns the bytes in EncodedBytes into a Data Matrix ECC 200 symbol and draws it.
 * AllocateCodeWords splits the input into runs, either in one fixed mode or by a greedy look-ahead
 * in Auto mode, and can spread them over several structured-append symbols. It writes the chosen
 * symbol's codewords into RawBytes, pads them and appends error-correction codewords per
 * interleaved block. EncodeCodeWords then lays the codeword bits diagonally into MappingMatrix,
 * and ComputeModules, ComputeBarcodeSize and DrawBarcode size the modules and paint each region
 * with its border. Every later step reads the symbolSize picked during allocation, so allocation
 * must run before mapping and drawing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.BarCodes;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class DataMatrixEncoder : DataMatrixSymbol
	{
		#region Private fields

		/// <summary>
		/// Maps input bytes to the values each encoding mode uses. A result of 255 from GetX12Value
		/// or GetEDIFACTValue marks a byte the mode cannot carry, and the triplet helpers also
		/// report which shift set a byte needs.
		/// </summary>
		private static class CodewordTables
		{
			public const byte ASCIIMax = 0x7f;
			public const byte ExtendedASCIIMin = 0x80;
			public const byte Space = 0x20;
			public const byte NumericMin = 0x30;
			public const byte NumericMax = 0x39;
			public const byte LowerCasedLetterMin = 0x61;
			public const byte LowerCasedLetterMax = 0x7a;
			public const byte UpperCasedLetterMin = 0x41;
			public const byte UpperCasedLetterMax = 0x5a;

			/// <summary>
			/// Classifies a byte for ASCII encoding. Anything up to 127 is a digit, a lower- or
			/// upper-case letter or other ASCII; above 127 only the FNC1 input marker is set apart
			/// from extended ASCII. EncodeASCII relies on this split to choose between the FNC1
			/// codeword, the upper-shift pair and the digit-pair form.
			/// </summary>
			public static CharType GetCharType(byte value)
			{
				if (value <= ASCIIMax)
				{
					for (byte i = NumericMin; i <= NumericMax; i++)
					{
						if (value == i)
						{
							return CharType.Numeric;
						}
					}

					if (value >= LowerCasedLetterMin && value <= LowerCasedLetterMax)
					{
						return CharType.LowerCasedLetter;
					}

					if (value >= UpperCasedLetterMin && value <= UpperCasedLetterMax)
					{
						return CharType.UpperCasedLetter;
					}

					return CharType.ASCIIOther;
				}

				if (value == SymbolConstants.FNC1Input)
				{
					return CharType.FNC1;
				}

				return CharType.ExtendedASCII;
			}

			public static bool IsDigit(byte value)
			{
				return value >= NumericMin && value <= NumericMax;
			}

			/// <summary>
			/// Gives the X12 value of a byte: carriage return 0, '*' 1, '&gt;' 2, space 3, digits 4
			/// to 13 and capitals 14 to 39. For example '0' (48) gives 48 - 44 = 4 and 'A' (65)
			/// gives 65 - 51 = 14. Any other byte, lower case included, returns 255.
			/// </summary>
			public static byte GetX12Value(byte value)
			{
				switch (GetCharType(value))
				{
					case CharType.Numeric:
						return (byte)(value - 44);
					case CharType.UpperCasedLetter:
						return (byte)(value - 51);

					default:
						if (value <= Space)
						{
							if (value == 0x0d)
							{
								return 0;
							}
							if (value == Space)
							{
								return 3;
							}
						}
						else
						{
							if (value == 0x2a)
							{
								return 1;
							}
							if (value == 0x3e)
							{
								return 2;
							}
						}
						break;
				}

				return 255;
			}

			/// <summary>
			/// Only bytes 0x20 to 0x5e fit EDIFACT. Keeping the low six bits gives, for example,
			/// 'A' (0x41) the value 1 and space (0x20) the value 32.
			/// </summary>
			public static byte GetEDIFACTValue(byte value)
			{
				if (value >= Space && value <= 0x5e)
				{
					return (byte)(value & SymbolConstants.EDIFACTMask);
				}

				return 255;
			}

			/// <summary>
			/// Returns a byte's value within its C40, Text or X12 set; GetTripletCharSetChannel
			/// tells which set. C40 and Text swap the cases: 'A' is 65 - 51 = 14 in C40 but 65 - 64
			/// = 1 in Text, and 'a' is 97 - 96 = 1 in C40 but 97 - 83 = 14 in Text. Punctuation
			/// maps into the shift-2 set, e.g. '!' gives 33 - 32 - 1 = 0. The internal FNC1 and
			/// upper-shift markers give their offset from 0x80, 27 and 30.
			/// </summary>
			public static byte GetTripletCharValue(DataMatrixEcc200EncodingMode charSet, byte value)
			{
				if (charSet == DataMatrixEcc200EncodingMode.X12)
				{
					return GetX12Value(value);
				}

				if (value < Space)
				{
					return value;
				}
				if (value == Space)
				{
					return 3;
				}
				if (value < NumericMin)
				{
					return (byte)(value - Space - 1);
				}
				if (value < NumericMax + 1)
				{
					return (byte)(value - 44);
				}
				if (value < UpperCasedLetterMin)
				{
					return (byte)(value - 43);
				}
				if (value < UpperCasedLetterMax + 1)
				{
					return (byte)(charSet == DataMatrixEcc200EncodingMode.C40 ? value - 51 : value - 64);
				}
				if (value < 0x60)
				{
					return (byte)(value - 69);
				}
				if (value == 0x60)
				{
					return 0;
				}
				if (value < LowerCasedLetterMax + 1)
				{
					return (byte)(charSet == DataMatrixEcc200EncodingMode.C40 ? value - 96 : value - 83);
				}
				if (value < ExtendedASCIIMin)
				{
					return (byte)(value - 96);
				}
				if (value == SymbolConstants.TripletFNC1
					|| value == SymbolConstants.TripletUppershift)
				{
					return (byte)(value - ExtendedASCIIMin);
				}

				// Bytes at or above 0x80, other than the two internal markers, have no triplet
				// value. GetTripletEncodeValues subtracts 0x80 from extended bytes before calling
				// here.
				throw new ArgumentOutOfRangeException("value");
			}

			/// <summary>
			/// Returns the set a byte lives in: 0 is the basic set and needs no shift, while 1 to 3
			/// need the matching shift value first. X12 has one set, so it always returns 0.
			/// Capitals are basic in C40 but shift 3 in Text, and lower case is the other way
			/// round. Controls are shift 1, punctuation shift 2, and '`' plus anything past 'z'
			/// shift 3.
			/// </summary>
			public static byte GetTripletCharSetChannel(DataMatrixEcc200EncodingMode charSet, byte value)
			{
				if (charSet == DataMatrixEcc200EncodingMode.X12)
				{
					return 0;
				}

				if (value < Space)
				{
					return 1;
				}
				if (value == Space)
				{
					return 0;
				}
				if (value < NumericMin)
				{
					return 2;
				}
				if (value < NumericMax + 1)
				{
					return 0;
				}
				if (value < UpperCasedLetterMin)
				{
					return 2;
				}
				if (value < UpperCasedLetterMax + 1)
				{
					return (byte)(charSet == DataMatrixEcc200EncodingMode.C40 ? 0 : 3);
				}
				if (value < 0x60)
				{
					return 2;
				}
				if (value == 0x60)
				{
					return 3;
				}
				if (value < LowerCasedLetterMax + 1)
				{
					return (byte)(charSet == DataMatrixEcc200EncodingMode.C40 ? 3 : 0);
				}
				if (value == SymbolConstants.TripletFNC1
					|| value == SymbolConstants.TripletUppershift)
				{
					return 2;
				}

				return 3;
			}

			/// <summary>
			/// Builds the full value list for one input byte in a triplet mode: an optional
			/// upper-shift prefix, an optional shift value, then the byte's value. In C40, 'a'
			/// gives [2, 1] (shift 3 is value 2, then 97 - 96), and 0xC1 gives [1, 30, 14]: shift
			/// 2, upper shift, then 'A' once 0x80 is removed. FNC1 becomes the internal triplet
			/// marker. X12 rejects both FNC1 and extended bytes with BadValue.
			/// </summary>
			public static byte[] GetTripletEncodeValues(DataMatrixEcc200EncodingMode charSet, byte symbol)
			{
				var values = new List<byte>();
				if (symbol == SymbolConstants.FNC1Input)
				{
					if (charSet == DataMatrixEcc200EncodingMode.X12)
					{
						throw new BarCodeException(BarCodeException.ErrorCodes.BadValue);
					}
					symbol = SymbolConstants.TripletFNC1;
				}
				else if (symbol > ASCIIMax)
				{
					if (charSet == DataMatrixEcc200EncodingMode.C40 || charSet == DataMatrixEcc200EncodingMode.Text)
					{
						values.Add(SymbolConstants.TripletShifts[2]);
						values.Add(GetTripletCharValue(charSet, SymbolConstants.TripletUppershift));
						symbol -= ExtendedASCIIMin;
					}
					else
					{
						throw new BarCodeException(BarCodeException.ErrorCodes.BadValue);
					}
				}

				// TripletShifts turns channel 1, 2 or 3 into shift value 0, 1 or 2; channel 0 adds
				// nothing.
				byte channel = GetTripletCharSetChannel(charSet, symbol);
				if (channel > 0)
				{
					values.Add(SymbolConstants.TripletShifts[channel]);
				}
				values.Add(GetTripletCharValue(charSet, symbol));
				return values.ToArray();
			}
		}

		/// <summary>
		/// Codeword values and limits shared by the encoder. Names ending in Input are compared
		/// against bytes in EncodedBytes; the rest are written to RawBytes or used as limits.
		/// </summary>
		protected static class SymbolConstants
		{
			public const byte FNC1Input = 0xf1;
			public const byte Macro05Input = 0xf5;
			public const byte Macro06Input = 0xf6;
			public const byte StructuredAppand = 0xe9;
			public const byte FileIdentifierMax = 0xfe;
			public const byte ASCIIPad = 0x81;
			public const byte ASCIIUpperShift = 0xeb;
			public const byte ASCIIFNC1 = 0xe8;
			public const byte Macro05 = 0xec;
			public const byte Macro06 = 0xed;
			public const byte TripletUppershift = 0x9e;
			public const byte TripletFNC1 = 0x9B;
			public const byte TripletPad = 0;
			public const byte InvalidTripletValue = 0xff;
			public const byte LatchToC40 = 0xe6;
			public const byte LatchToBase256 = 0xe7;
			public const byte LatchToX12 = 0xee;
			public const byte LatchToText = 0xef;
			public const byte LatchToEDIFACT = 0xf0;
			public const byte TripletUnlatch = 0xfe;
			public const byte EDIFACTUnlatch = 0x1f;
			public const byte PseudoRandomSeed = 0x95;
			public const byte PadRandomBase = 0xfd;
			public const byte Base256RandomBase = 0xff;
			public const byte Base256SmallBlockSize = 0xf9;
			public const byte EDIFACTMask = 0x3f;
			public const byte Unvisited = 0xff;
			public const int MaxCodeWrods = 2178;
			public const int MaxStructures = 16;
			public const int MaxLookAheadOffset = 50;

			/// <summary>
			/// Indexed by the channel from GetTripletCharSetChannel. Entry 0 is never written,
			/// because channel 0 needs no shift.
			/// </summary>
			public static byte[] TripletShifts = new byte[] { 0xff, 0, 1, 2 };

			/// <summary>
			/// Symbol table, indexed directly by a non-negative Ecc200SymbolSize: 24 square sizes
			/// in ascending capacity, then 6 rectangular ones. FitSymbolSize depends on this order,
			/// since it returns the first entry, counting from index 0 or from index 24, whose data
			/// capacity holds the codewords.
			/// </summary>
			internal static SymbolSize[] values = 
			{
				// Square	SymbolSize(...)
				new SymbolSize(10, 10, 3, 5, 1, 1, 8, 8),
				new SymbolSize(12, 12, 5, 7, 1, 1, 10, 10),
				new SymbolSize(14, 14, 8, 10, 1, 1, 12, 12),
				new SymbolSize(16, 16, 12, 12, 1, 1, 14, 14),
				new SymbolSize(18, 18, 18, 14, 1, 1, 16, 16),
				new SymbolSize(20, 20, 22, 18, 1, 1, 18, 18),
				new SymbolSize(22, 22, 30, 20, 1, 1, 20, 20),
				new SymbolSize(24, 24, 36, 24, 1, 1, 22, 22),
				new SymbolSize(26, 26, 44, 28, 1, 1, 24, 24),
				new SymbolSize(32, 32, 62, 36, 1, 4, 14, 14),
				new SymbolSize(36, 36, 86, 42, 1, 4, 16, 16),
				new SymbolSize(40, 40, 114, 48, 1, 4, 18, 18),
				new SymbolSize(44, 44, 144, 56, 1, 4, 20, 20),
				new SymbolSize(48, 48, 174, 68, 1, 4, 22, 22),
				new SymbolSize(52, 52, 204, 84, 2, 4, 24, 24),
				new SymbolSize(64, 64, 280, 112, 2, 16, 14, 14),
				new SymbolSize(72, 72, 368, 144, 4, 16, 16, 16),
				new SymbolSize(80, 80, 456, 192, 4, 16, 18, 18),
				new SymbolSize(88, 88, 576, 224, 4, 16, 20, 20),
				new SymbolSize(96, 96, 696, 272, 4, 16, 22, 22),
				new SymbolSize(104, 104, 816, 336, 6, 16, 24, 24),
				new SymbolSize(120, 120, 1050, 408, 6, 36, 18, 18),
				new SymbolSize(132, 132, 1304, 496, 8, 36, 20, 20),
				new SymbolSize(144, 144, 1558, 620, 10, 36, 22, 22),
				// Rectangular	SymbolSize(SymbolRows	SymbolCols	DataCapacity ECC	Blocks	Regions	RegRows	RegCols),
				new SymbolSize(8, 18, 5, 7, 1, 1, 6, 16),
				new SymbolSize(8, 32, 10, 11, 1, 2, 6, 14),
				new SymbolSize(12, 26, 16, 14, 1, 1, 10, 24),
				new SymbolSize(12, 36, 22, 18, 1, 2, 10, 16),
				new SymbolSize(16, 36, 32, 24, 1, 2, 14, 16),
				new SymbolSize(16, 48, 49, 28, 1, 2, 14, 22),
			};
		}

		/// <summary>
		/// One symbol geometry. SymbolDataCapacity and ECCLength are totals over all
		/// InterleavedBlocks, and Regions is the count of data regions. RegionRows by RegionColumns
		/// is the data area inside one region, without its border.
		/// </summary>
		internal struct SymbolSize
		{
			public int SymbolRows;
			public int SymbolColumns;
			public int SymbolDataCapacity;
			public int ECCLength;
			public int InterleavedBlocks;
			public int Regions;
			public int RegionRows;
			public int RegionColumns;

			public SymbolSize(int symbolRows, int symbolColumns, int symbolDataCapacity, int eccLength, int interleavedBlocks, int regions, int regionRows, int regionColumns)
			{
				SymbolRows = symbolRows;
				SymbolColumns = symbolColumns;
				SymbolDataCapacity = symbolDataCapacity;
				ECCLength = eccLength;
				InterleavedBlocks = interleavedBlocks;
				Regions = regions;
				RegionRows = regionRows;
				RegionColumns = regionColumns;
			}
		}

		/// <summary>
		/// A run of input bytes [Start, Start + Length) encoded in one mode. CodeWords holds the
		/// raw count that GetCodeWordLength gives: values for C40, Text, X12 and EDIFACT, codewords
		/// for ASCII and Base256. EncodingLength holds what GetEncodingLength turns that into,
		/// latches included.
		/// </summary>
		private struct EncodingUnit
		{
			public DataMatrixEcc200EncodingMode CharSet;
			public int Start;
			public int Length;
			public int CodeWords;
			public int EncodingLength;

			public EncodingUnit(DataMatrixEcc200EncodingMode charSet, int start, int length)
			{
				CharSet = charSet;
				Start = start;
				Length = length;
				CodeWords = 0;
				EncodingLength = 0;
			}

			public EncodingUnit(DataMatrixEcc200EncodingMode charSet, int start, int length, int codeWords, int encodingLength)
			{
				CharSet = charSet;
				Start = start;
				Length = length;
				CodeWords = codeWords;
				EncodingLength = encodingLength;
			}
		}

		private class EncodingPlan
		{
			public int MixedLength;
			public DataMatrixEcc200EncodingMode Winner;
			public EncodingUnit[] Sequence;
			public int[] CodeWordLengths = new int[6];
			public int[] EncodingLengths = new int[6];
		}

		private enum CharType
		{
			Space = 0,
			Numeric = 1,
			UpperCasedLetter = 2,
			LowerCasedLetter = 3,
			ASCIIOther = 4,
			ExtendedASCII = 5,
			FNC1 = 6,
		}

		/// <summary>
		/// Module grid without the region borders, filled by CreateBitMapping. Null means not yet
		/// placed and true means a dark module.
		/// </summary>
		private bool?[,] MappingMatrix;
		private EncodingPlan[,] plans;
		/// <summary>
		/// Starts as the largest square entry, so Auto planning works against the biggest capacity
		/// until FitSymbolSize picks the real size.
		/// </summary>
		private SymbolSize symbolSize = new SymbolSize(144, 144, 1558, 620, 10, 36, 22, 22);
		#endregion

		#region Overides
		public override int MaxCodeWords
		{
			get { return SymbolConstants.MaxCodeWrods; }
		}

		/// <summary>
		/// Plans and writes every data, padding and error-correction codeword into RawBytes for the
		/// structure selected by StructureNumber. The steps run in a fixed order: size check,
		/// initial symbol choice, optional macro header, per-structure planning, automatic sizing,
		/// optional structured-append header, unit encoding, padding and ECC. The header codewords
		/// must be written before the units, because the units continue from codeLength.
		/// </summary>
		protected override void AllocateCodeWords()
		{
			base.AllocateCodeWords();
			int max = EncodedBytes.Length;
			// The fixed bound is 3116 input bytes per symbol, multiplied by MaxStructures (16)
			// when structured append may spread the data over several symbols.
			int capacity = 3116 * (StructuredAppend ? SymbolConstants.MaxStructures : 1);
			if (max > capacity)
			{
				throw new BarCodeException(BarCodeException.ErrorCodes.TooBigValue);
			}

			int symbol = 0;
			int codeLength = 0;
			int totalWords = 0;
			int structureNumber = 0;
			int fileInfo = 0;
			// A non-negative size is an explicit table index. RectangularAuto plans against the
			// largest rectangular entry (16 x 48, 49 data codewords), and any other automatic size
			// keeps the 144 x 144 default.
			if (Ecc200SymbolSize >= 0)
			{
				symbolSize = SymbolConstants.values[(int)Ecc200SymbolSize];
			}
			else if (Ecc200SymbolSize == DataMatrixEcc200SymbolSize.RectangularAuto)
			{
				symbolSize = SymbolConstants.values[SymbolConstants.values.Length - 1];
			}

			// Without structured append, a leading macro marker becomes a single header codeword.
			// With it, the first four codewords are kept for the structured-append header instead.
			if (!StructuredAppend)
			{
				ProcessASCII(ref codeLength, ref symbol);
			}
			// maxLength is the codeword budget left for data after the header. totalWords starts
			// with the header size and later gains the selected structure's data codewords.
			int maxLength = symbolSize.SymbolDataCapacity;
			if (StructuredAppend)
			{
				maxLength -= 4;
				totalWords = 4;
			}
			else
			{
				maxLength -= codeLength;
				totalWords = codeLength;
			}

			// In fixed X12 or EDIFACT mode, a byte with no value in the mode fails the encode
			// here, before anything is written.
			if (!LookAheadTest(symbol))
			{
				throw new BarCodeException(BarCodeException.ErrorCodes.BadValue);
			}

			EncodingUnit[] units = null;
			int codewordsCount, unitCount;
			// Each pass plans one symbol's worth of data from position symbol and moves past what
			// it consumed. Every structure is planned so that later ones start at the right byte,
			// but only the one numbered StructureNumber keeps its units and codeword count. With
			// two structures needed and StructureNumber 1, the first pass is planned and dropped
			// and the second is kept.
			while (structureNumber < (StructuredAppend ? SymbolConstants.MaxStructures : 1) && symbol < EncodedBytes.Length)
			{
				// fileInfo XORs together the first byte of each structure; the last input byte is
				// XORed in as well when the header is written.
				fileInfo ^= (int)EncodedBytes[symbol];
				var s_sequence = GetEncodingSequence(symbol, maxLength, out codewordsCount, out unitCount);
				symbol += unitCount;
				if (structureNumber == StructureNumber)
				{
					units = s_sequence;
					totalWords += codewordsCount;
				}
				structureNumber++;
			}
			// Data left over after the allowed number of structures does not fit even the largest
			// symbols.
			if (symbol < EncodedBytes.Length)
			{
				throw new BarCodeException(BarCodeException.ErrorCodes.TooBigValue);
			}
			// The requested structure number lies beyond the symbols the data needs.
			if (units == null)
			{
				throw new BarCodeException(BarCodeException.ErrorCodes.BadValue);
			}

			// Automatic sizing picks the smallest entry that holds the header plus the kept
			// structure's codewords. It must follow planning, because planning used the larger
			// default budget.
			if (Ecc200SymbolSize < 0)
			{
				symbolSize = FitSymbolSize(Ecc200SymbolSize, totalWords);
			}

			if (StructuredAppend)
			{
				// structureNumber now equals the number of structures used, and
				// ProcessStructuredAppend writes that count into the header.
				ProcessStructuredAppend(ref codeLength, structureNumber, (byte)(fileInfo ^ (int)EncodedBytes[EncodedBytes.Length - 1]));
			}

			for (int i = 0; i < units.Length; i++)
			{
				EncodeUnit(units[i], ref codeLength);
			}

			// Only a symbol with spare capacity needs padding. CompleteEncode then appends the ECC
			// after the data area.
			if (codeLength < symbolSize.SymbolDataCapacity)
				EncodeRemnant(codeLength);
			CompleteEncode();
		}

		/// <summary>
		/// An input that starts with 245 or 246 is written as the single macro codeword 236 or 237.
		/// That byte is skipped, so planning starts at index 1.
		/// </summary>
		private void ProcessASCII(ref int codeLength, ref int symbol)
		{
			byte by = EncodedBytes[0];
			if ((by == 245) || (by == 246))
			{
				RawBytes[codeLength++] = by == 245 ? (byte)236 : (byte)237;
				symbol += 1;
			}
		}

		/// <summary>
		/// Only fixed X12 or EDIFACT mode is checked: every byte from start is passed to
		/// GetTripletCharValue, and the first 0xff result fails the test. Auto and the other modes
		/// return true.
		/// </summary>
		private bool LookAheadTest(int start)
		{
			DataMatrixEcc200EncodingMode charSet = Ecc200EncodingMode;
			if (charSet == DataMatrixEcc200EncodingMode.X12 || charSet == DataMatrixEcc200EncodingMode.EDIFACT)
			{
				for (int j = start; j < EncodedBytes.Length; j++)
				{
					if (CodewordTables.GetTripletCharValue(Ecc200EncodingMode, (EncodedBytes[j])) == 0xff)
					{
						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Writes the four structured-append codewords: the marker, a byte with StructureNumber in
		/// the high nibble and 17 minus the structure count in the low nibble, then the 16-bit file
		/// identifier, high byte first. Structure 1 of 3 gives (1 &lt;&lt; 4) | 14 = 30.
		/// </summary>
		private void ProcessStructuredAppend(ref int c_pos, int structureCount, byte fileInfo)
		{
			RawBytes[c_pos++] = SymbolConstants.StructuredAppand;
			RawBytes[c_pos++] = (byte)((StructureNumber << 4) | (16 - structureCount + 1));
			ushort fileIdentifier = ProcessFileIdentifier(structureCount, fileInfo);
			RawBytes[c_pos++] = (byte)(fileIdentifier >> 8);
			RawBytes[c_pos++] = (byte)(fileIdentifier);
		}

		/// <summary>
		/// Both identifier bytes stay in 1..254. The high byte is fileInfo % 254 + 1; the low byte
		/// is FileIdentifier when non-zero, otherwise length % 254 + 1, so 300 input bytes give 300
		/// % 254 + 1 = 47.
		/// </summary>
		private ushort ProcessFileIdentifier(int structureCount, int fileInfo)
		{
			byte high = (byte)((fileInfo % 254) + 1);
			byte low = FileIdentifier != 0 ? FileIdentifier : (byte)((EncodedBytes.Length % 254) + 1);
			return (ushort)((high << 8) | low);
		}

		/// <summary>
		/// A null size counts as -2 and searches from the first square entry; any other negative
		/// size searches only the rectangular entries from index 24. A non-negative size is
		/// returned as given, whatever codeLength is. For example, 40 codewords with -2 stop at the
		/// 26 x 26 entry (capacity 44). If no entry is large enough, ArgumentOutOfRangeException is
		/// thrown.
		/// </summary>
		private SymbolSize FitSymbolSize(DataMatrixEcc200SymbolSize? preferedSize, int codeLength)
		{
			int s_size = preferedSize != null ? (int)preferedSize : -2;
			if (s_size < 0)
			{
				for (int i = s_size == -2 ? 0 : 24; i < SymbolConstants.values.Length; i++)
				{
					if (SymbolConstants.values[i].SymbolDataCapacity >= codeLength)
					{
						return SymbolConstants.values[i];
					}
				}

				throw new ArgumentOutOfRangeException("codeLength");
			}

			return SymbolConstants.values[s_size];
		}

		/// <summary>
		/// Plans one structure starting at s_pos within maxLength codewords. s_taken returns how
		/// many input bytes the plan covers, and codeLength the codewords it needs, recomputed from
		/// each unit's range. Past the end of data nothing is planned and units stays null.
		/// </summary>
		private EncodingUnit[] GetEncodingSequence(int s_pos, int maxLength, out int codeLength, out int s_taken)
		{
			EncodingUnit[] units = null;
			codeLength = 0;

			if (s_pos < EncodedBytes.Length)
			{
				if (Ecc200EncodingMode != DataMatrixEcc200EncodingMode.Auto)
				{
					if (Ecc200EncodingMode == DataMatrixEcc200EncodingMode.C40 || Ecc200EncodingMode == DataMatrixEcc200EncodingMode.Text || Ecc200EncodingMode == DataMatrixEcc200EncodingMode.X12)
					{
						// C40, Text and X12 get one extra codeword of budget, matching the closing
						// codeword that the total below subtracts for a final triplet unit.
						maxLength++;
					}
					s_taken = GetBestRun(s_pos, maxLength);
					var unit = new EncodingUnit(Ecc200EncodingMode, s_pos, s_taken);
					unit.CodeWords = GetCodeWordLength(unit.CharSet, unit.Start, unit.Length);
					unit.EncodingLength = GetEncodingLength(unit.CharSet, unit.CodeWords, unit.Start, unit.Length);
					// An X12 run that exactly fills the budget, with a value count leaving
					// remainder 2, gives back its last byte, so its tail becomes a single ASCII
					// byte after the unlatch.
					if (unit.CharSet == DataMatrixEcc200EncodingMode.X12 && unit.EncodingLength == maxLength && unit.CodeWords % 3 == 2)
					{
						s_taken--;
						unit.Length--;
						unit.CodeWords--;
						unit.EncodingLength--;
					}

					units = new EncodingUnit[] { unit };
				}
				else
				{
					units = BestEncodingSequence(s_pos, maxLength, out s_taken);
				}

				for (int i = 0; i < units.Length; i++)
				{
					codeLength += CalculateEncodingLength(units[i]);
					// The last unit's total is cut by one when it is C40 or Text, or X12 with an
					// odd value count. For example, a C40 unit of three values counts latch, one
					// pair and unlatch, 4 codewords, but adds only 3.
					if (i == units.Length - 1 && (units[i].CharSet == DataMatrixEcc200EncodingMode.C40 || units[i].CharSet == DataMatrixEcc200EncodingMode.Text || (units[i].CharSet == DataMatrixEcc200EncodingMode.X12 && (units[i].CodeWords & 1) == 1)))
					{
						codeLength--;
					}
				}
			}
			else
			{
				s_taken = 0;
			}

			return units;
		}

		/// <summary>
		/// Finds how many bytes from start fit into maxLength codewords in the fixed mode. The
		/// search halves the range [start + 1, end): a length whose encoding fits (not -1 and not
		/// above maxLength) raises the lower bound, and one that does not lowers the upper bound.
		/// The boundary the search leaves is tested once more, and the result is that length or one
		/// less, never below zero.
		/// </summary>
		private int GetBestRun(int start, int maxLength)
		{
			int start3 = start + 1;
			int end = EncodedBytes.Length;
			int mid = (start3 + end) / 2;
			int d_len = 0;
			while (start3 < end)
			{
				mid = (start3 + end) / 2;
				int s_len = mid - start;
				int enc_len = GetEncodingLength(Ecc200EncodingMode, GetCodeWordLength(Ecc200EncodingMode, start, s_len), start, s_len);
				if (enc_len < 0 || enc_len > maxLength)
				{
					end = mid - 1;
				}
				else
				{
					start3 = mid + 1;
				}
			}
			if (start3 > start)
			{
				if (mid < start3)
				{
					int len = GetEncodingLength(Ecc200EncodingMode, GetCodeWordLength(Ecc200EncodingMode, start, start3 - start), start, start3 - start);
					if (len < 0 || len > maxLength)
					{
						d_len = mid - start;
					}
					else
					{
						d_len = start3 - start;
					}
				}
				else
				{
					mid = Math.Min(mid, start3);
					int len = GetEncodingLength(Ecc200EncodingMode, GetCodeWordLength(Ecc200EncodingMode, start, mid - start), start, mid - start);
					if (len < 0 || len > maxLength)
					{
						d_len = mid - start - 1;
					}
					else
					{
						d_len = mid - start;
					}
				}
			}
			return Math.Max(0, d_len);
		}

		/// <summary>
		/// Merges neighbouring units of the same mode into one and drops empty units. Only CharSet,
		/// Start and Length are carried over, so a merged unit keeps the stored counts of its first
		/// part; callers recompute lengths from the range.
		/// </summary>
		private EncodingUnit[] CombineUnits(EncodingUnit[] units)
		{
			var result = new List<EncodingUnit>();
			if (units.Length > 0)
			{
				var seed = units[0];
				for (int i = 1; i < units.Length; i++)
				{
					if (units[i].CharSet != seed.CharSet)
					{
						if (seed.Length > 0)
						{
							result.Add(seed);
						}
						seed.CharSet = units[i].CharSet;
						seed.Start = units[i].Start;
						seed.Length = units[i].Length;
					}
					else
					{
						seed.Length += units[i].Length;
					}
				}
				if (seed.Length > 0)
				{
					result.Add(seed);
				}
			}

			return result.ToArray();
		}

		/// <summary>
		/// Auto-mode planner. It walks the input in a current mode and, after each step, asks
		/// NextMode whether to switch, closing the current unit when it does; length tracks the
		/// codewords of closed units. When the budget is nearly used the walk stops, and whatever
		/// room is left is filled with ASCII bytes. s_taken returns the bytes covered.
		/// </summary>
		private EncodingUnit[] BestEncodingSequence(int start, int maxLength, out int s_taken)
		{
			s_taken = 0;
			var result = new List<EncodingUnit>();
			var current = new EncodingUnit(DataMatrixEcc200EncodingMode.ASCII, start, 0);
			int length = 0;
			int i = start;
			bool change_pending = false;
			int dataLength = EncodedBytes.Length;
			while (i < dataLength)
			{
				change_pending = false;
				switch (current.CharSet)
				{
					// ASCII first takes digit pairs, one codeword each, while the budget allows.
					// If any were taken and room remains, the loop restarts without consulting
					// NextMode.
					case DataMatrixEcc200EncodingMode.ASCII:
						int j;
						for (j = 0; (((i + j) < (EncodedBytes.Length - 1)) && (((length + (j / 2)) < maxLength) && (CodewordTables.IsDigit(EncodedBytes[i + j]) && CodewordTables.IsDigit((EncodedBytes[i + j + 1]))))); j += 2)
						{
						}
						if (j > 0)
						{
							current.CodeWords += j >> 1;
							i += j;
							if (((length + (j / 2)) < maxLength))
							{
								continue;
							}
						}
						break;
					// Triplet modes advance until the value count reaches a multiple of 3, so the
					// unit ends on a whole pair of codewords. Extended bytes add two values and
					// shifted bytes one.
					case DataMatrixEcc200EncodingMode.C40:
					case DataMatrixEcc200EncodingMode.Text:
					case DataMatrixEcc200EncodingMode.X12:
						do
						{
							if (EncodedBytes[i] > CodewordTables.ASCIIMax)
							{
								current.CodeWords += 2;
							}
							if ((CodewordTables.GetTripletCharSetChannel(current.CharSet, EncodedBytes[i])) > 0)
							{
								current.CodeWords++;
							}
							current.CodeWords++;
							i++;
						} while ((current.CodeWords % 3) != 0 && i < dataLength);
						break;
					// EDIFACT advances until four bytes are grouped, which pack into three
					// codewords.
					case DataMatrixEcc200EncodingMode.EDIFACT:
						do
						{
							current.CodeWords++;
							i++;
						} while ((current.CodeWords & 3) != 0 && i < dataLength);
						break;
					case DataMatrixEcc200EncodingMode.Base256:
						current.CodeWords += 1;
						i++;
						break;
				}

				// limit is the budget left after the closed units and the current unit so far.
				// NextMode is asked again with a smaller allowance until the mode it proposes can
				// encode its look-ahead within limit. When the allowance runs out, no mode fits
				// and the walk stops.
				int done_offset = 0;
				int limit = maxLength - (length + GetEncodingLength(current.CharSet, current.CodeWords, current.Start, i - current.Start));
				int pending_limit = limit;
				var pending_mode = current.CharSet;
				do
				{
					pending_mode = NextMode(current.CharSet, i, pending_limit, out done_offset);
				} while (--pending_limit > 0 && GetEncodingLength(pending_mode, GetCodeWordLength(pending_mode, i, done_offset), i, done_offset) > limit);
				if (pending_limit <= 0)
				{
					break;
				}

				// A new mode closes the current unit at i and charges its full encoding length. It
				// then opens an empty unit that the next pass fills.
				if (current.CharSet != pending_mode)
				{
					current.Length = i - current.Start;
					if (current.Length > 0)
					{
						result.Add(current);
						length += GetEncodingLength(current.CharSet, current.CodeWords, current.Start, current.Length);
					}
					current = new EncodingUnit(pending_mode, i, 0);
					change_pending = true;
				}
				// The stop threshold is maxLength - 1, one lower for EDIFACT and one higher for
				// Base256, checked against the closed units plus the current one.
				int take = maxLength - 1;
				if (current.CharSet == DataMatrixEcc200EncodingMode.EDIFACT)
				{
					take--;
				}
				if (current.CharSet == DataMatrixEcc200EncodingMode.Base256)
				{
					take++;
				}
				if ((length + GetEncodingLength(current.CharSet, current.CodeWords, current.Start, current.Length)) >= take)
				{
					break;
				}
				// Staying in ASCII takes the next byte as one codeword; a new mode takes nothing
				// here.
				if (!change_pending)
				{
					if (current.CharSet == DataMatrixEcc200EncodingMode.ASCII)
					{
						current.CodeWords += 1;
						i++;
					}
				}
			}
			current.Length = i - current.Start;
			if (current.Length > 0)
			{
				result.Add(current);
				length += GetEncodingLength(current.CharSet, current.CodeWords, current.Start, current.Length);
			}

			// The tail is taken in ASCII until the budget is used. Each byte costs one codeword
			// and an extended byte other than FNC1 costs two, so such a byte is left out when only
			// one codeword remains.
			current = new EncodingUnit(DataMatrixEcc200EncodingMode.ASCII, i, 0);
			for (; (length < maxLength && i < EncodedBytes.Length); length++, i++)
			{
				if ((EncodedBytes[i] > CodewordTables.ASCIIMax) && (EncodedBytes[i] != SymbolConstants.FNC1Input))
				{
					if (length >= (maxLength - 1))
					{
						break;
					}
					length++;
				}
			}
			if (i > current.Start)
			{
				current.Length = i - current.Start;
				result.Add(current);
			}
			s_taken = i - start;
			return CombineUnits(result.ToArray());
		}

		/// <summary>
		/// Look-ahead that estimates, byte by byte from offset, what each mode would cost, and
		/// proposes the mode to use next. codeLength is the allowed codeword budget, and d_len
		/// returns how many bytes were examined. The scan covers up to MaxLookAheadOffset bytes and
		/// ends early once even the cheapest estimate reaches codeLength with input still left.
		/// </summary>
		private DataMatrixEcc200EncodingMode NextMode(DataMatrixEcc200EncodingMode current, int offset, int codeLength, out int d_len)
		{
			DataMatrixEcc200EncodingMode charSet = DataMatrixEcc200EncodingMode.C40;
			d_len = 0;

			// One running cost per mode, indexed by the enum value. Leaving a non-ASCII mode costs
			// one more for every mode, and the current mode starts at zero because it needs no
			// latch.
			double[] counts = new double[] { 0, 1, 1, 1, 1, 1.25 };
			if (current != DataMatrixEcc200EncodingMode.ASCII)
			{
				for (int i = 0; i < counts.Length; i++)
				{
					counts[i]++;
				}
			}
			counts[(int)current] = 0;
			bool charSetChanged = false;
			int looked = offset;
			while (offset < EncodedBytes.Length && (offset - looked) <= SymbolConstants.MaxLookAheadOffset)
			{
				byte symbol = EncodedBytes[offset];
				d_len++;
				bool isFNC1 = symbol == SymbolConstants.FNC1Input;
				bool isNotASCII = symbol >= 0x80;
				for (int j = 0; j < counts.Length; j++)
				{
					switch ((DataMatrixEcc200EncodingMode)j)
					{
						case DataMatrixEcc200EncodingMode.ASCII:
							// An extended byte in ASCII costs an upper shift plus a codeword.
							// Rounding up first keeps a pending half codeword from a digit from
							// being merged into that cost.
							if (isNotASCII && !isFNC1)
							{
								counts[j] = Math.Ceiling(counts[j] - 0.00001) + 2;
							}
							else if (CodewordTables.IsDigit(symbol))
							{
								counts[j] += 0.5;
							}
							else
							{
								counts[j]++;
							}
							break;
						// Triplet modes cost 2/3 per value, so a basic byte costs 2/3, a shifted
						// byte or FNC1 4/3, and an extended byte 8/3. X12 and EDIFACT charge a
						// high cost for bytes they cannot carry, and EDIFACT charges 3/4 for each
						// byte it can.
						case DataMatrixEcc200EncodingMode.C40:
						case DataMatrixEcc200EncodingMode.Text:
							if (isFNC1)
							{
								counts[j] += 4.0 / 3.0;
							}
							else if (isNotASCII)
							{
								counts[j] += 8.0 / 3.0;
							}
							else
							{
								counts[j] += CodewordTables.GetTripletCharSetChannel((DataMatrixEcc200EncodingMode)j, symbol) == 0 ? 2.0 / 3.0 : 4.0 / 3.0;
							}
							break;
						case DataMatrixEcc200EncodingMode.X12:
							if (isNotASCII)
							{
								counts[j] += 13.0 / 3.0;
							}
							else if (CodewordTables.GetX12Value(symbol) != 255)
							{
								counts[j] += 2.0 / 3.0;
							}
							else
							{
								counts[j] += 10.0 / 3.0;
							}
							break;
						case DataMatrixEcc200EncodingMode.EDIFACT:
							if (isNotASCII)
							{
								counts[j] += 4.25;
							}
							else if (CodewordTables.GetEDIFACTValue(symbol) != 255)
							{
								counts[j] += 0.75;
							}
							else
							{
								counts[j] += 3.25;
							}
							break;
						case DataMatrixEcc200EncodingMode.Base256:
							counts[j]++;
							break;
					}
				}

				// Once more than three bytes have been seen, the modes are tried in the order
				// listed in transition. Each mode's cost plus one is compared with all costs by
				// that mode's rule, and the first mode that passes every comparison becomes
				// charSet.
				var transition = new int[] { 0, 5, 4, 2, 3, 1 };
				if (d_len > 3)
				{
					for (int j = 0; j < transition.Length; j++)
					{
						bool switchMode = true;
						int mode_number = transition[j];
						double testCount = counts[mode_number] + 1;
						for (int i = 0; i < counts.Length; i++)
						{
							switch ((DataMatrixEcc200EncodingMode)mode_number)
							{
								case DataMatrixEcc200EncodingMode.ASCII:
									if (counts[i] < testCount)
									{
										switchMode = false;
									}
									break;
								case DataMatrixEcc200EncodingMode.Base256:
									if ((i == 0 && counts[i] < testCount) || counts[i] <= testCount)
										switchMode = false;
									break;
								case DataMatrixEcc200EncodingMode.Text:
								case DataMatrixEcc200EncodingMode.X12:
								case DataMatrixEcc200EncodingMode.EDIFACT:
									if (counts[i] <= testCount)
										switchMode = false;
									break;
								case DataMatrixEcc200EncodingMode.C40:
									if (i != 3 && counts[i] <= testCount)
									{
										switchMode = false;
									}
									else
									{
										testCount--;
										if (counts[i] < testCount)
										{
											switchMode = false;
										}
										else if (counts[i] == testCount)
										{
											// On a tie in the C40 test, the bytes seen so far
											// decide. An X12 terminator value (carriage return,
											// '*' or '>', values below 3) returns X12 at once, a
											// byte X12 cannot carry ends the scan, and otherwise
											// C40 is returned.
											for (int t = looked; t <= offset; t++)
											{
												var value = CodewordTables.GetX12Value(EncodedBytes[t]);
												if (value < 3)
												{
													return DataMatrixEcc200EncodingMode.X12;
												}
												if (value == 255)
													break;
											}
											return DataMatrixEcc200EncodingMode.C40;
										}
									}
									break;
							}
							if (switchMode == false)
								break;
						}
						if (switchMode)
						{
							charSet = (DataMatrixEcc200EncodingMode)mode_number;
							break;
						}
					}
				}
				offset++;
				// Rounded costs are compared with a 1e-5 margin, so a sum of thirds such as 3 ×
				// 2/3 that lands a hair above 2 is still read as 2 rather than 3.
				int minimalModeIndex = 0;
				for (int j = 0; j < counts.Length; j++)
				{
					if (Math.Ceiling(counts[j] - 1e-5) < Math.Ceiling(counts[minimalModeIndex] - 1e-5))
					{
						minimalModeIndex = j;
					}
				}
				// The scan stops when more input remains but even the cheapest rounded cost has
				// reached the budget codeLength.
				if (offset < EncodedBytes.Length && Math.Ceiling(counts[minimalModeIndex] - 1e-5) >= codeLength)
				{
					charSetChanged = true;
					break;
				}
			}
			// The final pick takes the lowest rounded cost. Index 0 or 1 is adopted directly, and
			// another index only when every other cost is strictly higher; otherwise charSet keeps
			// its earlier value, which is C40 unless the transition test chose another mode.
			if (offset == EncodedBytes.Length || ((offset - looked) >= SymbolConstants.MaxLookAheadOffset) || charSetChanged)
			{
				int index = 0;
				for (int i = 0; i < counts.Length; i++)
				{
					counts[i] = Math.Ceiling(counts[i] - 1e-5);
					if (counts[i] < counts[index])
					{
						index = i;
					}
				}
				if (index == 0 || index == 1)
				{
					charSet = (DataMatrixEcc200EncodingMode)index;
				}
				else
				{
					// ASCII test
					bool ascii_ok = true;
					double mode_count = counts[index];
					for (int i = 0; i < counts.Length; i++)
					{
						if (i != index && counts[i] <= mode_count)
						{
							ascii_ok = false;
							break;
						}
					}
					if (ascii_ok)
					{
						charSet = (DataMatrixEcc200EncodingMode)index;
					}
				}
			}

			return charSet;
		}

		#endregion

		#region Encoding schemes
		private EncodingUnit[] WeightedSequence()
		{
			int length = EncodedBytes.Length;
			plans = new EncodingPlan[length, length];
			for (int i = 0; i < length; i++) // by symbol
			{
				var value = new EncodingPlan(); // seed

				for (int j = 0; j < value.EncodingLengths.Length; j++)
				{
					value.CodeWordLengths[j] = GetCodeWordLength((DataMatrixEcc200EncodingMode)j, i, 1);
					value.EncodingLengths[j] = GetEncodingLength((DataMatrixEcc200EncodingMode)j, value.CodeWordLengths[j], i, 1);
				}

				int minimalLengthIndex = 0;
				for (int j = 1; j < value.EncodingLengths.Length; j++)
				{
					if (value.EncodingLengths[j] > 0 && value.EncodingLengths[j] < value.EncodingLengths[minimalLengthIndex])
					{
						minimalLengthIndex = j;
					}
				}
				value.MixedLength = value.EncodingLengths[minimalLengthIndex];
				value.Winner = (DataMatrixEcc200EncodingMode)minimalLengthIndex;
				value.Sequence = new EncodingUnit[] { new EncodingUnit(value.Winner, i, 1, value.CodeWordLengths[minimalLengthIndex], value.EncodingLengths[minimalLengthIndex]) };
				plans[i, i] = value;
			}

			for (int j = 1; j < length; j++) // by block
			{
				for (int i = 0; i + j < length; i++) // by offset
				{
					var result = new EncodingPlan();

					DataMatrixEcc200EncodingMode left_mode = DataMatrixEcc200EncodingMode.ASCII;
					DataMatrixEcc200EncodingMode right_mode = DataMatrixEcc200EncodingMode.ASCII;
					DataMatrixEcc200EncodingMode sum_mode = DataMatrixEcc200EncodingMode.ASCII;
					int sumOfLengths = 0;
					int bestSplit = 0;

					for (int k = i; k < (i + j); k++)
					{
						if (k == i)
						{
							for (int p = 0; p < result.CodeWordLengths.Length; p++)
							{
								sum_mode = (DataMatrixEcc200EncodingMode)p;
								if (plans[i, k].CodeWordLengths[p] < 0 || plans[k + 1, i + j].CodeWordLengths[p] < 0)
								{
									result.CodeWordLengths[p] = -1;
								}
								else
								{
									result.CodeWordLengths[p] = sum_mode == DataMatrixEcc200EncodingMode.ASCII ? GetCodeWordLength(sum_mode, i, j + 1) : plans[i, k].CodeWordLengths[p] + plans[k + 1, i + j].CodeWordLengths[p];
								}

								result.EncodingLengths[p] = GetEncodingLength(sum_mode, result.CodeWordLengths[p], i, j + 1);
								if (i + j == length - 1 && result.EncodingLengths[p] > 0)
								{
									if (sum_mode == DataMatrixEcc200EncodingMode.C40 || sum_mode == DataMatrixEcc200EncodingMode.Text || sum_mode == DataMatrixEcc200EncodingMode.X12)
										result.EncodingLengths[p]--;
								}
							}
							sumOfLengths = result.EncodingLengths[0];
							bestSplit = k;
						}
						int testSum = -1;
						for (int p = 0; p < result.CodeWordLengths.Length; p++)
						{
							sum_mode = (DataMatrixEcc200EncodingMode)p;

							for (int q = 0; q < result.CodeWordLengths.Length; q++)
							{
								if (plans[i, k].EncodingLengths[p] >= 0 && plans[k + 1, i + j].EncodingLengths[q] >= 0)
								{
									testSum = p == q ? result.EncodingLengths[p] : plans[i, k].EncodingLengths[p] + plans[k + 1, i + j].EncodingLengths[q];
									if (testSum > 0 && testSum < sumOfLengths)
									{
										left_mode = (DataMatrixEcc200EncodingMode)p;
										right_mode = (DataMatrixEcc200EncodingMode)q;
										sumOfLengths = testSum;
										bestSplit = k;
									}
								}
							}

							if (plans[i, k].EncodingLengths[p] > 0 && plans[k + 1, i + j].Winner == DataMatrixEcc200EncodingMode.Auto)
							{
								testSum = plans[i, k].EncodingLengths[p] + plans[k + 1, i + j].MixedLength;
								if (p == (int)plans[k + 1, i + j].Sequence[0].CharSet)
								{
									testSum -= plans[i, k].EncodingLengths[p] + plans[k + 1, i + j].Sequence[0].EncodingLength - GetEncodingLength(sum_mode, (plans[i, k].CodeWordLengths[p] + plans[k + 1, i + j].Sequence[0].CodeWords), i, k - i + 1 + plans[k + 1, i + j].Sequence[0].Length);
								}
								if (testSum > 0 && testSum < sumOfLengths)
								{
									left_mode = sum_mode;
									right_mode = DataMatrixEcc200EncodingMode.Auto;
									sumOfLengths = testSum;
									bestSplit = k;
								}
							}

							if (plans[k + 1, i + j].EncodingLengths[p] > 0 && plans[i, k].Winner == DataMatrixEcc200EncodingMode.Auto)
							{
								testSum = plans[i, k].MixedLength + plans[k + 1, i + j].EncodingLengths[p];
								if (p == (int)plans[i, k].Sequence[plans[i, k].Sequence.Length - 1].CharSet)
								{
									testSum -= plans[i, k].Sequence[plans[i, k].Sequence.Length - 1].EncodingLength + plans[k + 1, i + j].EncodingLengths[p] - GetEncodingLength(sum_mode, plans[i, k].Sequence[plans[i, k].Sequence.Length - 1].CodeWords + plans[k + 1, i + j].CodeWordLengths[p], i, i + j + 1 - plans[i, k].Sequence[plans[i, k].Sequence.Length - 1].Start);
								}
								if (testSum > 0 && testSum < sumOfLengths)
								{
									left_mode = DataMatrixEcc200EncodingMode.Auto;
									right_mode = sum_mode;
									sumOfLengths = testSum;
									bestSplit = k;
								}
							}
						}
					}

                    var sum = new List<EncodingUnit>();
                    if (left_mode != DataMatrixEcc200EncodingMode.Auto) 
                        sum.Add(new EncodingUnit(left_mode, i, bestSplit - i + 1, plans[i, bestSplit].CodeWordLengths[(int)left_mode], plans[i, bestSplit].EncodingLengths[(int)left_mode]));
                    else 
                        sum.AddRange(plans[i, bestSplit].Sequence);
                    
                    if (right_mode != DataMatrixEcc200EncodingMode.Auto) 
                        sum.Add(new EncodingUnit(right_mode, bestSplit + 1, i + j - bestSplit, plans[bestSplit + 1, i + j].CodeWordLengths[(int)right_mode], plans[bestSplit + 1, i + j].EncodingLengths[(int)right_mode]));
                    else 
                        sum.AddRange(plans[bestSplit + 1, i + j].Sequence);

                    result.MixedLength = sumOfLengths;
                    result.Winner = left_mode == right_mode && left_mode != DataMatrixEcc200EncodingMode.Auto ? left_mode : (DataMatrixEcc200EncodingMode)(-1);
                    result.Sequence = CombineUnits(sum.ToArray());
                    plans[i, i + j] = result;
				}
			}

			return plans[0, length - 1].Sequence;
		}

		/// <summary>
		/// Counts the raw units a mode needs for bytes [start, start + length). ASCII counts
		/// codewords, with a digit pair as one and an extended byte as two; C40 and Text count
		/// triplet values, shifts included; X12, EDIFACT and Base256 count one per byte. -1 means
		/// X12 or EDIFACT cannot carry some byte. For example, "ab" is 4 values in C40 (a shift
		/// plus a value each) but 2 in Text.
		/// </summary>
		private int GetCodeWordLength(DataMatrixEcc200EncodingMode charSet, int start, int length)
		{
			int codeWords = 0;
			for (int i = start; i < start + length; i++)
			{
				switch (charSet)
				{
					case DataMatrixEcc200EncodingMode.ASCII:
						// A digit pair counts only when both digits are inside the range, so a run
						// that ends on the first digit of a pair pays for that digit alone.
						if ((i < (start + length - 1)) && CodewordTables.IsDigit(EncodedBytes[i]) && CodewordTables.IsDigit(EncodedBytes[i + 1]))
						{
							codeWords += 1;
							i++;
						}
						else
						{
							codeWords += (EncodedBytes[i]) > CodewordTables.ASCIIMax && !((EncodedBytes[i]) == SymbolConstants.FNC1Input) ? 2 : 1;
						}
						break;
					case DataMatrixEcc200EncodingMode.C40:
					case DataMatrixEcc200EncodingMode.Text:
						// FNC1 is counted as the internal triplet marker, a shift 2 plus a value.
						// Other extended bytes add the upper shift and its shift, then are counted
						// as their 7-bit counterpart.
						byte symbol = EncodedBytes[i];
						if (symbol == SymbolConstants.FNC1Input)
						{
							symbol = SymbolConstants.TripletFNC1;
						}
						else if (symbol > 0x7f)
						{
							codeWords += 2;
							symbol -= 0x80;
						}
						codeWords += CodewordTables.GetTripletCharSetChannel(charSet, symbol) == 0 ? 1 : 2;
						break;
					case DataMatrixEcc200EncodingMode.X12:
						if (CodewordTables.GetX12Value(EncodedBytes[i]) == 255)
							return -1;
						codeWords++;
						break;
					case DataMatrixEcc200EncodingMode.EDIFACT:
						if (CodewordTables.GetEDIFACTValue(EncodedBytes[i]) == 255)
							return -1;
						codeWords++;
						break;
					case DataMatrixEcc200EncodingMode.Base256:
						codeWords++;
						break;
				}
			}

			return codeWords;
		}

		/// <summary>
		/// Converts a raw count into codewords, latches and closing codes included, and passes -1
		/// through. C40 and Text take a latch, two codewords per started group of three values and
		/// an unlatch, so 4 values give (6 / 3 * 2) + 2 = 6. EDIFACT adds the unlatch value, packs
		/// four values per three codewords and adds the latch, so 5 bytes give 6 / 4 * 3 + 6 % 4 +
		/// 1 = 6. Base256 adds the latch and one length byte, or two above 249, so 300 bytes give
		/// 303.
		/// </summary>
		private int GetEncodingLength(DataMatrixEcc200EncodingMode charSet, int codeWords, int start, int length)
		{
			if (codeWords < 0)
			{
				return -1;
			}
			int result = 0;
			switch (charSet)
			{
				case DataMatrixEcc200EncodingMode.ASCII:
					return codeWords;
				case DataMatrixEcc200EncodingMode.C40:
				case DataMatrixEcc200EncodingMode.Text:
					return ((codeWords + 2) / 3 * 2) + 2;
				case DataMatrixEcc200EncodingMode.X12:
					{
						// X12 leftovers leave the mode and use ASCII. One leftover byte costs one
						// codeword less than a padded pair, and so do two leftover digits, since
						// they share one ASCII codeword. For example, 4 bytes give c = 6 and
						// return 5: latch, pair, unlatch and one ASCII codeword.
						var c = ((codeWords + 2) / 3 * 2) + 2;
						switch (codeWords % 3)
						{
							case 1:
								return (c - 1);
							case 2:
								{
									if (CodewordTables.IsDigit(EncodedBytes[start + length - 2]) && CodewordTables.IsDigit(EncodedBytes[start + length - 1]))
									{
										return c - 1;
									}
								}
								break;
						}
						return c;
					}
				case DataMatrixEcc200EncodingMode.EDIFACT:
					codeWords++;
					return (codeWords / 4 * 3) + (codeWords % 4) + 1;
				case DataMatrixEcc200EncodingMode.Base256:
					return codeWords + 1 + (codeWords > SymbolConstants.Base256SmallBlockSize ? 2 : 1);
			}

			return result;
		}

		private double Ceiling(double value)
		{
			return Math.Ceiling(value - 0.00001);
		
		}

		/// <summary>
		/// Ignores the stored counts and recomputes them from the unit's range, so units merged by
		/// CombineUnits are measured correctly.
		/// </summary>
		private int CalculateEncodingLength(EncodingUnit unit)
		{
			return GetEncodingLength(unit.CharSet, GetCodeWordLength(unit.CharSet, unit.Start, unit.Length), unit.Start, unit.Length);
		}

		/// <summary>
		/// Writes one unit from c_pos in its mode; each mode's writer emits its own latch.
		/// </summary>
		private void EncodeUnit(EncodingUnit unit, ref int c_pos)
		{
			switch (unit.CharSet)
			{
				case DataMatrixEcc200EncodingMode.ASCII:
					EncodeASCII(unit.Start, unit.Length, ref c_pos);
					break;
				case DataMatrixEcc200EncodingMode.C40:
					EncodeC40(unit.Start, unit.Length, ref c_pos);
					break;
				case DataMatrixEcc200EncodingMode.Text:
					EncodeText(unit.Start, unit.Length, ref c_pos);
					break;
				case DataMatrixEcc200EncodingMode.X12:
					EncodeX12(unit.Start, unit.Length, ref c_pos);
					break;
				case DataMatrixEcc200EncodingMode.EDIFACT:
					EncodeEDIFACT(unit.Start, unit.Length, ref c_pos);
					break;
				case DataMatrixEcc200EncodingMode.Base256:
					EncodeBase256(unit.Start, unit.Length, ref c_pos);
					break;
			}
		}

		/// <summary>
		/// Writes ASCII codewords. FNC1 becomes 232; an extended byte becomes the upper shift
		/// followed by byte - 127; two digits share one codeword; any other byte becomes byte + 1.
		/// For example, 'A' (65) gives 66, 0xC1 gives 235 then 66, and "47" gives 4 * 10 + 7 + 130
		/// = 177.
		/// </summary>
		private void EncodeASCII(int start, int length, ref int c_pos)
		{
			for (int i = start; i < start + length; i++)
			{
				CharType type = CodewordTables.GetCharType(EncodedBytes[i]);
				if (type == CharType.FNC1)
				{
					RawBytes[c_pos++] = SymbolConstants.ASCIIFNC1;
				}
				else if (type == CharType.ExtendedASCII)
				{
					RawBytes[c_pos++] = SymbolConstants.ASCIIUpperShift;
					RawBytes[c_pos++] = (byte)(EncodedBytes[i] - 127);
				}
				else if (i < start + length - 1 && type == CharType.Numeric && CodewordTables.GetCharType(EncodedBytes[i + 1]) == CharType.Numeric)
				{
					RawBytes[c_pos++] = (byte)((EncodedBytes[i] - 48) * 10 + (EncodedBytes[i + 1] - 48) + 130);
					i++;
				}
				else
				{
					RawBytes[c_pos++] = (byte)(EncodedBytes[i] + 1);
				}
			}
		}

		/// <summary>
		/// Writes an EDIFACT unit: a latch, then groups of four 6-bit values packed big-endian into
		/// three codewords, with the unlatch value packed as one more value after the last byte.
		/// For example, "ABCD" is 1, 2, 3, 4, which packs to 0x0420C4 and is written as 0x04, 0x20,
		/// 0xC4.
		/// </summary>
		private void EncodeEDIFACT(int start, int length, ref int c_pos)
		{
			int end = start + length;
			RawBytes[c_pos++] = SymbolConstants.LatchToEDIFACT;
			bool end_of_data = false;
			// Grouping stops when two or fewer codewords of capacity remain; bytes not yet written
			// go out in ASCII after the loop.
			while (start < end && symbolSize.SymbolDataCapacity - c_pos > 2)
			{
				int value = 0;
				int char_value = 0;
				while (value < 4)
				{
					value++;
					byte code = 0;
					if (start < end)
					{
						code = CodewordTables.GetEDIFACTValue(EncodedBytes[start++]);
						if (code == 0xff)
						{ // char out of character set
							throw new BarCodeException(BarCodeException.ErrorCodes.BadValue);
						}
					}
					else if (start == end)
					{
						// The slot right after the data receives the unlatch value. start then
						// moves past end, so the next slot ends the group early.
						code = SymbolConstants.EDIFACTUnlatch;
						end_of_data = true;
						start++;
					}
					else
					{
						value--;
						break;
					}
					char_value <<= 6;
					char_value |= code;
				}
				// A short group keeps its bits left-aligned: one value fills the top 6 bits of a
				// codeword, two values 12 bits over two codewords, and three values 18 bits over
				// three.
				switch (value)
				{
					case 1:
						RawBytes[c_pos++] = (byte)(char_value << 2);
						break;
					case 2:
						RawBytes[c_pos++] = (byte)(char_value >> 4);
						RawBytes[c_pos++] = (byte)(char_value << 4);
						break;
					case 3:
						RawBytes[c_pos++] = (byte)(char_value >> 10);
						RawBytes[c_pos++] = (byte)(char_value >> 2);
						RawBytes[c_pos++] = (byte)(char_value << 6);
						break;
					case 4:
						RawBytes[c_pos++] = (byte)(char_value >> 16);
						RawBytes[c_pos++] = (byte)(char_value >> 8);
						RawBytes[c_pos++] = (byte)char_value;
						break;
				}
			}
			// Remaining bytes are written in ASCII, from start to the end of EncodedBytes.
			if (start < end)
			{
				EncodeASCII(start, EncodedBytes.Length - start, ref c_pos);
				return;
			}
			// If the data ended on a full group, so no unlatch value was packed, and more than two
			// codewords remain, the unlatch goes alone in the top six bits of one codeword.
			if ((!end_of_data) && (c_pos < (symbolSize.SymbolDataCapacity - 2)))
			{
				RawBytes[c_pos++] = (byte)(SymbolConstants.EDIFACTUnlatch << 2);
			}
		}

		private void EncodeX12(int start, int length, ref int c_pos)
		{
			EncodeTriplets(DataMatrixEcc200EncodingMode.X12, start, length, ref c_pos);
		}

		private void EncodeText(int start, int length, ref int c_pos)
		{
			EncodeTriplets(DataMatrixEcc200EncodingMode.Text, start, length, ref c_pos);
		}

		private void EncodeC40(int start, int length, ref int c_pos)
		{
			EncodeTriplets(DataMatrixEcc200EncodingMode.C40, start, length, ref c_pos);
		}

		/// <summary>
		/// Writes a C40, Text or X12 unit. It writes the latch, queues all the values of the bytes,
		/// then packs each three values v1, v2, v3 as 1600·v1 + 40·v2 + v3 + 1 into two codewords,
		/// high byte first. For example, 'A', 'B', 'C' in C40 are 14, 15, 16, giving 23017, which
		/// is written as 89 and 233.
		/// </summary>
		private void EncodeTriplets(DataMatrixEcc200EncodingMode charSet, int start, int length, ref int c_pos)
		{
			var queue = new Queue<byte>();

			int i = start;
			switch (charSet)
			{
				case DataMatrixEcc200EncodingMode.C40:
					RawBytes[c_pos++] = SymbolConstants.LatchToC40;
					break;
				case DataMatrixEcc200EncodingMode.Text:
					RawBytes[c_pos++] = SymbolConstants.LatchToText;
					break;
				case DataMatrixEcc200EncodingMode.X12:
					RawBytes[c_pos++] = SymbolConstants.LatchToX12;
					break;
			}
			while (i < start + length)
			{
				var values = CodewordTables.GetTripletEncodeValues(charSet, EncodedBytes[i++]);
				for (int j = 0; j < values.Length; j++)
				{
					queue.Enqueue(values[j]);
				}
			}

			// Packing stops when fewer than two codewords of capacity remain or fewer than three
			// values are queued.
			while (c_pos <= symbolSize.SymbolDataCapacity - 2 && queue.Count >= 3)
			{
				uint s_data = 0;
				for (byte j = 0; j < 3; j++)
				{
					s_data = s_data * 40 + (uint)(queue.Count > 0 ? queue.Dequeue() : 0);
				}
				s_data++;
				RawBytes[c_pos++] = (byte)(s_data >> 8);
				RawBytes[c_pos++] = (byte)(s_data & 0xff);
			}

			bool forward = true;
			// One or two values are left over. With room for a pair, X12 unlatches and writes the
			// last bytes in ASCII; each X12 byte is one value, so the queue count equals the bytes
			// left. C40 and Text instead fill the gap with zero values, so 14 and 15 give 14·1600
			// + 15·40 + 0 + 1 = 22401.
			if (queue.Count > 0)
			{
				int remainingBytes = symbolSize.SymbolDataCapacity - (int)c_pos;
				forward = false;
				if (remainingBytes >= 2)
				{
					if (charSet == DataMatrixEcc200EncodingMode.X12)
					{
						RawBytes[c_pos++] = SymbolConstants.TripletUnlatch;
						EncodeASCII(i - queue.Count, queue.Count, ref c_pos);
					}
					else
					{
						forward = true;
						uint s_data = 0;
						for (byte j = 0; j < 3; j++)
						{
							s_data = s_data * 40 + (uint)(queue.Count > 0 ? queue.Dequeue() : 0);
						}
						s_data++;
						RawBytes[c_pos++] = (byte)(s_data >> 8);
						RawBytes[c_pos++] = (byte)(s_data & 0xff);
					}
				}
				else
				{
					// With fewer than two codewords left, the last input byte is written again in
					// ASCII. For an extended byte in C40 or Text, the codeword two back first
					// becomes the unlatch and the position steps back one.
					byte symbol = (byte)(EncodedBytes[i - 1]);
					if (charSet != DataMatrixEcc200EncodingMode.X12 && symbol > CodewordTables.ASCIIMax)
					{
						RawBytes[c_pos - 2] = SymbolConstants.TripletUnlatch;
						c_pos--;
					}
					EncodeASCII(i - 1, 1, ref c_pos);
				}
			}
			// After full or padded pairs, the unlatch is written only when capacity is left; the
			// X12 and low-room paths have already returned to ASCII.
			if (forward)
			{
				if (c_pos < symbolSize.SymbolDataCapacity)
				{
					RawBytes[c_pos++] = SymbolConstants.TripletUnlatch;
				}
			}
		}

		/// <summary>
		/// Writes the latch, the length and the data bytes for Base256, each after the latch
		/// randomised by EncodeValue with base 255. C# evaluates the array index before the right
		/// side, so EncodeValue receives the already incremented c_pos, which is the codeword's
		/// 1-based position.
		/// </summary>
		private void EncodeBase256(int start, int length, ref int c_pos)
		{
			RawBytes[c_pos++] = SymbolConstants.LatchToBase256;
			// Lengths above 249 take two length bytes, 249 + length / 250 and then length % 250;
			// 300 gives 250 and 50.
			if (length > SymbolConstants.Base256SmallBlockSize)
			{
				RawBytes[c_pos++] = EncodeValue((byte)(SymbolConstants.Base256SmallBlockSize + length / 250), c_pos, SymbolConstants.Base256RandomBase);
			}
			RawBytes[c_pos++] = EncodeValue((byte)(length % 250), c_pos, SymbolConstants.Base256RandomBase);
			for (int i = start; i < start + length; ++i)
			{
				RawBytes[c_pos++] = EncodeValue((EncodedBytes[i]), c_pos, SymbolConstants.Base256RandomBase);
			}
		}

		/// <summary>
		/// Fills the unused data capacity. The first pad is the plain pad codeword 129, and each
		/// later one is randomised with base 253 and its 1-based position. At position 5: 149 · 5 %
		/// 253 = 239, 129 + 239 + 1 = 369, which is above 254, so 369 - 254 = 115.
		/// </summary>
		private void EncodeRemnant(int c_pos)
		{
			for (int i = c_pos; i < symbolSize.SymbolDataCapacity; i++)
			{
				if (i == c_pos)
				{
					RawBytes[i] = SymbolConstants.ASCIIPad;
				}
				else
				{
					RawBytes[i] = EncodeValue(SymbolConstants.ASCIIPad, i + 1, SymbolConstants.PadRandomBase);
				}
			}
		}

		/// <summary>
		/// Splits the data codewords over InterleavedBlocks by taking every block-th codeword, and
		/// passes each block to DataMatrixRsEncod.Encode with the per-block ECC length. The
		/// returned codewords are written back, interleaved the same way, after the data area.
		/// </summary>
		private void CompleteEncode()
		{
			int mapping_length = symbolSize.SymbolDataCapacity / symbolSize.InterleavedBlocks;
			int mapping_size = symbolSize.ECCLength / symbolSize.InterleavedBlocks;
			// The 144 x 144 size has 1558 data codewords over 10 blocks, so 1558 / 10 = 155, plus
			// one. The bound p < SymbolDataCapacity stops blocks 8 and 9 at 155 while blocks 0 to
			// 7 take 156, and j passes the real count.
			if (symbolSize.SymbolRows == 144)
			{
				mapping_length++;
			}
			for (int i = 0; i < symbolSize.InterleavedBlocks; i++)
			{
				var mapping = new byte[mapping_length];
				// extract encoded data
				int j = 0;
				for (int p = i; j < mapping_length && p < symbolSize.SymbolDataCapacity; j++, p += symbolSize.InterleavedBlocks)
				{
					mapping[j] = RawBytes[p];
				}

				// ecc calculation
				byte[] result = DataMatrixRsEncod.Encode(mapping, 0, j, mapping_size);

				// mapping
				int q = i;
				// With UseISOStandardPlacement on the 144 x 144 size, block i's ECC is written
				// into the slots of block (i + 2) % 10.
				if (UseISOStandardPlacement && symbolSize.SymbolRows == 144)
				{
					q = (q + 2) % symbolSize.InterleavedBlocks;
				}
				for (int p = 0; p < result.Length; p++, q += symbolSize.InterleavedBlocks)
				{
					RawBytes[symbolSize.SymbolDataCapacity + q] = result[p];
				}
			}
		}

		/// <summary>
		/// Sizes the mapping grid as the symbol minus its region borders, two modules per region
		/// row and per region column. For example, 32 x 32 with 4 regions gives 28 x 28, and 16 x
		/// 48 with 2 regions gives 14 x 44.
		/// </summary>
		protected override void EncodeCodeWords()
		{
			base.EncodeCodeWords();
			int regions = symbolSize.Regions;
			int regionsTier = GetRegionsTier(symbolSize.Regions);
			int mappingRows = symbolSize.SymbolRows - (regionsTier * 2);
			int mappingCols = symbolSize.SymbolColumns - ((regions / regionsTier) * 2);
			MappingMatrix = new bool?[mappingRows, mappingCols];
			CreateBitMapping(mappingRows, mappingCols);
		}

		/// <summary>
		/// Places the codewords in order along diagonal sweeps, each codeword chr as an
		/// eight-module shape from ProcessUtah, or as a corner pattern at edge conditions. Sweeps
		/// alternate up-right and down-left, with each start shifted so the shapes tile the grid,
		/// and cells already set are skipped. A bottom-right corner still null afterwards gets a
		/// fixed 2 x 2 checker.
		/// </summary>
		private void CreateBitMapping(int mappingRows, int mappingColumns)
		{
			int chr = 0;
			int row = 4;
			int col = 0;
			do
			{
				// The four corner patterns replace a normal shape when a sweep starts at
				// particular rows, depending on the row count and on the column count modulo 4 or
				// 8.
				if (row == mappingRows && col == 0)
				{
					ProcessCornerPattern(mappingRows, mappingColumns, chr++);
				}
				if (row == mappingRows - 2 && col == 0 && mappingColumns % 4 != 0)
				{
					ProcessRotatedCornerPattern(mappingRows, mappingColumns, chr++);
				}
				if (row == mappingRows - 2 && col == 0 && mappingColumns % 8 == 4)
				{
					ProcessTopRotatedCornerPattern(mappingRows, mappingColumns, chr++);
				}
				if (row == mappingRows + 4 && col == 2 && mappingColumns % 8 == 0)
				{
					ProcessBottomRotatedCornerPattern(mappingRows, mappingColumns, chr++);
				}

				do
				{
					if (row < mappingRows && col >= 0 && MappingMatrix[row, col] == null)
					{
						ProcessUtah(mappingRows, mappingColumns, row, col, chr++);
					}
					row -= 2;
					col += 2;
				}
				while (row >= 0 && col < mappingColumns);
				row += 1;
				col += 3;

				do
				{
					if (row >= 0 && col < mappingColumns && MappingMatrix[row, col] == null)
					{
						ProcessUtah(mappingRows, mappingColumns, row, col, chr++);
					}
					row += 2;
					col -= 2;
				}
				while (row < mappingRows && col >= 0);
				row += 3;
				col += 1;
			}
			while (row < mappingRows || col < mappingColumns);

			if (MappingMatrix[mappingRows - 1, mappingColumns - 1] == null)
			{
				MappingMatrix[mappingRows - 1, mappingColumns - 1] = true;
				MappingMatrix[mappingRows - 2, mappingColumns - 2] = true;
				MappingMatrix[mappingRows - 2, mappingColumns - 1] = false;
				MappingMatrix[mappingRows - 1, mappingColumns - 2] = false;
			}
		}

		/// <summary>
		/// Sets one module from bit number bit of codeword chr; bit 1 is the most significant (1
		/// &lt;&lt; 7) and bit 8 the least. A position past the top or left edge wraps to the
		/// opposite edge and is shifted by 4 - (size + 4) % 8 on the other axis.
		/// </summary>
		private void ProcessModule(int mappingRows, int mappingColumns, int row, int col, int chr, int bit)
		{
			if (row < 0)
			{
				row += mappingRows;
				col += 4 - (mappingRows + 4) % 8;
			}
			if (col < 0)
			{
				col += mappingColumns;
				row += 4 - (mappingColumns + 4) % 8;
			}
			byte m_value = (byte)(1 << (8 - bit));
			MappingMatrix[row, col] = (RawBytes[chr] & m_value) != 0;
		}

		/// <summary>
		/// Places a codeword as a block ending at (row, col): two modules two rows up, three one
		/// row up and three in the row itself, with the least significant bit at (row, col).
		/// </summary>
		private void ProcessUtah(int mappingRows, int mappingColumns, int row, int col, int chr)
		{
			ProcessModule(mappingRows, mappingColumns, row - 2, col - 2, chr, 1);
			ProcessModule(mappingRows, mappingColumns, row - 2, col - 1, chr, 2);
			ProcessModule(mappingRows, mappingColumns, row - 1, col - 2, chr, 3);
			ProcessModule(mappingRows, mappingColumns, row - 1, col - 1, chr, 4);
			ProcessModule(mappingRows, mappingColumns, row - 1, col, chr, 5);
			ProcessModule(mappingRows, mappingColumns, row, col - 2, chr, 6);
			ProcessModule(mappingRows, mappingColumns, row, col - 1, chr, 7);
			ProcessModule(mappingRows, mappingColumns, row, col, chr, 8);
		}

		/// <summary>
		/// Spreads one codeword over the bottom-left and top-right corners; the corner patterns
		/// differ only in which edge modules they use.
		/// </summary>
		private void ProcessCornerPattern(int mappingRows, int mappingColumns, int chr)
		{
			ProcessModule(mappingRows, mappingColumns, mappingRows - 1, 0, chr, 1);
			ProcessModule(mappingRows, mappingColumns, mappingRows - 1, 1, chr, 2);
			ProcessModule(mappingRows, mappingColumns, mappingRows - 1, 2, chr, 3);
			ProcessModule(mappingRows, mappingColumns, 0, mappingColumns - 2, chr, 4);
			ProcessModule(mappingRows, mappingColumns, 0, mappingColumns - 1, chr, 5);
			ProcessModule(mappingRows, mappingColumns, 1, mappingColumns - 1, chr, 6);
			ProcessModule(mappingRows, mappingColumns, 2, mappingColumns - 1, chr, 7);
			ProcessModule(mappingRows, mappingColumns, 3, mappingColumns - 1, chr, 8);
		}

		/// <summary>
		/// Used when the column count is not a multiple of 4: three modules down the left edge,
		/// then five along and below the top-right corner.
		/// </summary>
		private void ProcessRotatedCornerPattern(int mappingRows, int mappingColumns, int chr)
		{
			ProcessModule(mappingRows, mappingColumns, mappingRows - 3, 0, chr, 1);
			ProcessModule(mappingRows, mappingColumns, mappingRows - 2, 0, chr, 2);
			ProcessModule(mappingRows, mappingColumns, mappingRows - 1, 0, chr, 3);
			ProcessModule(mappingRows, mappingColumns, 0, mappingColumns - 4, chr, 4);
			ProcessModule(mappingRows, mappingColumns, 0, mappingColumns - 3, chr, 5);
			ProcessModule(mappingRows, mappingColumns, 0, mappingColumns - 2, chr, 6);
			ProcessModule(mappingRows, mappingColumns, 0, mappingColumns - 1, chr, 7);
			ProcessModule(mappingRows, mappingColumns, 1, mappingColumns - 1, chr, 8);
		}

		private void ProcessTopRotatedCornerPattern(int mappingRows, int mappingColumns, int chr)
		{
			ProcessModule(mappingRows, mappingColumns, mappingRows - 3, 0, chr, 1);
			ProcessModule(mappingRows, mappingColumns, mappingRows - 2, 0, chr, 2);
			ProcessModule(mappingRows, mappingColumns, mappingRows - 1, 0, chr, 3);
			ProcessModule(mappingRows, mappingColumns, 0, mappingColumns - 2, chr, 4);
			ProcessModule(mappingRows, mappingColumns, 0, mappingColumns - 1, chr, 5);
			ProcessModule(mappingRows, mappingColumns, 1, mappingColumns - 1, chr, 6);
			ProcessModule(mappingRows, mappingColumns, 2, mappingColumns - 1, chr, 7);
			ProcessModule(mappingRows, mappingColumns, 3, mappingColumns - 1, chr, 8);
		}

		/// <summary>
		/// Used when the column count is a multiple of 8: two modules on the bottom row's ends and
		/// six across the top two rows at the right.
		/// </summary>
		private void ProcessBottomRotatedCornerPattern(int mappingRows, int mappingColumns, int chr)
		{
			ProcessModule(mappingRows, mappingColumns, mappingRows - 1, 0, chr, 1);
			ProcessModule(mappingRows, mappingColumns, mappingRows - 1, mappingColumns - 1, chr, 2);
			ProcessModule(mappingRows, mappingColumns, 0, mappingColumns - 3, chr, 3);
			ProcessModule(mappingRows, mappingColumns, 0, mappingColumns - 2, chr, 4);
			ProcessModule(mappingRows, mappingColumns, 0, mappingColumns - 1, chr, 5);
			ProcessModule(mappingRows, mappingColumns, 1, mappingColumns - 3, chr, 6);
			ProcessModule(mappingRows, mappingColumns, 1, mappingColumns - 2, chr, 7);
			ProcessModule(mappingRows, mappingColumns, 1, mappingColumns - 1, chr, 8);
		}

		/// <summary>
		/// Converts the region count into the number of region rows; regions / tier gives the
		/// region columns, so 36 regions is 6 x 6 and 2 regions is one row of two. Any other count
		/// throws.
		/// </summary>
		private int GetRegionsTier(int regions)
		{
			switch (regions)
			{
				case 1:
				case 2:
					return 1;
				case 4:
					return 2;
				case 16:
					return 4;
				case 36:
					return 6;
			}

			throw new ArgumentException("regions");
		}
		#endregion

		#region Helpful static methods

		/// <summary>
		/// Randomises a codeword by adding (149 · position) % base + 1 and wrapping by base + 1.
		/// For Base256 (base 255), value 10 at position 1 gives 10 + 149 + 1 = 160, which is below
		/// 257 and stays unchanged.
		/// </summary>
		private static byte EncodeValue(byte value, int position, byte baseValue)
		{
			int result = value + ((SymbolConstants.PseudoRandomSeed * position) % baseValue) + 1;
			if (result > baseValue + 1)
			{
				result -= baseValue + 1;
			}
			return (byte)result;
		}
		#endregion

		#region Drawing methods
		/// <summary>
		/// The module size starts at 250 and is adjusted by ApplyDpiScaling when DpiX is set. A
		/// ClipSize width divided by the column count replaces it only when larger; a width of
		/// 10000 over 20 columns gives 500.
		/// </summary>
		protected override void ComputeModules()
		{
			InnerModuleSize = 250;

			if (DpiX != -1)
			{
				ApplyDpiScaling();
			}
			double pixels = ClipSize.Width != -1 ? (ClipSize.Width / symbolSize.SymbolColumns) : InnerModuleSize;
			if (pixels < InnerModuleSize)
			{
				pixels = InnerModuleSize;
			}

			InnerModuleSize = pixels;
		}

		/// <summary>
		/// Module height follows the module width, scaled by DpiY / DpiX when DPI is set and never
		/// below 1; 250 at 96 by 192 dpi gives 500. Width is the column count times the module
		/// width, and height is the row count times the module width; both are truncated to whole
		/// numbers.
		/// </summary>
		protected override SizeF ComputeBarcodeSize()
		{
			float width = 0.0f;
			float height = 0.0f;
			SizeF size = new SizeF(width, height);
			BarHeight = InnerModuleSize;

			if (DpiX != -1)
			{
				BarHeight = ((BarHeight * DpiY) / DpiX);
			}

			if (BarHeight < 1)
			{
				BarHeight = 1.0;
			}
			NominalBarWidth = symbolSize.SymbolColumns * InnerModuleSize;
			size.Width = (int)NominalBarWidth;
			size.Height = (int)(symbolSize.SymbolRows * InnerModuleSize);

			return size;
		}

		/// <summary>
		/// Walks the region grid, tier rows by regions / tier columns, drawing each region's border
		/// and the slice of MappingMatrix that starts at (i · RegionRows, j · RegionColumns). Each
		/// region advances horizontally by its width plus two border modules, and its data sits one
		/// module inside the border.
		/// </summary>
		protected override void DrawBarcode(IDrawingDevice dc)
		{
			int regions = symbolSize.Regions;
			int regionsTier = GetRegionsTier(symbolSize.Regions);
			double v_pos = 0 * InnerModuleSize;
			for (int i = 0; i < regionsTier; i++)
			{
				double h_pos = 0 * InnerModuleSize;
				for (int j = 0; j < regions / regionsTier; j++)
				{
					DrawRegionBorder(dc, h_pos, v_pos);
					DrawMapping(dc, h_pos + InnerModuleSize, v_pos + BarHeight, i * symbolSize.RegionRows, j * symbolSize.RegionColumns);
					h_pos += (symbolSize.RegionColumns + 2) * InnerModuleSize;
				}
				v_pos += (symbolSize.RegionColumns + 2) * BarHeight;
			}
		}

		/// <summary>
		/// Draws the border around one region: the top row on every other module starting with the
		/// first, the bottom row solid, the left column solid and the right column on odd rows
		/// only.
		/// </summary>
		private void DrawRegionBorder(IDrawingDevice dc, double hOffset, double vOffset)
		{
			double h_offset = hOffset;
			double v_offset = vOffset;
			double right_offset = hOffset + (symbolSize.RegionColumns + 1) * InnerModuleSize;
			double bottom_offset = vOffset + (symbolSize.RegionRows + 1) * BarHeight;
			for (int i = 0; i <= symbolSize.RegionColumns + 1; i++)
			{
				if ((i & 1) == 0)
				{
					DrawBar(dc, hOffset, v_offset, hOffset + InnerModuleSize, v_offset + BarHeight);
				}
				DrawBar(dc, hOffset, bottom_offset, hOffset + InnerModuleSize, bottom_offset + BarHeight);
				hOffset += InnerModuleSize;
			}

			for (int j = 1; j <= symbolSize.RegionRows; j++)
			{
				vOffset += BarHeight;
				DrawBar(dc, h_offset, vOffset, h_offset + InnerModuleSize, vOffset + BarHeight);
				if ((j & 1) == 1)
				{
					DrawBar(dc, right_offset, vOffset, right_offset + InnerModuleSize, vOffset + BarHeight);
				}
			}
		}

		/// <summary>
		/// Draws one region's data area as a module for each true cell; false and null cells stay
		/// blank.
		/// </summary>
		private void DrawMapping(IDrawingDevice dc, double hOffset, double vOffset, int rStart, int cStart)
		{
			for (int r = 0; r < symbolSize.RegionRows; r++)
			{
				for (int c = 0; c < symbolSize.RegionColumns; c++)
				{
					var value = MappingMatrix[r + rStart, c + cStart];
					if (value == true)
					{
						double h_pos = hOffset + c * InnerModuleSize;
						double v_pos = vOffset + r * BarHeight;
						DrawBar(dc, h_pos, v_pos, h_pos + InnerModuleSize, v_pos + BarHeight);
					}
				}
			}
		}
		#endregion
	}
}
