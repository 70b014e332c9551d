/*
 * Turns a value into Code 128 symbol values and draws them. PrepareValue walks EncodedBytes and
 * splits it into runs that each use code set A, B or C. It writes start, switch, shift and data
 * symbol values, plus a modulo-103 check value, into RawBytes. ApplyDpiScaling and ComputeModules
 * set InnerModuleSize, the width of one module. ComputeBarcodeSize uses it for the overall size
 * and DrawBarcode for each bar, and all of these read RawBytes, so PrepareValue has to run first.
 * DrawBarcode looks up each symbol value in Code128Pattern.Datas and draws the 13-module stop
 * pattern itself.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;
using GrapeCity.QuaveRen.BarCodes;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class Code128Barcode : BarcodeBase
	{
		/// <summary>
		/// Holds the last Label result; it is overwritten from Value on every read.
		/// </summary>
		private string label;
		/// <summary>
		/// Symbol values written to RawBytes; the start codes also serve as the code-set ids held
		/// in code and codeLast while encoding.
		/// </summary>
		protected const byte ShiftCode = 98;
		protected const byte Fnc1Code = 102;
		protected const byte StartACode = 103;
		protected const byte StartBCode = 104;
		protected const byte StartCCode = 105;
		/// <summary>
		/// Input byte values that mark function characters in EncodedBytes, as opposed to the
		/// symbol values above that end up in RawBytes.
		/// </summary>
		protected const byte Fnc1Symbol = 240;
		protected const byte Fnc2Symbol = 241;
		protected const byte Fnc3Symbol = 242;
		protected const byte Fnc4Symbol = 243;

		/// <summary>
		/// Bytes 0..31 can only be encoded in code set A; the scan uses this to force or end an A
		/// run.
		/// </summary>
		private bool IsControlCharacter(byte c)
		{
			return c >= 0 && c <= 31;
		}

		/// <summary>
		/// Bytes 96..127 can only be encoded in code set B.
		/// </summary>
		private bool IsLowerCaseCharacter(byte c)
		{
			return c >= 96 && c <= 127;
		}

		/// <summary>
		/// ASCII '0'..'9'; runs of these are candidates for code set C, two digits per symbol.
		/// </summary>
		private bool IsDigit(byte c)
		{
			return c >= 0x30 && c <= 0x39;
		}

		/// <summary>
		/// Each pass of the outer loop scans ahead from index to pick one code set and a run
		/// length, emits the start or switch symbol, then encodes the run.
		/// </summary>
		protected override void PrepareValue()
		{
			base.PrepareValue();

			// Room for up to three values per input byte plus three more for the start symbol, a
			// leading FNC1 and the check value.
			var buf = new byte[EncodedBytes.Length * 3 + 3];
			int index = 0;
			int pos = 0;
			int j;
			int l;
			int count;
			// codeLast is the code set of the previous run, 0 before the first; index and offset
			// both point at the next unencoded byte.
			byte codeLast = 0;
			int offset = 0;
			// Records a leading Fnc1Symbol so that Fnc1Code follows the start symbol.
			bool isNum = false;

			// With ValueChanged false, a leading Fnc1Symbol is consumed here; otherwise any
			// high-bit byte other than the four function bytes sets ValueChanged, after which
			// high-bit bytes are encoded as extended characters instead of function characters.
			if (!ValueChanged)
			{
				if (EncodedBytes[offset] == Fnc1Symbol)
				{
					isNum = true;
					index++;
					offset++;
				}
				else
				{
					for (int num = 0; num < EncodedBytes.Length; num++)
					{
						if ((EncodedBytes[num] & 0x80) == 128 && EncodedBytes[num] != Fnc1Symbol && EncodedBytes[num] != Fnc2Symbol &&
							EncodedBytes[num] != Fnc3Symbol && EncodedBytes[num] != Fnc4Symbol)
						{
							ValueChanged = true;
							break;
						}
					}
				}
			}

			while (index < EncodedBytes.Length)
			{
				byte code = 0; /* A=103 B=104 C=105  FNC1=102(240)*/
				// countA and countB count characters that fixed the set, digits counts the current
				// trailing digit run (an FNC1 counts as two), extended counts high-bit bytes, and
				// shift marks a single character sent with ShiftCode.
				int countA = 0;
				int countB = 0;
				int digits = 0;
				int extended = 0;
				int fnc1Count = 0;
				bool shift = false;

				// Scans ahead without emitting anything; j ends at the position where this run
				// stops.
				for (j = index, l = offset; j < EncodedBytes.Length; j++, l++)
				{
					byte b = EncodedBytes[l];

					// An extended byte only joins the run if the run began with one, so extended
					// characters always form their own run; its low 7 bits decide the set below.
					if ((b & 0x80) != 0 && ValueChanged)
					{
						if (extended == 0 && index != j)
						{
							break;
						}

						extended++;
						b -= 128;
					}
					else
					{
						// A run of extended characters ends at the first plain byte.
						if (extended != 0)
						{
							break;
						}

						// Digits fit both A and B, so they never fix the set here; they are only
						// counted.
						if (IsDigit(b))
						{
							digits++;
							continue;
						}

						// An FNC1 seen before any set is chosen, on a digit-pair boundary, stays
						// inside a possible C run in place of a pair.
						if (b == Fnc1Symbol && code == 0 && (digits % 2) == 0)
						{
							fnc1Count++;
							digits += 2;
							continue;
						}

						// A non-digit after four or more digits ends the run so the digits can go
						// into C.
						if (digits >= 4)
						{
							break;
						}
					}

					// Any other byte breaks the digit run.
					fnc1Count = 0;
					digits = 0;
					if (IsControlCharacter(b))
					{
						// A control byte inside a B run ends it; if the previous run was A and
						// this B run holds one character, that character is sent with a shift
						// instead.
						if (code == StartBCode)
						{
							if (codeLast == StartACode && countB == 1 && extended == 0)
							{
								shift = true;
							}

							break;
						}

						code = StartACode;
						countA++;
					}
					else if (IsLowerCaseCharacter(b))
					{
						// Mirror of the control-byte case with A and B swapped.
						if (code == StartACode)
						{
							if (codeLast == StartBCode && countA == 1 && extended == 0)
							{
								shift = true;
							}

							break;
						}

						code = StartBCode;
						countB++;
					}
					else
					{
						// Function bytes fit any set and are counted toward the current one.
						if (!ValueChanged && b == Fnc1Symbol)
						{
							if (code == StartACode)
							{
								countA++;
							}
							else if (code == StartBCode)
							{
								countB++;
							}

							continue;
						}

						// These function bytes choose a set only when none is chosen yet: B if the
						// next byte is lowercase, else A.
						if ((!ValueChanged && b == Fnc2Symbol) || b == Fnc3Symbol || b == Fnc4Symbol)
						{
							if (code != StartACode && code != StartBCode)
							{
								code = j + 1 < EncodedBytes.Length && IsLowerCaseCharacter(EncodedBytes[l + 1]) ? StartBCode : StartACode;
							}
						}
						else if ((b & 0x80) != 0)
						{
							throw new BarCodeException(BarCodeException.ErrorCodes.BadValue);
						}
					}
				}

				// Set C is chosen when four or more digits ended the scan, or when the scan
				// reached the end with every byte counted as a digit and at least two of them. For
				// "AB12345X" the first pass breaks at X with 5 digits, drops to 4 with j at 6,
				// then moves j back to 2, so "AB" goes in A. The next pass sends "1234" in C and
				// the last sends "5X" in A.
				if (digits >= 4 || (j >= EncodedBytes.Length && (digits - fnc1Count) == j && digits > 1))
				{
					// C takes pairs, so an odd trailing digit is left out of the run.
					if ((digits % 2) != 0)
					{
						digits--;
						j--;
					}

					// When non-digit bytes precede the digits, this run ends before them and the
					// next pass encodes them in C.
					if ((j - index) != (digits - fnc1Count))
					{
						j -= (digits - fnc1Count);
					}
					else
					{
						code = StartCCode;
					}
				}

				// A shifted run is one character long.
				if (shift)
				{
					j = index + 1;
				}

				// Only digits, function bytes or characters valid in both sets were seen, so A is
				// the default.
				if (code == 0)
				{
					code = StartACode;
				}

				count = j - index;

				// The first run emits its start symbol instead of a switch symbol.
				if (codeLast == 0)
				{
					buf[pos++] = code;

					if (isNum)
					{
						isNum = false;
						buf[pos++] = Fnc1Code;
					}
				}
				else
				{
					// Later runs emit the value that changes from codeLast to code: 99 for C, 100
					// for B and 101 for A, or ShiftCode when only the next character belongs to
					// the other set.
					switch (codeLast)
					{
						case StartACode:
						{
							if (code == StartBCode)
							{
								if (((index + 1) < EncodedBytes.Length) && IsControlCharacter(EncodedBytes[offset + 1]) && extended == 0)
								{
									shift = true;
								}
								buf[pos++] = shift ? ShiftCode : (byte)100;
							}

							if (code == StartCCode)
							{
								buf[pos++] = 99;
							}

							break;
						}

						case StartBCode:
						{
							if (code == StartACode)
							{
								if ((index + 1) < EncodedBytes.Length && IsLowerCaseCharacter(EncodedBytes[offset + 1]) && extended == 0)
								{
									shift = true;
								}
								buf[pos++] = shift ? ShiftCode : (byte)101;
							}

							if (code == StartCCode)
							{
								buf[pos++] = 99;
							}

							break;
						}

						case StartCCode:
						{
							buf[pos++] = (byte) (code == StartACode ? 101 : 100);
							break;
						}
					}
				}

				// After a shift the previous set stays active, so codeLast is left unchanged.
				if (!shift)
				{
					codeLast = code;
				}

				// Four or more extended characters are bracketed by two copies of the value
				// Fnc4Symbol maps to in this set (101 in A, 100 in B); shorter runs get one copy
				// before each character.
				if (extended >= 4)
				{
					buf[pos++] = (byte) (code == StartACode ? 101 : 100);
					buf[pos++] = (byte) (code == StartACode ? 101 : 100);
				}

				// Encodes count bytes; index and offset advance with each byte consumed.
				for (l = 0; l < count; l++, offset++, index++)
				{
					byte c = EncodedBytes[offset];
					if (extended != 0)
					{
						if (extended < 4)
						{
							buf[pos++] = (byte)(code == StartACode ? 101 : 100);
						}
						c -= 128;
					}

					switch (code)
					{
						// In A, bytes 32..95 map to c - 32 and control bytes to c + 64, e.g. 'A'
						// (65) to 33 and byte 0 to 64.
						case StartACode:
						{
							if (c > 31 && c < 96)
							{
								buf[pos++] = (byte) (c - 32);
							}
							else
							{
								if (ValueChanged)
								{
									buf[pos++] = (byte) (c + 64);
								}
								else
								{
									if (c == Fnc1Symbol)
									{
										buf[pos++] = Fnc1Code;
									}
									else if (c == Fnc2Symbol)
									{
										buf[pos++] = 97;
									}
									else if (c == Fnc3Symbol)
									{
										buf[pos++] = 96;
									}
									else if (c == Fnc4Symbol)
									{
										buf[pos++] = 101;
									}
									else
									{
										buf[pos++] = (byte) (c + 64);
									}
								}
							}

							break;
						}

						// In B every byte maps to c - 32, e.g. 'a' (97) to 65; function bytes are
						// mapped first while ValueChanged is false.
						case StartBCode:
						{
							if (c > 31 && c < 96)
							{
								buf[pos++] = (byte) (c - 32);
							}
							else
							{
								if (ValueChanged)
								{
									buf[pos++] = (byte) (c - 32);
								}
								else
								{
									if (c == Fnc1Symbol)
									{
										buf[pos++] = Fnc1Code;
									}
									else if (c == Fnc2Symbol)
									{
										buf[pos++] = 97;
									}
									else if (c == Fnc3Symbol)
									{
										buf[pos++] = 96;
									}
									else if (c == Fnc4Symbol)
									{
										buf[pos++] = 100;
									}
									else
									{
										buf[pos++] = (byte) (c - 32);
									}
								}
							}

							break;
						}

						case StartCCode:
						{
							// Two digits make one value, e.g. "47" gives 4*10+7 = 47; the extra
							// increments consume the second digit.
							if (!ValueChanged && c == Fnc1Symbol)
							{
								buf[pos++] = Fnc1Code;
							}
							else
							{
								buf[pos++] = (byte) ((EncodedBytes[offset] - 0x30) * 10 + (EncodedBytes[offset + 1] - 0x30));
								offset++;
								index++;
								l++;
							}

							break;
						}
					}
				}

				// Closing pair for a latched run of extended characters.
				if (extended >= 4)
				{
					buf[pos++] = (byte) (code == StartACode ? 101 : 100);
					buf[pos++] = (byte) (code == StartACode ? 101 : 100);
				}
			}

			// The check value is the start value plus each later value times its position, modulo
			// 103. For 104, 33, 34 that is 104 + 33*1 + 34*2 = 205, and 205 % 103 = 102.
			int sum = buf[0];

			for (int num = 1; num < pos; num++)
			{
				sum += buf[num] * num;
			}

			buf[pos++] = (byte) (sum % 103);

			// RawBytes holds the start, data and check values; the stop pattern is not stored but
			// drawn by DrawBarcode.
			RawBytes = new byte[pos];

			Array.Copy(buf, RawBytes, pos);
		}

		/// <summary>
		/// The text is Value itself, not anything derived from RawBytes.
		/// </summary>
		public override string Label
		{
			get
			{
				label = Value;
				return label;
			}
		}

		/// <summary>
		/// Fits the module width to the clip width. num2 is ten times the module count: 11 per
		/// symbol, 13 for the stop and 10 quiet modules each side. So width*10/num2 is the width
		/// per module; 4 symbols give 770, and a width of 1540 gives 20. A result below the current
		/// InnerModuleSize is raised to it, a clip width of -1 keeps it, and a negative width
		/// counts as 0.
		/// </summary>
		protected override void ComputeModules()
		{
			double num = RawBytes.Length * 11.0 * 10.0 + 13.0 * 10.0;
			double num2 = num + 200.0;

			if (DpiX != -1)
			{
				ApplyDpiScaling();
			}

			double num3 = ClipSize.Width == -1f ? InnerModuleSize : ((!(ClipSize.Width < 0.0) ? ((double) ClipSize.Width) : 0.0) * 10.0 / num2);
			if (num3 < InnerModuleSize)
			{
				num3 = InnerModuleSize;
			}

			InnerModuleSize = num3;
		}

		/// <summary>
		/// The width is the symbols plus the stop plus 10 quiet modules each side. The height
		/// defaults to 15% of that width scaled by DpiY/DpiX, then is raised to MinHeight and, when
		/// a clip width is set, to the clip height.
		/// </summary>
		protected override SizeF ComputeBarcodeSize()
		{
			var count = RawBytes.Length;
			NominalBarWidth = count * 11 * InnerModuleSize + 13.0 * InnerModuleSize;
			double num2 = NominalBarWidth + InnerModuleSize * 20.0;
			BarHeight = InnerModuleSize;
			if (DpiX != -1)
			{
				BarHeight = BarHeight * DpiY / DpiX;
				// MinHeight is computed once: 18 pixels at DpiX converted to 1440-per-inch units,
				// e.g. 270 at 96 dpi.
				if (MinHeight == -1.0)
				{
					MinHeight = 18 * DpiX / 96;
					MinHeight = MinHeight * 1440.0 / DpiX;
				}
			}

			if (BarHeight < 1.0)
			{
				BarHeight = 1.0;
			}

			double num3 = DpiX != -1 ? num2 * DpiY * 15.0 / 100.0 / DpiX : num2 * 15.0 / 100.0;
			if (MinHeight != -1.0 && num3 < MinHeight)
			{
				num3 = MinHeight;
			}

			if (ClipSize.Width != -1f && num3 < ClipSize.Height)
			{
				num3 = ClipSize.Height;
			}

			// Both dimensions are truncated to whole units.
			return new SizeF((int) num2, (int) num3);
		}

		/// <summary>
		/// Drawing starts after a 10-module quiet zone. Each Datas entry holds six widths minus
		/// one, alternating bar and space, so each step draws a bar of Maps[k]+1 modules and
		/// advances past it and the following space.
		/// </summary>
		protected override void DrawBarcode(IDrawingDevice dc)
		{
			double height = m_DrawSize.Height;
			int count = RawBytes.Length;
			double x = InnerModuleSize * 10.0;

			for (int l = 0; l < count; l++)
			{
				var map = Code128Pattern.Datas[RawBytes[l]];
				DrawBar(dc, x, 0.0, x + ApplyBarRatio(InnerModuleSize * (map.Maps[0] + 1)), height);
				x += InnerModuleSize * (map.Maps[0] + map.Maps[1] + 2);
				DrawBar(dc, x, 0.0, x + ApplyBarRatio(InnerModuleSize * (map.Maps[2] + 1)), height);
				x += InnerModuleSize * (map.Maps[2] + map.Maps[3] + 2);
				DrawBar(dc, x, 0.0, x + ApplyBarRatio(InnerModuleSize * (map.Maps[4] + 1)), height);
				x += InnerModuleSize * (map.Maps[4] + map.Maps[5] + 2);
			}

			// Stop pattern: bars of 2, 3, 1 and 2 modules with spaces of 3, 1 and 1, 13 modules in
			// all as counted by the size methods.
			DrawBar(dc, x, 0.0, x + ApplyBarRatio(InnerModuleSize * 2.0), height);
			x += InnerModuleSize * 5.0;
			DrawBar(dc, x, 0.0, x + ApplyBarRatio(InnerModuleSize * 3.0), height);
			x += InnerModuleSize * 4.0;
			DrawBar(dc, x, 0.0, x + ApplyBarRatio(InnerModuleSize * 1.0), height);
			x += InnerModuleSize * 2.0;
			DrawBar(dc, x, 0.0, x + ApplyBarRatio(InnerModuleSize * 2.0), height);
		}

		/// <summary>
		/// Sets a default only while InnerModuleSize is still -1: 191 with a clip width, otherwise
		/// 250, then scales it by 1440 / DpiX after the base scaling.
		/// </summary>
		protected override void ApplyDpiScaling()
		{
			if (InnerModuleSize != -1.0)
			{
				return;
			}

			InnerModuleSize = (ClipSize.Width != -1f ? 191 : 250);
			base.ApplyDpiScaling();
			InnerModuleSize = InnerModuleSize / DpiX * 1440.0;
		}

		public Code128Barcode()
		{
		}

		/// <summary>
		/// Each entry's Maps holds six element widths minus one, bars at even positions and spaces
		/// at odd ones, as DrawBarcode reads them.
		/// </summary>
		private struct Code128Pattern
		{
	        public byte[] Maps;
	        public Code128Pattern(byte b1, byte b2, byte b3, byte b4, byte b5, byte b6)
	        {
		        Maps = new byte[6];
		        Maps[0] = b1;
		        Maps[1] = b2;
		        Maps[2] = b3;
		        Maps[3] = b4;
		        Maps[4] = b5;
		        Maps[5] = b6;
	        }

	        /// <summary>
	        /// Indexed directly by the values in RawBytes, so the entry order must follow the
	        /// symbol values.
	        /// </summary>
	        public static Code128Pattern[] Datas = new Code128Pattern[]
	        {
		        new Code128Pattern(1, 0, 1, 1, 1, 1), new Code128Pattern(1, 1, 1, 0, 1, 1),
		        new Code128Pattern(1, 1, 1, 1, 1, 0), new Code128Pattern(0, 1, 0, 1, 1, 2), new Code128Pattern(0, 1, 0, 2, 1, 1),
		        new Code128Pattern(0, 2, 0, 1, 1, 1), new Code128Pattern(0, 1, 1, 1, 0, 2), new Code128Pattern(0, 1, 1, 2, 0, 1),
		        new Code128Pattern(0, 2, 1, 1, 0, 1), new Code128Pattern(1, 1, 0, 1, 0, 2), new Code128Pattern(1, 1, 0, 2, 0, 1),
		        new Code128Pattern(1, 2, 0, 1, 0, 1), new Code128Pattern(0, 0, 1, 1, 2, 1), new Code128Pattern(0, 1, 1, 0, 2, 1),
		        new Code128Pattern(0, 1, 1, 1, 2, 0), new Code128Pattern(0, 0, 2, 1, 1, 1), new Code128Pattern(0, 1, 2, 0, 1, 1),
		        new Code128Pattern(0, 1, 2, 1, 1, 0), new Code128Pattern(1, 1, 2, 1, 0, 0), new Code128Pattern(1, 1, 0, 0, 2, 1),
		        new Code128Pattern(1, 1, 0, 1, 2, 0), new Code128Pattern(1, 0, 2, 1, 0, 1), new Code128Pattern(1, 1, 2, 0, 0, 1),
		        new Code128Pattern(2, 0, 1, 0, 2, 0), new Code128Pattern(2, 0, 0, 1, 1, 1), new Code128Pattern(2, 1, 0, 0, 1, 1),
		        new Code128Pattern(2, 1, 0, 1, 1, 0), new Code128Pattern(2, 0, 1, 1, 0, 1), new Code128Pattern(2, 1, 1, 0, 0, 1),
		        new Code128Pattern(2, 1, 1, 1, 0, 0), new Code128Pattern(1, 0, 1, 0, 1, 2), new Code128Pattern(1, 0, 1, 2, 1, 0),
		        new Code128Pattern(1, 2, 1, 0, 1, 0), new Code128Pattern(0, 0, 0, 2, 1, 2), new Code128Pattern(0, 2, 0, 0, 1, 2),
		        new Code128Pattern(0, 2, 0, 2, 1, 0), new Code128Pattern(0, 0, 1, 2, 0, 2), new Code128Pattern(0, 2, 1, 0, 0, 2),
		        new Code128Pattern(0, 2, 1, 2, 0, 0), new Code128Pattern(1, 0, 0, 2, 0, 2), new Code128Pattern(1, 2, 0, 0, 0, 2),
		        new Code128Pattern(1, 2, 0, 2, 0, 0), new Code128Pattern(0, 0, 1, 0, 2, 2), new Code128Pattern(0, 0, 1, 2, 2, 0),
		        new Code128Pattern(0, 2, 1, 0, 2, 0), new Code128Pattern(0, 0, 2, 0, 1, 2), new Code128Pattern(0, 0, 2, 2, 1, 0),
		        new Code128Pattern(0, 2, 2, 0, 1, 0), new Code128Pattern(2, 0, 2, 0, 1, 0), new Code128Pattern(1, 0, 0, 2, 2, 0),
		        new Code128Pattern(1, 2, 0, 0, 2, 0), new Code128Pattern(1, 0, 2, 0, 0, 2), new Code128Pattern(1, 0, 2, 2, 0, 0),
		        new Code128Pattern(1, 0, 2, 0, 2, 0), new Code128Pattern(2, 0, 0, 0, 1, 2), new Code128Pattern(2, 0, 0, 2, 1, 0),
		        new Code128Pattern(2, 2, 0, 0, 1, 0), new Code128Pattern(2, 0, 1, 0, 0, 2), new Code128Pattern(2, 0, 1, 2, 0, 0),
		        new Code128Pattern(2, 2, 1, 0, 0, 0), new Code128Pattern(2, 0, 3, 0, 0, 0), new Code128Pattern(1, 1, 0, 3, 0, 0),
		        new Code128Pattern(3, 2, 0, 0, 0, 0), new Code128Pattern(0, 0, 0, 1, 1, 3), new Code128Pattern(0, 0, 0, 3, 1, 1),
		        new Code128Pattern(0, 1, 0, 0, 1, 3), new Code128Pattern(0, 1, 0, 3, 1, 0), new Code128Pattern(0, 3, 0, 0, 1, 1),
		        new Code128Pattern(0, 3, 0, 1, 1, 0), new Code128Pattern(0, 0, 1, 1, 0, 3), new Code128Pattern(0, 0, 1, 3, 0, 1),
		        new Code128Pattern(0, 1, 1, 0, 0, 3), new Code128Pattern(0, 1, 1, 3, 0, 0), new Code128Pattern(0, 3, 1, 0, 0, 1),
		        new Code128Pattern(0, 3, 1, 1, 0, 0), new Code128Pattern(1, 3, 0, 1, 0, 0), new Code128Pattern(1, 1, 0, 0, 0, 3),
		        new Code128Pattern(3, 0, 2, 0, 0, 0), new Code128Pattern(1, 3, 0, 0, 0, 1), new Code128Pattern(0, 2, 3, 0, 0, 0),
		        new Code128Pattern(0, 0, 0, 1, 3, 1), new Code128Pattern(0, 1, 0, 0, 3, 1), new Code128Pattern(0, 1, 0, 1, 3, 0),
		        new Code128Pattern(0, 0, 3, 1, 0, 1), new Code128Pattern(0, 1, 3, 0, 0, 1), new Code128Pattern(0, 1, 3, 1, 0, 0),
		        new Code128Pattern(3, 0, 0, 1, 0, 1), new Code128Pattern(3, 1, 0, 0, 0, 1), new Code128Pattern(3, 1, 0, 1, 0, 0),
		        new Code128Pattern(1, 0, 1, 0, 3, 0), new Code128Pattern(1, 0, 3, 0, 1, 0), new Code128Pattern(3, 0, 1, 0, 1, 0),
		        new Code128Pattern(0, 0, 0, 0, 3, 2), new Code128Pattern(0, 0, 0, 2, 3, 0), new Code128Pattern(0, 2, 0, 0, 3, 0),
		        new Code128Pattern(0, 0, 3, 0, 0, 2), new Code128Pattern(0, 0, 3, 2, 0, 0), new Code128Pattern(3, 0, 0, 0, 0, 2),
		        new Code128Pattern(3, 0, 0, 2, 0, 0), new Code128Pattern(0, 0, 2, 0, 3, 0), new Code128Pattern(0, 0, 3, 0, 2, 0),
		        new Code128Pattern(2, 0, 0, 0, 3, 0), new Code128Pattern(3, 0, 0, 0, 2, 0), new Code128Pattern(1, 0, 0, 3, 0, 1),
		        new Code128Pattern(1, 0, 0, 1, 0, 3), new Code128Pattern(1, 0, 0, 1, 2, 1)
	        };
		}
	}
}
