/*
 * Shared static helpers for a ribbon UI that detect the running Windows version and convert
 * colors, fonts and keyboard shortcuts to and from invariant strings. They also draw and slice
 * skin images by stretching a bitmap's middle while keeping its borders, split a caption into two
 * balanced lines, and handle '&' accelerator markers. The remaining helpers query and adjust
 * window state through Win32 calls, and build argument exceptions from localized messages. All
 * shared state is filled once in the static constructor and only read afterwards, so the key
 * tables keep the order they were registered in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text;

using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using C1.Framework;
using C1.Util.Win;
using C1.Win.Ribbon;

internal static class DisplayHelpers
{
    #region private fields

    /// <summary>
    /// OS version read once at type load; every IsWin*OrLater property compares against this value
    /// only.
    /// </summary>
    private static readonly Version windowsVersion;

    /// <summary>
    /// Converters from TypeDescriptor, always called with the invariant culture so saved strings
    /// read back the same under any locale.
    /// </summary>
    private static readonly TypeConverter colorConverter;
    private static readonly TypeConverter fontConverter;
    /// <summary>
    /// Key names in registration order; KeysToString walks this list, so the order decides how
    /// modifiers are spelled and which name wins for a key code.
    /// </summary>
    private static readonly List<string> keyNames;
    /// <summary>
    /// Case-sensitive map from display name to Keys value, filled together with keyNames by
    /// RegisterKey.
    /// </summary>
    private static readonly System.Collections.IDictionary keyCodes;
    /// <summary>
    /// Characters that must not start the second line; CanBreakBetween rejects a break placed just
    /// before any of them.
    /// </summary>
    private static readonly string closingPunctuation;
    /// <summary>
    /// Characters that must not end the first line; CanBreakBetween rejects a break placed just
    /// after any of them.
    /// </summary>
    private static readonly string openingPunctuation;

    #endregion

    static DisplayHelpers()
    {
        closingPunctuation = "!%),.:;>?]}¢¨°·ˇˉ―‖’”„‟†‡›∶、。〃〆〈《「『〕〗〞︵︹︽︿﹃﹘﹚﹜！＂％＇），．：；？］｀｜｝～·–— ’”•‥„‧╴ 、。〆〈《「『〕〞︰︱︲︳︵︷︹︻︽︿﹁﹃﹏﹐﹑﹒\uFE53﹔﹕﹖﹘﹚﹜！），．：；？］｜｝､｝〕〉》」』】〙〗〟’”｠»ヽヾーァィゥェォッャュョヮヵヶぁぃぅぇぉっゃゅょゎゕゖㇰㇱㇲㇳㇴㇵㇶㇷㇸㇹㇺㇻㇼㇽㇾㇿ々〻‐゠–〜 ?!‼⁇⁈⁉・、。°’”℃〆〈《「『〕！％），．：；？］｝";
        openingPunctuation = "";
        // The size field must be set before RtlGetVersion is called; a zero result means success
        // and yields major.minor.build with revision 0.
        Win32.OSVERSIONINFOEX osVersion = new Win32.OSVERSIONINFOEX();
        osVersion.dwOSVersionInfoSize = 276;
        if (Win32.RtlGetVersion(ref osVersion) == 0)
        {
            windowsVersion = new Version((int)osVersion.dwMajorVersion, (int)osVersion.dwMinorVersion, (int)osVersion.dwBuildNumber, 0);
        }
        else
        {
            // Falls back to the version the runtime reports when the native call fails.
            windowsVersion = Environment.OSVersion.Version;
        }
        colorConverter = TypeDescriptor.GetConverter(typeof(Color));
        fontConverter = TypeDescriptor.GetConverter(typeof(Font));
        keyCodes = new Hashtable(34);
        keyNames = new List<string>(34);
        // Modifiers register in the order Ctrl, Alt, Shift, which is the order KeysToString writes
        // them. Digits map to the D0–D9 codes so "Ctrl+1" round-trips instead of appearing as
        // "D1".
        RegisterKey("Enter", Keys.Enter);
        RegisterKey("F12", Keys.F12);
        RegisterKey("F11", Keys.F11);
        RegisterKey("F10", Keys.F10);
        RegisterKey("End", Keys.End);
        RegisterKey("Ctrl", Keys.Control);
        RegisterKey("F8", Keys.F8);
        RegisterKey("F9", Keys.F9);
        RegisterKey("Alt", Keys.Alt);
        RegisterKey("F4", Keys.F4);
        RegisterKey("F5", Keys.F5);
        RegisterKey("F6", Keys.F6);
        RegisterKey("F7", Keys.F7);
        RegisterKey("F1", Keys.F1);
        RegisterKey("F2", Keys.F2);
        RegisterKey("F3", Keys.F3);
        RegisterKey("PgDn", Keys.Next);
        RegisterKey("Ins", Keys.Insert);
        RegisterKey("Home", Keys.Home);
        RegisterKey("Del", Keys.Delete);
        RegisterKey("Shift", Keys.Shift);
        RegisterKey("PgUp", Keys.Prior);
        RegisterKey("Back", Keys.Back);
        RegisterKey("0", Keys.D0);
        RegisterKey("1", Keys.D1);
        RegisterKey("2", Keys.D2);
        RegisterKey("3", Keys.D3);
        RegisterKey("4", Keys.D4);
        RegisterKey("5", Keys.D5);
        RegisterKey("6", Keys.D6);
        RegisterKey("7", Keys.D7);
        RegisterKey("8", Keys.D8);
        RegisterKey("9", Keys.D9);
    }

    /// <summary>
    /// Writing through the indexer lets a repeated name replace the earlier value in the map, but
    /// the list still gains a second entry.
    /// </summary>
    private static void RegisterKey(string key, Keys value)
    {
        keyCodes[key] = value;
        keyNames.Add(key);
    }

    #region internal properties

    internal static bool IsWinXPOrLater
    {
        get
        {
            return windowsVersion.Major > 5 || (windowsVersion.Major == 5 && windowsVersion.Minor >= 1) && windowsVersion.MajorRevision >= 1;
        }
    }

    internal static bool IsVistaOrLater
    {
        get
        {
            return windowsVersion.Major >= 6;
        }
    }

    internal static bool IsWin7OrLater
    {
        get
        {
            return windowsVersion.Major > 6 || (windowsVersion.Major == 6 && windowsVersion.Minor >= 1);
        }
    }

    internal static bool IsWin8OrLater
    {
        get
        {
            return windowsVersion.Major > 6 || (windowsVersion.Major == 6 && windowsVersion.Minor >= 2);
        }
    }

    internal static bool IsWin10Build17134OrLater
    {
        get
        {
            // Any 10.x release with a minor above zero also counts, whatever its build number, as
            // does any major above 10.
            return windowsVersion.Major == 10 && (windowsVersion.Build >= 17134 || windowsVersion.Minor > 0) || windowsVersion.Major > 10;
        }
    }

    internal static bool IsWin10Build14393OrLater
    {
        get
        {
            return windowsVersion.Major == 10 && (windowsVersion.Build >= 14393 || windowsVersion.Minor > 0) || windowsVersion.Major > 10;
        }
    }


    #endregion

    #region internal methods

    /// <summary>
    /// Round-trips with StringToColor; both use the invariant culture.
    /// </summary>
    internal static string ColorToString(Color color)
    {
        return colorConverter.ConvertToString(null, CultureInfo.InvariantCulture, color);
    }

    internal static Color StringToColor(string s)
    {
        // Throws whatever the converter throws on a malformed string; the cast assumes a Color
        // comes back.
        return (Color)colorConverter.ConvertFromString(null, CultureInfo.InvariantCulture, s);
    }

    internal static string FontToString(Font font)
    {
        return fontConverter.ConvertToString(null, CultureInfo.InvariantCulture, font);
    }

    internal static Font StringToFont(string s)
    {
        return (Font)fontConverter.ConvertFromString(null, CultureInfo.InvariantCulture, s);
    }

    /// <summary>
    /// Builds strings such as "Ctrl+Shift+F5". Each registered name whose bits overlap the modifier
    /// bits is written, joined by '+', and one trailing '+' follows when any modifier was written.
    /// The key code is then named from the table, or else by its Keys enum name, e.g. Keys.A gives
    /// "A".
    /// </summary>
    internal static string KeysToString(Keys keys)
    {
        StringBuilder sb = new StringBuilder(32);

        Keys modifiers = keys & Keys.Modifiers;
        bool appended = false;
        for (int i = 0; i < keyNames.Count; i++)
        {
            string name = keyNames[i];
            // Only the Ctrl, Alt and Shift entries carry modifier bits, so only they can match
            // here.
            if (((Keys)keyCodes[name] & modifiers) != Keys.None)
            {
                if (appended)
                {
                    sb.Append('+');
                }
                sb.Append(name);
                appended = true;
            }
        }
        if (appended)
        {
            sb.Append('+');
        }

        Keys code = (keys & Keys.KeyCode);
        bool named = false;
        for (int i = 0; i < keyNames.Count; i++)
        {
            string name = keyNames[i];
            // First exact match in list order wins, e.g. Keys.Next is written as "PgDn".
            if (((Keys)keyCodes[name]).Equals(code))
            {
                sb.Append(name);
                named = true;
                break;
            }
        }
        // Codes that are neither in the table nor defined in the enum add nothing, leaving the
        // string ending in '+' if a modifier was written.
        if (named == false && Enum.IsDefined(typeof(Keys), (int)code))
        {
            sb.Append(code.ToString());
        }

        return sb.ToString();
    }

    /// <summary>
    /// Parses the format KeysToString writes: split on '+', trim each part, look it up in the
    /// table, else parse it as a Keys enum name. At most one part may carry key-code bits;
    /// modifiers are OR-ed in. "Ctrl+Shift+F5" gives Control|Shift|F5. An empty string gives
    /// Keys.None.
    /// </summary>
    internal static Keys StringToKeys(string s)
    {
        if (s.Length == 0)
        {
            return Keys.None;
        }

        string[] parts = s.Split('+');
        Keys value = Keys.None;
        bool keyCodeAppended = false;
        for (int i = 0; i < parts.Length; i++)
        {
            string part = parts[i].Trim();
            object obj = keyCodes[part];
            if (obj == null)
            {
                // Enum.Parse is case-sensitive here and throws ArgumentException for an unknown
                // name, an empty part left by "Ctrl+" included.
                obj = Enum.Parse(typeof(Keys), part);
            }
            if (obj == null)
            {
                throw new FormatException("Key name is not valid.");
            }
            Keys key = (Keys)obj;
            // A second non-modifier part, as in "A+B", is rejected rather than merged into a
            // meaningless code.
            if ((key & Keys.KeyCode) != Keys.None)
            {
                if (keyCodeAppended)
                {
                    throw new FormatException("Key combination is not valid.");
                }
                keyCodeAppended = true;
            }
            value |= key;
        }
        return value;
    }

    internal static Color MakeOpaque(Color color)
    {
        if (color.A < 255)
        {
            // Keeps the RGB channels and forces alpha to 255; already opaque colors come back as
            // they were passed.
            color = Color.FromArgb(255, color);
        }
        return color;
    }

    /// <summary>
    /// Today's wall-clock time, cut to whole seconds, placed on the earliest date the current
    /// culture's calendar supports, so only the time part carries meaning.
    /// </summary>
    internal static DateTime NowOnMinCalendarDate
    {
        get
        {
            TimeSpan timeOfDay = DateTime.Now.TimeOfDay;
            timeOfDay = new TimeSpan(timeOfDay.Hours, timeOfDay.Minutes, timeOfDay.Seconds);
            return GetMinSupportedDate().Add(timeOfDay);
        }
    }

    internal static DateTime GetMinSupportedDate()
    {
        return CultureInfo.CurrentCulture.Calendar.MinSupportedDateTime;
    }

    /// <summary>
    /// True as soon as any property that is not marked Hidden for serialization reports, through
    /// ShouldSerializeValue, that it differs from its default; false if none does.
    /// </summary>
    internal static bool HasNonDefaultProperties(object obj)
    {
        foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(obj))
        {
            if (property.SerializationVisibility != DesignerSerializationVisibility.Hidden)
            {
                if (property.ShouldSerializeValue(obj))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Nine-slice scaling: the destination's corners are copied unscaled, the edges stretch along
    /// one axis and the center stretches both ways. Border sizes are a third of the smaller of the
    /// image and the target in each direction. Example: a 30x30 image into 100x40 gives lw=th=10,
    /// so source (10,10,10,10) fills destination (x+10,y+10,80,20).
    /// </summary>
    internal static void DrawNineSlice(Graphics gr, Image image, int x, int y, int width, int height)
    {
        Rectangle rect = new Rectangle();
        int w = image.Width;
        int h = image.Height;

        #region scaling algorithm

        // Exact size draws unscaled; a matching single dimension needs only the three-part stretch
        // along the other axis.
        if (h == height)
        {
            if (w == width)
            {
                gr.DrawImage(image, x, y);
            }
            else
            {
                DrawHorizontalStretch(gr, image, x, y, width, height);
            }
        }
        else if (w == width)
        {
            DrawVerticalStretch(gr, image, x, y, width, height);
        }
        else
        {
            int lw = Math.Min(w / 3, width / 3);
            // rw and bh are the combined width of both side borders and the combined height of top
            // and bottom.
            int rw = lw + lw;
            int th = Math.Min(h / 3, height / 3);
            int bh = th + th;
            rect.X = x + lw;
            rect.Y = y + th;
            rect.Width = width - rw;
            rect.Height = height - bh;
            gr.DrawImage(image, rect, lw, th, w - rw, h - bh, GraphicsUnit.Pixel);
            // The center is always drawn first; each branch below then reuses the rect fields it
            // leaves behind.
            if (lw > 0 && th > 0)
            {
                rect.X = x;
                rect.Width = lw;
                gr.DrawImage(image, rect, 0, th, lw, h - bh, GraphicsUnit.Pixel);
                rect.X = x + width - lw;
                gr.DrawImage(image, rect, w - lw, th, lw, h - bh, GraphicsUnit.Pixel);
                rect.X = x + lw;
                rect.Width = width - rw;
                rect.Y = y;
                rect.Height = th;
                gr.DrawImage(image, rect, lw, 0, w - rw, th, GraphicsUnit.Pixel);
                rect.Y = y + height - th;
                gr.DrawImage(image, rect, lw, h - th, w - rw, th, GraphicsUnit.Pixel);

                // Corners go bottom-left, bottom-right, top-right, top-left, changing only X or Y
                // between draws since the size stays lw by th.
                rect.X = x;
                rect.Width = lw;
                gr.DrawImage(image, rect, 0, h - th, lw, th, GraphicsUnit.Pixel);
                rect.X = x + width - lw;
                gr.DrawImage(image, rect, w - lw, h - th, lw, th, GraphicsUnit.Pixel);
                rect.Y = y;
                gr.DrawImage(image, rect, w - lw, 0, lw, th, GraphicsUnit.Pixel);
                rect.X = x;
                gr.DrawImage(image, rect, 0, 0, lw, th, GraphicsUnit.Pixel);
            }
            else if (lw > 0)
            {
                // th is zero here, so the rect kept from the center draw already spans the full
                // height, and the side borders take the full source height.
                rect.X = x;
                rect.Width = lw;
                gr.DrawImage(image, rect, 0, 0, lw, h, GraphicsUnit.Pixel);
                rect.X = x + width - lw;
                gr.DrawImage(image, rect, w - lw, 0, lw, h, GraphicsUnit.Pixel);
            }
            else if (th > 0)
            {
                // lw is zero here, so the rect kept from the center draw already spans the full
                // width for the top and bottom strips.
                rect.Y = y;
                rect.Height = th;
                gr.DrawImage(image, rect, 0, 0, w, th, GraphicsUnit.Pixel);
                rect.Y = y + height - th;
                gr.DrawImage(image, rect, 0, h - th, w, th, GraphicsUnit.Pixel);
            }
        }

        #endregion scaling algorithm
    }

    /// <summary>
    /// Three-part horizontal stretch: the left and right thirds (capped by a third of the target)
    /// are copied at their own width while the middle stretches; all parts are scaled to the target
    /// height.
    /// </summary>
    internal static void DrawHorizontalStretch(Graphics gr, Image image, int x, int y, int width, int height)
    {
        Rectangle rect = new Rectangle();
        int w = image.Width;
        int h = image.Height;
        int lw = Math.Min(w / 3, width / 3);

        rect.X = x + lw;
        rect.Y = y;
        rect.Width = width - lw - lw;
        rect.Height = height;
        gr.DrawImage(image, rect, lw, 0, w - lw - lw, h, GraphicsUnit.Pixel);
        if (lw > 0)
        {
            rect.X = x;
            rect.Width = lw;
            gr.DrawImage(image, rect, 0, 0, lw, h, GraphicsUnit.Pixel);
            rect.X = x + width - lw;
            gr.DrawImage(image, rect, w - lw, 0, lw, h, GraphicsUnit.Pixel);
        }
    }

    /// <summary>
    /// Three-part vertical stretch, like DrawHorizontalStretch turned on its side: top and bottom
    /// strips keep their height, the middle stretches, and all span the target width.
    /// </summary>
    internal static void DrawVerticalStretch(Graphics gr, Image image, int x, int y, int width, int height)
    {
        Rectangle rect = new Rectangle();
        int W = image.Width;
        int H = image.Height;
        int th = Math.Min(H / 3, height / 3);

        rect.X = x;
        rect.Y = y + th;
        rect.Width = width;
        rect.Height = height - th - th;
        gr.DrawImage(image, rect, 0, th, W, H - th - th, GraphicsUnit.Pixel);
        if (th > 0)
        {
            rect.Y = y;
            rect.Height = th;
            gr.DrawImage(image, rect, 0, 0, W, th, GraphicsUnit.Pixel);
            rect.Y = y + height - th;
            gr.DrawImage(image, rect, 0, H - th, W, th, GraphicsUnit.Pixel);
        }
    }

    /// <summary>
    /// Returns column n (zero-based) of an image cut into total equal columns, as a new
    /// premultiplied 32-bit bitmap the caller must dispose. Integer division drops leftover pixels:
    /// a 90-wide strip with total 3 gives n=2 the pixels 60–89. Returns null for a null image or n
    /// not below total.
    /// </summary>
    internal static Image CropColumn(Image image, int n, int total)
    {
        Bitmap img = null;
        if (image != null && n < total)
        {
            int height = image.Height;
            int width = image.Width / total;
            Rectangle target = new Rectangle(0, 0, width, height);
            img = new Bitmap(width, height, PixelFormat.Format32bppPArgb);
            Graphics gr = Graphics.FromImage(img);
            gr.DrawImage(image, target, n * width, 0, width, height, GraphicsUnit.Pixel);
            gr.Dispose();
        }
        return img;
    }

    /// <summary>
    /// Same as CropColumn, but slices into total equal rows and returns row n.
    /// </summary>
    internal static Image CropRow(Image image, int n, int total)
    {
        Bitmap img = null;
        if (image != null && n < total)
        {
            int height = image.Height / total;
            int width = image.Width;
            Rectangle target = new Rectangle(0, 0, width, height);
            img = new Bitmap(width, height, PixelFormat.Format32bppPArgb);
            Graphics gr = Graphics.FromImage(img);
            gr.DrawImage(image, target, 0, n * height, width, height, GraphicsUnit.Pixel);
            gr.Dispose();
        }
        return img;
    }

    /// <summary>
    /// Grid version of the crops: column n of total columns, row i of t rows; null unless both
    /// indices are below their counts.
    /// </summary>
    internal static Image CropTile(Image image, int n, int total, int i, int t)
    {
        Bitmap img = null;
        if (image != null && n < total && i < t)
        {
            int width = image.Width / total;
            int height = image.Height / t;
            Rectangle target = new Rectangle(0, 0, width, height);
            img = new Bitmap(width, height, PixelFormat.Format32bppPArgb);
            Graphics gr = Graphics.FromImage(img);
            gr.DrawImage(image, target, n * width, i * height, width, height, GraphicsUnit.Pixel);
            gr.Dispose();
        }
        return img;
    }

    /// <summary>
    /// Strips all whitespace from the name, returns null if nothing is left, then appends the
    /// smallest counter that avoids a case-insensitive clash with any sited component. Example:
    /// "tab" with "Tab" and "tab1" present gives "tab2".
    /// </summary>
    internal static string MakeUniqueName(IContainer container, string name)
    {
        if (name == null)
        {
            return null;
        }

        StringBuilder sb = new StringBuilder(name.Length);
        for (int i = 0; i < name.Length; i++)
        {
            char ch = name[i];
            if (Char.IsWhiteSpace(ch) == false)
            {
                sb.Append(ch);
            }
        }

        if (sb.Length == 0)
        {
            return null;
        }

        name = sb.ToString();

        string uniqueName = name;
        int num = 0;
        bool done;

        // Each clash bumps the counter and restarts the whole scan, since the new candidate may
        // match a component already passed; the loop ends after one full pass with no match.
        do
        {
            done = false;
            IEnumerator ie = container.Components.GetEnumerator();
            while (ie.MoveNext())
            {
                object o = ie.Current;
                // Assumes every component in the container has a Site.
                string saveName = ((IComponent)o).Site.Name;
                if (String.Compare(saveName, uniqueName, true) == 0)
                {
                    num++;
                    uniqueName = name + num.ToString();
                    done = true;
                    break;
                }
            }
        }
        while (done);

        return uniqueName;
    }

    /// <summary>
    /// A break between current and next is refused when current is in openingPunctuation or next is
    /// in closingPunctuation.
    /// </summary>
    private static bool CanBreakBetween(char current, char next)
    {
        if (openingPunctuation.IndexOf(current) >= 0)
        {
            return false;
        }

        if (closingPunctuation.IndexOf(next) >= 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// True for Hangul Jamo, the range from CJK radicals through Hangul syllables, CJK
    /// compatibility ideographs, CJK compatibility forms, and halfwidth/fullwidth forms.
    /// </summary>
    private static bool IsEastAsianChar(char ch)
    {
        if (ch < 0x1100 || ch > 0x11FF)
        {
            if (ch < 0x2E80 || ch > 0xD7FF)
            {
                if (ch < 0xF900 || ch > 0xFAFF)
                {
                    if (ch < 0xFE30 || ch > 0xFE4F)
                    {
                        if (ch < 0xFF00 || ch > 0xFFEF)
                        {
                            return false;
                        }
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Splits a caption into two lines, trying every allowed break and keeping the one whose wider
    /// half, measured in its own style, is narrowest. Breaks are allowed after a space or a hyphen,
    /// and between characters only when one side is East Asian and the punctuation rules allow it.
    /// "New Item" gives "New" and "Item"; "Auto-Fit" gives "Auto-" and "Fit".
    /// </summary>
    internal static void SplitTextElements(Graphics g, string str, TextElement left, TextElement right)
    { 
        Style leftStyle = left.Style;
        Style rightStyle = right.Style;
        if (str == null)
        {
            str = String.Empty;
        }

        // A string with any space is treated as word-based, which turns off East Asian breaking so
        // it splits only after spaces or hyphens.
        bool loose = (str.IndexOf(' ') >= 0);
        // Missing styles or a single character leave the whole text on the first line.
        if (leftStyle == null || rightStyle == null || str.Length < 2)
        {
            left.Text = str;
            right.Text = String.Empty;
            return;
        }

        int min = int.MaxValue;
        int index = -1;
        bool eatSpace = false;

        char current = str[0];
        bool isFarEast = !loose && IsEastAsianChar(current);
        for (int i = 1; i < str.Length; i++)
        {
            char next = str[i];
            bool isNextFarEast = !loose && IsEastAsianChar(next);

            bool canBreak = true;
            switch (current)
            {
                case ' ':
                case '-':
                    break;
                default:
                    if (!(isFarEast || isNextFarEast) || CanBreakBetween(current, next) == false)
                    {
                        canBreak = false;
                    }
                    break;
            }

            if (canBreak)
            {
                // A break after a space drops that space from the left part; a hyphen stays with
                // the left part.
                string left1 = str.Substring(0, current == ' ' ? i - 1 : i);
                string right1 = str.Substring(i);


                int max = Math.Max(left.Measure(leftStyle, g, left1).Width, right.Measure(rightStyle, g, right1).Width);
                // Strict less-than keeps the earliest break when two give the same width.
                if (max < min)
                {
                    eatSpace = current == ' ';
                    min = max;
                    index = i;
                }
            }

            current = next;
            isFarEast = isNextFarEast;
        }

        if (index >= 0)
        {
            left.Text = str.Substring(0, eatSpace ? index - 1 : index);
            right.Text = str.Substring(index);
        }
        else
        {
            // With no break found, current holds the last character, and a trailing space is
            // trimmed, so "abc " becomes "abc".
            if (current == ' ')
            {
                str = str.Substring(0, str.Length - 1);
            }
            left.Text = str;
            right.Text = String.Empty;
        }
    }

    /// <summary>
    /// Removes accelerator markers. After each removal the scan skips the next character, so a
    /// doubled "&amp;&amp;" leaves one literal '&amp;': "Save &amp;As" gives "Save As" and
    /// "A&amp;&amp;B" gives "A&amp;B". Null gives an empty string.
    /// </summary>
    internal static string RemoveAccelerators(string text)
    {
        if (text == null)
        {
            return String.Empty;
        }
        int index = 0;
        while (index < text.Length)
        {
            int i = text.IndexOf('&', index);
            if (i < 0)
            {
                break;
            }

            text = text.Substring(0, i) + text.Substring(i + 1);
            index = i + 1;
        }
        return text;
    }

    /// <summary>
    /// Doubles every '&amp;' so text shows literally instead of marking an accelerator, e.g.
    /// "R&amp;D" gives "R&amp;&amp;D"; the index jumps past the inserted pair so it is not doubled
    /// again.
    /// </summary>
    internal static string EscapeAccelerators(string text)
    {
        if (text == null || text.Length == 0)
        {
            return String.Empty;
        }
        int index = 0;
        while (true)
        {
            int i = text.IndexOf('&', index);
            if (i < 0)
            {
                break;
            }
            text = text.Substring(0, i) + "&&" + text.Substring(i + 1);
            index = i + 2;
        }
        return text;
    }

    /// <summary>
    /// True when the window under the cursor is hwnd itself or reaches it by following GetParent
    /// upward; the walk ends at a null handle otherwise.
    /// </summary>
    internal static bool IsWindowOrChildUnderMouse(IntPtr hwnd)
    {
        IntPtr target = Win32.WindowFromPoint(new Win32.POINT(Cursor.Position));
        while (target != IntPtr.Zero && target != hwnd)
        {
            target = Win32.GetParent(target);
        }
        return target != IntPtr.Zero;
    }

    /// <summary>
    /// PreviousFocus is cleared as soon as it is read, so a stored control is restored at most
    /// once; it gets focus only if not disposed, visible and enabled.
    /// </summary>
    internal static bool RestoreFocus(IRibbonControl info)
    {
        var f = info.PreviousFocus;
        if (f != null)
        {
            info.PreviousFocus = null;
            if (!f.IsDisposed && f.Visible && f.Enabled)
            {
                f.Focus();
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Follows ActiveControl down through nested container controls to the innermost focused
    /// control; a container with no active control is returned itself.
    /// </summary>
    internal static Control GetActiveLeafControl(ContainerControl form)
    {
        var f = form.ActiveControl;
        if (f is ContainerControl contCtrl)
        {
            return GetActiveLeafControl(contCtrl);
        }
        return f ?? form;
    }

    internal static bool IsLeftMouseOver(Control control)
    {
        bool ret = false;
        // Needs the left button alone, since the test is equality with MouseButtons.Left.
        if (Control.MouseButtons == MouseButtons.Left
            && control.Visible)
        {
            Point pt = control.PointToClient(Control.MousePosition);
            // The bounds test includes Width and Height, so the point one past the right or bottom
            // edge still counts.
            if (pt.X >= 0 && pt.Y >= 0 && pt.X <= control.Width && pt.Y <= control.Height)
            {
                ret = true;
            }
        }
        return ret;
    }

    /// <summary>
    /// Compares the owning process of hWnd with that of the foreground window; true when they match
    /// or when there is no foreground window.
    /// </summary>
    internal static bool IsWindowInForegroundProcess(IntPtr hWnd)
    {
        bool ret = true;
        int pid = 0;
        Win32.GetWindowThreadProcessId(hWnd, ref pid);
        IntPtr aurrentApp = Win32.GetForegroundWindow();
        if (aurrentApp != IntPtr.Zero)
        {
            int hWndPid = 0;
            Win32.GetWindowThreadProcessId(aurrentApp, ref hWndPid);
            if (hWndPid != pid)
            {
                ret = false;
            }
        }

        return ret;
    }

    /// <summary>
    /// Before the handle exists only WindowState is available; afterwards the live WS_MAXIMIZE
    /// style bit of the window decides.
    /// </summary>
    internal static bool IsMaximized(Form form)
    {
        if (!form.IsHandleCreated)
        {
            return form.WindowState == FormWindowState.Maximized;
        }

        Win32.WINDOWINFO windowInfo = Win32.WINDOWINFO.CreateInitialized();
        Win32.GetWindowInfo(form.Handle, ref windowInfo);
        if ((windowInfo.dwStyle & Win32.WS_MAXIMIZE) == Win32.WS_MAXIMIZE)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Same approach as IsMaximized, using the WS_MINIMIZE style bit.
    /// </summary>
    internal static bool IsMinimized(Form form)
    {
        if (!form.IsHandleCreated)
        {
            return form.WindowState == FormWindowState.Minimized;
        }

        Win32.WINDOWINFO windowInfo = Win32.WINDOWINFO.CreateInitialized();
        Win32.GetWindowInfo(form.Handle, ref windowInfo);
        if ((windowInfo.dwStyle & Win32.WS_MINIMIZE) == Win32.WS_MINIMIZE)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Move all topmost windows above all nontopmost windows keep topmost windows order
    /// </summary>
    internal static void ReorderFormsByZOrder(Form[] windows)
    {
        const uint GW_HWNDFIRST = 0;
        const uint GW_HWNDNEXT = 2;
        const int HWND_TOPMOST = -1;
        const uint SWP_NOSIZE = 0x0001;
        const uint SWP_NOMOVE = 0x0002;
        const uint SWP_NOACTIVATE = 0x0010;
        const uint SWP_NOOWNERZORDER = 0x0200;

        IntPtr topHWnd = IntPtr.Zero;
        // The first visible form supplies a handle for GetWindow; if none is visible nothing is
        // reordered.
        for (int i = 0; i < windows.Length; i++)
        {
            var top = windows[i];
            if (top.Visible)
            {
                topHWnd = top.Handle;
                break;
            }
        }
        if (topHWnd != IntPtr.Zero)
        {
            // collect the forms in desktop z order, from the top down
            List<Form> ownerList = new List<Form>();
            topHWnd = Win32.GetWindow(topHWnd, GW_HWNDFIRST);
            while(topHWnd != IntPtr.Zero)
            {
                // Only forms from the array whose handles already exist are collected; other
                // windows in the chain are passed over.
                for (int i = 0; i < windows.Length; i++)
                {
                    var top = windows[i];
                    if (top.IsHandleCreated && top.Handle == topHWnd)
                    {
                        ownerList.Add(top);
                        break;
                    }
                }
                topHWnd = Win32.GetWindow(topHWnd, GW_HWNDNEXT);
            }

            // move topmost form above nontopmost
            for (int i = ownerList.Count - 1; i >= 0; --i)
            {
                var owner = ownerList[i];
                Win32.SetWindowPos(owner.Handle, (owner.TopMost ? new IntPtr(HWND_TOPMOST) : IntPtr.Zero),
                    0, 0, 0, 0, SWP_NOOWNERZORDER | SWP_NOACTIVATE | SWP_NOSIZE | SWP_NOMOVE);
            }
        }
    }

    internal static void ActivateOwnerForTooltip(Control owner, C1.Win.SuperTooltip.C1SuperTooltipBase toolTip)
    {
        // Does nothing unless the tooltip is in tracking mode. It then hides the tooltip and sends
        // WM_NCACTIVATE with a nonzero wParam to draw the owner form's frame as active when it is
        // not the active form. It also focuses the form when possible and repaints it if it allows
        // transparency.
        if (toolTip != null && toolTip.TrackingMode)
        {
            toolTip.Hide();

            var mainForm = owner.FindForm();
            if (mainForm != null && mainForm != Form.ActiveForm)
            {
                Win32.SendMessage(mainForm.Handle, Win32.WM_NCACTIVATE, (IntPtr)1, IntPtr.Zero);
            }

            if (mainForm != null && mainForm.CanFocus)
            {
                mainForm.Focus();
            }

            if (mainForm != null && mainForm.AllowTransparency)
            {
                mainForm.Invalidate();
            }
        }
    }
    /// <summary>
    /// Throws unconditionally despite the name; the caller does the comparison. Value, parameter
    /// name and bound are format arguments 0, 1 and 2 of the localized message.
    /// </summary>
    internal static void ThrowIfLessThanMinimum(string name, int x, int min)
    {
        throw new ArgumentException(string.Format(C1.Win.Ribbon.Localization.Strings.MiscStrings.MustBeGreaterOrEqual, x, name, min), name);
    }

    internal static void ThrowIfLessThanMinimumDecimal(string name, decimal x, decimal min)
    {
        throw new ArgumentException(string.Format(C1.Win.Ribbon.Localization.Strings.MiscStrings.MustBeGreaterOrEqual, x, name, min), name);
    }

    internal static void ThrowIfGreaterThanMaximum(string name, int x, int max)
    {
        throw new ArgumentException(string.Format(C1.Win.Ribbon.Localization.Strings.MiscStrings.MustBeLessOrEqual, x, name, max), name);
    }

    internal static void ThrowIfGreaterThanMaximumDecimal(string name, decimal x, decimal max)
    {
        throw new ArgumentException(string.Format(C1.Win.Ribbon.Localization.Strings.MiscStrings.MustBeLessOrEqual, x, name, max), name);
    }

    /// <summary>
    /// Also throws unconditionally, with the parameter name as the only format argument.
    /// </summary>
    internal static void ThrowIfNotPositive(string name)
    {
        throw new ArgumentException(string.Format(C1.Win.Ribbon.Localization.Strings.MiscStrings.ValueMustBePositive, name), name);
    }
    internal static double GetPerceivedBrightness(Color clr)
    {
        double colorValue;
        // Weighted sum done in integer arithmetic and truncated before becoming a double: white
        // gives 255, pure red (255,0,0) gives 76, mid gray (128,128,128) gives exactly 128.
        colorValue = (clr.R * 299 + clr.G * 587 + clr.B * 114) / 1000;
        return colorValue;
    }

    internal static bool IsLightColor(Color clr)
    {
        // An empty color counts as light.
        if (clr.IsEmpty)
        {
            return true;
        }
        double colorValue = GetPerceivedBrightness(clr);

        //refer: https://stackoverflow.com/questions/3942878/how-to-decide-font-color-in-white-or-black-depending-on-background-color
        //Yiq color space, y > 128 will use black text
        return colorValue > 128;
    }

    #endregion
}
