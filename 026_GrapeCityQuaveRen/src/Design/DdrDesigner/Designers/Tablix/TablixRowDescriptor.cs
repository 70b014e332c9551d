/*
 * Presents one row of a tablix view model as a component whose Height can be edited in a property
 * grid. Initialize must bind the view model first; before that, and after disposal, the members
 * return null, an empty collection or zero. Index picks the row in the view model's Rows, and an
 * Index at or past the row count throws. Setting Height resizes the row, shares the change with
 * the other rows when the parent is a grid, and then updates the container's size.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.PageReportModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
    internal sealed class TablixRowDescriptor : GridRowColumn
    {
        public int Index { get; set; }

        public bool KeepSelected { get; set; }

        private TxViewModel? _viewModel;

        /// <summary>
        /// Disposal clears the view model, so later calls take the unbound branches instead of
        /// reaching a stale designer.
        /// </summary>
        public void Initialize(TxViewModel viewModel)
        {
            _viewModel = viewModel;
            ActionLists.Add(new ColumnsRowsActionList(this));
            Initialize();
            Disposed += (_, __) => _viewModel = null;
        }

        public override ReportItem? Parent => _viewModel?.Designer?.Component as ReportItem;

        public override Control? Designer
        {
            get
            {
                if (_viewModel is null)
                    return null;
                var _ = _viewModel.Designer;
                return _viewModel.Designer;
            }
        }

        public override ReportItemCollection GetReportItems()
        {
            var result = new ReportItemCollection();

            if (_viewModel is null)
                return result;

            if (Index >= _viewModel.Rows.Count)
                throw new InvalidOperationException();

            var row = _viewModel.Rows[Index];
            // Wraps the single row in a list so the view model returns only that row's cells.
            var cells = _viewModel.GetCellsForRows(new List<TxRow> { row });
            foreach (var cell in cells)
                result.Add(cell.ReportItem);

            return result;
        }

        [LocalizedCategory("Layout")]
        [ShadowProperty(Resources.Ddr.Resources.ResourceKey.PropertyRowHeight, Resources.Ddr.Resources.ResourceKey.PropertyRowHeightDescription)]
        public Length Height
        {
            get
            {
                if (_viewModel is null)
                    return Length.Zero;
                if (Index >= _viewModel.Rows.Count)
                    throw new InvalidOperationException();
                return _viewModel.Rows[Index].Height;
            }
            set
            {
                if (_viewModel is null)
                    return;

                if (Index >= _viewModel.Rows.Count)
                    throw new InvalidOperationException();

                // A single-row tablix ignores height edits made through this property.
                if (_viewModel.Rows.Count <= 1)
                    return;

                var row = _viewModel.Rows[Index];

                if (row.Height == value)
                    return;

                var viewModel = _viewModel;

                var minHeight = viewModel.GetMinHeight(row);
                var originalParentSize = viewModel.Designer.ComponentHeight;
                // Heights below the row's minimum are clamped. For example, a request of 0.1in
                // with a minimum of 0.25in gives 0.25in, and dif becomes 0.25in minus the current
                // height.
                var newHeight = value >= minHeight ? value : minHeight;
                var dif = newHeight - row.Height;
                var dec = viewModel.Designer.DesignerCultureService.ZeroLength;

                using (new ComponentUpdate(viewModel.Designer.Component))
                {
                    // When the parent is a grid, the other rows absorb the change in proportion to
                    // their heights. With a 3in container, a 1in row, other rows of 1.5in and
                    // 0.5in, and dif +0.4in, the other rows change by −0.3in and −0.1in.
                    if (viewModel.Designer.IsParentGrid && Utils.ApproxGreater(originalParentSize, row.Height))
                    {
                        foreach (var otherRow in viewModel.Rows.Where(r => r != row))
                        {
                            viewModel.ResizeRow(otherRow, Length.Multiply(dif, -otherRow.Height.ToTwips() / (originalParentSize - row.Height).ToTwips()), dec);
                        }

                        // Recomputes dif from the heights ResizeRow actually left, so this row
                        // takes exactly the remaining space.
                        dif = originalParentSize - viewModel.Rows.Select(r => r.Height).Aggregate(dec, (c, h) => c + h);
                    }

                    var containerSize = viewModel.Designer.RestrictToMinMaxSize(new DesignSize(viewModel.Designer.ComponentWidth, viewModel.Designer.ComponentHeight + dif));
                    // A shrink is always applied. Growth is applied only if the min/max-restricted
                    // container still gets taller; otherwise nothing changes.
                    if (dif < Length.Zero || containerSize.Height > viewModel.Designer.ComponentHeight)
                    {
                        viewModel.ResizeRow(row, dif, dec);

                        if (viewModel.Designer.IsParentGrid)
                        {
                            viewModel.Designer.SyncSizesWithViewModel();
                            viewModel.Designer.ViewModel.Update(false, false);
                        }
                        else
                        {
                            // Outside a grid, the container takes the restricted size rather than
                            // the raw sum.
                            viewModel.Designer.SetShadowProperty("ComponentSize", containerSize);
                        }
                    }
                }
            }
        }

        public override string GetComponentName()
        {
            // Row numbers are one-based, so Index 2 of "Table1" gives "Table1_Row3".
            return $"{Parent.Name}_Row{Index + 1}";
        }

        public override string GetClassName()
        {
            return string.Empty;
        }

        /// <summary>
        /// Property-grid edits go to this descriptor, so Height's setter runs instead of the report
        /// item's properties.
        /// </summary>
        public override object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }
    }
}
