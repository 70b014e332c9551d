using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using static GrapeCity.QuaveRen.Design.Resources.Ddr.Resources;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
	/// <summary>
	/// Implements the component descriptor for the tablix designer column.
	/// </summary>
	internal sealed class TablixColumnDescriptor : GridRowColumn
	{
		/// <summary>
		/// Index of the tablix column.
		/// </summary>
		public int Index { get; set; }

		/// <summary>
		/// If true then nothing is done when column is deselected.
		/// </summary>
		public bool KeepSelected { get; set; }

		/// <summary>
		/// Link to the tablix view model.
		/// </summary>
		private TxViewModel _viewModel;

		/// <summary>
		/// Creates and initializes a tablix component descriptor.
		/// </summary>
		/// <param name="viewModel">Link to tablix viewModel.</param>
		public void Initialize(TxViewModel viewModel)
		{
			_viewModel = viewModel;
			ActionLists.Add(new ColumnsRowsActionList(this));
			Initialize();
			// Drops the view model reference on dispose so the getters fall back to empty results.
			Disposed += (_, __) => { _viewModel = null; };
		}

		/// <summary>
		/// Component parent (report item related to this control).
		/// </summary>
		public override ReportItem Parent
		{
			get { return (ReportItem)(object)_viewModel?.Designer?.Component; }
		}

		/// <summary>
		/// Gets a control designer reference.
		/// </summary>
		public override System.Windows.Forms.Control Designer
		{
			get { return _viewModel?.Designer; }
		}

		/// <summary>
		/// Gets all components associated with this descriptor.
		/// </summary>
		/// <returns>ReportItemCollection. </returns>
		public override ReportItemCollection GetReportItems()
		{
			var result = new ReportItemCollection();
			// After disposal the view model is cleared, so nothing is returned.
			if (_viewModel == null)
				return result;
			// Index can outlive a removed column; a stale index throws instead of reading another
			// column.
			if (Index >= _viewModel.Columns.Count)
				throw new System.InvalidOperationException();
			var column = _viewModel.Columns[Index];
			var cells = _viewModel.GetCellsForColumns(new List<TxColumn> { column });
			foreach (var cell in cells)
			{
				result.Add(cell.ReportItem);
			}
			return result;
		}

		/// <summary>
		/// Column width.
		/// </summary>
		[LocalizedCategory("Layout")]
		[ShadowProperty(ResourceKey.PropertyColumnWidth, ResourceKey.PropertyColumnWidthDescription)]
		public Length Width
		{
			get
			{
				if (_viewModel == null)
					return Length.Zero;
				if (Index >= _viewModel.Columns.Count)
					throw new System.InvalidOperationException();
				return _viewModel.Columns[Index].Width;
			}
			set
			{
				if (_viewModel == null)
					return;
				if (Index >= _viewModel.Columns.Count)
					throw new System.InvalidOperationException();
				// A single column has no neighbours to rebalance against, so width changes are
				// ignored.
				if (_viewModel.Columns.Count <= 1) //means there are less than 2 columns
					return;
				var column = _viewModel.Columns[Index];
				// Setting the width feeds back into this setter through the view model update;
				// equal widths stop the loop.
				if (column.Width == value) //prevent circular update
					return;
				var designer = _viewModel.Designer;
				var minWidth = _viewModel.GetMinWidth(column);
				var oldWidth = designer.ComponentWidth;
				// Requests below the column's minimum are raised to the minimum, never rejected.
				var width = value >= minWidth ? value : minWidth;
				var diff = column.Width;
				var deltaWidthLength = width - diff;
				var zeroLen = designer.DesignerCultureService.ZeroLength;
				// Groups all column and size changes into one component update.
				using (new ComponentUpdate(designer.Component))
				{
					// Only when the table sits in a grid and is wider than this column, the other
					// columns absorb the change so the total width stays fixed. Each gets a share
					// in proportion to its width, e.g. old total 10in, column 2in, delta +1in: a
					// 4in column shrinks by 1*4/8 = 0.5in.
					if (designer.IsParentGrid && Utils.ApproxGreater(oldWidth, diff))
					{
						//resize all other columns to fit width

						foreach (var c in _viewModel.Columns.Where(c => (object)c != (object)column))
						{
							//original size - weighted delta
							_viewModel.ResizeColumn(c, Length.Multiply(deltaWidthLength, -c.Width.ToTwips() / (oldWidth - diff).ToTwips()), zeroLen);
						}

						//recalculate deltaWidthLength
						deltaWidthLength = oldWidth - _viewModel.Columns.Select(c => c.Width).Aggregate(zeroLen, (c, w) => c + w);
					}

					var size = designer.RestrictToMinMaxSize(
						new DesignSize(designer.ComponentWidth + deltaWidthLength, designer.ComponentHeight)
					);
					// A growth that the designer's size limits would not allow is dropped without
					// touching the columns, unless the other columns of a grid made room for it.
					if (deltaWidthLength >= Length.Zero && size.Width <= designer.ComponentWidth
						&& !(designer.IsParentGrid && Utils.ApproxGreater(oldWidth, diff)))
						return;
					_viewModel.ResizeColumn(column, deltaWidthLength, zeroLen);
					if (designer.IsParentGrid)
					{
						designer.SyncSizesWithViewModel();
						designer.ViewModel.Update(false, false);
					}
					else
						designer.SetShadowProperty("ComponentSize", size);
				}
			}
		}

		/// <summary>
		/// Gets the component name.
		/// </summary>
		/// <returns></returns>
		public override string GetComponentName()
		{
			// Name is one-based, e.g. Index 0 gives "Table1_Column1" for a parent named Table1.
			return $"{Parent.Name}_Column{Index + 1}";
		}

		/// <summary>
		/// Gets the component class name.
		/// </summary>
		/// <returns>String.</returns>
		public override string GetClassName()
		{
			return string.Empty;
		}

		/// <summary>
		/// Gets the object which contains this descriptor.
		/// </summary>
		/// <param name="pd">Not used.</param>
		/// <returns>Parent object.</returns>
		public override object GetPropertyOwner(PropertyDescriptor pd)
		{
			return this;
		}
	}
}
