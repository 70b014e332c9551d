using System.Drawing;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.Dashboard;

namespace GrapeCity.QuaveRen.Rendering.Components.Sparkline
{
	/// <summary>
	/// The kinds of sparkline, as the "sparkline:Type" custom property names them.
	/// </summary>
	public enum SparklineType
	{
		Line,
		Area,
		StackedBar,
		Columns,
		Whiskers
	}

	/// <summary>
	/// The settings a sparkline renderer reads from a sparkline report item.
	/// </summary>
	public interface ISparklineChart
	{
		SparklineType SparklineType { get; }

		Series Series { get; }

		bool MarkerVisibility { get; }

		Color MarkerColor { get; }

		Range Range { get; }

		bool RangeVisibility { get; }

		LineStyle LineStyle { get; }

		FillStyle FillStyle { get; }

		Length MaximumColumnWidth { get; }
	}
}
