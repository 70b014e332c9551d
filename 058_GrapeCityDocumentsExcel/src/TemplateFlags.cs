/*
 * Packs a cell's boolean ObjectFlags together with six small enum fields into one value type;
 * TemplateCell keeps it in a field and changes it in place, so copying the struct copies every bit
 * at once.
 */
namespace GrapeCity.Documents.Excel
{
    internal struct TemplateFlags
    {
        private ObjectFlags flags;

        /// <summary>
        /// Bit layout of values: Wrapping bits 0-1, Direction 2-3, Alignment 4-5, HorizontalMode
        /// 6-7, TemplateKind 8-11, VerticalMode 12-13; the properties below pass these shifts and
        /// masks as literals.
        /// </summary>
        private ushort values;

        private const ushort WrappingShift = 0;

        private const ushort WrappingMask = 3;

        private const ushort DirectionShift = 2;

        private const ushort DirectionMask = 12;

        private const ushort AlignmentShift = 4;

        private const ushort AlignmentMask = 48;

        private const ushort HorizontalModeShift = 6;

        private const ushort HorizontalModeMask = 192;

        private const ushort TemplateKindShift = 8;

        private const ushort TemplateKindMask = 3840;

        private const ushort VerticalModeShift = 12;

        private const ushort VerticalModeMask = 12288;

        /// <summary>
        /// Clears the field's bits, then ORs in the shifted value; the value is not masked, so it
        /// must fit the field. Example: Direction = 2 on zero gives 2 &lt;&lt; 2 = 8, and
        /// GetBits(2, 12) reads (8 &amp; 12) &gt;&gt; 2 = 2.
        /// </summary>
        private void SetBits(ushort shift, ushort mask, ushort value)
        {
            int cleared = ~mask & this.values;
            int shifted = value << (shift & 31);
            this.values = (ushort)(cleared | shifted);
        }

        private int GetBits(ushort shift, ushort mask)
        {
            return (this.values & (int)mask) >> (shift & 31);
        }

        public DataRegionType Alignment
        {
            get
            {
                return (DataRegionType)this.GetBits(4, 48);
            }
            set
            {
                this.SetBits(4, 48, (ushort)value);
            }
        }

        public SortOrder3 Wrapping
        {
            get
            {
                return (SortOrder3)this.GetBits(0, 3);
            }
            set
            {
                this.SetBits(0, 3, (ushort)value);
            }
        }

        public Direction2 Direction
        {
            get
            {
                return (Direction2)this.GetBits(2, 12);
            }
            set
            {
                this.SetBits(2, 12, (ushort)value);
            }
        }

        public ExpressionKind TemplateKind
        {
            get
            {
                return (ExpressionKind)this.GetBits(8, 3840);
            }
            set
            {
                this.SetBits(8, 3840, (ushort)value);
            }
        }

        public CustomizeMode HorizontalMode
        {
            get
            {
                return (CustomizeMode)this.GetBits(6, 192);
            }
            set
            {
                this.SetBits(6, 192, (ushort)value);
            }
        }

        public CustomizeMode VerticalMode
        {
            get
            {
                return (CustomizeMode)this.GetBits(12, 12288);
            }
            set
            {
                this.SetBits(12, 12288, (ushort)value);
            }
        }

        /// <summary>
        /// True only when every bit of flag is set, which matters for flags that span several bits.
        /// </summary>
        public bool IsSet(ObjectFlags flag)
        {
            return (this.flags & flag) == flag;
        }

        public void Set(ObjectFlags flag)
        {
            this.flags |= flag;
        }

        private void Clear(ObjectFlags flag)
        {
            this.flags = (ObjectFlags)((ushort)this.flags & (ushort)~flag);
        }

        public void Assign(ObjectFlags flag, bool value)
        {
            if (value)
            {
                this.Set(flag);
                return;
            }
            this.Clear(flag);
        }
    }
}
