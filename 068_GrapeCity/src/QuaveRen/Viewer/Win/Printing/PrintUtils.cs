/*
 * Picks a default page width and height in inches from the current user's Windows locale
 * paper-size setting. The setting is read through the Win32 GetUserDefaultLCID and GetLocaleInfo
 * calls. Each property access queries the locale again.
 */
using System.Runtime.InteropServices;
using System.Text;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Viewer.Win.Printing
{
    internal static class PrintUtils
    {
        [DllImport("kernel32.dll")]
        private static extern uint GetUserDefaultLCID();

        [DllImport("kernel32.dll")]
        private static extern int GetLocaleInfo(
            uint Locale,
            uint LCType,
            [Out] StringBuilder lpLCData,
            int cchData);

        private const uint LOCALE_IPAPERSIZE = 0x100A;

        /// <summary>
        /// Reads the locale's paper-size code as text into a 10-character buffer and parses it.
        /// When the call returns 0 or the text is not a number, the value 1 is used, which lands in
        /// the default case of both size properties.
        /// </summary>
        private static int LocalePaperSize
        {
            get
            {
                var lcid = GetUserDefaultLCID();
                var strData = new StringBuilder(10);
                var nResult = GetLocaleInfo(lcid, LOCALE_IPAPERSIZE, strData, strData.Capacity);

                int paperSize;
                if (nResult <= 0 ||
                    !int.TryParse(strData.ToString().Substring(0, nResult - 1), out paperSize)) // retrieve string without null terminated symbol
                {
                    paperSize = 1;
                }

                return paperSize;
            }
        }

        public static Length PageDefaultHeight
        {
            get
            {
                string height;
                // Codes not listed, including the fallback value, give 11 inches.
                switch (LocalePaperSize)
                {
                    case 5: // Legal
                        height = "14in";
                        break;
                    case 8: // A3
                        height = "16.5in";
                        break;
                    case 9: // A4
                        height = "11.7in";
                        break;
                    default: // 11x17, Letter
                        height = "11in";
                        break;
                }

                return new Length(height);
            }
        }

        public static Length PageDefaultWidth
        {
            get
            {
                string width;
                // Width switches on the same locale code as the height lookup, so the two
                // properties agree as long as the locale does not change between reads.
                switch (LocalePaperSize)
                {
                    case 5: // Legal
                        width = "8.5in";
                        break;
                    case 8: // A3
                        width = "11.7in";
                        break;
                    case 9: // A4
                        width = "8.3in";
                        break;
                    default: // 11x17, Letter
                        width = "8.5in";
                        break;
                }

                return new Length(width);
            }
        }
    }
}
