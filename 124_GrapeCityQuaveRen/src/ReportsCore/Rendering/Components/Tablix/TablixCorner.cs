/*
 * Builds the tablix corner as rows of cells, taking the rows and cells from the corner definition
 * in order. Every corner cell's report item is created in the single data scope passed to the
 * corner. A cell without contents gets no report item and no CellContents.
 */
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Tablix
{
	internal sealed class TablixCorner : ITablixCorner
	{
		public TablixCorner(IReportRenderingContext renderingContext, PageReportModel.TablixCorner definition, IDataScopeInternal dataScope)
		{
			// All rows share one data scope, because the corner sits outside any row or column
			// group instance.
			RowCollection = definition.TablixCornerRows.Select(row => (ITablixCornerRow)new CornerRow(row, dataScope, renderingContext)).ToItemCollection();
		}

		public IItemCollection<ITablixCornerRow> RowCollection { get; private set; }

		sealed class CornerRow : ITablixCornerRow
		{
			public CornerRow(
				PageReportModel.TablixCornerRow row,
				IDataScopeInternal dataScope,
				IReportRenderingContext renderingContext)
			{
				CellCollection = row.TablixCornerCell.Select(cell =>
				{
					// When CellContents is null, the null-conditional chain stops and reportItem
					// stays null.
					var reportItem = cell.CellContents?.ReportItem.IfNotNull(item =>
					{
						return renderingContext.CreateReportItem(item, dataScope);
					});
					return (ITablixCornerCell)new CornerCell(cell, reportItem);
				}).ToItemCollection();
			}

			public IItemCollection<ITablixCornerCell> CellCollection { get; private set; }
		}

		sealed class CornerCell : ITablixCornerCell
		{
			public CornerCell(PageReportModel.TablixCornerCell cell, IReportItem reportItem)
			{
				// CellContents is left null when the cell definition has no contents.
				this.CellContents = cell.CellContents.IfNotNull(cc => new CellContents(cc, reportItem));
			}

			public ICellContents CellContents { get; private set; }
		}
	}
}
