/*
 * Exposes one column of a list designer's grid as a property-grid object, and edits to its Width
 * resize that column. Initialize must be called with the view model first. The instance then reads
 * columns and cells through that model, and after disposal its members fall back to empty results
 * or no-ops. Index picks the column in the view model's Columns. The Width setter either moves
 * space between sibling columns or grows the designer, depending on IsParentGrid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Grid.Models;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using Control = System.Windows.Forms.Control;
using Length = GrapeCity.QuaveRen.PageReportModel.Length;
using ReportItem = GrapeCity.QuaveRen.PageReportModel.ReportItem;
using ReportItemCollection = GrapeCity.QuaveRen.PageReportModel.ReportItemCollection;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Grid.Descriptors
{
	using Resources = GrapeCity.QuaveRen.Design.Resources.Ddr.Resources;
	internal sealed class GridColumnDescriptor : GridRowColumn
	{
		private GridViewModel _viewModel;
		public void Initialize(GridViewModel viewModel)
		{
			_viewModel = viewModel;
			ActionLists.Add(new ColumnsRowsActionList(this));
			Initialize();
			// Clearing the view model on disposal makes the getters return empty values and the
			// setter do nothing.
			Disposed += (_, __) => { _viewModel = null; };
		}

		public override ReportItem Parent => _viewModel?.Designer == null ? null : (ReportItem)_viewModel.Designer.Component;

		public override Control Designer => _viewModel?.Designer;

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

			// Collects the report item of each cell that the view model maps to this column.
			foreach (var cell in _viewModel.GetCellsForColumns(new List<Column> { _viewModel.Columns[Index] }))
			{
				items.Add(cell.ReportItem);
			}

			return items;
		}

		public int Index { get; set; }

		public bool KeepSelected { get; set; }

		[LocalizedCategory("Layout")]
		[ShadowProperty(Resources.ResourceKey.PropertyColumnWidth, Resources.ResourceKey.PropertyColumnWidthDescription)]
		public Length Width
		{
			get
			{
				if (_viewModel == null)
				{
					return Length.Zero;
				}

				if (Index >= _viewModel.Columns.Count)
				{
					throw new InvalidOperationException();
				}

				return _viewModel.Columns[Index].Width;
			}
			set
			{
				if (_viewModel == null)
				{
					return;
				}

				if (Index >= _viewModel.Columns.Count)
				{
					throw new InvalidOperationException();
				}

				// A grid with one column or none ignores new widths.
				if (_viewModel.Columns.Count <= 1)
				{
					return;
				}

				// Setting column.Width property to value
				var column = _viewModel.Columns[Index];
				if (column.Width == value)
				{
					return;
				}

				var designer = _viewModel.Designer;
				var minDesignerSize = designer.DesignerCultureService.GridUIMinCellSize.Width;

				var initialWidth = designer.ComponentWidth;
				// A request below the minimum cell width is raised to that minimum, so 0.1in
				// against a 0.25in minimum becomes 0.25in. The delta is measured from the column's
				// current width.
				var minAllowedWidth = value >= minDesignerSize ? value : minDesignerSize;
				var initialColumnWidth = column.Width;
				var widthDelta = minAllowedWidth - initialColumnWidth;
				var zeroLength = designer.DesignerCultureService.ZeroLength;
				using (new ComponentUpdate(designer.Component))
				{
					// If we're not in nested list, designer should increase only width
					if (designer.IsParentGrid && Utils.ApproxGreater(initialWidth, initialColumnWidth))
					{
						// The other columns absorb the change in proportion to their widths.
						var otherColumns = _viewModel.Columns.Where(c => c != column);
						foreach (var col in otherColumns)
						{
							// Example: the designer is 6in, this column is 2in and the new width
							// is 3in, so the delta is 1in. A 1in sibling shrinks by 1×1/4 = 0.25in
							// and a 3in sibling by 0.75in, which frees the 1in this column gains.
							_viewModel.ResizeColumn(col, Length.Multiply(widthDelta, -col.Width.ToTwips() / (initialWidth - initialColumnWidth).ToTwips()), zeroLength);
						}

						// Recalculate widthDelta, as the other columns might not shrink below the minimal allowed width for columns
						widthDelta = initialWidth - _viewModel.Columns.Select(c => c.Width).Aggregate(zeroLength, (c, w) => c + w);
					}

					// In the IsParentGrid branch, widthDelta is now the space the siblings freed;
					// otherwise it is the full change, and the designer grows by it within its
					// min/max size.
					var newDesignSize = designer.RestrictToMinMaxSize(new DesignSize(designer.ComponentWidth + widthDelta, designer.ComponentHeight));

					// An increase that does not grow the designer is ignored.
					if ((widthDelta >= Length.Zero && newDesignSize.Width <= designer.ComponentWidth))
					{
						return;
					}

					_viewModel.ResizeColumn(column, widthDelta, zeroLength);

					if (designer.IsParentGrid)
					{
						return; // Grid control manages its figures itself.
					}

					// Outside IsParentGrid only this column changed, so the designer's
					// ComponentSize takes the restricted size.
					designer.SetShadowProperty("ComponentSize", newDesignSize);
				}
			}
		}

		/// <summary>
		/// For example, Index 0 under a parent named List1 gives List1_Column1.
		/// </summary>
		public override string GetComponentName() => $"{Parent.Name}_Column{(Index + 1)}";

		public override string GetClassName() => string.Empty;

		public override object GetPropertyOwner(PropertyDescriptor pd) => this;
	}
}
