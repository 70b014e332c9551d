using GrapeCity.QuaveRen.PageReportModel;
using System.Runtime.InteropServices;
using System.Text;

namespace GrapeCity.QuaveRen.Viewer.Win.Printing
{
    internal static class PrintUtils
    {
        /// <summary>
        /// The locale item that holds the user's default paper size as a numeric string.
        /// </summary>
        const uint LOCALE_IPAPERSIZE = 0x100A;

        [DllImport("kernel32.dll")]
        static extern uint GetUserDefaultLCID();

        [DllImport("kernel32.dll")]
        static extern int GetLocaleInfo(uint Locale, uint LCType, [Out] StringBuilder lpLCData, int cchData);

        /// <summary>
        /// Reads the user's default paper size code and falls back to 1 (Letter) if the call fails
        /// or the text cannot be parsed.
        /// </summary>
        static int LocalePaperSize
        {
            get
            {
                var lcid = GetUserDefaultLCID();
                var sb = new StringBuilder(10);
                var res = GetLocaleInfo(lcid, LOCALE_IPAPERSIZE, sb, sb.Capacity);
                int size = 1;
                // GetLocaleInfo returns the character count including the terminating null, so res
                // - 1 characters are parsed.
                if (res > 0 && !int.TryParse(sb.ToString().Substring(0, res - 1), out size))
                {
                    size = 1;
                }
                //1 (Letter, 8.5 x 11 inches) is default
                return size;
            }
        }

        /// <summary>
        /// Gets the default paper height depending on locale. Not all common paper sizes are presented here.
        /// </summary>
        public static Length PageDefaultHeight
        {
            get
            {
                var size = LocalePaperSize;
                switch (size)
                {
                    // Legal is 8.5 x 14 inches.
                    case 5://Legal
                        return new Length("14in");
                    // A3 is about 11.7 x 16.5 inches.
                    case 8://A3
                        return new Length("16.5in");
                    // A4 is about 8.3 x 11.7 inches.
                    case 9://A4
                        return new Length("11.7in");
                    default://all other sizes
                        return new Length("11in");
                }
            }
        }

        /// <summary>
        /// Gets the default paper width depending on locale. Not all common paper sizes are presented here.
        /// </summary>
        public static Length PageDefaultWidth
        {
            get
            {
                var size = LocalePaperSize;
                switch (size)
                {
                    case 5://Legal
                        return new Length("8.5in");
                    case 8://A3
                        return new Length("11.7in");
                    case 9://A4
                        return new Length("8.3in");
                    default://all other sizes
                        return new Length("8.5in");
                }
            }
        }
    }
}
