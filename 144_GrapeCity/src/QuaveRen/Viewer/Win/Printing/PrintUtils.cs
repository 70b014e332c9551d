/*
 * Supplies a default page height and width from the paper size set for the current user's Windows
 * locale. LocalePaperSize queries the locale through kernel32. Each size property switches on that
 * code to pick a dimension string for Legal, A3 or A4, and treats every other code, including a
 * failed lookup, as Letter.
 */
namespace GrapeCity.QuaveRen.Viewer.Win.Printing
{
    using System.Runtime.InteropServices;
    using System.Text;
    using GrapeCity.QuaveRen.Extensibility.Definition.Components;

    internal static class PrintUtils
    {
        [DllImport("kernel32.dll")]
        static extern uint GetUserDefaultLCID();

        [DllImport("kernel32.dll")]
        static extern int GetLocaleInfo(uint Locale, uint LCType, [Out] StringBuilder lpLCData, int cchData);

        const uint LOCALE_IPAPERSIZE = 0x100A;   // paper size

        static int LocalePaperSize
        {
            get
            {
                uint lcid = GetUserDefaultLCID();

                var sb = new StringBuilder(10);
                // GetLocaleInfo returns the number of characters written including the terminating
                // null, or 0 on failure; the buffer holds 10 characters.
                var result = GetLocaleInfo(lcid, LOCALE_IPAPERSIZE, sb, sb.Capacity);

                // Falls back to 1 when the call fails or the text is not a number; 1 matches no
                // case below, so the size properties treat it as Letter.
                int paperSize = 1;

                if (result > 0)
                {
                    // Drops the trailing null from the count, so a result of 2 for the text "9"
                    // keeps one character, which parses to 9 and selects A4.
                    string st = sb.ToString().Substring(0, result - 1);
                    if (!int.TryParse(st, out paperSize)) paperSize = 1;
                }

                return paperSize;
            }
        }

        /// <summary>
        /// Each read queries the locale again, so reading height and width makes two lookups; for
        /// example, code 9 gives 11.7in here and 8.3in from PageDefaultWidth.
        /// </summary>
        public static Length PageDefaultHeight
        {
            get
            {
                string size;
                // the following sizes not included: Dmpaper_F, dmpaper_note, dmpaper_envelope_9, dmpaper_envelope_6, Dmpaper_Penv_10, Dmpaper_Penv_20, Dmpaper_Penv_30, Dmpaper_Penv_1-39
                switch (LocalePaperSize)
                {
                    case 5: /* Legal */
                        size = "14in";
                        break;
                    case 8: /* A3 */
                        size = "16.5in";
                        break;
                    case 9: /* A4 */
                        size = "11.7in";
                        break;
                    default: /* Letter */
                        size = "11in";
                        break;
                }
                return new Length(size);
            }
        }

        public static Length PageDefaultWidth
        {
            get
            {
                string size;
                // the following sizes not included: Dmpaper_F, dmpaper_note, dmpaper_envelope_9, dmpaper_envelope_6, Dmpaper_Penv_10, Dmpaper_Penv_20, Dmpaper_Penv_30, Dmpaper_Penv_1-39
                switch (LocalePaperSize)
                {
                    case 5: /* Legal */
                        size = "8.5in";
                        break;
                    case 8: /* A3 */
                        size = "11.7in";
                        break;
                    case 9: /* A4 */
                        size = "8.3in";
                        break;
                    default: /* Letter */
                        size = "8.5in";
                        break;
                }
                return new Length(size);
            }
        }
    }
}
