/*
 * Holds one cell style as a standalone value, with the font, fill, gradient, border, number
 * format, alignment, protection and extended data resolved from storage ids into full values. The
 * _attributes bitmask records which of those parts are set. The constructor builds a StyleFormat
 * from a StyleData by looking up each id in WorkbookStyleStorage. Each property setter updates the
 * matching bit when a value is assigned. NormalizeFrom and NormalizeCopy fill in parts from the
 * normal style's StyleFormat, while Equals and GetHashCode compare only the resolved parts, not
 * the name, flags or bitmask.
 */
using System;
using System.ComponentModel;
#nullable enable

namespace GrapeCity.Spreadsheet
{
    public struct StyleFormat : IEquatable<StyleFormat>
    {
        #region Consts

        /// <summary>
        /// Bit flags in _attributes, one for each part that is set on this format.
        /// </summary>
        internal const int ATTR_NAME = 0x00000001;
        internal const int ATTR_FONT = 0x00000002;
        internal const int ATTR_FILL = 0x00000004;
        internal const int ATTR_BORDER = 0x00000008;
        internal const int ATTR_NUMBER_FORMAT = 0x00000010;
        internal const int ATTR_ALIGNMENT = 0x00000020;
        internal const int ATTR_PROTECTION = 0x00000040;
        internal const int ATTR_EXTEND = 0x00000080;
        internal const int ATTR_APPLYMENT = 0x00000100;
        internal const int ATTR_PARENT_STYLE = 0x00000200;
        /// <summary>
        /// This has the same value as int.MinValue. It is also used as the "no id" marker for
        /// _parrentStyleID, _fillId and the StyleData member ids compared in the constructor.
        /// </summary>
        internal const int ATTR_SAME_AS_NORMAL_STYLE = unchecked((int)0x80000000);

        [EditorBrowsable(EditorBrowsableState.Never)]
        public const AlignmentAttributes OVERFLOW = (AlignmentAttributes)(-32768);

        #endregion

        /// <summary>
        /// Gets a copy of EmptyInternal when the static constructor runs, so later changes to
        /// EmptyInternal do not reach Empty.
        /// </summary>
        public static readonly StyleFormat Empty;
        internal static StyleFormat EmptyInternal;

        #region Fields

        internal string? _name;
        internal Font _font;
        internal Fill _fill;
        internal GradientFillEffect _gradientFillEffect;
        internal Border _border;
        internal NumberFormat _numFmt;
        internal Alignment _alignment;
        internal CellProtection _protection;
        internal bool _quotePrefix;
        internal ICompositeExtendData? _extended;
        internal StyleFormatApplyment _applyment;
        internal int _parrentStyleID;
        internal int _attributes;
        internal int _fillId;

        #endregion

        /// <summary>
        /// Sets every alignment and protection flag, so all their fields count as specified.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void Normalize()
        {
            _alignment._flags = AlignmentAttributes.All;
            _protection._flags = CellProtectionAttributes.All;
        }

        static StyleFormat()
        {
            EmptyInternal._font = Font.EmptyInternal;
            EmptyInternal._border = Border.Empty;
            EmptyInternal._numFmt = NumberFormat.Empty;
            EmptyInternal._alignment = Alignment.EmptyInternal;
            EmptyInternal._protection = CellProtection.EmptyInternal;
            EmptyInternal._fill = Fill.EmptyInternal;
            EmptyInternal._applyment = StyleFormatApplyment.None;
            EmptyInternal._parrentStyleID = ATTR_SAME_AS_NORMAL_STYLE;
            EmptyInternal._fillId = ATTR_SAME_AS_NORMAL_STYLE;

            Empty = EmptyInternal;
        }

        /// <summary>
        /// Each part is copied or looked up from styleData, and its attribute bit is set only when
        /// the part is present and non-empty.
        /// </summary>
        internal StyleFormat(WorkbookStyleStorage styleStorage, ref StyleData styleData)
        {
            _quotePrefix = ((styleData._state & StyleDataState.QuotePrefix) != 0);
            int attributes;
            CellProtection cellProtection;

            _protection = cellProtection = styleData._protection;
            attributes = cellProtection.IsEmpty() ? 0 : ATTR_PROTECTION;

            Alignment alignment;

            _alignment = alignment = styleData._alignment;
            if (!((alignment)).IsEmpty())
            {
                attributes |= ATTR_ALIGNMENT;
            }

            if (styleData._extended != null)
            {
                // Extended data is shared only when it reports itself as reusable; otherwise each
                // format gets its own clone.
                if (styleData._extended.IsReusable)
                {
                    _extended = styleData._extended;
                }
                else
                {
                    _extended = styleData._extended.Clone();
                }

                attributes |= ATTR_EXTEND;
            }
            else
            {
                _extended = null;
            }

            // Only the low 8 bits of the applyment decide whether its attribute bit is set.
            if ((byte)(_applyment = styleData._applyment) != 0)
            {
                attributes |= ATTR_APPLYMENT;
            }

            if (!string.IsNullOrEmpty(_name = styleData._name))
            {
                attributes |= ATTR_NAME;
            }

            // The parent bit is set only for an xfId above 0; 0 and the no-id marker leave it
            // clear.
            if ((_parrentStyleID = styleData._xfId) > 0)
            {
                attributes |= ATTR_PARENT_STYLE;
            }

            if (styleData._fontID == ATTR_SAME_AS_NORMAL_STYLE)
            {
                _font = Font.EmptyInternal;
            }
            else
            {
                _font = styleStorage._fonts._valueLookup![styleData._fontID];
                // Clears the top bit of the font's attributes on this copy only; the stored font
                // is left unchanged.
                _font._attributes &= (FontAttributes)int.MaxValue;
                attributes |= ATTR_FONT;
            }

            if (styleData._borderID == ATTR_SAME_AS_NORMAL_STYLE)
            {
                _border = Border.Empty;
            }
            else
            {
                _border = styleStorage._borders._valueLookup![styleData._borderID];
                attributes |= ATTR_BORDER;
            }

            if ((_fillId = styleData._fillID) == ATTR_SAME_AS_NORMAL_STYLE)
            {
                _fill = Fill.EmptyInternal;
                _gradientFillEffect = GradientFillEffect.Empty;
            }
            else
            {
                Fill fill;
                int gradientEffectId;

                _fill = fill = styleStorage._fills._valueLookup![styleData._fillID];
                // A gradient effect is looked up only for a non-negative id; otherwise the empty
                // effect is used.
                if ((gradientEffectId = fill._gradientEffectId) >= 0)
                {
                    _gradientFillEffect = styleStorage._gradientFillEffects._valueLookup![gradientEffectId];
                }
                else
                {
                    _gradientFillEffect = GradientFillEffect.Empty;
                }

                attributes |= ATTR_FILL;
            }

            if (styleData._numberFormatID == ATTR_SAME_AS_NORMAL_STYLE)
            {
                _numFmt = NumberFormat.Empty;
            }
            else
            {
                _numFmt = styleStorage._numberFormats.Get(styleData._numberFormatID);
                attributes |= ATTR_NUMBER_FORMAT;
            }

            _attributes = attributes;
        }

        public bool QuotePrefix
        {
            get { return _quotePrefix; }
        }

        public StyleFormatApplyment Applyment
        {
            get
            {
                return _applyment;
            }

            // The value is stored only when the format has a name; on an unnamed format the
            // assignment is ignored and no bits change.
            set
            {
                if ((_attributes & ATTR_NAME) != 0)
                    if ((byte)(_applyment = value) == 0)
                        _attributes &= ~ATTR_APPLYMENT;
                    else
                        _attributes |= ATTR_APPLYMENT;
            }
        }

        public Fill Fill
        {
            get { return _fill; }
            set
            {
                Fill v;
                if ((v = (_fill = value)).IsEmpty())
                {
                    _attributes &= ~ATTR_FILL;
                }
                else
                {
                    _attributes |= ATTR_FILL;
                }
            }
        }

        public GradientFillEffect GradientFillEffect
        {
            get
            {
                return _gradientFillEffect;
            }
            // An empty value leaves the current gradient in place. It clears the fill bit only
            // when the fill's pattern type value is at or above 4000. A non-empty value sets the
            // pattern type from the gradient type and resets the effect id to the no-id marker,
            // since it is not interned yet.
            set
            {
                if (value.IsEmpty())
                {
                    if ((short)_fill._patternType >= 4000)
                    {
                        _attributes &= ~ATTR_FILL;
                    }
                }
                else
                {
                    _gradientFillEffect = value;
                    _fill._patternType = (PatternType)value._gradientType;
                    _fill._gradientEffectId = ATTR_SAME_AS_NORMAL_STYLE;
                    _attributes |= ATTR_FILL;
                }
            }
        }

        public Border Border
        {
            get { return _border; }
            set
            {
                Border v;
                if ((v = (_border = value)).IsEmpty())
                {
                    _attributes &= ~ATTR_BORDER;
                }
                else
                {
                    _attributes |= ATTR_BORDER;
                }
            }
        }

        public Font Font
        {
            get { return _font; }
            set
            {
                Font v;
                if ((v = (_font = value)).IsEmpty())
                {
                    _attributes &= ~ATTR_FONT;
                }
                else
                {
                    _attributes |= ATTR_FONT;
                }
            }
        }

        public string NumberFormatCode
        {
            get { return _numFmt._formatString!; }
            set
            {
                // Codes that differ only in case count as equal, so setting one leaves everything
                // unchanged.
                if (string.Equals(_numFmt._formatString, value, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }

                // A changed code drops the resolved id and the cached formatter, so both must be
                // worked out again from the new string.
                _numFmt._id = ATTR_SAME_AS_NORMAL_STYLE;
                _numFmt._dataFormatterWeakRef = null;
                if (string.IsNullOrEmpty(_numFmt._formatString = value))
                {
                    _attributes &= ~ATTR_NUMBER_FORMAT;
                }
                else
                {
                    _attributes |= ATTR_NUMBER_FORMAT;
                }
            }
        }

        public NumberFormat NumberFormat
        {
            get
            {
                return _numFmt;
            }

            set
            {
                _numFmt = value;
                // A format counts as set when it has either a format string or a cell type.
                if (string.IsNullOrEmpty(value._formatString) && value._cellType == null)
                {
                    _attributes &= ~ATTR_NUMBER_FORMAT;
                }
                else
                {
                    _attributes |= ATTR_NUMBER_FORMAT;
                }
            }
        }

        /// <summary>
        /// The workbook must be the concrete Workbook type; any other implementation makes the cast
        /// throw InvalidCastException.
        /// </summary>
        public IFormatter GetFormatter(IWorkbook workbook, System.Globalization.CultureInfo culture)
        {
            return _numFmt.GetFormatter((Workbook)workbook, culture);
        }

        public Alignment Alignment
        {
            get { return _alignment; }
            set
            {
                Alignment v;
                if ((v = (_alignment = value)).IsEmpty())
                {
                    _attributes &= ~ATTR_ALIGNMENT;
                }
                else
                {
                    _attributes |= ATTR_ALIGNMENT;
                }
            }
        }

        public CellProtection Protection
        {
            get { return _protection; }
            set
            {
                CellProtection v;
                if ((v = (_protection = value)).IsEmpty())
                {
                    _attributes &= ~ATTR_PROTECTION;
                }
                else
                {
                    _attributes |= ATTR_PROTECTION;
                }
            }
        }

        /// <summary>
        /// Multiplies the font size only; the font bit is not changed, so an unset font stays
        /// unset.
        /// </summary>
        public void ScaleFont(double scale)
        {
            _font._fontSize *= scale;
        }

        #region User extend data

        [EditorBrowsable(EditorBrowsableState.Never)]
        public ICompositeExtendData? Extended
        {
            get
            {
                return _extended;
            }

            set
            {
                if ((_extended = value) == null)
                {
                    _attributes &= ~ATTR_EXTEND;
                }
                else
                {
                    _attributes |= ATTR_EXTEND;
                }
            }
        }

        #endregion

        /// <summary>
        /// Only the attribute bits count; the quote prefix and the Normalize flags do not affect
        /// the result.
        /// </summary>
        public bool IsEmpty()
        {
            return _attributes == 0;
        }

        public bool IsNormalStyle()
        {
            return (_attributes & ATTR_SAME_AS_NORMAL_STYLE) != 0;
        }

        public override bool Equals(object? obj)
        {
            if (obj is StyleFormat)
            {
                StyleFormat other = (StyleFormat)obj;
                return Equals(ref other);
            }

            return false;
        }

        /// <summary>
        /// Combines the same parts that Equals compares, plus the extended data when present, so
        /// equal formats hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            if (_extended == null)
            {
                return this.Font.GetHashCode() ^ this.Fill.GetHashCode() ^
                    _border.GetHashCode() ^ _numFmt.GetHashCode() ^
                    _alignment.GetHashCode() ^ _protection.GetHashCode();
            }
            else
            {
                return _extended.GetHashCode() ^ this.Font.GetHashCode() ^ this.Fill.GetHashCode() ^
                        _border.GetHashCode() ^ _numFmt.GetHashCode() ^
                        _alignment.GetHashCode() ^ _protection.GetHashCode();
            }
        }

        #region IEquatable<StyleFormat> Members

        public bool Equals(StyleFormat other)
        {
            return Equals(ref other);
        }

        #endregion

        /// <summary>
        /// Two formats are equal when all six parts match and their extended data are either both
        /// null or equal. The name, applyment, quote prefix and attribute bits are not compared.
        /// </summary>
        internal bool Equals(ref StyleFormat other)
        {
            if (_font.Equals(ref other._font) &&
                _fill.Equals(ref other._fill) &&
                _border.Equals(ref other._border) &&
                _numFmt.Equals(other._numFmt) &&
                _alignment.Equals(ref other._alignment) &&
                _protection.Equals(other._protection))
            {
                return _extended != null ? other._extended != null && _extended.Equals(other._extended) : other._extended == null;
            }

            return false;
        }
        
        /// <summary>
        /// Fills each unset part from the normal style. A set font is normalized against the normal
        /// font, and set alignment or protection whose flags are not All is merged with the normal
        /// values. Afterwards all six part bits are set, so IsEmpty returns false.
        /// </summary>
        internal void NormalizeFrom(ref StyleFormat normalStyleFormat)
        {
            int attributes = _attributes;
            if ((attributes & ATTR_FONT) == 0)
            {
                _font = normalStyleFormat._font;
            }
            else
            {
                _font.Normalize(ref normalStyleFormat._font);
            }

            if ((attributes & ATTR_BORDER) == 0)
            {
                _border = normalStyleFormat._border;
            }

            if ((attributes & ATTR_FILL) == 0)
            {
                _fill = normalStyleFormat._fill;
            }

            if ((attributes & ATTR_NUMBER_FORMAT) == 0)
            {
                _numFmt = normalStyleFormat._numFmt;
            }

            if ((attributes & ATTR_ALIGNMENT) == 0)
            {
                _alignment = normalStyleFormat._alignment;
            }
            else if (_alignment._flags != AlignmentAttributes.All)
            {
                _alignment.Merge(ref normalStyleFormat._alignment);
            }

            if ((attributes & ATTR_PROTECTION) == 0)
            {
                _protection = normalStyleFormat._protection;
            }
            else if (_protection._flags != CellProtectionAttributes.All)
            {
                _protection.Merge(ref normalStyleFormat._protection);
            }

            _attributes = attributes | (ATTR_FONT | ATTR_BORDER | ATTR_FILL | ATTR_NUMBER_FORMAT | ATTR_ALIGNMENT | ATTR_PROTECTION);
        }

        /// <summary>
        /// Overwrites all six parts with the normal style's values, even parts that were set, and
        /// marks all of them as set.
        /// </summary>
        internal void NormalizeCopy(ref StyleFormat normalStyleFormat)
        {
            _font = normalStyleFormat._font;
            _border = normalStyleFormat._border;
            _fill = normalStyleFormat._fill;
            _numFmt = normalStyleFormat._numFmt;
            _alignment = normalStyleFormat._alignment;
            _protection = normalStyleFormat._protection;

            _attributes |= (ATTR_FONT | ATTR_BORDER | ATTR_FILL | ATTR_NUMBER_FORMAT | ATTR_ALIGNMENT | ATTR_PROTECTION);
        }

        /// <summary>
        /// Sets the overflow value on the alignment without touching the alignment bit, so an unset
        /// alignment stays unset.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void MarkAsOverflowCell()
        {
            _alignment.Set(OVERFLOW);
        }
    }
}
