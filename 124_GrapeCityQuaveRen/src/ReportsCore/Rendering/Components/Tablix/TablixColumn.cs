/*
 * Carries a tablix column's width from its definition into the rendering model.
 */
using System;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Tablix
{
	internal sealed class TablixColumn : ITablixColumn
	{
		internal TablixColumn(PageReportModel.TablixColumn column)
		{
			if (column == null)
				throw new ArgumentNullException(nameof(column));
			// The width is copied once, so later changes to the definition are not seen.
			Width = column.Width;
		}

		public Length Width { get; private set; }
	}
}
