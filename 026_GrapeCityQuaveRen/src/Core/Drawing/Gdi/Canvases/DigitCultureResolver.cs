/*
 * Picks a culture whose number format carries a given culture's native digits and symbols for
 * drawing numbers. ResolveDigitCulture reads the low byte of the LCID. For the listed values it
 * has CreateDigitCulture build a clone with ten consecutive digit code points, starting at a fixed
 * zero code point, and either the arabic-flagged or the ASCII percent and separator symbols. One
 * field caches the last clone built, keyed by LCID, so repeated calls with the same culture return
 * the same object. Cultures with no case fall back to null or to the culture itself.
 */
using System.Globalization;

namespace GrapeCity.QuaveRen.Core.Drawing.Gdi.Canvases
{
    internal class DigitCultureResolver
    {
        /// <summary>
        /// Holds only the last culture built by CreateDigitCulture, so switching between two LCIDs
        /// rebuilds each time; fallback results are never stored here.
        /// </summary>
        private CultureInfo _cachedCulture;

        /// <summary>
        /// True only when each of the first ten native digits is exactly the single character
        /// '0'+i; a "0" at index 0 passes, while a longer or different string fails.
        /// </summary>
        private static bool HasAsciiDigits(CultureInfo culture)
        {
            string[] nativeDigits = culture.NumberFormat.NativeDigits;
            for (int i = 0; i < 10; i++)
            {
                string fd = nativeDigits[i];
                if (fd.Length != 1 || fd[0] != '0' + i)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Same low-byte test as switch case 1 below.
        /// </summary>
        private static bool IsArabic(CultureInfo culture) => (culture.LCID & byte.MaxValue) == 1;

        /// <summary>
        /// Same low-byte test as switch case 41 below.
        /// </summary>
        private static bool IsPersian(CultureInfo culture) => (culture.LCID & byte.MaxValue) == 41;

        /// <summary>
        /// Returns the cached culture if its LCID matches, otherwise a freshly built clone for a
        /// known low byte; failing that, numberCulture when its digits are not plain ASCII, or null
        /// when they are.
        /// </summary>
        internal CultureInfo ResolveDigitCulture(CultureInfo numberCulture)
        {
            int lcid = numberCulture.LCID;
            // The cache compares LCID alone, so two cultures with the same LCID share one result.
            if (_cachedCulture != null && _cachedCulture.LCID == lcid)
                return _cachedCulture;
            CultureInfo digitCulture = null;
            // Most cases decide on the LCID's low byte alone. Cases 70, 80, 89, 95 and 96 also
            // compare the full LCID, and any other LCID with that low byte leaves digitCulture
            // null.
            switch (lcid & byte.MaxValue)
            {
                case 1:
                    // The second argument is the code point of the zero digit; for 1632, the
                    // digits one to nine become 1633 to 1641.
                    digitCulture = CreateDigitCulture(numberCulture, 1632, true);
                    break;
                case 30:
                    digitCulture = CreateDigitCulture(numberCulture, 3664, false);
                    break;
                case 32:
                case 41:
                    digitCulture = CreateDigitCulture(numberCulture, 1776, true);
                    break;
                case 57:
                    digitCulture = CreateDigitCulture(numberCulture, 2406, false);
                    break;
                case 69:
                    digitCulture = CreateDigitCulture(numberCulture, 2534, false);
                    break;
                case 70:
                    // Here the full LCID chooses between two digit ranges, and only the second
                    // also gets the arabic symbol set.
                    if (lcid == 1094)
                    {
                        digitCulture = CreateDigitCulture(numberCulture, 2662, false);
                        break;
                    }
                    if (lcid == 2118)
                    {
                        digitCulture = CreateDigitCulture(numberCulture, 1776, true);
                        break;
                    }
                    break;
                case 71:
                    digitCulture = CreateDigitCulture(numberCulture, 2790, false);
                    break;
                case 72:
                    digitCulture = CreateDigitCulture(numberCulture, 2918, false);
                    break;
                case 73:
                    digitCulture = CreateDigitCulture(numberCulture, 3046, false);
                    break;
                case 74:
                    digitCulture = CreateDigitCulture(numberCulture, 3174, false);
                    break;
                case 75:
                    digitCulture = CreateDigitCulture(numberCulture, 3302, false);
                    break;
                case 76:
                    digitCulture = CreateDigitCulture(numberCulture, 3430, false);
                    break;
                case 77:
                    digitCulture = CreateDigitCulture(numberCulture, 2534, false);
                    break;
                case 78:
                case 79:
                    digitCulture = CreateDigitCulture(numberCulture, 2406, false);
                    break;
                case 80:
                    if (lcid == 2128)
                    {
                        digitCulture = CreateDigitCulture(numberCulture, 6160, false);
                        break;
                    }
                    break;
                case 81:
                    digitCulture = CreateDigitCulture(numberCulture, 3872, false);
                    break;
                case 83:
                    digitCulture = CreateDigitCulture(numberCulture, 6112, false);
                    break;
                case 84:
                    digitCulture = CreateDigitCulture(numberCulture, 3792, false);
                    break;
                case 85:
                    digitCulture = CreateDigitCulture(numberCulture, 4160, false);
                    break;
                case 87:
                    digitCulture = CreateDigitCulture(numberCulture, 2406, false);
                    break;
                case 88:
                    digitCulture = CreateDigitCulture(numberCulture, 2534, false);
                    break;
                case 89:
                    if (lcid == 1113)
                    {
                        digitCulture = CreateDigitCulture(numberCulture, 2406, false);
                        break;
                    }
                    if (lcid == 2137)
                    {
                        digitCulture = CreateDigitCulture(numberCulture, 1776, true);
                        break;
                    }
                    break;
                case 95:
                    if (lcid == 1119)
                    {
                        digitCulture = CreateDigitCulture(numberCulture, 1632, true);
                        break;
                    }
                    break;
                case 96:
                    if (lcid == 1120)
                    {
                        digitCulture = CreateDigitCulture(numberCulture, 1776, true);
                        break;
                    }
                    if (lcid == 2144)
                    {
                        digitCulture = CreateDigitCulture(numberCulture, 2406, false);
                        break;
                    }
                    break;
                case 97:
                    digitCulture = CreateDigitCulture(numberCulture, 2406, false);
                    break;
                case 99:
                    digitCulture = CreateDigitCulture(numberCulture, 1776, true);
                    break;
                case 140:
                    digitCulture = CreateDigitCulture(numberCulture, 1776, true);
                    break;
            }
            // When no case matched or a full-LCID check failed, a culture already using ASCII
            // digits yields null and any other is returned unchanged; neither outcome is cached.
            if (digitCulture == null)
                return HasAsciiDigits(numberCulture) ? null : numberCulture;
            _cachedCulture = digitCulture;
            return digitCulture;
        }

        /// <summary>
        /// Clones numberCulture so the caller's culture is not modified, fills NativeDigits with
        /// ten consecutive code points from firstDigit, and sets the three symbols according to the
        /// arabic flag.
        /// </summary>
        private CultureInfo CreateDigitCulture(CultureInfo numberCulture, int firstDigit, bool arabic)
        {
            CultureInfo cultureInfo = (CultureInfo) numberCulture.Clone();
            string[] stringArray = new string[10];
            // Code points below 65536 fit in one char; higher ones are split into a UTF-16
            // surrogate pair. Example: firstDigit 66560 gives num 1024 at index 0, so the pair is
            // 55297 and 56320.
            if (firstDigit < 65536)
            {
                for (int index = 0; index < 10; ++index)
                    stringArray[index] = new string((char) (firstDigit + index), 1);
            }
            else
            {
                for (int index = 0; index < 10; ++index)
                {
                    int num = firstDigit + index - 65536;
                    stringArray[index] = new string(new char[2]
                    {
                        (char) (num >> 10 | 55296),
                        (char) (num & 1023 | 56320)
                    });
                }
            }
            // A cloned CultureInfo is writable, so these assignments succeed; on a read-only
            // culture they would throw InvalidOperationException.
            cultureInfo.NumberFormat.NativeDigits = stringArray;
            // With arabic true, the three symbols become the non-ASCII forms shown. Otherwise they
            // are reset to ASCII '%', '.' and ',', even if the source culture used others.
            if (arabic)
            {
                cultureInfo.NumberFormat.PercentSymbol = "٪";
                cultureInfo.NumberFormat.NumberDecimalSeparator = "٫";
                cultureInfo.NumberFormat.NumberGroupSeparator = "٬";
            }
            else
            {
                cultureInfo.NumberFormat.PercentSymbol = "%";
                cultureInfo.NumberFormat.NumberDecimalSeparator = ".";
                cultureInfo.NumberFormat.NumberGroupSeparator = ",";
            }
            return cultureInfo;
        }
    }
}
