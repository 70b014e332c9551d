/*
 * Builds and remembers a CultureInfo whose native digits and number symbols suit a culture's
 * language, for digit substitution when text is drawn. GetDigitCulture reads the primary-language
 * part of the LCID, its low byte, and picks the code point of that language's digit zero.
 * CreateDigitCulture then clones the culture and fills in ten consecutive digits plus one of two
 * sets of percent, decimal and group symbols from StringResources. Only the last created culture
 * is kept, so repeated calls with the same LCID return the same object.
 */
using System.Globalization;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Annotations
{
	internal class DigitCultureProvider
	{
		/// <summary>
		/// Single-entry cache compared by LCID. It is replaced only when a new digit culture is
		/// created, never when the method returns the input culture or null.
		/// </summary>
		private CultureInfo cachedCulture;

		private static bool HasWesternDigits(CultureInfo culture)
		{
			// Assumes at least ten entries. Entry i must be the single character '0'+i; for
			// example, entry 3 must be "3" (48+3=51).
			string[] nativeDigits = culture.NumberFormat.NativeDigits;
			for (int i = 0; i < 10; i++)
			{
				string text = nativeDigits[i];
				if (text.Length != 1 || text[0] != 48 + i)
				{
					return false;
				}
			}
			return true;
		}

		private static bool IsArabic(CultureInfo culture)
		{
			return (culture.LCID & 0xFF) == 1;
		}

		private static bool IsPersian(CultureInfo culture)
		{
			return (culture.LCID & 0xFF) == 41;
		}

		internal CultureInfo GetDigitCulture(CultureInfo culture)
		{
			int lCID = culture.LCID;
			// A hit returns the same clone again, so a change made by one caller is seen by later
			// callers.
			if (cachedCulture != null && cachedCulture.LCID == lCID)
			{
				return cachedCulture;
			}
			CultureInfo cultureInfo = null;
			// Switches on the low byte of the LCID, the primary language. Cases 70, 80, 89, 95 and
			// 96 also test the full LCID, and any other LCID under those languages leaves
			// cultureInfo null.
			switch (lCID & 0xFF)
			{
				// The unicode argument chooses the first of the two symbol sets in
				// CreateDigitCulture.
				case 1:
					cultureInfo = CreateDigitCulture(culture, 1632, unicode: true);
					break;
				case 30:
					cultureInfo = CreateDigitCulture(culture, 3664);
					break;
				case 32:
				case 41:
					cultureInfo = CreateDigitCulture(culture, 1776, unicode: true);
					break;
				case 57:
					cultureInfo = CreateDigitCulture(culture, 2406);
					break;
				case 69:
					cultureInfo = CreateDigitCulture(culture, 2534);
					break;
				case 70:
					if (lCID == 1094)
					{
						cultureInfo = CreateDigitCulture(culture, 2662);
					}
					else if (lCID == 2118)
					{
						cultureInfo = CreateDigitCulture(culture, 1776, unicode: true);
					}

					break;
				case 71:
					cultureInfo = CreateDigitCulture(culture, 2790);
					break;
				case 72:
					cultureInfo = CreateDigitCulture(culture, 2918);
					break;
				case 73:
					cultureInfo = CreateDigitCulture(culture, 3046);
					break;
				case 74:
					cultureInfo = CreateDigitCulture(culture, 3174);
					break;
				case 75:
					cultureInfo = CreateDigitCulture(culture, 3302);
					break;
				case 76:
					cultureInfo = CreateDigitCulture(culture, 3430);
					break;
				case 77:
					cultureInfo = CreateDigitCulture(culture, 2534);
					break;
				case 78:
				case 79:
					cultureInfo = CreateDigitCulture(culture, 2406);
					break;
				case 80:
					if (lCID == 2128)
					{
						cultureInfo = CreateDigitCulture(culture, 6160);
					}
					break;
				case 81:
					cultureInfo = CreateDigitCulture(culture, 3872);
					break;
				case 83:
					cultureInfo = CreateDigitCulture(culture, 6112);
					break;
				case 84:
					cultureInfo = CreateDigitCulture(culture, 3792);
					break;
				case 85:
					cultureInfo = CreateDigitCulture(culture, 4160);
					break;
				case 87:
					cultureInfo = CreateDigitCulture(culture, 2406);
					break;
				case 88:
					cultureInfo = CreateDigitCulture(culture, 2534);
					break;
				case 89:
					if (lCID == 1113)
					{
						cultureInfo = CreateDigitCulture(culture, 2406);
					}
					else if (lCID == 2137)
					{
						cultureInfo = CreateDigitCulture(culture, 1776, unicode: true);
					}

					break;
				case 95:
					if (lCID == 1119)
					{
						cultureInfo = CreateDigitCulture(culture, 1632, unicode: true);
					}
					break;
				case 96:
					if (lCID == 1120)
					{
						cultureInfo = CreateDigitCulture(culture, 1776, unicode: true);
					}
					else if (lCID == 2144)
					{
						cultureInfo = CreateDigitCulture(culture, 2406);
					}
					break;
				case 97:
					cultureInfo = CreateDigitCulture(culture, 2406);
					break;
				case 99:
					cultureInfo = CreateDigitCulture(culture, 1776, unicode: true);
					break;
				case 140:
					cultureInfo = CreateDigitCulture(culture, 1776, unicode: true);
					break;
			}
			// An unmapped culture is returned as is when its own NativeDigits are not 0-9. Null
			// means the digits are Western and no substitute culture is made.
			if (cultureInfo != null)
			{
				cachedCulture = cultureInfo;
			}
			else if (!HasWesternDigits(culture))
			{
				cultureInfo = culture;
			}
			return cultureInfo;
		}

		private CultureInfo CreateDigitCulture(CultureInfo culture, int firstCodePoint, bool unicode = false)
		{
			// The clone is writable, so the caller's culture and its NumberFormat are left
			// unchanged.
			CultureInfo cultureInfo = (CultureInfo)culture.Clone();
			string[] array = new string[10];
			// Digits below 65536 fit in one char each; higher ones become UTF-16 surrogate pairs.
			if (firstCodePoint < 65536)
			{
				for (int i = 0; i < 10; i++)
				{
					array[i] = new string((char)(firstCodePoint + i), 1);
				}
			}
			else
			{
				for (int j = 0; j < 10; j++)
				{
					// Example: firstCodePoint 65536+5 gives num 5 for j=0, so the pair is 0xD800
					// and 0xDC05 and each digit string has length 2.
					int num = firstCodePoint + j - 65536;
					array[j] = new string(new char[2]
					{
							(char)((num >> 10) | 0xD800),
							(char)((num & 0x3FF) | 0xDC00)
					});
				}
			}
			cultureInfo.NumberFormat.NativeDigits = array;
			if (unicode)
			{
				cultureInfo.NumberFormat.PercentSymbol = StringResources.GetString(16624);
				cultureInfo.NumberFormat.NumberDecimalSeparator = StringResources.GetString(16631);
				cultureInfo.NumberFormat.NumberGroupSeparator = StringResources.GetString(16634);
			}
			else
			{
				cultureInfo.NumberFormat.PercentSymbol = StringResources.GetString(16633);
				cultureInfo.NumberFormat.NumberDecimalSeparator = StringResources.GetString(16639);
				cultureInfo.NumberFormat.NumberGroupSeparator = StringResources.GetString(16637);
			}
			return cultureInfo;
		}
	}
}
