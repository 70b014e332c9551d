/*
 * Keeps one FilterCell per column of a column collection in step as columns are added or removed,
 * and reports through IsBlank whether any cell holds a condition. Every cell shares one group-by
 * check that is true when any column is grouped. Changes to each cell's Expresion or InHaving
 * raise IsBlank.
 */
using System;
using System.Linq;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.ViewModels
{
    internal sealed class FilterRow : GrapeCity.Viewer.Common.Model.ActiveModel, IDisposable
    {
        #region Members

        private readonly IDisposable _subscriptions;
        private readonly Func<bool> _isGroupBy;
        #endregion

        #region Constructors

        public FilterRow(string label, ColumnCollection columns)
        {
            if (columns == null)
                throw new ArgumentNullException("columns");
            Label = label;
            Cells =
                new GrapeCity.Viewer.Common.ObservableCollection<FilterCell>();

            // Set before the cells are built, because each cell receives this delegate. It is
            // evaluated on every read, so grouping set later on any column is seen.
            _isGroupBy = () => columns.Any(c => c.IsGroupBy);

            foreach (var column in columns)
                AddCell(column);
            columns.Added += (ColumnViewModel c) => AddCell(c);
            columns.Removed += (ColumnViewModel c) => RemoveCell(c);

            _subscriptions =
                Cells.ObserveList(
                    (cell, i) => DisposablesCollection.From(
                        cell.Listen(c => c.Expresion, OnCellFilterChanged),
                        cell.Listen(c => c.InHaving, OnCellFilterChanged)),
                    (cell) => cell.Dispose());
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Drops the cell subscriptions first, then disposes every remaining cell so each one
        /// releases its column listeners.
        /// </summary>
        public void Dispose()
        {
            _subscriptions.Dispose();
            foreach (var cell in Cells)
                cell.Dispose();
        }
        #endregion

        [GrapeCity.QuaveRen.Tools.JsonIgnore]
        public bool IsBlank
        {
            get
            {
                // True when there are no cells at all, since All over an empty list is true.
                return Cells.All(c => c.Expresion == null);
            }
        }

        public string Label { get; set; }

        public GrapeCity.Viewer.Common.ObservableCollection<FilterCell> Cells { get; private set; }

        private void AddCell(ColumnViewModel column)
        {
            if (column == null)
                throw new ArgumentNullException("column");
            Cells.Add(new FilterCell(column, null, _isGroupBy));
        }

        private void RemoveCell(ColumnViewModel column)
        {
            if (column == null)
                throw new ArgumentNullException("column");
            Cells.Remove(c => c.Column == column);
            // Removing the only cell with a filter can make the row blank, so IsBlank is raised
            // here as well.
            RaisePropertyChanged(() => IsBlank);
        }

        void OnCellFilterChanged(FilterCell cell)
        {
            RaisePropertyChanged(() => IsBlank);
        }
    }
}
