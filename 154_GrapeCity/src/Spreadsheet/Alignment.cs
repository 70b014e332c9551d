/*
 * Holds a cell block's alignment as a value type. Each attribute has its own storage field plus a
 * bit in _flags that records whether it was explicitly set. The public setters store a value and
 * raise its bit, Reset lowers the bit and restores the default, and IsSet and IsEmpty read only
 * the bits. The internal helpers combine two alignments through those bits: Composite lets the
 * other alignment's set attributes win, Merge only fills attributes still unset here, and
 * RemoveDifferentData lowers bits where the values disagree. EmptyInternal is the shared default
 * that Reset(All) and the ReadingOrder and RelativeIndent getters fall back on.
 */
namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Implements alignment setting for a block of cells.
    /// </summary>
    public struct Alignment : System.IEquatable<Alignment>
    {
        /// <summary>
        /// Specifies Vertical Text
        /// </summary>
        public const int VerticalText = 255;
        /// <summary>
        /// Specifies Downward Text
        /// </summary>
        public const int DownwardText = -90;
        /// <summary>
        /// Specifies Horizontal Text
        /// </summary>
        public const int HorizontalText = 0;
        /// <summary>
        /// Specifies Upward Text
        /// </summary>
        public const int UpwardText = 90;

        /// <summary>
        /// Specifies Empty Alignment
        /// </summary>
        public static readonly Alignment Empty;
        /// <summary>
        /// Mutable default read by Reset(All) and by the ReadingOrder and RelativeIndent getters
        /// when their bits are clear; the static constructor sets its fields.
        /// </summary>
        internal static Alignment EmptyInternal;
        /// <summary>
        /// Same bottom vertical alignment as EmptyInternal, but its flags are All, with every other
        /// field left at its default.
        /// </summary>
        internal static Alignment ImportEmpty;

        /// <summary>
        /// One bit per explicitly assigned attribute. The value fields keep their contents when a
        /// bit is lowered by RemoveDifferentData, so a clear bit marks a value as absent rather
        /// than erasing it; only Reset also restores the default value.
        /// </summary>
        internal AlignmentAttributes _flags;

        /* internal fields for data storage */
        internal BooleanProps _booleanProps;
        /// <summary>
        /// Rotation in degrees from -90 to 90, or TEXT_ORIENTATION_VERTICAL for vertical text,
        /// because VerticalText (255) does not fit in an sbyte.
        /// </summary>
        internal sbyte _textRotation;
        internal HorizontalAlignment _hAlignment;
        internal VerticalAlignment _vAlignment;
        internal TextReadingOrder _readingOrder;
        /// <summary>
        /// Stored as a byte; the Indent setter accepts only 0 to 250.
        /// </summary>
        internal byte _indent;
        internal int _relativeIndent;

        /// <summary>
        /// Stored in _textRotation in place of VerticalText (255), which is outside the sbyte
        /// range; the TextRotation getter maps it back to 255.
        /// </summary>
        internal const sbyte TEXT_ORIENTATION_VERTICAL = -128;
        internal const AlignmentAttributes INSERT_INDENT_ATTRIBUTE = (AlignmentAttributes)(16384);
        internal const AlignmentAttributes REMOVE_INDENT_ATTRIBUTE = (AlignmentAttributes)(4096);
        internal const AlignmentAttributes REMOVE_HALIGN_ATTRIBUTE = (AlignmentAttributes)(8192);
        internal const AlignmentAttributes REMOVE_VALIGN_ATTRIBUTE = (AlignmentAttributes)(-32768);

        /// <summary>
        /// EmptyInternal is filled first and then assigned to Empty. Because Alignment is a struct,
        /// Empty receives its own copy of the values as they stand at that moment.
        /// </summary>
        static Alignment()
        {
            EmptyInternal._flags = AlignmentAttributes.None;
            EmptyInternal._vAlignment = VerticalAlignment.Bottom;

            Empty = EmptyInternal;

            ImportEmpty._flags = AlignmentAttributes.All;
            ImportEmpty._vAlignment = VerticalAlignment.Bottom;
        }

        /// <summary>
        /// Gets or sets horizontal alignment of cells.
        /// </summary>
        public HorizontalAlignment HAlignment
        {
            get { return _hAlignment; }
            // Any value is accepted, and the HAlignment bit is raised even when the value equals
            // the default. Assigning General therefore still makes IsSet(HAlignment) true.
            set
            {
                _hAlignment = value;
                _flags |= AlignmentAttributes.HAlignment;
            }
        }

        /// <summary>
        /// Gets or sets vertical alignment of cells.
        /// </summary>
        public VerticalAlignment VAlignment
        {
            get { return _vAlignment; }
            set
            {
                _vAlignment = value;
                _flags |= AlignmentAttributes.VAlignment;
            }
        }

        /// <summary>
        /// Gets or Sets distance between cell border and cell content.
        /// </summary>
        public int Indent
        {
            get { return _indent; }
            // Values outside 0 to 250 are dropped without error and without touching the flag.
            // Setting 251 or -1 leaves both the indent and IsSet(Indent) unchanged.
            set
            {
                if (0 <= value && value <= 250)
                {
                    _indent = (byte)value;
                    _flags |= AlignmentAttributes.Indent;
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the cell text can wrap in a cell or not.
        /// </summary>
        public bool WrapText
        {
            get
            {
                return (_booleanProps & BooleanProps.WrapText) != 0;
            }
            // The bit is raised for false as well as true. An explicit false therefore counts as
            // set when alignments are composited or merged, while an unassigned value does not.
            set
            {
                if (value)
                    _booleanProps |= BooleanProps.WrapText;
                else
                    _booleanProps &= ~BooleanProps.WrapText;

                _flags |= AlignmentAttributes.WrapText;
            }
        }

        /// <summary>
        /// Gets or sets whether the text size shrink to fit the width of cell or not.
        /// </summary>
        public bool ShrinkToFit
        {
            get
            {
                return (_booleanProps & BooleanProps.ShrinkToFit) != 0;
            }
            set
            {
                if (value)
                    _booleanProps |= BooleanProps.ShrinkToFit;
                else
                    _booleanProps &= ~BooleanProps.ShrinkToFit;

                _flags |= AlignmentAttributes.ShrinkToFit;
            }
        }

        /// <summary>
        /// Gets or sets whether the last line of text is justified at distributed alignment or not.
        /// </summary>
        public bool JustifyLastLine
        {
            get
            {
                return (_booleanProps & BooleanProps.JustifyLastLine) != 0;
            }
            set
            {
                if (value)
                    _booleanProps |= BooleanProps.JustifyLastLine;
                else
                    _booleanProps &= ~BooleanProps.JustifyLastLine;

                _flags |= AlignmentAttributes.JustifyLastLine;
            }
        }

        /// <summary>
        /// Resets attribute of specified cells.
        /// </summary>
        /// <param name="attr">Aligment attributes.</param>
        public void Reset(AlignmentAttributes attr)
        {
            // Each single attribute has its own case, which restores that attribute's default and
            // lowers just its bit. All replaces the whole struct with EmptyInternal. Any other
            // combination, including None, falls through to the bitwise handling below.
            switch (attr)
            {
                case AlignmentAttributes.HAlignment:
                    _hAlignment = HorizontalAlignment.General;
                    _flags &= ~AlignmentAttributes.HAlignment;
                    return;

                case AlignmentAttributes.VAlignment:
                    _vAlignment = VerticalAlignment.Bottom;
                    _flags &= ~AlignmentAttributes.VAlignment;
                    return;

                case AlignmentAttributes.Indent:
                    _indent = 0;
                    _flags &= ~AlignmentAttributes.Indent;
                    return;

                case AlignmentAttributes.WrapText:
                    _booleanProps &= ~BooleanProps.WrapText;
                    _flags &= ~AlignmentAttributes.WrapText;
                    return;

                case AlignmentAttributes.ShrinkToFit:
                    _booleanProps &= ~BooleanProps.ShrinkToFit;
                    _flags &= ~AlignmentAttributes.ShrinkToFit;
                    return;

                case AlignmentAttributes.TextRotation:
                    _textRotation = 0;
                    _flags &= ~AlignmentAttributes.TextRotation;
                    return;

                case AlignmentAttributes.JustifyLastLine:
                    _booleanProps &= ~BooleanProps.JustifyLastLine;
                    _flags &= ~AlignmentAttributes.JustifyLastLine;
                    return;

                case AlignmentAttributes.ReadingOrder:
                    _readingOrder = TextReadingOrder.Context;
                    _flags &= ~AlignmentAttributes.ReadingOrder;
                    return;

                case AlignmentAttributes.RelativeIndent:
                    _relativeIndent = 0;
                    _flags &= ~AlignmentAttributes.RelativeIndent;
                    return;

                case AlignmentAttributes.All:
                    this = Alignment.EmptyInternal;
                    return;
            }

            /* if unexpected flag is set, this is common process. */

            if ((attr & AlignmentAttributes.HAlignment) != 0)
                _hAlignment = HorizontalAlignment.General;
            if ((attr & AlignmentAttributes.Indent) != 0)
                _indent = 0;
            if ((attr & AlignmentAttributes.JustifyLastLine) != 0)
                _booleanProps &= ~BooleanProps.JustifyLastLine;
            if ((attr & AlignmentAttributes.ReadingOrder) != 0)
                _readingOrder = TextReadingOrder.Context;
            if ((attr & AlignmentAttributes.RelativeIndent) != 0)
                _relativeIndent = 0;
            if ((attr & AlignmentAttributes.ShrinkToFit) != 0)
                _booleanProps &= ~BooleanProps.ShrinkToFit;
            if ((attr & AlignmentAttributes.TextRotation) != 0)
                _textRotation = 0;
            if ((attr & AlignmentAttributes.VAlignment) != 0)
                _vAlignment = VerticalAlignment.Bottom;
            if ((attr & AlignmentAttributes.WrapText) != 0)
                _booleanProps &= ~BooleanProps.WrapText;

            // Lowers exactly the bits in attr; for example, resetting HAlignment | Indent leaves
            // the VAlignment bit set. The masking is done on short values and cast back. With attr
            // None, ~attr keeps every bit, so the flags stay as they were.
            _flags = (AlignmentAttributes)((short)_flags & (short)~attr);
        }

        /// <summary>
        /// Gets component of cell alignment is set.
        /// </summary>
        /// <param name="attr">Alignment attribute.</param>
        /// <returns>True if the component is set.</returns>
        public bool IsSet(AlignmentAttributes attr)
        {
            // True only when every bit in attr is set. IsSet(HAlignment | VAlignment) is false if
            // only HAlignment was assigned, and IsSet(None) is always true.
            return (_flags & attr) == attr;
        }

        /// <summary>
        /// Marks the specified alignment components as set.
        /// </summary>
        /// <param name="attr">Alignment attributes to mark.</param>
        public void Set(AlignmentAttributes attr) => _flags |= attr;

        /// <summary>
        /// Gets or Sets text rotation angle of cell value.
        /// </summary>
        public int TextRotation
        {
            // Maps the stored sentinel back to VerticalText, so callers see 255 rather than -128.
            get => _textRotation != TEXT_ORIENTATION_VERTICAL ? _textRotation : VerticalText;
            set
            {
                // 255 is stored as the sentinel. Other values are kept only when they fall within
                // -90 to 90; 100 or -91 is ignored and leaves the flag as it was.
                if (value == VerticalText)
                {
                    _textRotation = TEXT_ORIENTATION_VERTICAL;
                    _flags |= AlignmentAttributes.TextRotation;
                }
                else if (value <= 90 && value >= -90)
                {
                    _textRotation = (sbyte)value;
                    _flags |= AlignmentAttributes.TextRotation;
                }
            }
        }

        /// <summary>
        /// Gets or sets text direction of a cell.
        /// </summary>
        public TextReadingOrder ReadingOrder
        {
            // When the bit is clear, the stored field is ignored and EmptyInternal's reading order
            // is returned. A value left behind after RemoveDifferentData lowers this bit therefore
            // does not show through.
            get => (_flags & AlignmentAttributes.ReadingOrder) != 0 ? _readingOrder : EmptyInternal._readingOrder;
            set
            {
                _readingOrder = value;
                _flags |= AlignmentAttributes.ReadingOrder;
            }
        }

        /// <summary>
        /// Gets or sets relative indent level for cell content.
        /// </summary>
        public int RelativeIndent
        {
            // Falls back to EmptyInternal in the same way when the RelativeIndent bit is clear.
            // Unlike Indent, the setter applies no range check.
            get => (_flags & AlignmentAttributes.RelativeIndent) != 0 ? _relativeIndent : EmptyInternal._relativeIndent;
            set
            {
                _relativeIndent = value;
                _flags |= AlignmentAttributes.RelativeIndent;
            }
        }

        /// <summary>
        /// Determines whether the specified Alignment is equal to the current Alignment.
        /// </summary>
        /// <param name="other">The alignment to compare with the current alignment.</param>
        /// <returns>true if specified alignment is equal to the current alignment, otherwise false.</returns>
        public bool Equals(Alignment other)
            => _flags == other._flags
            && _hAlignment == other._hAlignment
            && _vAlignment == other._vAlignment
            && _booleanProps == other._booleanProps
            && _textRotation == other._textRotation
            && _relativeIndent == other._relativeIndent
            && _readingOrder == other._readingOrder
            && _indent == other._indent;

        /// <summary>
        /// Same comparison as the public Equals, but takes the struct by reference to avoid copying
        /// it. The flags are compared too, so two alignments with identical values but different
        /// set bits are not equal.
        /// </summary>
        internal bool Equals(ref Alignment other)
            => _flags == other._flags
            && _hAlignment == other._hAlignment
            && _vAlignment == other._vAlignment
            && _booleanProps == other._booleanProps
            && _textRotation == other._textRotation
            && _relativeIndent == other._relativeIndent
            && _readingOrder == other._readingOrder
            && _indent == other._indent;

        /// <summary>
        /// Determines whether the specified Alignment is equal to the current Alignment.
        /// </summary>
        /// <param name="obj">The alignment to compare with the current alignment.</param>
        /// <returns>true if specified alignment is equal to the current alignment, otherwise false.</returns>
        public override bool Equals(object obj) => (obj is Alignment) && Equals((Alignment)obj);

        /// <summary>
        /// Serves as a hash function for a particular type. 
        /// </summary>
        /// <returns>A hash code for the current Alignment.</returns>
        public override int GetHashCode() => (short)_flags;

        /// <summary>
        /// Overlays other onto this. Each attribute whose bit is set in other replaces this
        /// alignment's value, attributes unset in other keep this alignment's value, and the flags
        /// become the union. Example: this has HAlignment Left and other has HAlignment Center with
        /// VAlignment unset; the result has Center and this VAlignment.
        /// </summary>
        internal void Composite(ref Alignment other)
        {
            if ((other._flags & AlignmentAttributes.HAlignment) != 0) this._hAlignment = other._hAlignment;
            if ((other._flags & AlignmentAttributes.VAlignment) != 0) this._vAlignment = other._vAlignment;
            if ((other._flags & AlignmentAttributes.Indent) != 0) this._indent = other._indent;
            // Branches on which of the two bits other has set. Each case copies only those boolean
            // bits and keeps the rest of _booleanProps from this.
            switch (other._flags & (AlignmentAttributes.WrapText | AlignmentAttributes.ShrinkToFit))
            {
                case AlignmentAttributes.WrapText:
                    this._booleanProps = (this._booleanProps & ~BooleanProps.WrapText) | (other._booleanProps & BooleanProps.WrapText);
                    break;

                case AlignmentAttributes.ShrinkToFit:
                    this._booleanProps = (this._booleanProps & ~BooleanProps.ShrinkToFit) | (other._booleanProps & BooleanProps.ShrinkToFit);
                    break;

                // JustifyLastLine is carried over separately after this switch.
                case AlignmentAttributes.WrapText | AlignmentAttributes.ShrinkToFit:
                    this._booleanProps = (this._booleanProps & ~(BooleanProps.WrapText | BooleanProps.ShrinkToFit)) | (other._booleanProps & (BooleanProps.WrapText | BooleanProps.ShrinkToFit));
                    break;
            }
            if ((other._flags & AlignmentAttributes.JustifyLastLine) != 0)
                this._booleanProps = (this._booleanProps & ~BooleanProps.JustifyLastLine) | (other._booleanProps & BooleanProps.JustifyLastLine);
            if ((other._flags & AlignmentAttributes.TextRotation) != 0) this._textRotation = other._textRotation;
            if ((other._flags & AlignmentAttributes.ReadingOrder) != 0) this._readingOrder = other._readingOrder;
            if ((other._flags & AlignmentAttributes.RelativeIndent) != 0) this._relativeIndent = other._relativeIndent;
            // Raised after the copies, so the result reports every attribute that was set in
            // either alignment.
            this._flags |= other._flags;
        }

        /// <summary>
        /// Packs the three on/off alignment options into one byte; the matching AlignmentAttributes
        /// bits in _flags record whether each one was assigned.
        /// </summary>
        [System.Flags]
        internal enum BooleanProps : byte
        {
            WrapText = 1,
            ShrinkToFit = 2,
            JustifyLastLine = 4
        }

        /// <summary>
        /// Opposite precedence to Composite. An attribute is taken from other only when this has it
        /// unset and other has it set, so values already set here always win. The flags end as the
        /// union, as in Composite.
        /// </summary>
        internal void Merge(ref Alignment other)
        {
            if ((_flags & AlignmentAttributes.HAlignment) == 0 && (other._flags & AlignmentAttributes.HAlignment) != 0) this._hAlignment = other._hAlignment;
            if ((_flags & AlignmentAttributes.VAlignment) == 0 && (other._flags & AlignmentAttributes.VAlignment) != 0) this._vAlignment = other._vAlignment;
            if ((_flags & AlignmentAttributes.Indent) == 0 && (other._flags & AlignmentAttributes.Indent) != 0) this._indent = other._indent;
            if ((_flags & AlignmentAttributes.WrapText) == 0 && (other._flags & AlignmentAttributes.WrapText) != 0)
                this._booleanProps = (this._booleanProps & ~BooleanProps.WrapText) | (other._booleanProps & BooleanProps.WrapText);
            if ((_flags & AlignmentAttributes.ShrinkToFit) == 0 && (other._flags & AlignmentAttributes.ShrinkToFit) != 0)
                this._booleanProps = (this._booleanProps & ~BooleanProps.ShrinkToFit) | (other._booleanProps & BooleanProps.ShrinkToFit);
            if ((_flags & AlignmentAttributes.JustifyLastLine) == 0 && (other._flags & AlignmentAttributes.JustifyLastLine) != 0)
                this._booleanProps = (this._booleanProps & ~BooleanProps.JustifyLastLine) | (other._booleanProps & BooleanProps.JustifyLastLine);
            if ((_flags & AlignmentAttributes.TextRotation) == 0 && (other._flags & AlignmentAttributes.TextRotation) != 0) this._textRotation = other._textRotation;
            if ((_flags & AlignmentAttributes.ReadingOrder) == 0 && (other._flags & AlignmentAttributes.ReadingOrder) != 0) this._readingOrder = other._readingOrder;
            if ((_flags & AlignmentAttributes.RelativeIndent) == 0 && (other._flags & AlignmentAttributes.RelativeIndent) != 0) this._relativeIndent = other._relativeIndent;
            this._flags |= other._flags;
        }

        /// <summary>
        /// Lowers the bit of each set attribute whose value differs from alignment, and leaves the
        /// values themselves in place. Example: this has HAlignment Left and alignment has Center;
        /// IsSet(HAlignment) becomes false, yet HAlignment still returns Left. Only this
        /// alignment's bits are consulted, and the comparison ignores whether alignment has the bit
        /// set.
        /// </summary>
        internal void RemoveDifferentData(ref Alignment alignment)
        {
            // Works on a local copy of the flags and writes it back once at the end.
            var flags = _flags;

            if ((flags & AlignmentAttributes.HAlignment) != 0 && _hAlignment != alignment._hAlignment)
                flags &= ~AlignmentAttributes.HAlignment;
            if ((flags & AlignmentAttributes.VAlignment) != 0 && _vAlignment != alignment._vAlignment)
                flags &= ~AlignmentAttributes.VAlignment;
            if ((flags & AlignmentAttributes.Indent) != 0 && _indent != alignment._indent)
                flags &= ~AlignmentAttributes.Indent;
            if ((flags & AlignmentAttributes.WrapText) != 0 && (_booleanProps & BooleanProps.WrapText) != (alignment._booleanProps & BooleanProps.WrapText))
                flags &= ~AlignmentAttributes.WrapText;
            if ((flags & AlignmentAttributes.ShrinkToFit) != 0 && (_booleanProps & BooleanProps.ShrinkToFit) != (alignment._booleanProps & BooleanProps.ShrinkToFit))
                flags &= ~AlignmentAttributes.ShrinkToFit;
            if ((flags & AlignmentAttributes.JustifyLastLine) != 0 && (_booleanProps & BooleanProps.JustifyLastLine) != (alignment._booleanProps & BooleanProps.JustifyLastLine))
                flags &= ~AlignmentAttributes.JustifyLastLine;
            if ((flags & AlignmentAttributes.TextRotation) != 0 && _textRotation != alignment._textRotation)
                flags &= ~AlignmentAttributes.TextRotation;
            if ((flags & AlignmentAttributes.ReadingOrder) != 0 && _readingOrder != alignment._readingOrder)
                flags &= ~AlignmentAttributes.ReadingOrder;
            if ((flags & AlignmentAttributes.RelativeIndent) != 0 && _relativeIndent != alignment._relativeIndent)
                flags &= ~AlignmentAttributes.RelativeIndent;

            _flags = flags;
        }

        /// <summary>
        /// Gets if Alignment is Empty or not.
        /// </summary>
        /// <returns>Returns true if this alignment is empty.</returns>
        public bool IsEmpty() => _flags == AlignmentAttributes.None;

        /// <summary>
        /// True only when neither alignment wraps text, this rotation is 0, both indents match,
        /// this horizontal alignment is not Fill or Justify, and this vertical alignment is not
        /// Justify or Distributed. Vertical text fails the rotation test because TextRotation
        /// reports it as 255.
        /// </summary>
        internal bool CanReuseAutoFitResult(ref Alignment alignment)
        {
            if (!this.WrapText && !alignment.WrapText
                && this.TextRotation == 0 && _indent == alignment._indent)
            {
                switch (_hAlignment)
                {
                    case HorizontalAlignment.Fill:
                    case HorizontalAlignment.Justify:
                        return false;
                }
                switch (_vAlignment)
                {
                    case VerticalAlignment.Justify:
                    case VerticalAlignment.Distributed:
                        return false;
                }

                return true;
            }
            else
                return false;
        }
    }
}
