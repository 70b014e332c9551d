/*
 * Wraps a page-report row grouping so a grid can display and rename it. The name lives on the
 * grouping held by a lazily built dynamic-rows wrapper. Each real rename is reported to the owning
 * collection. An explicit cast returns the wrapped model object.
 */
#region Using
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix;
using GrapeCity.QuaveRen.PageReportModel;

#endregion

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Matrix.SmartPanel
{
    internal sealed class DesignRowGrouping
    {
        private PageReportModel.RowGrouping _realRowGrouping;
        private DesignRowGroupingCollection _owner;
        private readonly ReportItem _reportItem;

        /// <summary>
        /// The name of the property that DataGridView will use to show owner text.
        /// </summary>
        public const string DisplayMemberPropertyName = nameof(Name);

        #region ctor
        private DesignDynamicColumnsRows _dynamicColumnsRows;

        public DesignRowGrouping(PageReportModel.RowGrouping rowGrouping, DesignRowGroupingCollection owner, ReportItem reportItem)
        {
            _realRowGrouping = rowGrouping;
            _owner = owner;
            _reportItem = reportItem;
        }

        /// <summary>
        /// Created once from the wrapped grouping's DynamicRows and reused, so the getter and
        /// setter of Name always reach the same grouping.
        /// </summary>
        public DesignDynamicColumnsRows DynamicColumnsRows => _dynamicColumnsRows ?? (_dynamicColumnsRows = new DesignDynamicColumnsRows(_realRowGrouping.DynamicRows, _reportItem));

        public string Name
        {
            get => DynamicColumnsRows.Grouping.Name;
            set
            {
                // Unchanged values are skipped, so a grid refresh happens only on a real rename.
                if (DynamicColumnsRows.Grouping.Name != value)
                {
                    DynamicColumnsRows.Grouping.Name = value;
                    RaiseItemChanged();
                }
            }
        }

        private void RaiseItemChanged()
        {
            // A null owner makes this a no-op.
            _owner?.NotifyListItemChanged(this);
        }

        public static explicit operator PageReportModel.RowGrouping(DesignRowGrouping designRowGrouping)
        {
            // Returns the object given to the constructor.
            return designRowGrouping._realRowGrouping;
        }
        #endregion
    }
}
