/*
 * Holds an optional cell reference, two lists of cell references and a RowCol value as plain
 * get/set state, with no logic linking them.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Drawing
{
    internal class AnchorEnd
    {
        private CellReference? _figStart;
        private List<CellReference> _lastFigShiftList;
        private List<CellReference> _lastNotFigShiftList;
        private RowCol _cellStart;

        /// <summary>
        /// Both lists start empty, so callers can add to Points and Shapes right away; Offset
        /// starts null.
        /// </summary>
        public AnchorEnd()
        {
            _figStart = null;
            _lastFigShiftList = new List<CellReference>();
            _lastNotFigShiftList = new List<CellReference>();
        }

        /// <summary>
        /// Null means no reference has been assigned yet.
        /// </summary>
        public CellReference? Offset
        {
            get
            {
                return _figStart;
            }

            set
            {
                _figStart = value;
            }
        }

        public List<CellReference> Points
        {
            get
            {
                return _lastFigShiftList;
            }

            // Stores the given list reference itself, so later changes made through the caller's
            // list show here; null is accepted too.
            set
            {
                _lastFigShiftList = value;
            }
        }

        public List<CellReference> Shapes
        {
            get
            {
                return _lastNotFigShiftList;
            }

            set
            {
                _lastNotFigShiftList = value;
            }
        }

        /// <summary>
        /// The constructor leaves this unset, so it keeps the field's default until assigned.
        /// </summary>
        public RowCol AnchorCell
        {
            get
            {
                return _cellStart;
            }

            set
            {
                _cellStart = value;
            }
        }
    }
}
