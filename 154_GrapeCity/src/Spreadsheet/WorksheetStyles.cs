/*
 * Gives a worksheet its row and column stripe sets, creating each set only when it is first
 * requested through the interface. The internal checks tell callers whether stripes exist. The
 * composite methods apply a cell's column stripe and then its row stripe to a format or border
 * under construction.
 */
using GrapeCity.Spreadsheet.API;

namespace GrapeCity.Spreadsheet
{
    internal sealed class WorksheetStyles : IWorksheetStyles
    {
        private Worksheet _worksheet;
        private AlternatingStyles _alternatingRows;
        private AlternatingStyles _alternatingColumns;

        public WorksheetStyles(Worksheet worksheet)
        {
            _worksheet = worksheet;
        }

        /// <summary>
        /// Created on first access; until then the field is null, and the checks below treat the
        /// set as absent.
        /// </summary>
        public IAlternatingStyles AlternatingRows => _alternatingRows ?? (_alternatingRows = new AlternatingStyles(_worksheet, true));

        public IAlternatingStyles AlternatingColumns => _alternatingColumns ?? (_alternatingColumns = new AlternatingStyles(_worksheet, false));

        /// <summary>
        /// Tests only that stripes exist; unlike IsAlternatingStyleAvailable, it ignores Enabled.
        /// </summary>
        internal bool IsAlternatingRowsAvailable()
            => _alternatingRows != null && _alternatingRows.Count > 0;

        internal bool IsAlternatingColumnsAvailable()
            => _alternatingColumns != null && _alternatingColumns.Count > 0;

        /// <summary>
        /// True when at least one of the two sets exists, is enabled and has a stripe.
        /// </summary>
        internal bool IsAlternatingStyleAvailable
        {
            get
            {
                var alternatingRows = this._alternatingRows;
                if (alternatingRows != null && alternatingRows.Enabled && alternatingRows.Count > 0)
                    return true;
                var alternatingColumns = this._alternatingColumns;
                if (alternatingColumns != null && alternatingColumns.Enabled && alternatingColumns.Count > 0)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Columns are composited before rows, so the row stripe is applied last. Missing or
        /// disabled sets are skipped. Count is not checked here because Composite itself returns
        /// when the set is empty.
        /// </summary>
        internal void CompositeAlternatingStyle(int row, int column, ref StyleFormat resultFormat)
        {
            var alternatingColumns = this._alternatingColumns;
            if (alternatingColumns != null && alternatingColumns.Enabled)
                alternatingColumns.Composite(column, ref resultFormat);
            var alternatingRows = this._alternatingRows;
            if (alternatingRows != null && alternatingRows.Enabled)
                alternatingRows.Composite(row, ref resultFormat);
        }

        /// <summary>
        /// Same column-then-row order and skipping as CompositeAlternatingStyle, applied to a
        /// border.
        /// </summary>
        internal void CompositeAlternatingBorder(int row, int column, ref Border resultBorder)
        {
            var alternatingColumns = this._alternatingColumns;
            if (alternatingColumns != null && alternatingColumns.Enabled)
                alternatingColumns.CompositeBorder(column, ref resultBorder);
            var alternatingRows = this._alternatingRows;
            if (alternatingRows != null && alternatingRows.Enabled)
                alternatingRows.CompositeBorder(row, ref resultBorder);
        }
    }
}
