/*
 * Gives cell formatting a hashable identity by recording the indexes of its font, fill and border
 * entries in a StyleSheet, together with alignment, protection and a set of flags. CellXfKey and
 * CellStyleKey each copy themselves, hash every field and test equality field by field. Both
 * compare alignment and protection by value rather than by reference. Both also resolve against a
 * StyleSheet: they look up each index, clone the entry found and put it in a new CellFormat3, so
 * the sheet's collections must already hold entries at those indexes. CellStyleKey can be narrowed
 * into a CellXfKey with all six apply flags set. FontDescriptor holds a font's name, size, style
 * and measured widths, and prints them as text.
 */
using System;

namespace GrapeCity.Documents.Excel
{
    internal struct CellXfKey
    {
        private int xfIndex;
        /// <summary>
        /// BuildRecord uses FontId, FillId and BorderId as indexes into the StyleSheet collections
        /// CellStyles, RowStyles2 and ColumnStyles2, in that order.
        /// </summary>
        public int FontId;
        public int FillId;
        public int BorderId;
        /// <summary>
        /// Optional alignment; when null, BuildRecord never assigns the format's Alignment, and
        /// Clone2 leaves the copy's field null as well.
        /// </summary>
        public CellAlignment2 Extensions;
        public CellProtection Protection;
        /// <summary>
        /// Every flag below takes part in both GetHashCode and IsSameAs, so two keys that differ in
        /// a single flag are distinct keys.
        /// </summary>
        public bool ApplyFont;
        public bool ApplyBorder;
        public bool ApplyFill;
        public bool ApplyNumberFormat;
        public bool ApplyAlignment;
        public bool ApplyProtection;
        /// <summary>
        /// QuotePrefix and ShowPivotButton affect equality and hashing only, because BuildRecord
        /// does not read them.
        /// </summary>
        public bool QuotePrefix;
        public bool ShowPivotButton;

        public int XfIndex { get { return xfIndex; } set { xfIndex = value; } }

        /// <summary>
        /// Each call returns a new FormatRecord built from clones of the sheet's entries, so
        /// changes made to the result do not go through to the StyleSheet collections.
        /// </summary>
        public FormatRecord Resolve(StyleSheet styleSheet)
        {
            return this.BuildRecord(styleSheet);
        }

        /// <summary>
        /// Any object that is not a boxed CellXfKey, including null, compares unequal; otherwise
        /// the comparison is handed to IsSameAs.
        /// </summary>
        public override bool Equals(object other)
        {
            return other is CellXfKey && this.IsSameAs((CellXfKey)other);
        }

        /// <summary>
        /// Copies every field one by one; the alignment object goes through its own Clone so the
        /// copy does not hold the same Extensions reference.
        /// </summary>
        public CellXfKey Clone2()
        {
            CellXfKey copy;
            copy = default(CellXfKey);
            copy.XfIndex = XfIndex;
            copy.FontId = FontId;
            copy.FillId = FillId;
            copy.BorderId = BorderId;

            if (Extensions != null)
            {
                copy.Extensions = Extensions.Clone();
            };

            copy.Protection = Protection;
            copy.ApplyFont = ApplyFont;
            copy.ApplyBorder = ApplyBorder;
            copy.ApplyFill = ApplyFill;
            copy.ApplyNumberFormat = ApplyNumberFormat;
            copy.ApplyAlignment = ApplyAlignment;
            copy.ApplyProtection = ApplyProtection;
            copy.QuotePrefix = QuotePrefix;
            copy.ShowPivotButton = ShowPivotButton;

            return copy;
        }

        /// <summary>
        /// Looks up the font, fill and border by their ids and the number-format code by XfIndex.
        /// Protection is assigned as is, and alignment only when present. ApplyDefaults runs last
        /// so that it sees the format with every part in place.
        /// </summary>
        private FormatRecord BuildRecord(StyleSheet styleSheet)
        {
            CellFormat3 format = new CellFormat3();
            format.Font = styleSheet.CellStyles[FontId].Clone();
            format.Fill = styleSheet.RowStyles2[FillId].Clone();
            format.FormatCode = styleSheet.NumberFormats[XfIndex].FormatCode;
            format.Border = styleSheet.ColumnStyles2[BorderId].Clone();
            format.Protection = Protection;

            if (Extensions != null)
            {
                format.Alignment = Extensions.Clone();
            };

            format.ApplyDefaults();

            return new FormatRecord()
            {
                Format = format,
                ApplyNumberFormat = this.ApplyAlignment,
                ApplyFont = this.ApplyNumberFormat,
                ApplyFill = this.ApplyBorder,
                ApplyBorder = this.ApplyFont,
                ApplyAlignment = this.ApplyFill,
                ApplyProtection = this.ApplyProtection
            };
        }

        /// <summary>
        /// Polynomial hash seeded with 17 and multiplied by 31 at each field. Example: with XfIndex
        /// 2 and FontId 1 the first steps give 31*17+2 = 529, then 31*529+1 = 16400. C# integer
        /// arithmetic is unchecked by default, so large values wrap instead of throwing. Keys that
        /// IsSameAs treats as equal must produce equal hashes here, which requires
        /// Extensions.GetHashCode to agree with CompareValues.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = 17;
            hash = (31 * hash) + XfIndex;
            hash = (31 * hash) + FontId;
            hash = (31 * hash) + FillId;
            hash = (31 * hash) + BorderId;
            hash = (31 * hash) + ((Extensions == null) ? 0 : Extensions.GetHashCode());
            hash = (31 * hash) + Protection.GetHashCode();
            hash = (31 * hash) + (ApplyFont ? 1 : 0);
            hash = (31 * hash) + (ApplyBorder ? 1 : 0);
            hash = (31 * hash) + (ApplyFill ? 1 : 0);
            hash = (31 * hash) + (ApplyNumberFormat ? 1 : 0);
            hash = (31 * hash) + (ApplyAlignment ? 1 : 0);
            hash = (31 * hash) + (ApplyProtection ? 1 : 0);
            hash = (31 * hash) + (ShowPivotButton ? 1 : 0);
            hash = (31 * hash) + (QuotePrefix ? 1 : 0);
            return hash;
        }

        /// <summary>
        /// Compares the cheap scalar fields first and returns false at the first difference. The
        /// ReferenceEquals test then skips CompareValues when both alignments are the same object
        /// or both are null. If only this key's Extensions is null, the keys are unequal.
        /// </summary>
        public bool IsSameAs(CellXfKey other)
        {
            if ((XfIndex != other.XfIndex) || (FontId != other.FontId) || (FillId != other.FillId) || (BorderId != other.BorderId) || (ApplyFont != other.ApplyFont) || (ApplyBorder != other.ApplyBorder) || (ApplyFill != other.ApplyFill) || (ApplyNumberFormat != other.ApplyNumberFormat) || (ApplyAlignment != other.ApplyAlignment) || (ApplyProtection != other.ApplyProtection) || (ShowPivotButton != other.ShowPivotButton) || (QuotePrefix != other.QuotePrefix))
            {
                return false;
            }

            if (!ReferenceEquals(Extensions, other.Extensions))
            {
                if ((Extensions == null) || (!Extensions.CompareValues(other.Extensions, false)))
                {
                    return false;
                }
            }

            // Protection is compared last, through Matches, with the same false argument as the
            // alignment comparison.
            if (!Protection.Matches(other.Protection, false))
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Implementing IEquatable lets generic collections call Equals(CellStyleKey) directly, without
    /// boxing.
    /// </summary>
    internal struct CellStyleKey : System.IEquatable<CellStyleKey>
    {
        private int cellXfIndex;
        public int FontId;
        public int FillId;
        public int BorderId;
        public CellAlignment2 Extensions;
        public CellProtection Protection;
        /// <summary>
        /// BuildFormat copies NumFormatId into the format's StyleId, and the Has* flags below
        /// decide which AppliedFlags bits it sets.
        /// </summary>
        public int NumFormatId;
        public bool HasFormatCode;
        public bool HasFont;
        public bool HasFill;
        public bool HasBorder;
        public bool HasAlignment;
        public bool HasProtection;
        public bool HasQuotePrefix;
        public bool ShowPivotButton;
        public bool IsHidden;

        public int CellXfIndex { get { return cellXfIndex; } set { cellXfIndex = value; } }

        /// <summary>
        /// default() zeroes every id and flag; only protection is then changed to locked and not
        /// hidden. A default key therefore differs from default(CellStyleKey) in its protection.
        /// </summary>
        public static CellStyleKey CreateDefault()
        {
            CellStyleKey result;

            result = default(CellStyleKey);

            result.Protection.IsHidden = false;
            result.Protection.IsLocked = true;
            return result;
        }

        /// <summary>
        /// Field-by-field copy like CellXfKey.Clone2; Extensions is cloned when present, and every
        /// other field is assigned directly.
        /// </summary>
        public CellStyleKey Clone3()
        {
            CellStyleKey result;
            result = default(CellStyleKey);
            result.CellXfIndex = CellXfIndex;
            result.FontId = FontId;
            result.FillId = FillId;
            result.BorderId = BorderId;

            if (Extensions != null)
            {
                result.Extensions = Extensions.Clone();
            };

            result.Protection = Protection;
            result.NumFormatId = NumFormatId;
            result.HasFormatCode = HasFormatCode;
            result.HasFont = HasFont;
            result.HasFill = HasFill;
            result.HasBorder = HasBorder;
            result.HasAlignment = HasAlignment;
            result.HasProtection = HasProtection;
            result.HasQuotePrefix = HasQuotePrefix;
            result.ShowPivotButton = ShowPivotButton;
            result.IsHidden = IsHidden;
            return result;
        }

        /// <summary>
        /// Each call builds a new CellFormat3 through BuildFormat, with no caching between calls.
        /// </summary>
        public CellFormat3 ToCellRecord(StyleSheet styleSheet)
        {
            return BuildFormat(styleSheet);
        }

        /// <summary>
        /// These getters ignore the StyleSheet argument and return the stored field unchanged.
        /// </summary>
        public int GetFontId(StyleSheet styleSheet)
        {
            return this.FontId;
        }

        public int GetFillId(StyleSheet styleSheet)
        {
            return this.FillId;
        }

        public int GetBorderId(StyleSheet styleSheet)
        {
            return this.BorderId;
        }

        public CellAlignment2 GetExtensions(StyleSheet styleSheet)
        {
            return this.Extensions;
        }

        public int GetXfIndex(StyleSheet styleSheet)
        {
            return CellXfIndex;
        }

        /// <summary>
        /// Follows the same lookups as CellXfKey.BuildRecord but also stores FontId, FillId, the
        /// quote prefix and StyleId on the result. After ApplyDefaults, every part that is non-null
        /// gets SetAllFeatures; the null checks matter because Alignment is assigned only when
        /// Extensions is present.
        /// </summary>
        private CellFormat3 BuildFormat(StyleSheet styleSheet)
        {
            CellFormat3 result = new CellFormat3();
            result.Font = styleSheet.CellStyles[FontId].Clone();
            result.FontId = FontId;
            result.Fill = styleSheet.RowStyles2[FillId].Clone();
            result.FillId = FillId;
            result.FormatCode = styleSheet.NumberFormats[CellXfIndex].FormatCode;
            result.Border = styleSheet.ColumnStyles2[BorderId].Clone();
            result.Protection = Protection;
            result.QuotePrefix = HasQuotePrefix;

            if (Extensions != null)
            {
                result.Alignment = Extensions.Clone();
            };

            result.StyleId = NumFormatId;
            result.ApplyDefaults();

            if (result.Font != null)
            {
                result.Font.SetAllFeatures();
            };

            if (result.Border != null)
            {
                result.Border.SetAllFeatures();
            };

            if (result.Alignment != null)
            {
                result.Alignment.SetAllFeatures();
            };

            if (result.Fill != null)
            {
                result.Fill.SetAllFeatures();
            };

            // Each Has* flag either sets or clears its StyleParts bit, so the Font, Border,
            // Alignment, Fill, FormatCode, Protection and QuotePrefix bits follow the key
            // regardless of what ApplyDefaults left, and any other bits are kept. Example: HasFont
            // true and HasFill false give a result with the Font bit set and the Fill bit cleared.
            if (HasFont)
            {
                result.AppliedFlags = result.AppliedFlags | StyleParts.Font;
            }
            else
            {
                result.AppliedFlags = result.AppliedFlags & (~StyleParts.Font);
            }

            if (HasBorder)
            {
                result.AppliedFlags = result.AppliedFlags | StyleParts.Border;
            }
            else
            {
                result.AppliedFlags = result.AppliedFlags & (~StyleParts.Border);
            }

            if (HasAlignment)
            {
                result.AppliedFlags = result.AppliedFlags | StyleParts.Alignment;
            }
            else
            {
                result.AppliedFlags = result.AppliedFlags & (~StyleParts.Alignment);
            }

            if (HasFill)
            {
                result.AppliedFlags = result.AppliedFlags | StyleParts.Fill;
            }
            else
            {
                result.AppliedFlags = result.AppliedFlags & (~StyleParts.Fill);
            }

            if (HasFormatCode)
            {
                result.AppliedFlags = result.AppliedFlags | StyleParts.FormatCode;
            }
            else
            {
                result.AppliedFlags = result.AppliedFlags & (~StyleParts.FormatCode);
            }

            if (HasProtection)
            {
                result.AppliedFlags = result.AppliedFlags | StyleParts.Protection;
            }
            else
            {
                result.AppliedFlags = result.AppliedFlags & (~StyleParts.Protection);
            }

            if (HasQuotePrefix)
            {
                result.AppliedFlags = result.AppliedFlags | StyleParts.QuotePrefix;
            }
            else
            {
                result.AppliedFlags = result.AppliedFlags & (~StyleParts.QuotePrefix);
            }

            return result;
        }

        /// <summary>
        /// Same 17/31 polynomial as CellXfKey.GetHashCode, but NumFormatId is folded in first and
        /// the extra HasFormatCode and IsHidden flags are included.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = 17;
            hash = (31 * hash) + NumFormatId;
            hash = (31 * hash) + CellXfIndex;
            hash = (31 * hash) + FontId;
            hash = (31 * hash) + FillId;
            hash = (31 * hash) + BorderId;
            hash = (31 * hash) + ((Extensions == null) ? 0 : Extensions.GetHashCode());
            hash = (31 * hash) + Protection.GetHashCode();
            hash = (31 * hash) + (HasFormatCode ? 1 : 0);
            hash = (31 * hash) + (HasFont ? 1 : 0);
            hash = (31 * hash) + (HasFill ? 1 : 0);
            hash = (31 * hash) + (HasBorder ? 1 : 0);
            hash = (31 * hash) + (HasAlignment ? 1 : 0);
            hash = (31 * hash) + (HasProtection ? 1 : 0);
            hash = (31 * hash) + (HasQuotePrefix ? 1 : 0);
            hash = (31 * hash) + (ShowPivotButton ? 1 : 0);
            hash = (31 * hash) + (IsHidden ? 1 : 0);
            return hash;
        }

        /// <summary>
        /// Checks scalars first, then alignment by reference and then CompareValues, then
        /// protection through Matches, in the same order as CellXfKey.IsSameAs.
        /// </summary>
        public bool Equals(CellStyleKey other)
        {
            if ((NumFormatId != other.NumFormatId) || (CellXfIndex != other.CellXfIndex) || (FontId != other.FontId) || (FillId != other.FillId) || (BorderId != other.BorderId) || (HasFormatCode != other.HasFormatCode) || (HasFont != other.HasFont) || (HasFill != other.HasFill) || (HasBorder != other.HasBorder) || (HasAlignment != other.HasAlignment) || (HasProtection != other.HasProtection) || (HasQuotePrefix != other.HasQuotePrefix) || (ShowPivotButton != other.ShowPivotButton) || (IsHidden != other.IsHidden))
            {
                return false;
            }

            if (!ReferenceEquals(Extensions, other.Extensions))
            {
                if ((Extensions == null) || (!Extensions.CompareValues(other.Extensions, false)))
                {
                    return false;
                }
            }

            if (!Protection.Matches(other.Protection, false))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Carries over the ids, XfIndex and protection, and shares the Extensions reference
        /// without cloning it; all six apply flags are set to true. NumFormatId, the Has* flags,
        /// ShowPivotButton and IsHidden are dropped, so distinct style keys can yield equal xf
        /// keys.
        /// </summary>
        internal CellXfKey ToCellXfKey()
        {
            return new CellXfKey() { BorderId = this.BorderId, FillId = this.FillId, FontId = this.FontId, XfIndex = CellXfIndex, Extensions = this.Extensions, Protection = this.Protection, ApplyAlignment = true, ApplyNumberFormat = true, ApplyFill = true, ApplyBorder = true, ApplyFont = true, ApplyProtection = true };
        }
    }

    /// <summary>
    /// Plain holder of font measurements; ToString puts each field on its own line with
    /// Environment.NewLine and ends with a trailing newline.
    /// </summary>
    internal class FontDescriptor
    {
        public string fontName;
        public double fontSize;
        public bool bold;
        public bool italic;
        public int screenWidth;
        public double pdfWidth;

        public override string ToString()
        {
            string nl = System.Environment.NewLine;
            return "FontName = " + fontName + nl +
                    "FontSize = " + fontSize.ToString() + nl +
                    "Bold = " + bold.ToString() + nl +
                    "Italic = " + italic.ToString() + nl +
                    "ScreenWidth = " + screenWidth.ToString() + nl +
                    "PDFWidth = " + pdfWidth.ToString() + nl;
        }
    }
}
