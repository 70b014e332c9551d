// Stand-in for iTextSharp's ArabicLigaturizer as the report engine calls it (083
// Rendering/Text/arabicligaturizer.cs): Arabic_shape with a callback that tells whether the font
// has a presentation form, and ProcessNumbers. The served iTextSharp.LGPLv2.Core has no such
// callback, so these members are written here: contextual forms of the Arabic letters
// (U+0621-U+064A -> Arabic Presentation Forms-B), lam-alef ligatures, tashkeel removal or
// shadda composition, and European to Arabic-Indic digits.
using System.Text;

namespace iTextSharp.text.pdf
{
	public class ArabicLigaturizer
	{
		public delegate TResult Func<in T, out TResult>(T arg);

		// The level bits the wrapper passes (its Level enum).
		private const int NoVowel = 1;
		private const int ComposedTashkeel = 4;
		private const int Lignum = 8;

		// ProcessNumbers option: European digits become Arabic-Indic digits.
		private const int DigitsEuropeanToArabic = 0x20;

		// For U+0621..U+064A: the isolated presentation form; the final, initial and medial
		// forms follow it. 0 = no form; R = joins on its right side only (two forms).
		private static readonly char[] Forms =
		{
			'\uFE80', '\uFE81', '\uFE83', '\uFE85', '\uFE87', '\uFE89', '\uFE8D', '\uFE8F', '\uFE93', '\uFE95',
			'\uFE99', '\uFE9D', '\uFEA1', '\uFEA5', '\uFEA9', '\uFEAB', '\uFEAD', '\uFEAF', '\uFEB1', '\uFEB5',
			'\uFEB9', '\uFEBD', '\uFEC1', '\uFEC5', '\uFEC9', '\uFECD', '\0', '\0', '\0', '\0', '\0', '\0',
			'\uFED1', '\uFED5', '\uFED9', '\uFEDD', '\uFEE1', '\uFEE5', '\uFEE9', '\uFEED', '\uFEEF', '\uFEF1'
		};
		private const string RightJoining = "\u0622\u0623\u0624\u0625\u0627\u0629\u062F\u0630\u0631\u0632\u0648\u0649";
		private const char Tatweel = '\u0640';
		private const char Lam = '\u0644';
		private const char Shadda = '\u0651';

		private static bool IsTashkeel(char c)
		{
			return c >= '\u064B' && c <= '\u0652' || c == '\u0670';
		}

		private static bool IsLetter(char c)
		{
			return c >= '\u0621' && c <= '\u064A' && Forms[c - 0x621] != '\0';
		}

		private static bool JoinsNext(char c)
		{
			return c == Tatweel || IsLetter(c) && c != '\u0621' && RightJoining.IndexOf(c) < 0;
		}

		private static bool JoinsPrevious(char c)
		{
			return c == Tatweel || IsLetter(c) && c != '\u0621';
		}

		private static int LamAlef(char alef)
		{
			switch (alef)
			{
				case '\u0622': return 0xFEF5;
				case '\u0623': return 0xFEF7;
				case '\u0625': return 0xFEF9;
				case '\u0627': return 0xFEFB;
				default: return 0;
			}
		}

		/// <summary>
		/// Shapes src[srcoffset..+srclength] (logical order) into dest at destoffset and returns the
		/// number of chars written, which is smaller when ligatures or removed tashkeel merge chars.
		/// A form the font lacks (isAvailable false) is not used: the letter stays as it is.
		/// </summary>
		public static int Arabic_shape(char[] src, int srcoffset, int srclength, char[] dest, int destoffset, int destlength,
			int level, Func<int, bool> isAvailable)
		{
			var input = new char[srclength];
			System.Array.Copy(src, srcoffset, input, 0, srclength);
			var output = new StringBuilder(srclength);
			for (int i = 0; i < input.Length; i++)
			{
				char c = input[i];
				if (IsTashkeel(c))
				{
					if ((level & NoVowel) != 0)
						continue;
					char composed = (level & ComposedTashkeel) != 0 ? ComposeShadda(input, i) : '\0';
					if (composed != '\0' && Available(isAvailable, composed))
					{
						output.Append(composed);
						i++;
						continue;
					}
					output.Append(c);
					continue;
				}
				if (!IsLetter(c))
				{
					output.Append(c);
					continue;
				}
				bool previous = JoinsNext(Neighbour(input, i, -1));
				int next = NextLetter(input, i);
				if (c == Lam && (level & Lignum) != 0 && next >= 0 && LamAlef(input[next]) != 0)
				{
					int ligature = LamAlef(input[next]) + (previous ? 1 : 0);
					if (Available(isAvailable, ligature))
					{
						output.Append((char)ligature);
						// Tashkeel between the lam and the alef follow the ligature.
						for (int k = i + 1; k < next; k++)
							if ((level & NoVowel) == 0)
								output.Append(input[k]);
						i = next;
						continue;
					}
				}
				bool following = JoinsNext(c) && next >= 0 && JoinsPrevious(input[next]);
				int form = Forms[c - 0x621];
				if (RightJoining.IndexOf(c) >= 0 || c == '\u0621')
					form += previous && c != '\u0621' ? 1 : 0;
				else
					form += previous ? (following ? 3 : 1) : (following ? 2 : 0);
				output.Append(Available(isAvailable, form) ? (char)form : c);
			}
			int count = System.Math.Min(output.Length, destlength);
			output.CopyTo(0, dest, destoffset, count);
			return count;
		}

		private static bool Available(Func<int, bool> isAvailable, int form)
		{
			return isAvailable == null || isAvailable(form);
		}

		/// <summary>The char before (step -1) or after, passing over tashkeel; '\0' at the ends.</summary>
		private static char Neighbour(char[] text, int index, int step)
		{
			for (int i = index + step; i >= 0 && i < text.Length; i += step)
			{
				if (!IsTashkeel(text[i]))
					return text[i];
			}
			return '\0';
		}

		private static int NextLetter(char[] text, int index)
		{
			for (int i = index + 1; i < text.Length; i++)
			{
				if (!IsTashkeel(text[i]))
					return i;
			}
			return -1;
		}

		/// <summary>Shadda with a following vowel (or a vowel with a following shadda): U+FC5E-U+FC62.</summary>
		private static char ComposeShadda(char[] text, int index)
		{
			if (index + 1 >= text.Length)
				return '\0';
			char a = text[index], b = text[index + 1];
			char vowel = a == Shadda ? b : b == Shadda ? a : '\0';
			return vowel >= '\u064C' && vowel <= '\u0650' ? (char)(0xFC5E + vowel - 0x064C) : '\0';
		}

		/// <summary>With option 0x20 the digits 0-9 become Arabic-Indic digits (U+0660-U+0669).</summary>
		public static void ProcessNumbers(char[] text, int offset, int length, int options)
		{
			if ((options & DigitsEuropeanToArabic) == 0)
				return;
			for (int i = offset; i < offset + length; i++)
			{
				if (text[i] >= '0' && text[i] <= '9')
					text[i] = (char)(text[i] - '0' + 0x0660);
			}
		}
	}
}
