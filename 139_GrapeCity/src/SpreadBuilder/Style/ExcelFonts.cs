/*
 * Keeps a table of fonts that callers refer to by list index, plus a table that pairs
 * number-format strings with numeric ids. Init seeds six default fonts, and it must run before any
 * other call, because every method reads the list by index. Each Trans_ method takes an existing
 * font index and one wanted attribute. It returns that same index when nothing changes; otherwise
 * it clones the font, changes the copy, reuses the first equal entry found through ExcelFont
 * equality, or appends the copy. NumberFormats finds or creates an id for a format string, giving
 * new strings ids counting up from 164.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.SpreadBuilder.Style
{
    internal class ExcelFonts
    {
        //data member
        List<ExcelFont> m_xlFonts = new List<ExcelFont>(6);
        /// <summary>
        /// Init puts this name in slot 4, so that slot differs from the Arial defaults and a lookup
        /// for a plain Arial font never lands on it.
        /// </summary>
        public const string UNUSEDFONTNAME = "XXXXXXXXXXUnused";
        public ExcelFonts()
        {
        }
        /// <summary>
        /// Clears the table and inserts six entries at 0 through 5: Arial, height 200 (10 points by
        /// get_FontSize), weight 400, colour index 32767. Only slot 4 differs, by face name. Slots
        /// 0–3 and 5 are equal to each other, so FindItem maps any font equal to them to index 0.
        /// </summary>
        public void Init()
        {
            m_xlFonts.Clear();
            string sDefaultFont = "Arial";
            ushort defaultHeight = 200;
            ExcelFont xfont =
            new ExcelFont
            {
                underlineStyle = 0,//underline none
                bShadow = false,
                bOutline = false,
                colorIndex = 32767,
                superSubscript = 0,
                lfHeight = defaultHeight,
                lfWeight = 400,
                lfFaceName = sDefaultFont
            };

            this.m_xlFonts.Insert(0, xfont);

            xfont =
            new ExcelFont
            {
                underlineStyle = 0,//underline none
                bShadow = false,
                bOutline = false,
                colorIndex = 32767,
                superSubscript = 0,
                lfHeight = defaultHeight,
                lfWeight = 400,
                lfFaceName = sDefaultFont
            };

            this.m_xlFonts.Insert(1, xfont);

            xfont =
            new ExcelFont
            {
                underlineStyle = 0,//underline none
                bShadow = false,
                bOutline = false,
                colorIndex = 32767,
                superSubscript = 0,
                lfHeight = defaultHeight,
                lfWeight = 400,
                lfFaceName = sDefaultFont
            };

            this.m_xlFonts.Insert(2, xfont);
            xfont =
            new ExcelFont
            {
                underlineStyle = 0,//underline none
                bShadow = false,
                bOutline = false,
                colorIndex = 32767,
                superSubscript = 0,
                lfHeight = defaultHeight,
                lfWeight = 400,
                lfFaceName = sDefaultFont
            };
            this.m_xlFonts.Insert(3, xfont);

            xfont =
            new ExcelFont
            {
                underlineStyle = 0,//underline none
                bShadow = false,
                bOutline = false,
                colorIndex = 32767,
                superSubscript = 0,
                lfHeight = defaultHeight,
                lfWeight = 400,
                lfFaceName = UNUSEDFONTNAME // an undefined font name
            };
            this.m_xlFonts.Insert(4, xfont);

            xfont =
              new ExcelFont
              {
                  underlineStyle = 0,//underline none
                  bShadow = false,
                  bOutline = false,
                  colorIndex = 32767,
                  superSubscript = 0,
                  lfHeight = defaultHeight,
                  lfWeight = 400,
                  lfFaceName = sDefaultFont
              };
            this.m_xlFonts.Insert(5, xfont);
        }

        /// <summary>
        /// Returns the live list, not a copy. Changes made through it change what every index
        /// lookup here sees.
        /// </summary>
        internal List<ExcelFont> Items
        {
            get { return m_xlFonts; }
        }
        /// <summary>
        /// Like every accessor here, this throws ArgumentOutOfRangeException from the list indexer
        /// when fontIndex is at or beyond Items.Count.
        /// </summary>
        internal ushort GetColorIndex(ushort fontIndex)
        {
            ExcelFont cf = m_xlFonts[fontIndex];
            return cf.colorIndex;
        }
        /// <summary>
        /// Finds the index of a font identical to fontIndex except for its colour. Example after
        /// Init: font 0 asked for colour 10 is cloned with 10, FindItem finds no match, so the
        /// clone is appended at 6 and 6 is returned. A repeat call then finds 6. These are the same
        /// steps as MapFont, written inline.
        /// </summary>
        internal ushort Trans_ColorIndex(ushort fontIndex, ushort colorIndex)
        {
            ExcelFont sourceFont = m_xlFonts[fontIndex];

            // The early return keeps the caller's index even if an equal font sits at a lower
            // index.
            if (sourceFont.colorIndex == colorIndex)
            {
                return fontIndex;
            }

            ExcelFont targetFont = sourceFont.Clone();
            targetFont.colorIndex = colorIndex;

            int matchIdx = FindItem(targetFont);

            if (matchIdx != -1)
            {
                return (ushort)matchIdx;
            }
            sourceFont = targetFont.Clone();
            m_xlFonts.Add(sourceFont); //add to a new font
            return (ushort)(m_xlFonts.Count - 1);
        }

        /// <summary>
        /// newName must not be null, because Equals is called on it. The comparison is ordinal and
        /// case-sensitive, so "arial" counts as a change from "Arial".
        /// </summary>
        internal ushort Trans_FontName(ushort fontIndex, string newName)
        {
            ExcelFont sourceFont = m_xlFonts[fontIndex];
            if (newName.Equals(sourceFont.lfFaceName))
            {
                return fontIndex;
            }

            ExcelFont targetFont = sourceFont.Clone();
            targetFont.lfFaceName = newName;
            return MapFont(targetFont);

        }

        /// <summary>
        /// Shared tail of the Trans_ methods. The lowest index holding an equal font wins;
        /// otherwise a copy is appended and its index is returned. The ushort casts assume the
        /// table stays below 65536 entries.
        /// </summary>
        private ushort MapFont(ExcelFont pFont)
        {
            int iMatch;
            iMatch = FindItem(pFont);
            if (iMatch != -1)
            {
                return (ushort)iMatch;
            }

            ExcelFont fontSrc;
            fontSrc = pFont.Clone();
            m_xlFonts.Add(fontSrc); //add to a new font

            return (ushort)(m_xlFonts.Count - 1);
        }
        internal string get_FontName(ushort fontIndex)
        {
            ExcelFont cf = m_xlFonts[fontIndex];
            return cf.lfFaceName;
        }

        /// <summary>
        /// Bold maps to weight 700 and not-bold to 400, so any other weight is replaced. Example: a
        /// 400-weight font with flag true is cloned at 700 and passed to MapFont.
        /// </summary>
        internal ushort Trans_FontBold(ushort fontIndex, bool flag)
        {
            ExcelFont sourceFont = m_xlFonts[fontIndex];
            ushort weight;
            if (flag)
            {
                weight = 700;
            }
            else
            {
                weight = 400;
            }

            if (sourceFont.lfWeight.Equals(weight))
            {
                return fontIndex;
            }

            ExcelFont targetFont = sourceFont.Clone();
            targetFont.lfWeight = weight;
            return MapFont(targetFont);
        }

        /// <summary>
        /// Only a weight of exactly 700 reads as bold; a weight such as 600 returns false.
        /// </summary>
        internal bool get_FontBold(ushort fontIndex)
        {
            ExcelFont font = m_xlFonts[fontIndex];
            return font.lfWeight.Equals((ushort)700);
        }

        /// <summary>
        /// Same find-or-append pattern as the other Trans_ methods, applied to lfStrikeOut.
        /// </summary>
        internal ushort Trans_FontStrikeOut(ushort fontIndex, bool flag)
        {
            ExcelFont sourceFont = m_xlFonts[fontIndex];
            if (sourceFont.lfStrikeOut.Equals(flag))
            {
                return fontIndex;
            }

            ExcelFont targetFont = sourceFont.Clone();
            targetFont.lfStrikeOut = flag;
            return MapFont(targetFont);
        }
        internal bool get_FontStrikeOut(ushort fontIndex)
        {
            ExcelFont font = m_xlFonts[fontIndex];
            return font.lfStrikeOut;
        }
        internal ushort Trans_FontItalic(ushort fontIndex, bool flag)
        {
            ExcelFont sourceFont = m_xlFonts[fontIndex];
            if (sourceFont.lfItalic.Equals(flag))
            {
                return fontIndex;
            }

            ExcelFont targetFont = sourceFont.Clone();
            targetFont.lfItalic = flag;
            return MapFont(targetFont);
        }
        internal bool get_FontItalic(ushort fontIndex)
        {
            ExcelFont font = m_xlFonts[fontIndex];
            return font.lfItalic;
        }
        /// <summary>
        /// Points are stored in twentieths: val / 0.05 is truncated toward zero, so 10 gives 200,
        /// and a 10-point request on a default font returns fontIndex unchanged. For results
        /// outside 0..65535, the ushort cast keeps only the low 16 bits.
        /// </summary>
        internal ushort Trans_FontSize(ushort fontIndex, double val)
        {
            ExcelFont sourceFont;

            int fontIntSize = (int)(val / 0.05);
            sourceFont = m_xlFonts[fontIndex];
            if (sourceFont.lfHeight == fontIntSize)
            {
                return fontIndex;
            }

            ExcelFont targetFont = sourceFont.Clone();
            targetFont.lfHeight = (ushort)fontIntSize;
            return MapFont(targetFont);
        }
        /// <summary>
        /// Inverse of the scaling in Trans_FontSize: a height of 200 gives 10.0.
        /// </summary>
        internal double get_FontSize(ushort fontIndex)
        {
            ExcelFont font = m_xlFonts[fontIndex];
            double fSize;
            fSize = 0.05 * font.lfHeight;
            return fSize;
        }

        /// <summary>
        /// The enum's numeric value is stored as a byte in underlineStyle; get_FontUnderlineStyle
        /// casts it back.
        /// </summary>
        internal ushort Trans_FontUnderlineStyle(ushort fontIndex, FontUnderlineStyles style)
        {
            ExcelFont sourceFont = m_xlFonts[fontIndex];

            byte underline = (byte)style;
            if (underline == sourceFont.underlineStyle)
            {
                return fontIndex;
            }

            ExcelFont targetFont = sourceFont.Clone();
            targetFont.underlineStyle = underline;
            return MapFont(targetFont);
        }
        internal FontUnderlineStyles get_FontUnderlineStyle(ushort fontIndex)
        {
            ExcelFont font = m_xlFonts[fontIndex];
            return (FontUnderlineStyles)font.underlineStyle;
        }
        /// <summary>
        /// Scans linearly from index 0 using ExcelFont.Equals, so the first equal entry wins and -1
        /// means no match. After Init, a font equal to the defaults maps to 0, never to 1, 2, 3 or
        /// 5.
        /// </summary>
        int FindItem(ExcelFont pFind)
        {
            ushort i;
            ushort size = (ushort)m_xlFonts.Count;
            for (i = 0; i < size; i++)
            {
                if (m_xlFonts[i].Equals(pFind))
                    break;
            }
            if (i != size)
            {
                return i;
            }
            return -1;
        }
    }
    /// <summary>
    /// A value object: two instances count as the same font when all eleven fields match. This is
    /// what lets the table reuse entries instead of growing.
    /// </summary>
    internal class ExcelFont
    {
        public byte underlineStyle = 0;
        public bool bShadow = false;
        public bool bOutline = false;
        public ushort colorIndex;     //color of cell
        public ushort superSubscript = 0;
        public ushort lfHeight = 0;    //text height
        public ushort lfWeight = 0;   //weight of font   
        public ushort lfCharSet;       //The character set of the font-face.     
        public string lfFaceName = null;  //font name
        public bool lfItalic = false;    //italic specified
        public bool lfStrikeOut = false;  //strikeout specified 

        /// <summary>
        /// Copies all eleven fields. The face name string is immutable, so changing the copy never
        /// affects the source.
        /// </summary>
        public ExcelFont Clone()
        {
            return new ExcelFont
            {
                underlineStyle = this.underlineStyle,
                bShadow = this.bShadow,
                bOutline = this.bOutline,
                colorIndex = this.colorIndex,
                superSubscript = this.superSubscript,
                lfHeight = this.lfHeight,
                lfWeight = this.lfWeight,
                lfCharSet = this.lfCharSet,
                lfFaceName = this.lfFaceName,
                lfItalic = this.lfItalic,
                lfStrikeOut = this.lfStrikeOut
            };
        }
        /// <summary>
        /// An argument that is not an ExcelFont becomes null after the cast, and the typed Equals
        /// returns false for it.
        /// </summary>
        public override bool Equals(object obj)
        {
            return this.Equals(obj as ExcelFont);
        }
        /// <summary>
        /// A null on the left is handled here; a null on the right reaches Equals, which returns
        /// false.
        /// </summary>
        public static bool operator ==(ExcelFont valA, ExcelFont valB)
        {
            if ((object)valA == null)
            {
                if ((object)valB == null)
                    return true;
                return false;
            }            
  
            return valA.Equals(valB);
        }

        public static bool operator !=(ExcelFont valA, ExcelFont valB)
        {
            return !(valA == valB);
        }
        /// <summary>
        /// XORs every field that Equals compares, so equal fonts hash equal. It throws if
        /// lfFaceName is null.
        /// </summary>
        public override int GetHashCode()
        {
            return ((int)underlineStyle) ^ ((int)bShadow.GetHashCode()) ^ ((int)bOutline.GetHashCode()) ^ colorIndex ^ superSubscript ^ lfHeight ^ lfWeight ^ lfCharSet ^ lfFaceName.GetHashCode() ^ lfItalic.GetHashCode() ^ lfStrikeOut.GetHashCode();
        }

        /// <summary>
        /// Compares the face name first, calling Equals on other.lfFaceName, so the other font's
        /// name must be non-null. The name comparison is ordinal and case-sensitive. Any single
        /// differing field, lfCharSet included, makes the fonts unequal.
        /// </summary>
        public bool Equals(ExcelFont other)
        {
            if ((object)other == null)
                return false;

            if ((object)this == other)
                return true;

            if (!( other.lfFaceName).Equals(this.lfFaceName))
            {
                return false;
            }

            if (!( other.lfHeight).Equals(this.lfHeight))
            {
                return false;
            }

            if (!( other.lfWeight).Equals(this.lfWeight))
            {
                return false;
            }

            if (!( other.lfItalic).Equals(this.lfItalic))
            {
                return false;
            }

            if (!( other.underlineStyle).Equals(this.underlineStyle))
            {
                return false;
            }

            if (!( other.bShadow).Equals(this.bShadow))
            {
                return false;
            }

            if (!( other.bOutline).Equals(this.bOutline))
            {
                return false;
            }

            if (!( other.colorIndex).Equals(this.colorIndex))
            {
                return false;
            }

            if (!( other.lfStrikeOut).Equals(this.lfStrikeOut))
            {
                return false;
            }

            if (!( other.superSubscript).Equals(this.superSubscript))
            {
                return false;
            }

            if (!( other.lfCharSet).Equals(this.lfCharSet))
            {
                return false;
            }

            return true;
        }

    }

    /// <summary>
    /// NumberFormat在excel的存储类
    /// </summary>
    internal class NumberFormats
    {
        /// <summary>
        /// Equals the number of pairs Init adds, and Add relies on it to number custom formats.
        /// m_formatStrings and m_ids are parallel: position i in one belongs to position i in the
        /// other.
        /// </summary>
        internal const int BUILTINFORMATCOUNT = 8;
        List<string> m_formatStrings = new List<string>(10);
        List<ushort> m_ids = new List<ushort>(10); //对应每种format字符串的id值
        public NumberFormats()
        {
        }
        /// <summary>
        /// Exposes the live list; anything added through it must also go into Ids at the same
        /// position to keep the pairs aligned.
        /// </summary>
        public List<string> FormatStrings
        {
            get { return m_formatStrings; }
        }
        public List<ushort> Ids
        {
            get { return m_ids; }
        }
        public int Count { get { return m_formatStrings.Count; } }

        /// <summary>
        /// Resets to the eight built-in pairs. The ids are not in list order (42 before 41, 44
        /// before 43), so lookups must go through m_ids rather than by position.
        /// </summary>
        public void Init()
        {
            m_formatStrings.Clear();
            m_ids.Clear();
            m_formatStrings.Add("($#,##0_);($#,##0)");
            m_ids.Add(5);

            m_formatStrings.Add("($#,##0_);[Red]($#,##0)");
            m_ids.Add(6);

            m_formatStrings.Add("($#,##0.00_);($#,##0.00)");
            m_ids.Add(7);

            m_formatStrings.Add("($#,##0.00_);[Red]($#,##0.00)");
            m_ids.Add(8);

            m_formatStrings.Add("_($* #,##0_);_($* (#,##0);_($* \"-\"_);_(@_)");
            m_ids.Add(42);

            m_formatStrings.Add("_(* #,##0_);_(* (#,##0);_(* \"-\"_);_(@_)");
            m_ids.Add(41);

            m_formatStrings.Add("_($* #,##0.00_);_($* (#,##0.00);_($* \"-\"??_);_(@_)");
            m_ids.Add(44);

            m_formatStrings.Add("_(* #,##0.00_);_(* (#,##0.00);_(* \"-\"??_);_(@_)");
            m_ids.Add(43);
        }

        /// <summary>
        /// Duplicates are not checked here. After Init, the first custom string is entry 9, so id =
        /// 164 + (9 - 8 - 1) = 164, and the next is 165. Without Init, the ids fall below 164 (the
        /// first would be 156).
        /// </summary>
        public int Add(string sNumberFormat)
        {
            this.m_formatStrings.Add(sNumberFormat);
            ushort id = (ushort)(164 + (this.m_formatStrings.Count - BUILTINFORMATCOUNT - 1));
            this.m_ids.Add(id);
            return id;
        }

        /// <summary>
        /// Linear search by id; returns null for any id not stored, including the 0 and 1 that
        /// GetIdFromFormat returns without storing.
        /// </summary>
        public string GetFormatById(ushort ifmt)
        {
            for (int i = 0; i < m_ids.Count; ++i)
            {
                if (m_ids[i] == ifmt)
                {
                    return m_formatStrings[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Null is treated as the empty string. The search runs from the end, so the most recently
        /// added duplicate wins. Only when nothing matches does "0" give 1 and "" give 0; any other
        /// string goes through Add. Example after Init: "0.0%" gets 164, and a repeat call finds it
        /// and returns 164 again.
        /// </summary>
        public ushort GetIdFromFormat(string sNumberFormat)
        {
            int count = this.m_formatStrings.Count;

            int i;
            string temp = "";
            if (sNumberFormat == null) sNumberFormat = "";
            for (i = count - 1; i >= 0; i--)
            {
                temp = m_formatStrings[i];
                if (string.Equals(sNumberFormat, temp))
                {
                    break;
                }
            }

            if (i != -1)
            {
                return m_ids[i];
            }
            if (sNumberFormat == "0")
            {
                //return General
                return 1;
            }
            if (sNumberFormat == "")
            {
                return 0;
            }
            return (ushort)(this.Add(sNumberFormat));
        }
    }
}
