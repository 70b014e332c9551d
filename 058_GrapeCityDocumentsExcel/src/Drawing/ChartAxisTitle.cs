/*
 * Axis-title variant of ChartTitleBase whose default text comes from its Model.
 */
using System;

namespace GrapeCity.Documents.Excel.Drawing
{
	internal class ChartAxisTitle : ChartTitleBase, IAxisTitle, IChartTitle
	{
		public override string DefaultText => Model.DefaultText;

		public override int Index => Model.DefaultFontSize;
	}
}
