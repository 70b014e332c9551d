/*
 * Shared logic for a matrix smart-panel page that edits either row groupings or column groupings,
 * with the concrete subclass deciding which. Every accessor branches on IsColumnGrouping, a
 * runtime type test, and reads the current selection through the two cast helpers at the bottom.
 * Because of this, the grouping of the other kind resolves to null. Activating the page raises
 * SelectedGroupingChanged so listeners can reload the selected grouping.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.PageReportModel;
using System;
using System.ComponentModel;
using Container = System.ComponentModel.Container;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Matrix.SmartPanel
{
    /// <summary>
    ///  MatrixGroupsPageBase is the base class for MatrixRowGroupsListPage and MatrixColumnGroupsListPage.
    ///  It contains properties and methods that are common for both the row and column grouping.
    /// </summary>
    internal class MatrixGroupsPageBase : MatrixPageBase
    {
        private IUserMessageProvider _userMessageProvider;

        public MatrixGroupsPageBase(MatrixDesigner matrixDesigner, string panelName) : base(matrixDesigner, panelName)
        {
            // The "as" cast yields null if the service is absent or of another type, so users of
            // UserMessageProvider must allow for null.
            _userMessageProvider = ServiceProvider.GetService(typeof(IUserMessageProvider)) as IUserMessageProvider;
        }

        public IUserMessageProvider UserMessageProvider => _userMessageProvider;

        public event EventHandler SelectedGroupingChanged;

        /// <summary>
        /// "new" hides the base member, so calls made through a MatrixPageBase reference still
        /// reach the base version, not this one.
        /// </summary>
        public new Container GetComponentsToDispose()
        {
            return ComponentsToDispose;
        }

        public bool IsUniqueName(string name)
        {
            // Uniqueness is checked only against the groupings of this page's own kind.
            if (IsColumnGrouping)
                return GetMatrixColumnGroupingListControl().CheckForUniqueGroupingName(name);
            return GetMatrixRowGroupingListControl().CheckForUniqueGroupingName(name);
        }

        /// <summary>
        /// Update grouping name, used after grouping rename
        /// </summary>
        public void UpdateGroupingName()
        {
            // On a row page only the first call runs and on a column page only the second, because
            // the other helper returns null.
            GetMatrixRowGroupingListControl()?.RefreshGroupingName();
            GetMatrixColumnGroupingListControl()?.RefreshGroupingName();
        }

        protected virtual void OnSelectedGroupingChanged()
        {
            SelectedGroupingChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Callers should check this before the Get and Set methods below, which dereference the
        /// selection without a null check and throw if nothing is selected.
        /// </summary>
        public bool HasActiveGrouping()
        {
            if (IsColumnGrouping)
                return SelectedColumnGrouping != null;
            else
                return SelectedRowGrouping != null;
        }

        public Tools.GroupingWrapper GetGroupingWrapper()
        {
            if (IsColumnGrouping)
                return SelectedColumnGrouping.DynamicColumnsRows.Grouping;
            else
                return SelectedRowGrouping.DynamicColumnsRows.Grouping;
        }

        public SortByCollection GetSortByCollection()
        {
            if (IsColumnGrouping)
                return SelectedColumnGrouping.DynamicColumnsRows.Sorting;
            else
                return SelectedRowGrouping.DynamicColumnsRows.Sorting;
        }

        public DesignDynamicColumnsRows GetDynamicColumnsRows()
        {
            if (IsColumnGrouping)
                return SelectedColumnGrouping.DynamicColumnsRows;
            else
                return SelectedRowGrouping.DynamicColumnsRows;
        }

        /// <returns>
        ///  true if column grouping , false if row grouping
        /// </returns>
        public bool IsColumnGrouping => this is MatrixColumnGroupsListPage;

        public void SetGroupingName(string name)
        {
            if (IsColumnGrouping)
                SelectedColumnGrouping.Name = name;
            else
                SelectedRowGrouping.Name = name;
        }

        /// <summary>
        /// Null on a row page, or when the column page has no ColumnGrouping.
        /// </summary>
        public DesignColumnGrouping SelectedColumnGrouping => GetMatrixColumnGroupingListControl()?.ColumnGrouping;

        public DesignRowGrouping SelectedRowGrouping => GetMatrixRowGroupingListControl()?.RowGrouping;

        #region Overrides

        protected override void OnIsActiveChanged()
        {
            base.OnIsActiveChanged();
            // The event fires only on activation, after the base handler has run, and not on
            // deactivation.
            if (IsActive)
            {
                OnSelectedGroupingChanged();
            }
        }
        #endregion

        #region Helper Methods

        /// <summary>
        /// Returns this pointer if it is MatrixRowGroupsListPage or null if not.
        /// </summary>
        public MatrixRowGroupsListPage GetMatrixRowGroupingListControl()
        {
            // A type test followed by a cast, so a column page gets null.
            return this is MatrixRowGroupsListPage ? (MatrixRowGroupsListPage)this : null;
        }

        /// <summary>
        /// Returns this pointer if it is MatrixColumnGroupsListPage or null if not.
        /// </summary>
        public MatrixColumnGroupsListPage GetMatrixColumnGroupingListControl()
        {
            return this is MatrixColumnGroupsListPage ? (MatrixColumnGroupsListPage)this : null;
        }

        #endregion
    }
}
