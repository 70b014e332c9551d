/*
 * Exposes one tablix column as a selectable designer object with an editable Width property. It
 * resolves its column by Index in the shared TxViewModel, and that view model is only available
 * between Initialize and disposal. Each member returns an empty or zero result when no view model
 * is present. Width changes are clamped to the column's minimum width and grouped in one
 * ComponentUpdate. In a grid the other columns make room for the change; otherwise the component's
 * size follows it.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.Design.Win.Internal.Designers.Data;
using GrapeCity.QuaveRen.Design.Win.Internal.Designers.Tablix;
using GrapeCity.QuaveRen.PageReportModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
    internal sealed class TablixColumnDescriptor : GridRowColumn
    {
        /// <summary>
        /// Data viewmodel.
        /// </summary>
        private TxViewModel _viewModel;

        /// <summary>
        /// Position in the view model's Columns list; members throw InvalidOperationException when
        /// it is not below the column count.
        /// </summary>
        public int Index { get; set; }

        public bool KeepSelected { get; set; }

        /// <summary>
        /// Initializes the data.
        /// </summary>
        /// <param name="viewModel">Data view model.</param>
        public void Initialize(TxViewModel viewModel)
        {
            _viewModel = viewModel;
            // The action list is added before the base Initialize call runs.
            ActionLists.Add(new TablixColumnDescriptorActionList(this));
            Initialize();

            // Dropping the view model on dispose makes Parent and Designer return null and makes
            // the other members take their empty-result paths.
            Disposed += (_,__) =>
            {
                _viewModel = null;
            };
        }

        public override ReportItem Parent
        {
            get { return _viewModel?.Designer == null ? null : (ReportItem)_viewModel.Designer.Component; }
        }

        public override Control Designer
        {
            get { return _viewModel?.Designer == null ? null : _viewModel.Designer; }
        }

        /// <summary>
        /// Collects the report items of every cell the view model maps to this single column.
        /// </summary>
        public override ReportItemCollection GetReportItems()
        {
            var items = new ReportItemCollection();


            if (_viewModel == null)
            {
                return items;
            }

            if (Index >= _viewModel.Columns.Count)
            {
                throw new InvalidOperationException();
            }

            var column = _viewModel.Columns[Index];
            foreach (var cell in _viewModel.GetCellsForColumns(new List<TxColumn>() { column }))
            {
                items.Add(cell.ReportItem);
            }

            return items;
        }

        [ShadowProperty("PropertyColumnWidth", "PropertyColumnWidthDescription")]
        [LocalizedCategory("Layout")]
        public Length Width
        {
            get
            {
                if (_viewModel == null) return Length.Zero;
                if (Index >= _viewModel.Columns.Count) throw new InvalidOperationException();
                return _viewModel.Columns[Index].Width;
            }
            set
            {
                if (_viewModel == null) return;
                if (Index >= _viewModel.Columns.Count) throw new InvalidOperationException();
                // With only one column, a width change is ignored.
                if (_viewModel.Columns.Count <= 1) return;
                var column = _viewModel.Columns[Index];

                if (column.Width == value) return;

                var designer = _viewModel.Designer;
                var minWidth = _viewModel.GetMinWidth(column);
                var componentWidth = designer.ComponentWidth;
                // The requested width is raised to the minimum, e.g. value 0.1in with minWidth
                // 0.25in gives 0.25in, so delta is 0.25in minus the current width.
                var newWidth = value >= minWidth ? value : minWidth;
                var delta = newWidth - column.Width;
                var zeroLength = designer.DesignerCultureService.ZeroLength;
                using (var update = new ComponentUpdate(designer.Component))
                {
                    // This branch runs only in a grid whose width is approximately greater than
                    // this column, so other columns exist to give or take space and the divisor
                    // below stays non-zero.
                    if (designer.IsParentGrid && DesignerHelpers.ApproxGreater(componentWidth, column.Width))
                    {
                        foreach (var c in _viewModel.Columns.Where(c => c != column))
                        {
                            // Each other column is shifted against delta, scaled by its own width
                            // relative to the combined width of the other columns.
                            _viewModel.ResizeColumn(c, Length.Multiply(delta, -c.Width.ToTwips() / (componentWidth - column.Width).ToTwips()), zeroLength);
                        }
                        // Delta becomes whatever width is left unassigned. For example, component
                        // 3in, this column 1in and the others now summing to 1.5in gives delta
                        // 0.5in, so the total stays at the component width.
                        delta = componentWidth - _viewModel.Columns.Select(c => c.Width).Aggregate(zeroLength, (c, w) => c + w);
                    }

                    // The component's size limits decide whether a non-grid parent may grow.
                    var updatedSize = designer.RestrictToMinMaxSize(new DesignSize(designer.ComponentWidth + delta, designer.ComponentHeight));
                    // Shrinking is always applied. Growth is applied only if the min/max
                    // restriction lets the component grow, or if the other columns of a
                    // grid were resized above to make room for it.
                    if (delta < Length.Zero || updatedSize.Width > designer.ComponentWidth
                        || (designer.IsParentGrid && DesignerHelpers.ApproxGreater(componentWidth, column.Width)))
                    {
                        _viewModel.ResizeColumn(column, delta, zeroLength);

                        if (designer.IsParentGrid)
                        {
                            // In a grid the component size is taken from the view model instead of
                            // being set directly.
                            designer.SyncSizesWithViewModel();
                            designer.ViewModel.Update(false, false);
                        }
                        else
                        {
                            designer.SetShadowProperty("ComponentSize", updatedSize);
                        }
                    }
                }
            }
        }

        public override string GetComponentName()
        {
            // Gives a 1-based name, e.g. Index 0 under parent "Table1" gives "Table1_Column1".
            return string.Format("{0}_Column{1}", Parent.Name, Index + 1);
        }

        public override string GetClassName()
        {
            return string.Empty;
        }

        /// <inheritdoc />
        public override object GetPropertyOwner(PropertyDescriptor pd)
        {
            // Property values are read from this descriptor itself, not from a report item.
            return this;
        }
    }
}
