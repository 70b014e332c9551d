/*
 * Normalizes a line-broken value into group-separated segments and rejects it unless a chain of
 * cached regular expressions can consume it one segment at a time. It then hands the value to the
 * base QR preparation. Validation peels one matched segment off the front on each pass until
 * nothing is left. The padding override writes an extra field before base padding runs.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using GrapeCity.QuaveRen.BarCodes;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class Gs1QrCode : QrCodeSymbol
	{
		internal const char GroupSeparator = '\u001D';

		private const byte Fnc1ModeIndicator = 5;

		private static readonly object SyncRoot = new object();

		/// <summary>
		/// Each row pairs an identifier with a length range, so "8200" with "1,70" accepts 1 to 70
		/// characters after the identifier.
		/// </summary>
		private static readonly string[][] AdditionalIdentifiers = new string[][]
		{
			new string[]
			{
				"8200",
				"1,70"
			}
		};

		/// <summary>
		/// Volatile so the double-checked lock in Regexes publishes the finished array to other
		/// threads.
		/// </summary>
		private static volatile Regex[] cachedRegexes;

		protected override void PrepareValue()
		{
			if (!string.IsNullOrEmpty(this.Value))
			{
				// CR is dropped and LF becomes the group separator, so "a\r\nb" becomes "a", GS,
				// "b".
				string strVal = this.Value.Replace("\r", "").Replace('\n', '\u001D');
				if (!Gs1QrCode.IsValidValue(strVal))
				{
					throw new BarCodeException(BarCodeException.ErrorCodes.BadValue);
				}
				this.Value = strVal;
			}
			base.PrepareValue();
		}

		internal static bool IsValidValue(string strVal)
		{
			// An empty string is valid; each pass must shorten or clear the tail, and a null means
			// no pattern matched.
			while (strVal != string.Empty)
			{
				strVal = Gs1QrCode.ExtractSegment(strVal);
				if (strVal == null)
				{
					return false;
				}
			}
			return true;
		}

		internal static string ExtractSegment(string tail)
		{
			Regex[] regexes = Gs1QrCode.Regexes;
			int i = 0;
			while (i < regexes.Length)
			{
				Match match = regexes[i].Match(tail);
				if (match.Success)
				{
					// Group 3 holds the rest after the matched segment. The two-group pattern has
					// no group 3, so its Value is empty and validation ends.
					return match.Groups[3].Value.Trim(new char[]
					{
						'\u001D'
					});
				}
				i++;
			}
			return null;
		}

		private static IEnumerable<string> GetAdditionalPatterns()
		{
			for (int i = 0; i < Gs1QrCode.AdditionalIdentifiers.Length; i++)
			{
				string[] array = Gs1QrCode.AdditionalIdentifiers[i];
				// The first pattern needs a trailing separator and keeps the remainder in group 3;
				// the second matches a final field with nothing after it.
				yield return string.Format("^({0}{{1}})(.{{{1}}}{2})(.{{0,}})$", array[0], array[1], '\u001d');
				yield return string.Format("^({0}{{1}})(.{{{1}}})$", array[0], array[1]);
			}
			yield break;
		}

		protected override void AddPaddingCodewords()
		{
			base.SetBitValues(5, 4);
			base.AddPaddingCodewords();
		}

		private static Regex[] Regexes
		{
			get
			{
				if (Gs1QrCode.cachedRegexes == null)
				{
					object obj = Gs1QrCode.SyncRoot;
					lock (obj)
					{
						if (Gs1QrCode.cachedRegexes == null)
						{
							// Patterns from xdp come first, so the additional identifiers are
							// tried only when none of those match.
							Gs1QrCode.cachedRegexes = (from regex in BarcodeRendererBase.xdp('\u001D').Concat(Gs1QrCode.GetAdditionalPatterns())
							select new Regex(regex, RegexOptions.Compiled | RegexOptions.CultureInvariant)).ToArray<Regex>();
						}
					}
				}
				return Gs1QrCode.cachedRegexes;
			}
		}

		public override bool HasFnc1Support
		{
			get
			{
				return true;
			}
		}
	}
}
