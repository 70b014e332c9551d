/*
 * Holds the border of a cell or range as seven BorderLine values: four outer sides, inner vertical
 * and horizontal lines, and one diagonal. It also keeps three byte flags, where 0xFF means unset,
 * and an optional extension object. Style layers are combined in place: Composite lets a higher
 * layer override every line whose style is set, Merge only fills lines still Unset, and the two
 * table methods apply a visibility test while adding or removing sides in a caller's BorderSides.
 * In each of these, borderSides chooses, per side, between the source's outer line and its inner
 * Horizontal or Vertical line. ImportBiff12 fills the outer and diagonal lines from a binary
 * record, and equality, emptiness and display tests read the same fields.
 */
using System;
using GrapeCity.Spreadsheet.IO.Biff12;
using System.Runtime.CompilerServices;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Specifies border of cell.
    /// </summary>
    public struct Border : IEquatable<Border>
    {
        #region constants
        internal const BordersIndex BordersIndex_Outline = (BordersIndex)0;

        internal const BordersIndex BordersIndex_Whole_Border = (BordersIndex)255;

        internal const BordersIndex BordersIndex_Left_And_Right = (BordersIndex)254;

        internal const BordersIndex BordersIndex_Top_And_Bottom = (BordersIndex)253;

        internal const BordersIndex BordersIndex_Diagonals = (BordersIndex)252;

        /// <summary>
        /// No definition.
        /// </summary>
        internal const byte EMPTY_DIAGONAL_DOWN = 0xFF;

        /// <summary>
        /// No definition.
        /// </summary>
        internal const byte EMPTY_DIAGONAL_UP = 0xFF;

        /// <summary>
        /// No definition.
        /// </summary>
        internal const byte EMPTY_OUTLINE = 0xFF;
        #endregion

        #region Static fields
        /// <summary>
        /// Describes noBorder.
        /// </summary>
        public static readonly Border NoBorder;

        /// <summary>
        /// Describes emptyborder. 
        /// </summary>
        public static readonly Border Empty;

        /// <summary>
        /// Builds the two shared presets. NoBorder gives its four outer sides BorderLine.NoLine and
        /// its other lines BorderLine.Empty, while Empty gives every line style Unset with
        /// Color.EmptyInternal. Both leave all three flags at 0xFF, so DiagonalDown, DiagonalUp and
        /// Outline all read false.
        /// </summary>
        static Border()
        {
            NoBorder._left = NoBorder._right = NoBorder._top = NoBorder._bottom = BorderLine.NoLine;
            NoBorder._diagonal = NoBorder._vertical = NoBorder._horizontal = BorderLine.Empty;
            NoBorder._outline = NoBorder._diagonalDown = NoBorder._diagonalUp = EMPTY_DIAGONAL_DOWN;

            Empty._left = Empty._right = Empty._top = Empty._bottom = Empty._vertical = Empty._horizontal = Empty._diagonal = new BorderLine(BorderLineStyle.Unset, Color.EmptyInternal);
            Empty._outline = Empty._diagonalDown = Empty._diagonalUp = EMPTY_DIAGONAL_DOWN;
        }
        #endregion

        #region Fields
        /// <summary>
        /// Outer sides. When Composite, Merge and the table methods are told a side is not in
        /// borderSides, they fill that side from the source's _horizontal or _vertical line
        /// instead.
        /// </summary>
        internal BorderLine _left;
        internal BorderLine _right;
        internal BorderLine _top;
        internal BorderLine _bottom;
        internal BorderLine _horizontal;
        internal BorderLine _vertical;
        internal BorderLine _diagonal;
        /// <summary>
        /// Three-state flags: 1 means true, 0 false, and 0xFF (the EMPTY_ constants) unset. The
        /// bool properties treat only 1 as true, so unset and false both read false, while IsEmpty
        /// and Equals still tell them apart.
        /// </summary>
        internal byte _diagonalDown;
        internal byte _diagonalUp;
        internal byte _outline;
        /// <summary>
        /// Optional extension data. A null or IsEmpty() instance counts as no extension in Equals,
        /// GetHashCode and IsEmpty. The composite and merge methods either share it (when
        /// IsReusable) or work on a Clone(borderSides).
        /// </summary>
        internal IBorderCompositeExtendData _extend;
        #endregion

        #region Constructors
        /// <summary>
        /// Initialize new instance with <paramref name = "borderLine"/>
        /// </summary>
        /// <param name = "borderLine">border</param>
        public Border(BorderLine borderLine)
        {
            // Sets the four outer and two inner sides to the same line. The diagonal stays Empty
            // and all flags stay unset, so the result has no diagonal and no outline setting.
            _top = _bottom = _left = _right = _vertical = _horizontal = borderLine;
            _diagonal = BorderLine.Empty;
            _outline = _diagonalDown = _diagonalUp = EMPTY_DIAGONAL_DOWN;
            _extend = null;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Represents left border. 
        /// </summary>
        public BorderLine Left
        {
            get { return _left; }
            set { _left = value; }
        }

        /// <summary>
        /// Represents right border. 
        /// </summary>
        public BorderLine Right
        {
            get { return _right; }
            set { _right = value; }
        }

        /// <summary>
        /// Represents top border. 
        /// </summary>
        public BorderLine Top
        {
            get
            {
                return _top;
            }
            set
            {
                _top = value;
            }
        }

        /// <summary>
        /// Represents bottom border. 
        /// </summary>
        public BorderLine Bottom
        {
            get { return _bottom; }
            set { _bottom = value; }
        }

        /// <summary>
        /// Represents Vertical inner border. 
        /// </summary>
        public BorderLine Vertical
        {
            get { return _vertical; }
            set { _vertical = value; }
        }

        /// <summary>
        /// Represents Horizontal inner border. 
        /// </summary>
        public BorderLine Horizontal
        {
            get { return _horizontal; }
            set { _horizontal = value; }
        }

        /// <summary>
        /// Gets or sets all borders.
        /// </summary>
        public BorderLine All
        {
            get
            {
                // Returns the shared line only when all six outer and inner sides are equal in
                // style, size and colour. Otherwise it returns the Unset line from Empty, so a
                // mixed border reads as unset rather than as one of its sides.
                if (_top.Equals(ref _right) && _top.Equals(ref _bottom)
                    && _top.Equals(ref _left) && _top.Equals(ref _vertical)
                    && _top.Equals(ref _horizontal))
                    return _top;
                return Empty._top;
            }
            set
            {
                // Writes the outer and inner sides but leaves the diagonal and the three flags
                // unchanged.
                _top = _bottom = _left = _right = _vertical = _horizontal = value;
            }
        }

        internal BorderLine AllDisplay
        {
            get
            {
                // Same test as All, but over the four outer sides only, so differing inner lines
                // do not hide a uniform outline.
                if (_top.Equals(ref _right) && _top.Equals(ref _bottom)
                    && _top.Equals(ref _left))
                    return _top;
                return Empty._top;
            }
        }

        internal void ImportBiff12(Biff12RecordVisitor record)
        {
            // Reads one byte whose bit 0 is the downward diagonal and bit 1 the upward one, then
            // the top, bottom, left, right and diagonal lines; the call order must match the
            // stream. Example: a byte of 0x02 gives _diagonalDown 0 and _diagonalUp 1. The flags
            // become 0 or 1, never 0xFF, and the inner lines and _outline are not touched.
            byte diagonalState = record.ReadByte();
            _diagonalDown = (byte)(diagonalState & 0x01);
            _diagonalUp = (byte)(((diagonalState & 0x02) != 0) ? 1 : 0);
            _top.ImportBiff12(record);
            _bottom.ImportBiff12(record);
            _left.ImportBiff12(record);
            _right.ImportBiff12(record);
            _diagonal.ImportBiff12(record);
        }

        /// <summary>
        /// Compares the right, bottom and left sides with top. This method compares whole lines;
        /// the next two compare colour alone or style alone.
        /// </summary>
        internal bool IsSimilarCellBorders()
        {
            return
                _top.Equals(ref _right)
                && _top.Equals(ref _bottom)
                && _top.Equals(ref _left);
        }

        internal bool IsSimilarColorCellBorders()
        {
            return
                _top._color.Equals(ref _right._color)
                && _top._color.Equals(ref _left._color)
                && _top._color.Equals(ref _bottom._color);
        }

        internal bool IsSimilarLineStyleCellBorders()
        {
            return
                _top._style == _right._style
                && _top._style == _left._style
                && _top._style == _bottom._style;
        }

        /// <summary>
        /// Represents diagonal border.
        /// </summary>
        public BorderLine Diagonal { get { return _diagonal; } set { _diagonal = value; } }

        /// <summary>
        /// Gets and sets value indicating that downwards and diagonal border is presented.
        /// </summary>
        public bool DiagonalDown
        {
            get { return _diagonalDown == 1; }
            // Writes only 0 or 1, so setting either value also leaves the unset state 0xFF that
            // IsEmpty looks for; the same holds for DiagonalUp and Outline.
            set { _diagonalDown = value ? (byte)1 : (byte)0; }
        }

        /// <summary>
        /// Gets and sets value indicating that upwards and diagonal border is presented.
        /// </summary>
        public bool DiagonalUp
        {
            get { return _diagonalUp == 1; }
            set { _diagonalUp = value ? (byte)1 : (byte)0; }
        }

        /// <summary>
        /// Specifies that whether top, bottom, left, right borders 
        /// should be used for outline or not.
        /// </summary>
        public bool Outline
        {
            get { return _outline == 1; }
            set { _outline = value ? (byte)1 : (byte)0; }
        }
        #endregion

        #region Equals, GetHashCode
        /// <inheritdoc/>
        public bool Equals(Border other)
        {
            return Equals(ref other);
        }

        /// <inheritdoc/>
        [CLSCompliant(false)]
        public bool Equals(ref Border other)
        {
            // All outer and inner lines and the three flags must match first. Because the flags
            // are then known to be equal, the diagonal line is compared only when a diagonal is
            // drawn (a flag equals 1). With both flags at 0 or 0xFF, borders whose diagonal lines
            // differ still compare equal.
            if (_left.Equals(ref other._left)
                && _right.Equals(ref other._right)
                && _top.Equals(ref other._top)
                && _bottom.Equals(ref other._bottom)
                && _vertical.Equals(ref other._vertical)
                && _horizontal.Equals(ref other._horizontal)
                && _diagonalDown == other._diagonalDown
                && _outline == other._outline
                && _diagonalUp == other._diagonalUp)
            {
                if ((_diagonalUp != 1 && _diagonalDown != 1)
                    || _diagonal.Equals(other._diagonal))
                {
                    // The extensions match when both are null or empty, or when both are present
                    // and Equals each other.
                    return ((_extend == null
                             || _extend.IsEmpty())
                            && (other._extend == null
                                || other._extend.IsEmpty()))
                           || ((_extend != null)
                               && (other._extend != null)
                               && _extend.Equals(other._extend));
                }
            }
            return false;
        }
        #endregion

        #region Object overrides
        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            // Uses the unboxed copy as the receiver; any other type, or null, gives false.
            if (obj is Border)
                return ((Border)obj).Equals(ref this);
            return false;
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            // Hashes the four outer sides and the two diagonal flags, plus the extension only when
            // it is present and not empty. It leaves out the diagonal line, which Equals may skip,
            // so borders that Equals treats as equal still hash alike.
            if (_extend == null || _extend.IsEmpty())
                return
                    (_left.GetHashCode()
                    ^ _right.GetHashCode() ^ _top.GetHashCode() ^ _bottom.GetHashCode() ^ _diagonalUp ^ _diagonalDown);
            else
                return
                    _left.GetHashCode()
                    ^ _right.GetHashCode() ^ _top.GetHashCode() ^ _bottom.GetHashCode() ^ _diagonalUp ^ _diagonalDown
                    ^ _extend.GetHashCode();
        }
        #endregion

        #region Operators
        /// <inheritdoc/>
        public static bool operator ==(Border left, Border right)
        {
            return left.Equals(ref right);
        }

        /// <inheritdoc/>
        public static bool operator !=(Border left, Border right)
        {
            return !left.Equals(ref right);
        }
        #endregion

        #region Is Empty, IsPaintable

        /// <summary>
        /// Return true if border is empty, that is, all border lines have 
        /// lineStyle = BorderLineStyle.Unset.
        /// </summary>
        public bool IsEmpty()
        {
            // Requires every line, including the inner and diagonal ones, to be Unset and all
            // three flags to be 0xFF. A border filled by ImportBiff12 has flags of 0 or 1 and
            // therefore is never empty.
            return
                _top._style == BorderLineStyle.Unset &&
                _left._style == BorderLineStyle.Unset &&
                _right._style == BorderLineStyle.Unset &&
                _bottom._style == BorderLineStyle.Unset &&
                _vertical._style == BorderLineStyle.Unset &&
                _horizontal._style == BorderLineStyle.Unset &&
                _diagonal._style == BorderLineStyle.Unset &&
                _diagonalDown == EMPTY_DIAGONAL_DOWN &&
                _diagonalUp == EMPTY_DIAGONAL_UP &&
                _outline == EMPTY_OUTLINE &&
                ((_extend == null) || (_extend.IsEmpty()));
        }

        /// <summary>
        /// Returns whether border is displayable, that is, 
        /// any border line has a valid BorderLineStyle. 
        /// Empty means none, mixed or null.
        /// </summary>
        public bool IsDisplayable()
        {
            // An outer side counts when its style has any bit in BorderLineStyle.All7. The
            // diagonal counts only when it has such a bit and at least one diagonal flag is
            // nonzero, which includes the unset value 0xFF. Inner sides are not checked.
            return
                ((_top._style & BorderLineStyle.All7) != 0 ||
                (_left._style & BorderLineStyle.All7) != 0 ||
                (_bottom._style & BorderLineStyle.All7) != 0 ||
                (_right._style & BorderLineStyle.All7) != 0 ||
                ((((_diagonal._style & BorderLineStyle.All7) != 0) && ((_diagonalDown | _diagonalUp) != 0))));
        }

        internal bool IsPaintable()
        {
            // Looser than IsDisplayable: any outer side whose style is not Unset makes the border
            // paintable, whatever its bits. Inner and diagonal lines are ignored.
            return
                _top._style != BorderLineStyle.Unset ||
                _left._style != BorderLineStyle.Unset ||
                _bottom._style != BorderLineStyle.Unset ||
                _right._style != BorderLineStyle.Unset;
        }
        #endregion

        #region Composite, Merge
        /// <summary>
        /// Composite <paramref name="aboveBorder"/> into current border,
        /// respecting the ones missing and empty from aboveBorder
        /// </summary>
        /// <param name="aboveBorder">Border from the style above (it will override the current instance definitions).</param>
        /// <param name="borderSides">BorderSides to be applied.</param>
        internal void Composite(ref Border aboveBorder, BorderSides borderSides, out BorderSides appliedBorderSides)
        {
            // Each outer side takes aboveBorder's own side when that side is in borderSides,
            // otherwise its Horizontal or Vertical line. It overwrites only when the chosen style
            // is not Unset, adding the side to appliedBorderSides. Example: with borderSides =
            // Top|Left and above Top thin, Horizontal Unset, Left Unset, Vertical thick, top
            // becomes thin, bottom and left are kept, right becomes thick, and appliedBorderSides
            // is Top|Right.
            appliedBorderSides = BorderSides.None;
            BorderLine line = (borderSides & BorderSides.Top) != 0 ? aboveBorder._top : aboveBorder._horizontal;
            if (line._style != BorderLineStyle.Unset)
            {
                _top = line;
                appliedBorderSides |= BorderSides.Top;
            }
            line = (borderSides & BorderSides.Bottom) != 0 ? aboveBorder._bottom : aboveBorder._horizontal;
            if (line._style != BorderLineStyle.Unset)
            {
                _bottom = line;
                appliedBorderSides |= BorderSides.Bottom;
            }
            line = (borderSides & BorderSides.Left) != 0 ? aboveBorder._left : aboveBorder._vertical;
            if (line._style != BorderLineStyle.Unset)
            {
                _left = line;
                appliedBorderSides |= BorderSides.Left;
            }
            line = (borderSides & BorderSides.Right) != 0 ? aboveBorder._right : aboveBorder._vertical;
            if (line._style != BorderLineStyle.Unset)
            {
                _right = line;
                appliedBorderSides |= BorderSides.Right;
            }
            // The diagonal line and both flags are copied together, so a set diagonal also
            // replaces the flags, even when aboveBorder's flags are 0xFF.
            if (aboveBorder._diagonal._style != BorderLineStyle.Unset)
            {
                _diagonal = aboveBorder._diagonal;
                _diagonalDown = aboveBorder._diagonalDown;
                _diagonalUp = aboveBorder._diagonalUp;
                appliedBorderSides |= BorderSides.Diagonal;
            }

            // Cached data on the current extension is cleared first, even when aboveBorder brings
            // no extension.
            IBorderCompositeExtendData data = _extend;
            if (data != null)
                data.ClearCached();
            IBorderCompositeExtendData extend = aboveBorder._extend;
            // A current extension that is not IsReusable is replaced by its Clone(borderSides)
            // before Composite changes it. If there is no current extension, or the clone is null,
            // the above extension is shared when IsReusable and cloned otherwise.
            if (extend != null && !extend.IsEmpty())
            {
                if (data != null && !data.IsReusable)
                {
                    data = data.Clone(borderSides);
                }
                if (data == null)
                {
                    _extend = extend.IsReusable ? extend : extend.Clone(borderSides);
                }
                else
                {
                    _extend = data;
                    data.Composite(extend, borderSides);
                }
            }
        }

        /// <summary>
        /// Composite <paramref name="aboveBorder"/> into current border,
        /// respecting the ones missing and empty from aboveBorder
        /// </summary>
        /// <param name="aboveBorder">Border from the style above (it will override the current instance definitions).</param>
        /// <param name="borderSides">BorderSides to be applied.</param>
        internal void Composite(ref Border aboveBorder, BorderSides borderSides)
        {
            // Overload for callers that do not need to know which sides were applied.
            BorderSides tmp;
            Composite(ref aboveBorder, borderSides, out tmp);
        }

        internal void CompositeTableCellBorder(ref Border cellBorder, BorderSides borderSides, ref BorderSides tableBorderSides)
        {
            // Uses the same side selection as Composite, but a line overrides only when its style
            // has a bit in BorderLineStyle.All7, so a style that is neither Unset nor in All7
            // leaves the side alone. Each overridden side is added to tableBorderSides, which is
            // passed by ref and never reset here, so it accumulates across calls.
            BorderLine line = (borderSides & BorderSides.Top) != 0 ? cellBorder._top : cellBorder._horizontal;
            if ((line._style & BorderLineStyle.All7) != 0)
            {
                _top = line;
                tableBorderSides |= BorderSides.Top;
            }
            line = (borderSides & BorderSides.Bottom) != 0 ? cellBorder._bottom : cellBorder._horizontal;
            if ((line._style & BorderLineStyle.All7) != 0)
            {
                _bottom = line;
                tableBorderSides |= BorderSides.Bottom;
            }
            line = (borderSides & BorderSides.Left) != 0 ? cellBorder._left : cellBorder._vertical;
            if ((line._style & BorderLineStyle.All7) != 0)
            {
                _left = line;
                tableBorderSides |= BorderSides.Left;
            }
            line = (borderSides & BorderSides.Right) != 0 ? cellBorder._right : cellBorder._vertical;
            if ((line._style & BorderLineStyle.All7) != 0)
            {
                _right = line;
                tableBorderSides |= BorderSides.Right;
            }
            // Unlike Composite, no BorderSides.Diagonal bit is recorded for the diagonal.
            line = cellBorder._diagonal;
            if ((line._style & BorderLineStyle.All7) != 0)
            {
                _diagonal = line;
                _diagonalDown = cellBorder._diagonalDown;
                _diagonalUp = cellBorder._diagonalUp;
            }

            // The extension is handled even when cellBorder's extension is empty, and no cache is
            // cleared. If cloning a non-reusable current extension returns null, the cell's
            // extension is taken instead, shared when IsReusable and cloned otherwise.
            IBorderCompositeExtendData extend = cellBorder._extend;
            if (extend != null)
            {
                IBorderCompositeExtendData thisExtend = _extend;
                if (thisExtend != null && !thisExtend.IsReusable)
                {
                    thisExtend = thisExtend.Clone(borderSides);
                    if (thisExtend != null)
                        _extend = thisExtend;
                }
                if (thisExtend != null)
                {
                    thisExtend.Composite(extend, borderSides);
                }
                else
                {
                    _extend = extend.IsReusable ? extend : extend.Clone(borderSides);
                }
            }
        }

        /// <summary>
        /// Copies lines exactly as CompositeTableCellBorder does, but removes each overridden side
        /// from tableBorderSides instead of adding it. The caller is left with only the sides this
        /// table border did not set.
        /// </summary>
        internal void CompositeTableBorder(ref Border cellBorder, BorderSides borderSides, ref BorderSides tableBorderSides)
        {
            BorderLine line = (borderSides & BorderSides.Top) != 0 ? cellBorder._top : cellBorder._horizontal;
            if ((line._style & BorderLineStyle.All7) != 0)
            {
                _top = line;
                tableBorderSides &= ~BorderSides.Top;
            }
            line = (borderSides & BorderSides.Bottom) != 0 ? cellBorder._bottom : cellBorder._horizontal;
            if ((line._style & BorderLineStyle.All7) != 0)
            {
                _bottom = line;
                tableBorderSides &= ~BorderSides.Bottom;
            }
            line = (borderSides & BorderSides.Left) != 0 ? cellBorder._left : cellBorder._vertical;
            if ((line._style & BorderLineStyle.All7) != 0)
            {
                _left = line;
                tableBorderSides &= ~BorderSides.Left;
            }
            line = (borderSides & BorderSides.Right) != 0 ? cellBorder._right : cellBorder._vertical;
            if ((line._style & BorderLineStyle.All7) != 0)
            {
                _right = line;
                tableBorderSides &= ~BorderSides.Right;
            }
            line = cellBorder._diagonal;
            if ((line._style & BorderLineStyle.All7) != 0)
            {
                _diagonal = line;
                _diagonalDown = cellBorder._diagonalDown;
                _diagonalUp = cellBorder._diagonalUp;
            }

            IBorderCompositeExtendData extend = cellBorder._extend;
            if (extend != null)
            {
                IBorderCompositeExtendData thisExtend = _extend;
                if (thisExtend != null && !thisExtend.IsReusable)
                {
                    thisExtend = thisExtend.Clone(borderSides);
                    if (thisExtend != null)
                        _extend = thisExtend;
                }
                if (thisExtend != null)
                {
                    thisExtend.Composite(extend, borderSides);
                }
                else
                {
                    _extend = extend.IsReusable ? extend : extend.Clone(borderSides);
                }
            }
        }

        /// <summary>
        /// Merge <paramref name="belowBorder"/> into current border,
        /// respecting the ones missing and empty from <paramref name="belowBorder"/>.
        /// Adds also borders missing from original style.
        /// </summary>
        /// <param name="belowBorder">Border from the style below (it will override the current instance definitions).</param>
        /// <param name="borderSides">BorderSides to be applied.</param>
        /// <remarks>
        /// Use this method to merge 2 grown-up styles: 
        /// all border lines are added to the state that had missing or empty border lines.
        /// </remarks>
        internal void Merge(ref Border belowBorder, BorderSides borderSides)
        {
            // Fills only sides that are still Unset, choosing the outer or inner line of
            // belowBorder by borderSides. The chosen line is copied as is, so an Unset source
            // leaves the side Unset. Example: with _top Unset and Top not in borderSides, _top
            // becomes belowBorder._horizontal.
            if (_top._style == BorderLineStyle.Unset)
                _top = (borderSides & BorderSides.Top) != 0 ? belowBorder._top : belowBorder._horizontal;
            if (_bottom._style == BorderLineStyle.Unset)
                _bottom = (borderSides & BorderSides.Bottom) != 0 ? belowBorder._bottom : belowBorder._horizontal;
            if (_left._style == BorderLineStyle.Unset)
                _left = (borderSides & BorderSides.Left) != 0 ? belowBorder._left : belowBorder._vertical;
            if (_right._style == BorderLineStyle.Unset)
                _right = (borderSides & BorderSides.Right) != 0 ? belowBorder._right : belowBorder._vertical;
            // The diagonal and its two flags move as one, and only when this border's diagonal is
            // Unset.
            if (_diagonal._style == BorderLineStyle.Unset)
            {
                _diagonal = belowBorder._diagonal;
                _diagonalDown = belowBorder._diagonalDown;
                _diagonalUp = belowBorder._diagonalUp;
            }


            // The extension is handled as in Composite, without clearing any cache. A non-reusable
            // current extension is cloned, and the clone is kept and merged. If no current
            // extension exists, or the clone is null, the below extension is used, shared when
            // IsReusable.
            IBorderCompositeExtendData extend = belowBorder._extend;
            if (extend != null && !extend.IsEmpty())
            {
                IBorderCompositeExtendData thisExtend = _extend;
                if (thisExtend != null && !thisExtend.IsReusable)
                {
                    thisExtend = thisExtend.Clone(borderSides);
                }
                if (thisExtend == null)
                {
                    _extend = extend.IsReusable ? extend : extend.Clone(borderSides);
                }
                else
                {
                    _extend = thisExtend;
                    thisExtend.Merge(extend, borderSides);
                }
            }
        }
        #endregion

        internal bool HasAtLeastOneSide()
        {
            // ANDs the style bytes of the four outer sides and compares the result with Unset, so
            // a bit survives only when all four styles carry it.
            return
                (BorderLineStyle)((byte)_top._style & (byte)_bottom._style &
                    ((byte)_left._style & (byte)_right._style)) != BorderLineStyle.Unset;
        }

        internal void GenerateDisplayColors()
        {
            // Any outer side whose style has a bit in All7 and whose colour is not defined gets
            // the indexed colour from Color.FromIndexedColorInternal(64, 0). Inner and diagonal
            // lines keep their colours.
            if ((_top._style & BorderLineStyle.All7) != 0 && _top._color.IsNoDefinedColor())
                _top._color = Color.FromIndexedColorInternal(64, 0);
            if ((_left._style & BorderLineStyle.All7) != 0 && _left._color.IsNoDefinedColor())
                _left._color = Color.FromIndexedColorInternal(64, 0);
            if ((_bottom._style & BorderLineStyle.All7) != 0 && _bottom._color.IsNoDefinedColor())
                _bottom._color = Color.FromIndexedColorInternal(64, 0);
            if ((_right._style & BorderLineStyle.All7) != 0 && _right._color.IsNoDefinedColor())
                _right._color = Color.FromIndexedColorInternal(64, 0);
        }

        internal void Normalize()
        {
            // Only the diagonal is rewritten; other lines that are Unset stay Unset.
            if (_diagonal._style == BorderLineStyle.Unset)
                _diagonal = BorderLine.NoLine; //for avoid set diagonal to black in some aplications.
        }
    }
}
