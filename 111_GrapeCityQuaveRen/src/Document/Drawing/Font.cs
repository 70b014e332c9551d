/*
 * Holds an immutable font description (family name, size, unit, style flags, GDI character set and
 * vertical flag) without creating any platform font object. The constructors check the size and
 * chain, so each overload sets one more field on top of the field defaults of point units and
 * character set 1. The style properties read bits of the one stored FontStyle, and SizeInPoints
 * converts the stored size by the stored unit. Equals, GetHashCode and ToString all read the same
 * readonly fields.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using GrapeCity.QuaveRen.Document.Drawing.Internal;

namespace GrapeCity.QuaveRen.Document.Drawing
{
    /// <summary>
    /// Font is a GdiPlusLess port of System.Drawing.Font
    /// </summary>
    [Serializable,TypeConverter(typeof(FontConverter))]
    public sealed class Font: ICloneable
    {
        /// <summary>
        /// Copies name, size and unit from prototype and takes the style from newStyle; the
        /// character set and vertical flag are not copied and keep their defaults of 1 and false.
        /// </summary>
        public Font(Font prototype, FontStyle newStyle)
        {
            if (prototype.Size <= 0)
                throw new ArgumentException(Core.Document.Resources.FontSizeExceptionMessage);
            this._originalFontName = prototype.OriginalFontName;
            this._fontSize = prototype.Size;
            this._fontStyle = newStyle;
            this._fontUnit = prototype._fontUnit;
        }
        public Font(string familyName, float emSize)
        {
            // Rejects zero and negative sizes; every overload taking a family name chains down to
            // this check.
            if (emSize <= 0)
                throw new ArgumentException(Core.Document.Resources.FontSizeExceptionMessage);
            // The name is stored as given with no null check; style stays Regular and unit stays
            // Point unless a chained overload sets them.
            this._originalFontName = familyName;
            this._fontSize = emSize;            
        }
        public Font(string familyName, float emSize,FontStyle style) : this(familyName, emSize)
        {
            this._fontStyle = style;
        }
        public Font(string familyName, float emSize, GraphicsUnit unit) : this(familyName, emSize)
        {
            this._fontUnit = unit;
        }
        public Font(string familyName, float emSize, FontStyle style, GraphicsUnit unit) : this(familyName, emSize, style)
        {
            this._fontUnit = unit;
        }
        public Font(string familyName, float emSize, FontStyle style, GraphicsUnit unit, byte gdiCharSet) : this(familyName, emSize, style, unit)
        {
            this._gdiCharSet = gdiCharSet;
        }
        public Font(string familyName, float emSize, FontStyle style, GraphicsUnit unit, byte gdiCharSet, bool gdiVerticalFont) : this(familyName, emSize, style, unit)
        {
            _gdiCharSet = gdiCharSet;
            _gdiVerticalFont = gdiVerticalFont;
        }

        /// <summary>
        /// Each style property tests one bit, so several can be true at once: Bold | Italic makes
        /// both Bold and Italic return true.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Bold => (_fontStyle & FontStyle.Bold) != 0;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public byte GdiCharSet => _gdiCharSet;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool GdiVerticalFont => _gdiVerticalFont;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Italic => (_fontStyle & FontStyle.Italic) != 0;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Editor("System.Drawing.Design.FontNameEditor, System.Drawing.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [TypeConverter(typeof(FontNameConverter))]
        public string Name => _originalFontName;
        [Browsable(false)]
        public string OriginalFontName 
        {
            get { return _originalFontName; }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Strikeout => (_fontStyle & FontStyle.Strikeout) != 0;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Underline => (_fontStyle & FontStyle.Underline) != 0;
        [Browsable(false)]
        public FontStyle Style => _fontStyle;
        public float Size => _fontSize;

        [Browsable(false)]
        public float SizeInPoints
        {
            // Scales the stored size per unit: points pass through, pixels scale by 3/4 (72 points
            // per 96 pixels), inches by 72 and millimetres by about 72/25.4, so 16 pixels gives 12
            // points and 10 mm about 28.35 points.
            get
            {
                float factor = 1.0f;
                switch (_fontUnit)
                {
                    case GraphicsUnit.Point:
                        factor = 1;
                        break;
                    case GraphicsUnit.Pixel:
                        factor = 3.0f / 4.0f;
                        break;
                    case GraphicsUnit.Inch:
                        factor = 72;
                        break;
                    case GraphicsUnit.Millimeter:
                        factor = 2.83464f;
                        break;
                    default:
                        // World, Display and Document units land here, so SizeInPoints works only
                        // for the four units above.
                        throw new NotImplementedException("Font unit is not implemented");
                }
                return _fontSize * factor;
            }
        }

        public GraphicsUnit Unit => _fontUnit;

        /// <summary>
        /// Returns this same instance rather than a copy; because every field is readonly, the two
        /// can never diverge.
        /// </summary>
        public object Clone()
        {
            return this;
        }
        public override bool Equals(Object obj)
        {
            if (obj == this) return true;
            Font obj1 = obj as Font;

            // All six fields must match: the name compares ordinally and case-sensitively, and the
            // size compares by exact float equality, so 10f and 10.0001f differ.
            return (((((((((obj1 != null) && 
                  (obj1._originalFontName == this._originalFontName))) && 
                  (obj1._gdiVerticalFont == this._gdiVerticalFont))) && 
                  (obj1._gdiCharSet == this._gdiCharSet))) && 
                  (obj1._fontStyle == this._fontStyle))) && 
                  (obj1._fontSize == this._fontSize) && 
                  (obj1._fontUnit == this._fontUnit);
            
        }
        /// <summary>
        /// Mixes only style, unit and the size truncated to uint, each rotated to its own bit
        /// position before XOR; Bold (1), Point (3) and 10.5f give 1&lt;&lt;13 ^ 3&lt;&lt;26 ^
        /// 10&lt;&lt;7 = 201336064, so fonts that differ only in name or fractional size share a
        /// hash and Equals tells them apart.
        /// </summary>
        public override int GetHashCode()
        {
            int result;
            // we want our hashcode to be different for any different font.
            // so we make up a new hashcode by rotating the bits so that
            // they are in different positions, and xoring them together
            result = (((((int)(_fontStyle) << 13) |
                        ((int)(_fontStyle) >> 19)) ^
                        (((int)(_fontUnit) << 26) |
                        ((int)(_fontUnit) >> 6))) ^
                        (int) ((((uint) _fontSize << 7) |
                               ((uint) _fontSize >> 25))));
            
            return result;
        }
        /// <summary>
        /// The invariant culture keeps the size's decimal separator the same on every machine; the
        /// unit is written as its integer value and the style is left out.
        /// </summary>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "[Font: Name={0}, Size={1}, Units={2}, GdiCharSet={3}, GdiVerticalFont={4}]", 
                new object[] { _originalFontName, _fontSize, (int)_fontUnit, _gdiCharSet, _gdiVerticalFont });
        }




        private readonly string _originalFontName;
        private readonly float _fontSize;
        private readonly GraphicsUnit _fontUnit = GraphicsUnit.Point;
        private readonly FontStyle _fontStyle;
        private readonly byte _gdiCharSet = 1;
        private readonly bool _gdiVerticalFont;
    }
}
