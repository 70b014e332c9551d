/*
 * Turns a licence string into an obscured key and back again. Encoding takes the UTF-8 Base64
 * text, replaces its padding with "&" or "#", swaps the halves, reverses the text and runs
 * ShuffleForward. Decoding runs the inverse of each step in the opposite order, so any change to
 * one step needs the matching change to its partner.
 */
using System;
using System.Linq;

namespace GrapeCity.Documents.OpenType
{
	internal static class LicenseKeyEncoder
	{
		private const int DigitZero = 48;

		public static string EncodeLicenseKey(this string s)
		{
			// "==" is replaced before "=", so double padding becomes a single "&" and not "##".
			return s.ToBase64().Replace("==", "&").Replace("=", "#").SwapHalves(true).ReverseText().ShuffleForward();
		}

		public static string DecodeLicenseKey(this string s)
		{
			// Halves are swapped with padding false so that odd lengths split where encoding left
			// them. For 7 characters, encoding moves the last 4 to the front, and decoding moves
			// the last 3 back.
			return s.ShuffleBackward().ReverseText().SwapHalves(false).Replace("#", "=").Replace("&", "==").FromBase64();
		}

		public static string ToBase64(this string a)
		{
			return Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(a));
		}

		public static string FromBase64(this string b)
		{
			return System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(b));
		}

		public static string SwapHalves(this string s, bool padding = true)
		{
			// For length 7, padding true gives l=3 and padding false gives l=4; for even lengths
			// both give half.
			var l = s.Length / 2 + ((s.Length % 2 == 0 | padding) ? 0 : 1);
			return new string(s.Skip(l).Concat(s.Take(l)).ToArray());
		}

		public static string ReverseText(this string s)
		{
			return new string(s.Reverse().ToArray());
		}

		private static string ShuffleForward(this string s)
		{
			var b = s.ToCharArray();
			Func<char, char> sb = c => c.ShuffleCharacter();

			// Each step swaps positions i, i+2 and i+1, i+3, passing every moved character through
			// ShuffleCharacter. Strings shorter than 5 characters are left unchanged.
			for (var i = 0; i < b.Length - 4; i++)
			{
				SwapElements(b, i, i + 2, sb);
				SwapElements(b, i + 1, i + 3, sb);
			}

			return new string(b);
		}

		private static string ShuffleBackward(this string s)
		{
			var b = s.ToCharArray();
			Func<char, char> sd = c => c.ShuffleCharacter(-1);

			// Undoes ShuffleForward by running the same overlapping swaps from the last step back
			// to the first, using the inverse character change.
			for (var i = b.Length - 5; i >= 0; i--)
			{
				SwapElements(b, i, i + 2, sd);
				SwapElements(b, i + 1, i + 3, sd);
			}

			return new string(b);
		}

		private static char ShuffleCharacter(this char c, int seed = 1)
		{
			if (char.IsUpper(c))
			{
				// Flipping letter case is its own inverse, so the seed only matters for digits.
				return char.ToLowerInvariant(c);
			}
			if (char.IsLower(c))
			{
				return char.ToUpperInvariant(c);
			}
			if (char.IsDigit(c))
			{
				// Digits rotate by the seed: '9' with 1 gives '0', and '0' with -1 gives '9'.
				// Adding 10 keeps the remainder non-negative.
				return Convert.ToChar(48 + ((c - 48 + 10 + seed) % 10));
			}
			return c;
		}

		public static void SwapElements<T>(T[] array, int first, int second, Func<T, T> transfer)
		{
			var t = array[first];
			array[first] = transfer.Invoke(array[second]);
			array[second] = transfer.Invoke(t);
		}
	}
}
