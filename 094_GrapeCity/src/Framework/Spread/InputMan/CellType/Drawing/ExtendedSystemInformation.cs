using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing
{
    /// <summary>System settings the controls follow: the repeat of arrow buttons, the password character and the tip fonts.</summary>
    internal static class ExtendedSystemInformation
    {
        /// <summary>The wait before a held arrow button repeats, from the keyboard delay setting (0 to 3 for 250 to 1000 ms).</summary>
        public static int ArrowButtonDelay => (SystemInformation.KeyboardDelay + 1) * 250;

        /// <summary>The time between repeats of a held arrow button, from the keyboard speed setting (0 to 31 for about 2.5 to 30 repeats a second).</summary>
        public static int ArrowButtonInterval => 1000 / (int)(2.5 + SystemInformation.KeyboardSpeed * 27.5 / 31);

        /// <summary>The character system password boxes show: the black circle.</summary>
        public static char SystemPasswordChar => '\u25CF';

        public static Font SystemTipFont => SystemFonts.StatusFont;

        public static Font SystemTipCaptionFont => new Font(SystemFonts.StatusFont, FontStyle.Bold);
    }

    /// <summary>Measures cursors.</summary>
    internal static class CursorHelper
    {
        /// <summary>How far the cursor image reaches below its hot spot, so a tip can be put under it.</summary>
        public static int GetHcursorPdy(Cursor cursor)
        {
            if (cursor == null)
                return 0;
            return cursor.Size.Height - cursor.HotSpot.Y;
        }
    }
}
