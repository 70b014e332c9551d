/*
 * Exposes one row of a list designer's grid as a property-grid object, and setting its Height
 * resizes that row. Initialize binds it to the view model, and Index chooses the entry in the
 * model's Rows. After disposal the view model is dropped, so reads give empty results and writes
 * are ignored. The Height setter either trades height with the other rows or changes the
 * designer's height, depending on IsParentGrid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Grid.Models;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using System.ComponentModel;
using Control = System.Windows.Forms.Control;
using Length = GrapeCity.QuaveRen.PageReportModel.Length;
using ReportItem = GrapeCity.QuaveRen.PageReportModel.ReportItem;
using ReportItemCollection = GrapeCity.QuaveRen.PageReportModel.ReportItemCollection;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Grid.Descriptors
{
	using Resources = GrapeCity.QuaveRen.Design.Resources.Ddr.Resources;
	internal sealed class GridRowDescriptor : GridRowColumn
	{
		private GridViewModel _viewModel;
		public void Initialize(GridViewModel viewModel)
		{
			_viewModel = viewModel;
			ActionLists.Add(new ColumnsRowsActionList(this));
			Initialize();
			// Dropping the view model on disposal turns the getter into Length.Zero and the setter
			// into a no-op.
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

			if (Index >= _viewModel.Rows.Count)
			{
				throw new InvalidOperationException();
			}

			// Gathers the report item of each cell that the view model places in this row.
			foreach (var cell in _viewModel.GetCellsForRows(new List<Row> { _viewModel.Rows[Index] }))
			{
				items.Add(cell.ReportItem);
			}

			return items;
		}

		public int Index { get; set; }

		public bool KeepSelected { get; set; }

		[LocalizedCategory("Layout")]
		[ShadowProperty(Resources.ResourceKey.PropertyRowHeight, Resources.ResourceKey.PropertyRowHeightDescription)]
		public Length Height
		{
			get
			{
				if (_viewModel == null)
				{
					return Length.Zero;
				}

				if (Index >= _viewModel.Rows.Count)
				{
					throw new InvalidOperationException();
				}

				return _viewModel.Rows[Index].Height;
			}
			set
			{
				if (_viewModel == null)
				{
					return;
				}

				if (Index >= _viewModel.Rows.Count)
				{
					throw new InvalidOperationException();
				}

				// A grid with one row or none ignores new heights.
				if (_viewModel.Rows.Count <= 1)
				{
					return;
				}

				// Setting row.Height property to value
				var row = _viewModel.Rows[Index];
				if (row.Height == value)
				{
					return;
				}

				var designer = _viewModel.Designer;
				var minDesignerSize = designer.DesignerCultureService.GridUIMinCellSize.Height;

				var initialHeight = designer.ComponentHeight;
				// Values under the minimum cell height are raised to that minimum before the delta
				// is taken against the row's current height.
				var minAllowedHeight = value >= minDesignerSize ? value : minDesignerSize;
				var initialRowHeight = row.Height;
				var heightDelta = minAllowedHeight - initialRowHeight;
				var zeroLength = designer.DesignerCultureService.ZeroLength;
				using (new ComponentUpdate(designer.Component))
				{
					// If we're not in nested list, designer should increase only height
					if (designer.IsParentGrid && Utils.ApproxGreater(initialHeight, initialRowHeight))
					{
						// The other rows absorb the change in proportion to their heights.
						var otherRows = _viewModel.Rows.Where(r => r != row);
						foreach (var r in otherRows)
						{
							// Example: the designer is 5in, this row is 1in and the new height is
							// 0.5in, so the delta is −0.5in. Two other 2in rows each get
							// −0.5×(−2/4) = +0.25in, which makes them 2.25in.
							_viewModel.ResizeRow(r, Length.Multiply(heightDelta, -r.Height.ToTwips() / (initialHeight - initialRowHeight).ToTwips()), zeroLength);
						}

						// Recalculate heightDelta, as the other rows might not shrink below the minimal allowed height for rows
						heightDelta = initialHeight - _viewModel.Rows.Select(r => r.Height).Aggregate(zeroLength, (c, h) => c + h);
					}

					var newDesignSize = designer.RestrictToMinMaxSize(new DesignSize(designer.ComponentWidth, designer.ComponentHeight + heightDelta));

					// An increase that does not grow the designer is ignored.
					if ((heightDelta >= Length.Zero && newDesignSize.Height <= designer.ComponentHeight))
					{
						return;
					}

					// This row takes the remaining delta. In the example it shrinks by 0.5in, and
					// the total returns to 5in; a negative delta never takes the early return
					// above.
					_viewModel.ResizeRow(row, heightDelta, zeroLength);

					if (designer.IsParentGrid)
					{
						return;	// The grid adorner will update component figures itself.
					}

					// Sync Component size with its wrapper's size
					designer.SetShadowProperty("ComponentSize", newDesignSize);
				}
			}
		}

		/// <summary>
		/// For example, Index 2 under a parent named List1 gives List1_Row3.
		/// </summary>
		public override string GetComponentName() => $"{Parent.Name}_Row{(Index + 1)}";

		public override string GetClassName() => string.Empty;

		public override object GetPropertyOwner(PropertyDescriptor pd) => this;
	}
}
