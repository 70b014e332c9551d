using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using GrapeCity.QuaveRen.BarCodes;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// GS1 DataBar Expanded (RSS Expanded), drawn in one row; <see cref="CompositeBarcodeRenderer"/>
	/// stacks it. The value is a GS1 element string: application identifiers and their data, either
	/// in parentheses ("(01)09501101530003(10)AB12") or plain with a group separator (or a new line)
	/// after a variable-length field. The data is packed by the general-purpose encodation (numeric
	/// and ISO 646 modes) into 12-bit symbol characters, followed by the check character, the finder
	/// patterns and the guards.
	/// </summary>
	internal class BarcodeRendererBase : BarcodeBase
	{
		internal const char GroupSeparator = '\u001D';

		/// <summary>
		/// The GS1 application identifiers (a regular expression of the identifier) and their data
		/// length: a fixed count, or "min,max" for a variable-length field.
		/// </summary>
		private static readonly string[][] ApplicationIdentifiers = new string[][]
		{
			new[] { "00", "18" }, new[] { "01", "14" }, new[] { "02", "14" }, new[] { "10", "1,20" },
			new[] { "1[1-7]", "6" }, new[] { "20", "2" }, new[] { "21", "1,20" }, new[] { "22", "1,29" },
			new[] { "240", "1,30" }, new[] { "241", "1,30" }, new[] { "242", "1,6" }, new[] { "250", "1,30" },
			new[] { "251", "1,30" }, new[] { "253", "14,30" }, new[] { "254", "1,20" }, new[] { "255", "14,25" },
			new[] { "30", "1,8" }, new[] { "3[1-6][0-9][0-9]", "6" }, new[] { "37", "1,8" },
			new[] { "39[0-3][0-9]", "1,18" }, new[] { "394[0-9]", "4" }, new[] { "400", "1,30" }, new[] { "401", "1,30" },
			new[] { "402", "17" }, new[] { "403", "1,30" }, new[] { "41[0-5]", "13" }, new[] { "420", "1,20" },
			new[] { "421", "4,12" }, new[] { "42[2-6]", "3,15" }, new[] { "7001", "13" }, new[] { "7002", "1,30" },
			new[] { "7003", "10" }, new[] { "7004", "1,4" }, new[] { "703[0-9]", "4,30" }, new[] { "8001", "14" },
			new[] { "8002", "1,20" }, new[] { "8003", "15,30" }, new[] { "8004", "1,30" }, new[] { "8005", "6" },
			new[] { "8006", "18" }, new[] { "8007", "1,34" }, new[] { "8008", "9,12" }, new[] { "8018", "18" },
			new[] { "8020", "1,25" }, new[] { "8100", "6" }, new[] { "8101", "10" }, new[] { "8102", "2" },
			new[] { "8110", "1,70" }, new[] { "90", "1,30" }, new[] { "9[1-9]", "1,90" },
		};

		/// <summary>
		/// The patterns of one GS1 segment: group 1 the identifier, group 2 its data (with the
		/// separator after a variable-length field that more segments follow), group 3 the rest.
		/// </summary>
		internal static IEnumerable<string> xdp(char separator)
		{
			foreach (string[] ai in ApplicationIdentifiers)
			{
				if (ai[1].Contains(","))
				{
					yield return string.Format("^({0}{{1}})([^{2}]{{{1}}}{2})(.{{0,}})$", ai[0], ai[1], separator);
					yield return string.Format("^({0}{{1}})([^{2}]{{{1}}})$", ai[0], ai[1], separator);
				}
				else
				{
					yield return string.Format("^({0}{{1}})(.{{{1}}})(.{{0,}})$", ai[0], ai[1]);
				}
			}
		}

		private static volatile Regex[] segmentRegexes;

		/// <summary>Symbol character widths by group: sum, even subsets, odd and even modules, widest elements.</summary>
		private static readonly int[] GroupSum = { 0, 348, 1388, 2948, 3988 };
		private static readonly int[] EvenTotal = { 4, 20, 52, 104, 204 };
		private static readonly int[] OddModules = { 12, 10, 8, 6, 4 };
		private static readonly int[] EvenModules = { 5, 7, 9, 11, 13 };
		private static readonly int[] OddWidest = { 7, 5, 4, 3, 1 };

		/// <summary>The finder patterns A to F (five elements, read left to right as the "1" form).</summary>
		private static readonly int[][] FinderPatterns =
		{
			new[] { 1, 8, 4, 1, 1 }, new[] { 3, 6, 4, 1, 1 }, new[] { 3, 4, 6, 1, 1 },
			new[] { 3, 2, 8, 1, 1 }, new[] { 2, 6, 5, 1, 1 }, new[] { 2, 2, 9, 1, 1 },
		};

		/// <summary>
		/// The finder pattern sequences by finder count (2 to 11): the pattern (1 = A .. 6 = F),
		/// negative where it stands reversed (the "2" form).
		/// </summary>
		private static readonly int[][] FinderSequences =
		{
			new[] { 1, -1 },
			new[] { 1, -2, 2 },
			new[] { 1, -3, 2, -4 },
			new[] { 1, -5, 2, -4, 3 },
			new[] { 1, -5, 2, -4, 4, -6 },
			new[] { 1, -5, 2, -4, 5, -6, 6 },
			new[] { 1, -1, 2, -2, 3, -3, 4, -4 },
			new[] { 1, -1, 2, -2, 3, -3, 4, -5, 5 },
			new[] { 1, -1, 2, -2, 3, -3, 4, -5, 6, -6 },
			new[] { 1, -1, 2, -2, 3, -4, 4, -5, 5, -6, 6 },
		};

		/// <summary>
		/// The element widths: for each pair of symbol characters the left character (8), the finder
		/// (5) and the right character (8), guards left out; a last half pair is filled with widths of
		/// 0, so every 21 elements are one segment.
		/// </summary>
		protected int[] ElementWidths;

		protected override void PrepareValue()
		{
			base.PrepareValue();
			string data = ElementString(System.Text.Encoding.ASCII.GetString(EncodedBytes));
			var bits = new List<bool>();
			Append(bits, GS1CompositeType == GS1CompositeType.None ? 0 : 1, 1);
			// Encodation method 00 (any identifiers) and its 2-bit variable length field, set below.
			Append(bits, 0, 4);
			AppendGeneralPurpose(bits, data);
			int length = Math.Max(36, (bits.Count + 11) / 12 * 12);
			if (length > 252)
				throw new BarCodeException(BarCodeException.ErrorCodes.TooBigValue);
			// Padding: out of numeric mode a latch to alphanumeric (0000), then 00100 (the ISO 646 latch) over and over.
			var pad = new List<bool>();
			if (!isoMode)
				Append(pad, 0, 4);
			while (pad.Count < length - bits.Count)
				Append(pad, 4, 5);
			bits.AddRange(pad.Take(length - bits.Count));

			int dataCount = length / 12;
			bits[3] = (dataCount + 1) % 2 == 1;
			bits[4] = dataCount + 1 > 14;
			var values = new int[dataCount];
			for (int i = 0; i < length; i++)
				if (bits[i])
					values[i / 12] |= 0x800 >> i % 12;
			ElementWidths = BuildElements(values);
		}

		/// <summary>
		/// The element string with its separators: each identifier and its data, and a separator
		/// after a variable-length field that more data follows.
		/// </summary>
		private static string ElementString(string value)
		{
			value = value.Replace("\r", "").Replace('\n', GroupSeparator);
			if (value.StartsWith("("))
			{
				var parts = Regex.Matches(value, @"\((\d{2,4})\)([^(]*)").Cast<Match>().ToArray();
				if (parts.Sum(m => m.Length) != value.Length)
					throw new BarCodeException(BarCodeException.ErrorCodes.BadValue);
				value = string.Join(GroupSeparator.ToString(), parts.Select(m => m.Groups[1].Value + m.Groups[2].Value));
			}

			if (segmentRegexes == null)
				segmentRegexes = xdp(GroupSeparator).Select(p => new Regex(p, RegexOptions.CultureInvariant)).ToArray();
			var result = new StringBuilder();
			string tail = value.Trim(GroupSeparator);
			while (tail.Length > 0)
			{
				Match match = segmentRegexes.Select(r => r.Match(tail)).FirstOrDefault(m => m.Success);
				if (match == null)
					throw new BarCodeException(BarCodeException.ErrorCodes.BadValue);
				string field = match.Groups[2].Value.TrimEnd(GroupSeparator);
				tail = match.Groups[3].Value.Trim(GroupSeparator);
				result.Append(match.Groups[1].Value).Append(field);
				bool variable = IsVariable(match.Groups[1].Value);
				if (variable && tail.Length > 0)
					result.Append(GroupSeparator);
			}
			return result.ToString();
		}

		private static bool IsVariable(string identifier)
		{
			return ApplicationIdentifiers.Any(ai => ai[1].Contains(",") && Regex.IsMatch(identifier, "^" + ai[0] + "$"));
		}

		private bool isoMode;

		/// <summary>
		/// General-purpose encodation: pairs of digits (or a digit and FNC1) in numeric mode, the rest
		/// in ISO 646 mode; a separator is written as FNC1 in numeric mode.
		/// </summary>
		private void AppendGeneralPurpose(List<bool> bits, string data)
		{
			isoMode = false;
			int i = 0;
			while (i < data.Length)
			{
				char c = data[i];
				bool pair = i + 1 < data.Length && IsNumeric(c) && IsNumeric(data[i + 1]) && !(c == GroupSeparator && data[i + 1] == GroupSeparator);
				if (isoMode)
				{
					if (c == GroupSeparator || pair)
					{
						Append(bits, 0, 3);
						isoMode = false;
						continue;
					}
					AppendIso(bits, c);
					i++;
					continue;
				}
				if (pair)
				{
					Append(bits, 8 + 11 * NumericValue(c) + NumericValue(data[i + 1]), 7);
					i += 2;
				}
				else if (i + 1 == data.Length && char.IsDigit(c))
				{
					Append(bits, 8 + 11 * NumericValue(c) + 10, 7);
					i++;
				}
				else
				{
					// Numeric to alphanumeric (0000), alphanumeric to ISO 646 (00100).
					Append(bits, 0, 4);
					Append(bits, 4, 5);
					isoMode = true;
				}
			}
		}

		private static bool IsNumeric(char c) => char.IsDigit(c) && c <= '9' || c == GroupSeparator;

		private static int NumericValue(char c) => c == GroupSeparator ? 10 : c - '0';

		private static void AppendIso(List<bool> bits, char c)
		{
			const string specials = "!\"%&'()*+,-./:;<=>?_ ";
			if (c >= '0' && c <= '9')
				Append(bits, c - '0' + 5, 5);
			else if (c >= 'A' && c <= 'Z')
				Append(bits, c - 1, 7);
			else if (c >= 'a' && c <= 'z')
				Append(bits, c - 7, 7);
			else if (specials.IndexOf(c) >= 0)
				Append(bits, 232 + specials.IndexOf(c), 8);
			else
				throw new BarCodeException(BarCodeException.ErrorCodes.BadValue);
		}

		private static void Append(List<bool> bits, int value, int count)
		{
			for (int i = count - 1; i >= 0; i--)
				bits.Add((value >> i & 1) != 0);
		}

		/// <summary>The widths of a symbol character: odd elements at 0, 2, 4, 6, even ones at 1, 3, 5, 7.</summary>
		private static int[] CharacterWidths(int value)
		{
			int group = value <= 347 ? 0 : value <= 1387 ? 1 : value <= 2947 ? 2 : value <= 3987 ? 3 : 4;
			int odd = (value - GroupSum[group]) / EvenTotal[group];
			int even = (value - GroupSum[group]) % EvenTotal[group];
			int[] oddWidths = Rss14Barcode.DecodeElbisWord(odd, OddModules[group], 4, OddWidest[group], false);
			int[] evenWidths = Rss14Barcode.DecodeElbisWord(even, EvenModules[group], 4, 9 - OddWidest[group], true);
			var widths = new int[8];
			for (int i = 0; i < 4; i++)
			{
				widths[2 * i] = oddWidths[i];
				widths[2 * i + 1] = evenWidths[i];
			}
			return widths;
		}

		private static int[] BuildElements(int[] values)
		{
			int symbolCount = values.Length + 1;
			int[] sequence = FinderSequences[(symbolCount + 1) / 2 - 2];
			var characters = values.Select(CharacterWidths).ToArray();

			// The check character: the weighted sum of the data characters' widths, mod 211; the
			// weights are powers of 3 mod 211, eight to a row, the row by the character's finder
			// pattern, its form and its side.
			int checksum = 0;
			for (int i = 0; i < characters.Length; i++)
			{
				int position = i + 1;
				int finder = sequence[position / 2];
				int row = 4 * (Math.Abs(finder) - 1) + (finder > 0 ? 0 : 2) + (position % 2 == 0 ? 0 : 1) - 1;
				for (int j = 0; j < 8; j++)
					checksum += characters[i][j] * PowerOf3(row * 8 + j);
			}
			int[] check = CharacterWidths(211 * (symbolCount - 4) + checksum % 211);

			var elements = new int[sequence.Length * 21];
			for (int f = 0; f < sequence.Length; f++)
			{
				int[] pattern = FinderPatterns[Math.Abs(sequence[f]) - 1];
				for (int j = 0; j < 5; j++)
					elements[21 * f + 8 + j] = sequence[f] > 0 ? pattern[j] : pattern[4 - j];
			}
			for (int position = 0; position < symbolCount; position++)
			{
				int[] widths = position == 0 ? check : characters[position - 1];
				// Left characters read forwards, right characters backwards.
				for (int j = 0; j < 8; j++)
				{
					if (position % 2 == 0)
						elements[21 * (position / 2) + j] = widths[j];
					else
						elements[21 * (position / 2) + 13 + j] = widths[7 - j];
				}
			}
			return elements;
		}

		private static int PowerOf3(int exponent)
		{
			int result = 1;
			for (int i = 0; i < exponent; i++)
				result = result * 3 % 211;
			return result;
		}

		/// <summary>The modules of the row: the elements and the guards (2 on each side).</summary>
		private double TotalModules()
		{
			return ElementWidths.Sum() + 4;
		}

		protected override void ComputeModules()
		{
			InnerModuleSize = 250;
			if (DpiX != -1)
				ApplyDpiScaling();
			double clipWidth = ClipSize.Width < 0 ? 0 : ClipSize.Width;
			double size = ClipSize.Width != -1 ? clipWidth * 10 / TotalModules() / 10 : InnerModuleSize;
			if (size > InnerModuleSize)
				InnerModuleSize = size;
		}

		protected override SizeF ComputeBarcodeSize()
		{
			int composite = GS1CompositeType == GS1CompositeType.None ? 0 : 1;
			NominalBarWidth = TotalModules() * InnerModuleSize;
			BarHeight = InnerModuleSize;
			if (DpiX != -1)
				BarHeight = BarHeight * DpiY / DpiX;
			if (BarHeight < 1)
				BarHeight = 1;
			if (MinHeight == -1)
				MinHeight = BarHeight * 34;
			if (MinHeight < BarHeight * 34)
				MinHeight = BarHeight * 34;
			return new SizeF((int)NominalBarWidth, (int)(MinHeight + composite * BarHeight));
		}

		/// <summary>The row: left guard (space, bar), the elements from a space on, right guard (bar, space).</summary>
		protected override void DrawBarcode(IDrawingDevice dc)
		{
			double top = GS1CompositeType == GS1CompositeType.None ? 0 : ApplyBarRatio(InnerModuleSize);
			double x = InnerModuleSize;
			DrawBar(dc, x, top, x + ApplyBarRatio(InnerModuleSize), top + MinHeight);
			x += InnerModuleSize;
			bool bar = false;
			foreach (int width in ElementWidths)
			{
				if (bar && width > 0)
					DrawBar(dc, x, top, x + ApplyBarRatio(InnerModuleSize * width), top + MinHeight);
				x += InnerModuleSize * width;
				bar = !bar;
			}
			for (int i = 0; i < 2; i++, bar = !bar, x += InnerModuleSize)
				if (bar)
					DrawBar(dc, x, top, x + ApplyBarRatio(InnerModuleSize), top + MinHeight);
		}
	}
}
