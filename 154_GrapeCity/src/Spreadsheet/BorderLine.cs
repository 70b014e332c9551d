using System;
using GrapeCity.Spreadsheet.IO.Biff12;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Define border line.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{Style, nq}, {Color.ToString(), nq}")]
    public struct BorderLine : IEquatable<BorderLine>
    {
        #region static fields

        /// <summary>
        /// Describes no border line.
        /// </summary>
        public static BorderLine NoLine;

        /// <summary>
        /// Describes empty border line.
        /// </summary>
        public static BorderLine Empty;

        /// <summary>
        /// _size takes part in Equals but not in GetHashCode, so lines that differ only by size
        /// hash the same, which is allowed.
        /// </summary>
        internal Color _color;

        internal BorderLineStyle _style;

        internal int _size;

        static BorderLine()
        {
            // NoLine is left at its default value, while Empty uses the Unset style with
            // Color.Empty, so the two differ in style.
            Empty = new BorderLine(BorderLineStyle.Unset, Color.Empty);
        }
        #endregion

        #region IsEmpty

        internal bool IsEmpty()
        {
            return _style == BorderLineStyle.Unset && _color.IsEmpty();
        }

        /// <summary>True when the line sets a style or a colour (the grid's bridge, 046).</summary>
        internal bool HasSetting() => !IsEmpty();
        #endregion

        #region Properties

        /// <summary>
        /// Specifies the style of border.
        /// </summary>
        public BorderLineStyle Style { get { return _style; } }

        /// <summary>
        /// Specifies the border color.
        /// </summary>
        public Color Color { get { return _color; } }

        #endregion

        #region Constructors

        /// <summary>
        /// Initialize border line with the specified style and color.
        /// </summary>
        public BorderLine(BorderLineStyle lineStyle, Color color)
        {
            _style = lineStyle;
            _color = color;
            _size = 0;
        }
        #endregion

        #region Equals, GetHasCode, operators

        /// <inheritdoc/>
        public bool Equals(BorderLine other)
        {
            return Equals(ref other);
        }

        /// <summary>
        /// Differs from Equals only because receives the second object as reference.
        /// </summary>
        internal bool Equals(ref BorderLine other)
        {
            return _style == other._style && _size == other._size && _color.Equals(other._color);
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            return (obj is BorderLine) && Equals((BorderLine)obj);
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            return (byte)_style ^ _color.GetHashCode();
        }
        #endregion

        #region Biff12.

        internal void ImportBiff12(Biff12RecordVisitor record)
        {
            // In BIFF12 the style is written as a 16-bit value, but only the low byte is kept; the
            // high byte is dropped.
            _style = (BorderLineStyle)(byte)record.ReadUInt16();
            _color.ImportBiff12(record);
        }

        /// <summary>
        /// XF property records store the colour before the style, which is the reverse of the order
        /// ImportBiff12 reads.
        /// </summary>
        internal void ImportBiff12XFPropBorder(Biff12RecordVisitor record)
        {
            _color.ImportBiff12(record);
            _style = (BorderLineStyle)(byte)record.ReadUInt16();
        }
        #endregion

        internal BorderLine(BorderLineStyle lineStyle, int size, Color color)
        {
            _size = size;
            _color = color;
            _style = lineStyle;
        }
    }
}
