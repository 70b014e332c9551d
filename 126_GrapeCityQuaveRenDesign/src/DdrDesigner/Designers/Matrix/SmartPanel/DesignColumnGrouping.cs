/*
 * Wraps a page-report column grouping so a grid can show and edit its name. The name is read from
 * and written to the grouping inside the dynamic-columns wrapper, and the owning collection is
 * notified of each change. An explicit cast returns the wrapped model object.
 */
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Matrix.SmartPanel
{
    internal sealed class DesignColumnGrouping
    {
        private PageReportModel.ColumnGrouping _realColumnGrouping;
        private DesignColumnGroupingCollection _owner;
        private readonly ReportItem _reportItem;

        /// <summary>
        /// The name of the property that DataGridView will use to show owner text.
        /// </summary>
        public const string DisplayMemberPropertyName = nameof(Name);

        #region ctor
        private DesignDynamicColumnsRows _dynamicColumnsRows;

        public DesignColumnGrouping(PageReportModel.ColumnGrouping rowGrouping, DesignColumnGroupingCollection owner, ReportItem reportItem)
        {
            _realColumnGrouping = rowGrouping;
            _owner = owner;
            _reportItem = reportItem;
        }

        /// <summary>
        /// Built on first read from the wrapped grouping's DynamicColumns and then cached, so every
        /// Name call uses the same wrapper.
        /// </summary>
        public DesignDynamicColumnsRows DynamicColumnsRows => _dynamicColumnsRows ?? (_dynamicColumnsRows = new DesignDynamicColumnsRows(_realColumnGrouping.DynamicColumns, _reportItem));

        public string Name
        {
            get => DynamicColumnsRows.Grouping.Name;
            set
            {
                // Assigning the current name again does nothing and raises no notification.
                if (DynamicColumnsRows.Grouping.Name != value)
                {
                    DynamicColumnsRows.Grouping.Name = value;
                    RaiseItemChanged();
                }
            }
        }

        private void RaiseItemChanged()
        {
            // Without an owner, a rename is stored but nobody is told.
            _owner?.NotifyListItemChanged(this);
        }

        public static explicit operator PageReportModel.ColumnGrouping(DesignColumnGrouping designColumnGrouping)
        {
            // Returns the object given to the constructor.
            return designColumnGrouping._realColumnGrouping;
        }
        #endregion
    }
}
