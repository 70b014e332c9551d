/*
 * Builds the runtime form of one tablix body cell from its definition and a data scope. It copies
 * the data-element settings and merge mode. When the definition has contents, it creates the
 * contained report item bound to that data scope.
 */
using System;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using ReportItem = GrapeCity.QuaveRen.PageReportModel.ReportItem;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Tablix
{
	internal sealed class TablixCell : RenderComponent, ITablixCell , IServiceProvider
	{
		public TablixCell(
			IReportRenderingContext renderingContext,
			PageReportModel.TablixCell cellDef,
			IDataScopeInternal dataCell)
		{
			// Both arguments are required, but the contents are optional, so a cell may have null
			// CellContents.
			if (cellDef == null)
				throw new ArgumentNullException(nameof(cellDef));
			if (dataCell == null)
				throw new ArgumentNullException(nameof(dataCell));
			// This is null when the definition has no contents; in that case it is only used in
			// the data-element conversion below.
			var reportItemDef = cellDef.CellContents?.ReportItem;
			DataElementName = cellDef.DataElementName;
			DataElementOutput = ConvertRdlDataElementOutput(cellDef, reportItemDef);
			AutoMerge = cellDef.AutoMergeMode;
			if (cellDef.CellContents != null)
			{
				// The report item is created against the cell's own data scope, so its expressions
				// evaluate in that cell's row and column group context.
				var reportItem = renderingContext.CreateReportItem(reportItemDef, dataCell);
				CellContents = new CellContents(cellDef.CellContents, reportItem);
			}
		}

		public ICellContents CellContents { get; private set; }

		public string DataElementName { get; private set; }

		public Extensibility.Rendering.Components.DataElementOutput DataElementOutput { get; private set; }

		public MergePolicy AutoMerge { get; private set; }

		static Extensibility.Rendering.Components.DataElementOutput ConvertRdlDataElementOutput(
			PageReportModel.TablixCell cellDef, ReportItem reportItemDef)
		{
			// Auto is settled here as ContentsOnly before the shared conversion runs. Every other
			// value goes to RenderTools along with the contained item.
			if (cellDef.DataElementOutput == PageReportModel.DataElementOutput.Auto)
				return Extensibility.Rendering.Components.DataElementOutput.ContentsOnly;
			return RenderTools.ConvertRdlDataElementOutput(cellDef.DataElementOutput,reportItemDef);
		}
	}
}
