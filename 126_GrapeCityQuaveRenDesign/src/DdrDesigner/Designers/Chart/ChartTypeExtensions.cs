/*
 * Reports whether a chart type is mixable: true only for ColumnLine, StackedColumnLine and Auto,
 * and false for every other value.
 */
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart
{
	internal static class ChartTypeExtensions
	{
		public static bool IsMixable(this ChartType type)
		{
			switch (type)
			{
				case ChartType.ColumnLine:
				case ChartType.StackedColumnLine:
				case ChartType.Auto:
					return true;
				default:
					return false;
			}
		}
	}
}
