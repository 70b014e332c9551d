/*
 * Turns a mask format string into an ordered array of mask fields. BuildFields tokenizes the
 * format with MaskFormatLexicons.Lexicon and merges consecutive literal tokens into one literal
 * field. Each character subset or defined character set becomes a pattern field, with a directly
 * following quantifier parsed by FetchMaxMinValue into min and max. Each enum group becomes an
 * enumeration field whose items come from FetchEnumItems. MaskPatterns holds the half-width mask
 * letters and their full-width forms from CharHelper.ToFullWidth.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;

using GrapeCity.Framework.Spread.InputMan.CellType;
using C1.Framework.Text.Lexicons;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
	abstract class MaskPatterns
	{
		protected MaskPatterns()
		{
		}

		public static readonly char SBCS_A = 'A';
		public static readonly char SBCS_a = 'a';
		public static readonly char SBCS_B = 'B';
		public static readonly char SBCS_D = 'D';
		public static readonly char SBCS_K = 'K';
		public static readonly char SBCS_W = 'W';
		public static readonly char SBCS_X = 'X';
		public static readonly char SBCS_H = 'H';
		public static readonly char SBCS_N = 'N';

		/// <summary>
		/// Static initializers run in textual order, so the SBCS fields above are already set when
		/// these read them; moving this block above them would convert '\0' instead.
		/// </summary>
		public static readonly char DBCS_A = CharHelper.ToFullWidth(SBCS_A);
		public static readonly char DBCS_a = CharHelper.ToFullWidth(SBCS_a);
		public static readonly char DBCS_B = CharHelper.ToFullWidth(SBCS_B);
		public static readonly char DBCS_D = CharHelper.ToFullWidth(SBCS_D);
		public static readonly char DBCS_J = CharHelper.ToFullWidth('J');
		public static readonly char DBCS_K = CharHelper.ToFullWidth(SBCS_K);
		public static readonly char DBCS_W = CharHelper.ToFullWidth(SBCS_W);
		public static readonly char DBCS_X = CharHelper.ToFullWidth(SBCS_X);
		public static readonly char DBCS_Z = CharHelper.ToFullWidth('Z');
		public static readonly char DBCS_N = CharHelper.ToFullWidth(SBCS_N);
		public static readonly char DBCS_G = CharHelper.ToFullWidth('G');
		public static readonly char DBCS_M = CharHelper.ToFullWidth('M');
		public static readonly char DBCS_I = CharHelper.ToFullWidth('I');
		public static readonly char DBCS_V = CharHelper.ToFullWidth('V');

	}

	abstract class MaskFieldsBuilder
	{
		/// <summary>
		/// Null or empty input returns an empty array without throwing; any other result holds at
		/// least one pattern or enumeration field, or the method throws ArgumentException.
		/// </summary>
		public static MaskField[] BuildFields(string format)
		{
			if (string.IsNullOrEmpty(format)) return new MaskField[0];

			try{
				List<MaskField> list = new List<MaskField>();
				StringBuilder builder = new StringBuilder();
				Lexicon.MatchCollection matches = MaskFormatLexicons.Lexicon.BuildMatches(format);

				for (int i = 0; i < matches.Count; i++)
				{
					// Adjacent literal tokens accumulate in builder so a run of literal text
					// becomes a single literal field.
					if (matches[i].ID == MaskFormatLexicons.Keywords.Literials)
					{
						// clone literals
						builder.Append(matches[i].Text);
					}
					else
					{
						// literial fields
						if (builder.Length != 0)
						{
							// The pending literal is flushed before the non-literal field is
							// added, so the fields stay in format order.
							MaskLiteralField literialField = new MaskLiteralField(builder.ToString());
							builder.Remove(0, builder.Length);
							list.Add(literialField);
						}

						// A quantifier token reaches this test only when it does not directly
						// follow a subset or character set, and then it falls to the final else
						// and is rejected as a syntax error.
						if (matches[i].ID == MaskFormatLexicons.Keywords.CharSubset
							|| matches[i].ID == MaskFormatLexicons.Keywords.DefinedCharacterSet)
						{
							// pattern fields
							int min = 1;
							// Without a quantifier a pattern field takes exactly one character,
							// min = max = 1.
							int max = 1;
							string pattern = matches[i].Text;

							// The ++i consumes the quantifier so the loop does not visit it again
							// as a stray token; for example, a subset followed by a quantifier
							// "{3,20}" yields min 3 and max 20.
							if (i + 1 < matches.Count && matches[i + 1].ID == MaskFormatLexicons.Keywords.Quantifier)
							{
								// found quantifier
								FetchMaxMinValue(matches[++i].Text, out min, out max);
							}

							MaskPatternField patternField = new MaskPatternField(pattern, min, max);

							list.Add(patternField);
						}
						else if (matches[i].ID == MaskFormatLexicons.Keywords.EnumGroup)
						{
							// enumeration fields
							MaskEnumerationField enumerationField = new MaskEnumerationField(FetchEnumItems(matches[i].Text));

							list.Add(enumerationField);
						}
						else
						{ 
							// syntax error
							throw new FormatException(SR.GetString("FormatException.ValueIsNotValid", "Format", format));
						}
					}
				}

				// Trailing literal text after the last field has no later token to flush it, so it
				// is flushed here.
				if (builder.Length != 0)
				{
					MaskLiteralField literialField = new MaskLiteralField(builder.ToString());
					builder.Remove(0, builder.Length);

					list.Add(literialField);
				}

				// A format made only of literals fails the check below anyway; this catches any
				// case where no field at all was built.
				if (list.Count == 0)
				{ 
					throw new FormatException(SR.GetString("FormatException.ValueIsNotValid", "Format", format));
				}

				bool found = false;

				for (int j = 0; j < list.Count; j++)
				{
					if (list[j] is MaskPatternField
						|| list[j] is MaskEnumerationField)
					{
						found = true;
						break;
					}
				}

				if (!found)
				{
					throw new FormatException(SR.GetString("FormatException.ValueIsNotValid", "Format", format));
				}

				return list.ToArray();
			}catch(Exception ex){
				// Every exception, including the FormatException from the helpers, is rethrown as
				// ArgumentException carrying the same message and the original as inner exception.
				throw new ArgumentException(ex.Message, ex);
			}
		}

		static void FetchMaxMinValue(string pattern, out int min, out int max)
		{
			// examples
			// {1} or {3,20} or {20,} or {4, }

			min = 0;
			// 65535 stands as the upper bound when no number follows the separator.
			max = 65535; // mask field max count default;

			if (string.IsNullOrEmpty(pattern)) return;

			bool convert = false;
			bool separator = false;
			bool used = false;

			Lexicon.MatchCollection matches = MaskFormatLexicons.QuantifierLexicon.BuildMatches(pattern);

			for (int i = 0; i < matches.Count; i++)
			{
				if (matches[i].ID == MaskFormatLexicons.Keywords.Literials)
				{
					if (!separator)
					{
						if (convert)
						{ 
							// illegal string
							throw new FormatException(SR.GetString("FormatException.ValueIsNotValid", "Pattern", pattern));
						}

						try
						{
							// The first number sets both min and max, so "{4}" gives 4..4; a
							// second number before any separator throws via the convert flag.
							min = Convert.ToInt32(matches[i].Text, CultureInfo.CurrentCulture);
						}
						catch
						{
							throw new FormatException(SR.GetString("FormatException.ValueIsNotValid", "Pattern", pattern));
						}

						convert = true;
						max = min;
					}
					else
					{
						if (used)
						{ 
							// illegal string
							throw new FormatException(SR.GetString("FormatException.ValueIsNotValid", "Pattern", pattern));
						}

						try
						{
							max = Convert.ToInt32(matches[i].Text, CultureInfo.CurrentCulture);
						}
						catch
						{
							throw new FormatException(SR.GetString("FormatException.ValueIsNotValid", "Pattern", pattern));
						}
					}
				}
				else if (matches[i].ID == MaskFormatLexicons.Keywords.Separator)
				{
					if (separator)
					{ 
						// illegal string
						throw new FormatException(SR.GetString("FormatException.ValueIsNotValid", "Pattern", pattern));
					}

					separator = true;
					// The separator resets max to 65535, so "{20,}" gives 20..65535 unless a
					// number after it sets max.
					max = 65535;
				}
				else
				{
					// illegal string
					throw new FormatException(SR.GetString("FormatException.ValueIsNotValid", "Pattern", pattern));
				}
			}

			// Rejects reversed bounds such as "{5,2}", a negative min, and a max of zero such as
			// "{0}".
			if (max < min || min < 0 || max <= 0)
			{
				// illegal string
				throw new FormatException(SR.GetString("FormatException.ValueIsNotValid", "Pattern", pattern));
			}
		}

		/// <summary>
		/// Throws ArgumentNullException for an empty pattern as well as for null. A first pass
		/// checks that every separator has a literal token on both sides, so leading, trailing or
		/// doubled separators throw. A second pass then splits items on the non-literal tokens.
		/// </summary>
		static string[] FetchEnumItems(string pattern)
		{
			// examples
			// [red,blue,yellow] or [red, blue, yellow] or [red  yellow]

			if (string.IsNullOrEmpty(pattern)) throw new ArgumentNullException("pattern");

			Lexicon.MatchCollection matches = MaskFormatLexicons.EnumGroupLexicon.BuildMatches(pattern);

			for (int i = 0; i < matches.Count; i++)
			{
				if (matches[i].ID == MaskFormatLexicons.Keywords.Separator)
				{
					// check 
					//      illegal pos
					if(i == 0 || matches[i-1].ID != MaskFormatLexicons.Keywords.Literials)
					{
						throw new FormatException(SR.GetString("FormatException.ValueIsNotValid", "Pattern", pattern));
					}

					if(i >= matches.Count -1 || matches[i+1].ID != MaskFormatLexicons.Keywords.Literials)
					{
						throw new FormatException(SR.GetString("FormatException.ValueIsNotValid", "Pattern", pattern));
					}
				}
			}

			List<string> list = new List<string>();
			StringBuilder buffer = new StringBuilder();
			
			for (int i = 0; i < matches.Count; i++)
			{
				if(matches[i].ID == MaskFormatLexicons.Keywords.Literials)
				{
					buffer.Append(matches[i].Text);
				}
				else
				{
					// A non-literal token with nothing buffered adds no empty item.
					if(buffer.Length == 0) continue;
					
					list.Add(buffer.ToString());
					buffer.Remove(0, buffer.Length);
				}
			}

			// The last item has no separator after it, so it is flushed here.
			if(buffer.Length != 0)
			{
				list.Add(buffer.ToString());
				buffer.Remove(0, buffer.Length);
			}

			return list.ToArray();
		}

	}
}
