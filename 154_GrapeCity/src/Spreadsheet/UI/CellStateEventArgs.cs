/*
 * Describes which aspects of cells changed, using bit flags plus finer font and alignment
 * attribute masks, so that change notifications can be folded together. Each boolean property
 * reads or writes one bit of _updateFlags through GetFlagsValue and SetFlagsValue. Font and
 * Alignment also keep their attribute masks in step with their bits. Merge folds another cell
 * event into this one by OR-ing all three fields, and turns any other kind of event into the
 * shared full update for StateType.Any. FullUpdateEventArgs is one shared instance with every
 * aspect marked.
 */
using System;
using System.ComponentModel;

namespace GrapeCity.Spreadsheet.UI
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class CellStateEventArgs : StateEventArgs
    {
        [Flags]
        private enum CellStateFlags
        {
            ActiveCellChanged2 = 0x0001,
            Comment2 = 0x0002,
            Font5 = 0x0004,
            Fill2 = 0x0008,
            Alignment2 = 0x0010,
            NumberFormat2 = 0x0020,
            Style3 = 0x0040,
            MergedCells2 = 0x0080,
            Table2 = 0x0100,
            Sparkline2 = 0x0200,
            Outline2 = 0x0400,
            Axis2 = 0x0800,
            Formula2 = 0x1000,
            NotCombinable = 0x2000,
            DataChanged2 = 0x4000,
            PivotTable2 = 0x8000,
            /// <summary>
            /// 0x9FFF is 0x8000 | 0x1FFF, so the full-update set holds every flag from
            /// ActiveCellChanged2 through Formula2 plus PivotTable2, but not NotCombinable or
            /// DataChanged2. A full update therefore stays combinable and does not report a data
            /// change.
            /// </summary>
            Default = 0x9FFF,
        }

        private static readonly CellStateEventArgs _fullUpdateEventArgs;

        private CellStateFlags _updateFlags;
        private FontAttributes _fontChanged;
        private AlignmentAttributes _alignmentChanged;

        static CellStateEventArgs()
        {
            _fullUpdateEventArgs = new CellStateEventArgs
            {
                _fontChanged = FontAttributes.All,
                _alignmentChanged = AlignmentAttributes.All,
                _updateFlags = CellStateFlags.Default
            };
        }

        public CellStateEventArgs() : base(false)
        {

        }

        /// <summary>
        /// Merge modifies and returns this instance rather than a new one, so the receiver
        /// accumulates the changes. Because NotCombinable is OR-ed like the other bits, the result
        /// is non-combinable as soon as either side was.
        /// </summary>
        private protected override StateEventArgs Merge(StateEventArgs args)
        {
            var cellArgs = args as CellStateEventArgs;
            if (cellArgs != null)
            {
                _updateFlags |= cellArgs._updateFlags;
                _fontChanged |= cellArgs._fontChanged;
                _alignmentChanged |= cellArgs._alignmentChanged;
                return this;
            }
            else
            {
                return StateEventArgs.GetFullUpdateEventArgs(StateType.Any);
            }
        }

        public static CellStateEventArgs FullUpdateEventArgs => _fullUpdateEventArgs;

        public sealed override StateType Type => StateType.Cell;

        public bool Table { get => GetFlagsValue(CellStateFlags.Table2); set => SetFlagsValue(CellStateFlags.Table2, value); }

        public bool PivotTable { get => GetFlagsValue(CellStateFlags.PivotTable2); set => SetFlagsValue(CellStateFlags.PivotTable2, value); }

        public bool ActiveCellChanged { get => GetFlagsValue(CellStateFlags.ActiveCellChanged2); set => SetFlagsValue(CellStateFlags.ActiveCellChanged2, value); }

        public bool Formula { get => GetFlagsValue(CellStateFlags.Formula2); set => SetFlagsValue(CellStateFlags.Formula2, value); }

        public bool Comment { get => GetFlagsValue(CellStateFlags.Comment2); set => SetFlagsValue(CellStateFlags.Comment2, value); }

        /// <summary>
        /// Setting the mask also sets or clears the Font5 bit, so Font5 is set exactly when the
        /// mask is not None. Merge keeps this pairing by OR-ing mask and bit together.
        /// </summary>
        public FontAttributes Font
        {
            get => _fontChanged;
            set
            {
                if (value != FontAttributes.None)
                {
                    SetFlagsValue(CellStateFlags.Font5, true);
                }
                else
                {
                    SetFlagsValue(CellStateFlags.Font5, false);
                }

                _fontChanged = value;
            }
        }

        public bool Fill { get => GetFlagsValue(CellStateFlags.Fill2); set => SetFlagsValue(CellStateFlags.Fill2, value); }

        /// <summary>
        /// Same pairing as Font: the Alignment2 bit tracks whether the stored mask differs from
        /// AlignmentAttributes.None.
        /// </summary>
        public AlignmentAttributes Alignment
        {
            get => _alignmentChanged;
            set
            {
                if (value != AlignmentAttributes.None)
                {
                    SetFlagsValue(CellStateFlags.Alignment2, true);
                }
                else
                {
                    SetFlagsValue(CellStateFlags.Alignment2, false);
                }

                _alignmentChanged = value;
            }
        }

        public bool NumberFormat { get => GetFlagsValue(CellStateFlags.NumberFormat2); set => SetFlagsValue(CellStateFlags.NumberFormat2, value); }

        public bool Style { get => GetFlagsValue(CellStateFlags.Style3); set => SetFlagsValue(CellStateFlags.Style3, value); }

        public bool MergedCells { get => GetFlagsValue(CellStateFlags.MergedCells2); set => SetFlagsValue(CellStateFlags.MergedCells2, value); }

        public bool Outline { get => GetFlagsValue(CellStateFlags.Outline2); set => SetFlagsValue(CellStateFlags.Outline2, value); }

        public bool Axis { get => GetFlagsValue(CellStateFlags.Axis2); set => SetFlagsValue(CellStateFlags.Axis2, value); }

        public bool Sparkline { get => GetFlagsValue(CellStateFlags.Sparkline2); set => SetFlagsValue(CellStateFlags.Sparkline2, value); }

        /// <summary>
        /// The flag is stored inverted as NotCombinable, so a new instance, with all flags zero, is
        /// combinable.
        /// </summary>
        public override bool Combinable => (_updateFlags & CellStateFlags.NotCombinable) == 0;

        public bool DataChanged { get => GetFlagsValue(CellStateFlags.DataChanged2); set => SetFlagsValue(CellStateFlags.DataChanged2, value); }

        //internal implementation.
        internal void SetCombinable(bool value)
        {
            if (value)
            {
                SetFlagsValue(CellStateFlags.NotCombinable, false);
            }
            else
            {
                SetFlagsValue(CellStateFlags.NotCombinable, true);
            }
        }

        /// <summary>
        /// Sets or clears only the given bits and leaves the others as they are. For example, with
        /// flags 0x0005, clearing Font5 gives 0x0005 &amp; ~0x0004 = 0x0001.
        /// </summary>
        private void SetFlagsValue(CellStateFlags flags, bool value)
        {
            if (value)
            {
                _updateFlags |= flags;
            }
            else
            {
                _updateFlags &= ~flags;
            }
        }

        /// <summary>
        /// True if any of the given bits is set; every caller here passes a single flag.
        /// </summary>
        private bool GetFlagsValue(CellStateFlags flags)
        {
            return (_updateFlags & flags) != 0;
        }
    }
}
