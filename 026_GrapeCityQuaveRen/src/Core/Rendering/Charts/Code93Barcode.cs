/*
 * Turns the input text into 23 symbol values and draws each value as three bars of varying height.
 * PrepareValue maps each character through the CharacterEntry table to one or two values. It
 * frames them with a leading 19, padding, a checksum and a trailing 20, and stores the result in
 * RawBytes. ComputeModules, ComputeBarcodeSize and DrawBarcode all read RawBytes, so PrepareValue
 * must run first. DrawBarcode looks up each value in BarPattern.Datas to decide which bars to
 * draw.
 */
using GrapeCity.QuaveRen.BarCodes;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;
using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class Code93Barcode : BarcodeBase
	{
		private struct BarPattern
		{
			/// <summary>
			/// Each entry is a bar kind from 0 to 4, interpreted by the switch in DrawBarcode.
			/// </summary>
			public byte[] Maps;

			/// <summary>
			/// Indexed directly by each RawBytes value, so every value PrepareValue emits must fall
			/// in 0..20.
			/// </summary>
			public static BarPattern[] Datas = new BarPattern[21]
			{
				new BarPattern(1, 4, 4),
				new BarPattern(1, 1, 4),
				new BarPattern(1, 3, 2),
				new BarPattern(3, 1, 2),
				new BarPattern(1, 2, 3),
				new BarPattern(1, 4, 1),
				new BarPattern(3, 2, 1),
				new BarPattern(2, 1, 3),
				new BarPattern(2, 3, 1),
				new BarPattern(4, 1, 1),
				new BarPattern(4, 1, 4),
				new BarPattern(3, 2, 4),
				new BarPattern(3, 4, 2),
				new BarPattern(2, 3, 4),
				new BarPattern(4, 3, 2),
				new BarPattern(2, 4, 3),
				new BarPattern(4, 2, 3),
				new BarPattern(4, 4, 1),
				new BarPattern(1, 1, 1),
				new BarPattern(0, 1, 3),
				new BarPattern(3, 1, 0)
			};

			public BarPattern(byte b1, byte b2, byte b3)
			{
				Maps = new byte[3];
				Maps[0] = b1;
				Maps[1] = b2;
				Maps[2] = b3;
			}
		}

		private struct CharacterEntry
		{
			public char Char;

			public byte Val1;

			public byte Val2;

			/// <summary>
			/// Searched linearly in order; the final '\0' entry is the sentinel that ends the
			/// search. Letters of either case map to the same value pair.
			/// </summary>
			public static CharacterEntry[] Datas = new CharacterEntry[72]
			{
				new CharacterEntry('0', 0, byte.MaxValue),
				new CharacterEntry('1', 1, byte.MaxValue),
				new CharacterEntry('2', 2, byte.MaxValue),
				new CharacterEntry('3', 3, byte.MaxValue),
				new CharacterEntry('4', 4, byte.MaxValue),
				new CharacterEntry('5', 5, byte.MaxValue),
				new CharacterEntry('6', 6, byte.MaxValue),
				new CharacterEntry('7', 7, byte.MaxValue),
				new CharacterEntry('8', 8, byte.MaxValue),
				new CharacterEntry('9', 9, byte.MaxValue),
				new CharacterEntry('-', 10, byte.MaxValue),
				new CharacterEntry('\u00c1', 11, byte.MaxValue),
				new CharacterEntry('\u00c2', 12, byte.MaxValue),
				new CharacterEntry('\u00c3', 13, byte.MaxValue),
				new CharacterEntry('\u00c4', 14, byte.MaxValue),
				new CharacterEntry('\u00c5', 15, byte.MaxValue),
				new CharacterEntry('\u00c6', 16, byte.MaxValue),
				new CharacterEntry('\u00c7', 17, byte.MaxValue),
				new CharacterEntry('\u00c8', 18, byte.MaxValue),
				new CharacterEntry('A', 11, 0),
				new CharacterEntry('B', 11, 1),
				new CharacterEntry('C', 11, 2),
				new CharacterEntry('D', 11, 3),
				new CharacterEntry('E', 11, 4),
				new CharacterEntry('F', 11, 5),
				new CharacterEntry('G', 11, 6),
				new CharacterEntry('H', 11, 7),
				new CharacterEntry('I', 11, 8),
				new CharacterEntry('J', 11, 9),
				new CharacterEntry('K', 12, 0),
				new CharacterEntry('L', 12, 1),
				new CharacterEntry('M', 12, 2),
				new CharacterEntry('N', 12, 3),
				new CharacterEntry('O', 12, 4),
				new CharacterEntry('P', 12, 5),
				new CharacterEntry('Q', 12, 6),
				new CharacterEntry('R', 12, 7),
				new CharacterEntry('S', 12, 8),
				new CharacterEntry('T', 12, 9),
				new CharacterEntry('U', 13, 0),
				new CharacterEntry('V', 13, 1),
				new CharacterEntry('W', 13, 2),
				new CharacterEntry('X', 13, 3),
				new CharacterEntry('Y', 13, 4),
				new CharacterEntry('Z', 13, 5),
				new CharacterEntry('a', 11, 0),
				new CharacterEntry('b', 11, 1),
				new CharacterEntry('c', 11, 2),
				new CharacterEntry('d', 11, 3),
				new CharacterEntry('e', 11, 4),
				new CharacterEntry('f', 11, 5),
				new CharacterEntry('g', 11, 6),
				new CharacterEntry('h', 11, 7),
				new CharacterEntry('i', 11, 8),
				new CharacterEntry('j', 11, 9),
				new CharacterEntry('k', 12, 0),
				new CharacterEntry('l', 12, 1),
				new CharacterEntry('m', 12, 2),
				new CharacterEntry('n', 12, 3),
				new CharacterEntry('o', 12, 4),
				new CharacterEntry('p', 12, 5),
				new CharacterEntry('q', 12, 6),
				new CharacterEntry('r', 12, 7),
				new CharacterEntry('s', 12, 8),
				new CharacterEntry('t', 12, 9),
				new CharacterEntry('u', 13, 0),
				new CharacterEntry('v', 13, 1),
				new CharacterEntry('w', 13, 2),
				new CharacterEntry('x', 13, 3),
				new CharacterEntry('y', 13, 4),
				new CharacterEntry('z', 13, 5),
				new CharacterEntry('\0', 0, 0)
			};

			public CharacterEntry(char ch, byte val1, byte val2)
			{
				Char = ch;
				Val1 = val1;
				Val2 = val2;
			}
		}

		private const byte NoSecondValue = byte.MaxValue;

		private const byte PadValue = 14;

		protected override void PrepareValue()
		{
			base.PrepareValue();
			// Checked before mapping, but a character that maps to two values can still overflow
			// the 20 data slots.
			if (EncodedBytes.Length > 20)
			{
				throw new BarCodeException(BarCodeException.ErrorCodes.TooBigValue);
			}
			byte[] array = new byte[24];
			int num = 0;
			// Index 0 always holds 19, and it is left out of the checksum sum.
			array[num++] = 19;
			int num3;
			for (int num2 = 0; num2 < EncodedBytes.Length; num2++)
			{
				// Stops at the first matching character or at the sentinel. An input byte of zero
				// also reaches the sentinel and is rejected.
				for (num3 = 0; CharacterEntry.Datas[num3].Char != 0 && CharacterEntry.Datas[num3].Char != EncodedBytes[num2]; num3++)
				{
				}
				if (CharacterEntry.Datas[num3].Char == '\0')
				{
					throw new BarCodeException(BarCodeException.ErrorCodes.BadValue);
				}
				array[num++] = CharacterEntry.Datas[num3].Val1;
				// Entries whose second value is byte.MaxValue write one value; all other entries
				// write two.
				if (CharacterEntry.Datas[num3].Val2 != byte.MaxValue)
				{
					array[num++] = CharacterEntry.Datas[num3].Val2;
				}
				// The last character may push num to 23, which still fits in the 24-slot array.
				// Any values beyond index 20 are dropped when num is reset to 21.
				if (num > 21)
				{
					break;
				}
			}
			// Fills slots up to index 20 with 14. For input "1" the array becomes 19, 1, then
			// nineteen 14s.
			while (num < 21)
			{
				array[num] = 14;
				num++;
			}
			num = 21;
			int num4 = 0;
			for (int i = 1; i < num; i++)
			{
				num4 += array[i];
			}
			// Sums indexes 1..20 and takes the complement modulo 19. For "1", the sum is 1 + 19*14
			// = 267, 267 % 19 = 1, so the checksum is 18. A remainder of 0 stays 0, so the
			// checksum is always in 0..18.
			int num5 = num4 % 19;
			if (num5 != 0)
			{
				num5 = 19 - num5;
			}
			// RawBytes always ends up with 23 values: start, 20 data or pad values, checksum and
			// 20.
			array[num++] = (byte)num5;
			array[num++] = 20;
			RawBytes = new byte[num];
			Array.Copy(array, RawBytes, num);
		}

		protected override void ComputeModules()
		{
			int val = RawBytes.Length;
			// With 23 values this is 23*50 + 22*10 = 1370.
			double num2 = val * 50 + (val - 1) * 10;
			InnerModuleSize = 470.0;
			if (DpiX != -1)
			{
				ApplyDpiScaling();
			}
			if (ClipSize.Width == -1f)
			{
				return;
			}
			double val2 = ClipSize.Width;
			if (val2 < 0.0)
			{
				val2 = 0.0;
			}
			// The clip width can only enlarge the module, never shrink it. With the unscaled 470,
			// a width of 2740 gives 20 and is ignored; only widths above 64390 raise the module.
			double num4 = val2 * 10.0 / num2;
			InnerModuleSize = (num4 < InnerModuleSize) ? InnerModuleSize : num4;
		}

		protected override SizeF ComputeBarcodeSize()
		{
			int val = RawBytes.Length;
			// For 23 values this is 137 modules wide.
			NominalBarWidth = val * 5 * InnerModuleSize + (val - 1) * InnerModuleSize;
			double num3 = NominalBarWidth;
			// The height is six modules, rescaled by DpiY/DpiX when a DPI is set. Both dimensions
			// are truncated to whole numbers.
			double num4 = (DpiX != -1) ? (InnerModuleSize * DpiY * 6.0 / DpiX) : (InnerModuleSize * 6.0);
			return new SizeF((float)(int)num3, (float)(int)num4);
		}

		protected override void DrawBarcode(IDrawingDevice dc)
		{
			// The bar height is split into thirds; each bar kind covers a different span of them.
			double num = m_RealSize.Height / 3.0;
			double num2 = 0.0;
			for (int i = 0; i < RawBytes.Length; i++)
			{
				byte[] maps = BarPattern.Datas[RawBytes[i]].Maps;
				for (int j = 0; j < 3; j++)
				{
					// Kind 1 spans all three thirds, 2 the top two, 3 the bottom two, and 4 only
					// the middle third. Kind 0 draws nothing.
					switch (maps[j])
					{
					case 1:
						DrawBar(dc, num2, 0.0, num2 + (double)ApplyBarRatio(InnerModuleSize), num * 3.0);
						break;
					case 2:
						DrawBar(dc, num2, 0.0, num2 + (double)ApplyBarRatio(InnerModuleSize), num * 2.0);
						break;
					case 3:
						DrawBar(dc, num2, num, num2 + (double)ApplyBarRatio(InnerModuleSize), num * 3.0);
						break;
					case 4:
						DrawBar(dc, num2, num, num2 + (double)ApplyBarRatio(InnerModuleSize), num * 2.0);
						break;
					}
					// Every slot advances two modules, including kind 0, which leaves a blank gap.
					num2 += (double)InnerModuleSize * 2.0;
				}
			}
		}
	}
}
