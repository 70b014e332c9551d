/*
 * Presents one row of the tablix view model as a selectable designer object whose Height can be
 * edited in the property grid. Initialize must run first; before it and after disposal the view
 * model is null and members return empty, zero or do nothing. Setting Height clamps the value, may
 * rebalance the other rows, resizes the row inside a ComponentUpdate, then pushes the result back
 * to the designer.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.PageReportModel;
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
	internal sealed class TablixRowDescriptor : GridRowColumn
	{
		/// <summary>
		/// Null until Initialize and again once the descriptor is disposed; every member checks it.
		/// </summary>
		private TxViewModel _viewModel;

		public int Index { get; set; }

		public bool KeepSelected { get; set; }

		public void Initialize(TxViewModel viewModel)
		{
			_viewModel = viewModel;
			ActionLists.Add(new TableRowActionList(this));
			Initialize();
			Disposed += (_, __) => _viewModel = null;
		}

		public override ReportItem Parent => (ReportItem)_viewModel?.Designer?.Component;

		public override Control Designer => _viewModel?.Designer;

		public override ReportItemCollection GetReportItems()
		{
			var result = new ReportItemCollection();
			if (_viewModel == null)
				return result;

			// Index is zero-based and must stay within the view model's rows; an out-of-range
			// index throws instead of returning an empty collection.
			if (Index >= _viewModel.Rows.Count)
				throw new InvalidOperationException();

			var row = _viewModel.Rows[Index];
			var cells = _viewModel.GetCellsForRows(new[] { row }.ToList());
			foreach (var cell in cells)
				result.Add(cell.ReportItem);

			return result;
		}

		[ShadowProperty("PropertyRowHeight", "PropertyRowHeightDescription")]
		[LocalizedCategory("Layout")]
		public Length Height
		{
			get
			{
				if (_viewModel == null)
					return Length.Zero;

				if (Index >= _viewModel.Rows.Count)
					throw new InvalidOperationException();

				return _viewModel.Rows[Index].Height;
			}
			set
			{
				if (_viewModel == null)
					return;

				if (Index >= _viewModel.Rows.Count)
					throw new InvalidOperationException();

				// A sole row is never resized through this property.
				if (_viewModel.Rows.Count <= 1)
					return;

				var row = _viewModel.Rows[Index];
				if (row.Height == value)
					return;

				var designer = _viewModel.Designer;
				var minHeight = _viewModel.GetMinHeight(row);
				var componentHeight = designer.ComponentHeight;
				// Clamped to the row's minimum, e.g. 0.1in with a 0.25in minimum becomes 0.25in.
				var desiredHeight = value < minHeight ? minHeight : value;

				var prevHeight = row.Height;
				var sizeDelta = desiredHeight - prevHeight;
				var ddu = designer.DesignerCultureService.ZeroLength;
				using (new ComponentUpdate(designer.Component))
				{
					// Other rows give up space in proportion to their height. Example: component
					// 3in, this row 1in→1.5in, delta 0.5in; two 1in rows each lose 0.5×1/2 =
					// 0.25in. The delta is then recomputed as 3 − (1+0.75+0.75) = 0.5in, keeping
					// the total height.
					if (designer.IsParentGrid && LengthUtils.ApproxGreater(componentHeight, prevHeight))
					{
						foreach (var r in _viewModel.Rows.Where(r => r != row))
						{
							_viewModel.ResizeRow(r, Length.Multiply(sizeDelta, -r.Height.ToTwips() / (componentHeight - prevHeight).ToTwips()), ddu);
						}
						sizeDelta = componentHeight - _viewModel.Rows.Select(r => r.Height).Aggregate(ddu, (c, h) => c + h);
					}
					var size = designer.RestrictToMinMaxSize(new DesignSize(designer.ComponentWidth, designer.ComponentHeight + sizeDelta));
					// Growth that the min/max restriction does not let past the current component
					// height is abandoned unchanged.
					if (sizeDelta >= Length.Zero && size.Height <= designer.ComponentHeight)
						return;

					_viewModel.ResizeRow(row, sizeDelta, ddu);

					// In a parent grid sizes come from the view model; otherwise the restricted
					// size is set as the component size.
					if (designer.IsParentGrid)
					{
						designer.SyncSizesWithViewModel();
						designer.ViewModel.Update(false, false);
					}
					else
					{
						designer.SetShadowProperty("ComponentSize", size);
					}
				}
			}
		}

		public override string GetComponentName()
		{
			// Index + 1 gives a one-based name such as Table1_Row2.
			return $"{Parent.Name}_Row{Index + 1}";
		}

		public override string GetClassName()
		{
			return string.Empty;
		}

		public override object GetPropertyOwner(PropertyDescriptor pd)
		{
			return this;
		}
	}
}
