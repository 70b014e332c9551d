/*
 * Enumerates the installed TrueType and OpenType families through GDI once, keeping one FontEntry
 * per family and the tallest measured row, and exposes the names as a list, as standard values and
 * as an autocomplete source. A cache keyed first by rounded point size and then by dpi holds a row
 * height and an entry list for each slot. The constructor seeds the slot for the default scale at
 * system dpi, and EnsureSizedFontEntries adds other slots on demand without replacing any.
 * Symbol-charset families get a fallback label font, while BaseFont keeps their own face.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Util;
using Win32 = C1.Util.Win.Win32;

internal class FontCatalog
{
    private const byte DefaultCharset = 1;
    private const byte SymbolCharset = 2;
    private const uint DeviceOrTrueTypeFontType = 6;
    private const uint OpenTypeFlags = 0x00060000;

    /// <summary>
    /// Names found by enumeration, also used as the duplicate filter; afterwards it holds an extra
    /// empty name, so it is one longer than m_Fonts and is sorted by a different comparer.
    /// </summary>
    private List<string> _sortedFontFamilyList;
    private List<FontEntry> m_Fonts;
    private Dictionary<float, Dictionary<int, Tuple<int, List<FontEntry>>>> mSizedFonts;
    private readonly Style mLabelStyle;
    private readonly Style mSampleStyle;
    private readonly TypeConverter.StandardValuesCollection mValues;
    private readonly System.Windows.Forms.AutoCompleteStringCollection mSource;
    private readonly C1Icon mFontIcon;
    private readonly C1Icon mOpenFontIcon;
    /// <summary>
    /// Running maximum row height; it starts at zero and gets PickerDefaults.ItemSpacing added once
    /// after enumeration.
    /// </summary>
    private int m_FirstRowHeight;

    private Font _fallbackLabelFont;

    public FontCatalog()
    {
        _fallbackLabelFont = new Font(SystemFonts.DefaultFont.Name, PickerDefaults.DefaultFontScale);
        m_Fonts = new List<FontEntry>();
        mSource = new System.Windows.Forms.AutoCompleteStringCollection();

        _sortedFontFamilyList = new List<string>();
        this.EnumerateFonts(PickerDefaults.DefaultFontScale);     // pre-populate Font List just to get height of general font

        // The empty name is added only after enumeration, so it shows in FontNames, StandardValues
        // and AutoCompleteNames but has no FontEntry.
        _sortedFontFamilyList.Add("");
        _sortedFontFamilyList.Sort();
        mValues = new TypeConverter.StandardValuesCollection(_sortedFontFamilyList);

        foreach (string s in _sortedFontFamilyList)
        {
            mSource.Add(s);
        }

        m_Fonts.Sort(new FontNameComparer());

        // Font item heights cache
        mSizedFonts = new Dictionary<float, Dictionary<int, Tuple<int, List<FontEntry>>>>();
        var dict = new Dictionary<int, Tuple<int, List<FontEntry>>>();

        //set margin for font height so they don't touch
        m_FirstRowHeight += PickerDefaults.ItemSpacing;

        // Populate cache with default system dpi sizes
        dict.Add(DpiHelper.SystemDpi, Tuple.Create(m_FirstRowHeight, m_Fonts));
        // Rounded to PickerDefaults.ColumnCount decimals exactly as EnsureSizedFontEntries rounds
        // its size, so that method finds this seeded slot, which holds m_Fonts itself rather than
        // a copy.
        mSizedFonts.Add((float)Math.Round(PickerDefaults.DefaultFontScale, PickerDefaults.ColumnCount), dict);

        mLabelStyle = new Style
        {
            WordWrap = false,
            FontPadding = false,
            ImageAlignment = ImageAlignment.CenterCenter,
            VerticalAlignment = Alignment.Center,
            ImageScaling = ImageScaling.Scale
        };

        mSampleStyle = new Style
        {
            WordWrap = false,
            FontPadding = false,
            HorizontalAlignment = Alignment.Center,
            VerticalAlignment = Alignment.Center
        };

        mFontIcon = new C1PathIcon
        {
            Data = C1IconTemplate.TrueTypeFont,
            Size = PickerDefaults.ThumbnailSize,
            Padding = PickerDefaults.DefaultPadding,
            AllowSmoothing = true
        };

        mOpenFontIcon = new C1PathIcon
        {
            Data = C1IconTemplate.OpenTypeFont,
            Size = PickerDefaults.ThumbnailSize,
            Padding = PickerDefaults.DefaultPadding,
            AllowSmoothing = true
        };
    }

    public List<string> FontNames
    {
        get { return _sortedFontFamilyList; }
        private set { _sortedFontFamilyList = value; }
    }

    public List<FontEntry> FontEntries
    {
        get { return m_Fonts; }
        private set { m_Fonts = value; }
    }

    public Dictionary<float, Dictionary<int, Tuple<int, List<FontEntry>>>> SizedFontEntries
    {
        get { return mSizedFonts; }
        private set { mSizedFonts = value; }
    }

    public Style ItemStyle
    {
        get { return mLabelStyle; }
    }

    public Style CaptionStyle
    {
        get { return mSampleStyle; }
    }

    public TypeConverter.StandardValuesCollection StandardValues
    {
        get { return mValues; }
    }

    public System.Windows.Forms.AutoCompleteStringCollection AutoCompleteNames
    {
        get { return mSource; }
    }

    public C1Icon TrueTypeIcon
    {
        get { return mFontIcon; }
    }

    public C1Icon OpenTypeIcon
    {
        get { return mOpenFontIcon; }
    }

    public int MaxItemHeight
    {
        get { return m_FirstRowHeight; }
        private set { m_FirstRowHeight = value; }
    }

    /// <summary>
    /// Enumerates every family on the screen's device context; OnEnumFontFamily filters and
    /// measures each report.
    /// </summary>
    private void EnumerateFonts(float minFontLabelSizeInPoints)
    {
        using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
        {
            IntPtr hdc = g.GetHdc();

            Win32.LOGFONT lf = new Win32.LOGFONT
            {
                lfFaceName = null,
                lfCharSet = DefaultCharset,
            };
            //pre-populate Font List just to get height of list - enumerate all fonts
            Win32.EnumFontFamiliesEx(hdc, lf, new Win32.EnumFontExDelegate2(this.OnEnumFontFamily), IntPtr.Zero, 0);
            // The device context must be released before the Graphics is disposed at the end of
            // the using block.
            g.ReleaseHdc();
        }
    }

    /// <summary>
    /// GDI calls this once per reported face and charset, so a family can arrive several times;
    /// only the first report that passes the filter creates an entry, and the charset of that
    /// report decides IsSymbol.
    /// </summary>
    private int OnEnumFontFamily(ref Win32.ENUMLOGFONTEX lpelfe, ref Win32.NEWTEXTMETRICEX lpntme, uint FontType, int lParam)
    {
        string fontName = lpelfe.elfLogFont.lfFaceName;

        // Vertical fonts are listed under the name of their horizontal counterpart
        if (fontName.StartsWith("@"))
            fontName = fontName.Substring(1);

        if (_sortedFontFamilyList.IndexOf(fontName) == -1 // exclude duplicated ones
            && (FontType & DeviceOrTrueTypeFontType) != 0 // only TrueType and OpenType
            )
        {
            FontEntry m_Font = new FontEntry(fontName, PickerDefaults.DefaultFontScale);

            // Category serves only as a two-way marker: Descending when any OpenTypeFlags bit is
            // set in ntmFlags, otherwise Ascending.
            if ((lpntme.ntmTm.ntmFlags & OpenTypeFlags) != 0)
                m_Font.Category = ListSortMode.Descending;
            else
                m_Font.Category = ListSortMode.Ascending;

            // Measured before a symbol font is swapped out, so SymbolWidth and the row height
            // reflect the family's own face.
            Size sz = TextRenderer.MeasureText(PickerDefaults.OpaqueValue, m_Font.Font);
            m_Font.InternalLeading = lpntme.ntmTm.tmInternalLeading;

            if (lpelfe.elfLogFont.lfCharSet == SymbolCharset)
            {
                m_Font.IsSymbol = true;
                m_Font.SymbolWidth = sz.Width;
                m_Font.BaseFont = m_Font.Font;
                // The name is then drawn in the shared fallback font, while BaseFont keeps the
                // symbol face for the preview sample.
                m_Font.Font = _fallbackLabelFont;
            }

            _sortedFontFamilyList.Add(fontName);
            m_Fonts.Add(m_Font);

            // Example: a measured height of 20 with internal leading 3 gives 17, which is kept
            // only if it exceeds the running maximum.
            m_FirstRowHeight = Math.Max(sz.Height - m_Font.InternalLeading, m_FirstRowHeight);       //item height set to height of largest font
        }

        return 1;
    }

    /// <summary>
    /// Builds the font entries and the row height for the given font size and dpi and caches them.
    /// </summary>
    /// <param name="fontSize">the font size in points</param>
    /// <param name="dpi">the dpi at which the fonts are measured, can be different from the system dpi</param>
    public void EnsureSizedFontEntries(float fontSize, int dpi)
    {
        float factor = (float)dpi / DpiHelper.SystemDpi;

        fontSize = (float)Math.Round(fontSize, PickerDefaults.ColumnCount);
        // Rescales InternalLeading, which was measured at the default scale; for example, a
        // request at twice the default scale gives s = 2, so a leading of 3 becomes a shift of 6.
        float s = fontSize / PickerDefaults.DefaultFontScale;      //scale factor
        // Only make sure cache with the given dpi
        if (!mSizedFonts.ContainsKey(fontSize))
            mSizedFonts.Add(fontSize, new Dictionary<int, Tuple<int, List<FontEntry>>>());

        // Each size and dpi pair is built at most once; an existing slot, the seeded one included,
        // is left untouched.
        if (mSizedFonts[fontSize].ContainsKey(dpi))
            return;

        var firstRowHeight = 0;
        var tempGeneralFontHeight = 0;
        var tempLabelShift = 0;
        Size textSize;

        List<FontEntry> fonts = new List<FontEntry>();

        foreach (var m_Font in m_Fonts)
        {
            // Sized at factor × fontSize points: if SystemDpi is 96, a 9-point request at 144 dpi
            // gives factor 1.5 and a 13.5-point font.
            FontEntry tmpitem = new FontEntry(m_Font.Name, factor * fontSize);

            // Line spacing taken from design units; with a line-spacing to em-height ratio of 1.2,
            // 13.5 × 1.2 = 16.2, which rounds up to 17.
            tempGeneralFontHeight = (int)Math.Ceiling(factor * fontSize * tmpitem.Font.FontFamily.GetLineSpacing(System.Drawing.FontStyle.Regular) / tmpitem.Font.FontFamily.GetEmHeight(System.Drawing.FontStyle.Regular));
            firstRowHeight = Math.Max(firstRowHeight, tempGeneralFontHeight);
            textSize = TextRenderer.MeasureText(PickerDefaults.OpaqueValue, tmpitem.Font);

            // Internal leading is likely to change very slightly at different sizes
            // Avoid weird appearances when drawing text, create an offset to draw text
            tempLabelShift = (int)Math.Ceiling(m_Font.InternalLeading * s);
            // The row must also fit the measured sample minus its scaled leading; the larger of
            // the two estimates wins across all entries.
            firstRowHeight = Math.Max(firstRowHeight, textSize.Height - tempLabelShift);

            if (m_Font.IsSymbol)
            {
                tmpitem.IsSymbol = true;
                tmpitem.SymbolWidth = textSize.Width;
                tmpitem.BaseFont = tmpitem.Font;

                // This label font uses fontSize points without the dpi factor, and it is a new
                // Font for each symbol entry rather than the shared fallback.
                tmpitem.Font = new Font(SystemFonts.DefaultFont.Name, fontSize);
            }

            // Entries keep the order of m_Fonts, so every cached list has the same ordering.
            fonts.Add(tmpitem);
        }
        //set margin for font height so they don't touch
        firstRowHeight += (int)Math.Ceiling((float)PickerDefaults.ItemSpacing * factor);
        // Add to cache
        mSizedFonts[fontSize].Add(dpi, Tuple.Create(firstRowHeight, fonts));
    }

    private class FontNameComparer : IComparer<FontEntry>
    {
        public int Compare(FontEntry a, FontEntry b)
        {
            // Case-sensitive, culture-invariant comparison of family names.
            return String.Compare(a.Name, b.Name, false, System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// One family: Font is the label font; for symbol families, BaseFont holds the symbol face and
    /// SymbolWidth its measured sample width.
    /// </summary>
    internal class FontEntry
    {
        private Font _labelFont;
        private readonly string _fontFamilyName;
        private ListSortMode _fontIcon;
        private bool _isCharsetValid;
        private int _sampleWidth;
        private Font _sampleFont;
        private int _sampleShift;

        public Font Font
        {
            get { return _labelFont; }
            set { _labelFont = value; }
        }

        public string Name
        {
            get { return _fontFamilyName; }
        }

        public ListSortMode Category
        {
            get { return _fontIcon; }
            set { _fontIcon = value; }
        }

        public bool IsSymbol
        {
            get { return _isCharsetValid; }
            set { _isCharsetValid = value; }
        }

        public int SymbolWidth
        {
            get { return _sampleWidth; }
            set { _sampleWidth = value; }
        }

        public Font BaseFont
        {
            get { return _sampleFont; }
            set { _sampleFont = value; }
        }

        public int InternalLeading
        {
            get { return _sampleShift; }
            set { _sampleShift = value; }
        }

        /// <summary>
        /// em is the size in points, the default unit of this Font constructor.
        /// </summary>
        public FontEntry(string fontFamilyName, float em)
        {
            _fontFamilyName = fontFamilyName;
            Font = new Font(fontFamilyName, em);
        }
    }
}
