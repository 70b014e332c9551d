/*
 * Builds a row or column group header from its definition, creating the header's report item in
 * the group member's data scope. It keeps the definition's size and the span count the caller
 * supplies.
 */
using System;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Tablix
{
	internal sealed class TablixHeader : ITablixHeader
    {
		public TablixHeader(IReportRenderingContext renderingContext, PageReportModel.TablixHeader headerDef, IDataScopeInternal dataMember, int spanCount)
		{
			if (headerDef == null)
				throw new ArgumentNullException(nameof(headerDef));
			// Header contents are read without a null check, so a header definition must carry
			// CellContents.
			var reportItemDef = headerDef.CellContents.ReportItem;
			var reportItem = renderingContext.CreateReportItem(reportItemDef, dataMember);
			Size = headerDef.Size;
			CellContents = new CellContents(headerDef.CellContents, reportItem);
			// The span is not derived from the definition; it is taken as given.
			SpanCount = spanCount;
		}

		public ICellContents CellContents { get; private set; }

		public Length Size { get; private set; }

		public int SpanCount { get; private set; }
	}
}
