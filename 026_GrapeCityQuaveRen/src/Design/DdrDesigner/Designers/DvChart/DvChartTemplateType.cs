using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
	/// <summary>
	/// Chart templates.
	/// </summary>
	public enum DvChartTemplateType
	{
		/// <summary>Chart with vertical clustered bars.</summary>
		Column,
		/// <summary>Chart with stacked vertical bars. </summary>
		ColumnStacked,
		/// <summary>Chart with proportional stacked vertical bars.</summary>
		ColumnPercent,
		/// <summary>Chart with horizontal clustered bars.</summary>
		Bar,
		/// <summary>Chart with stacked horizontal bars.</summary>
		BarStacked,
		/// <summary>Chart with proportional stacked horizontal bars.</summary>
		BarPercent,
		/// <summary>Chart with lines and clustered markers.</summary>
		Line,
		/// <summary>Chart with smooth lines and clustered markers.</summary>
		LineSmooth,
		/// <summary>Chart with areas having one side being tied to the axis.</summary>
		Area,
		/// <summary>Chart with stacked, axis-tied areas.</summary>
		AreaStacked,
		/// <summary>Chart with proportional stacked, axis-tied areas.</summary>
		AreaPercent,
		/// <summary>Pie Chart.</summary>
		Pie,
		/// <summary>Chart with a pie on top of another pie.</summary>
		Doughnut,
		/// <summary>Chart with vertical fields.</summary>
		Pyramid,
		/// <summary>Chart with horizontal fields.</summary>
		Funnel,
		/// <summary>Chart with size-and-color-coded markers.</summary>
		Bubble,
		/// <summary>Chart with dot markers.</summary>
		Scatter,
		/// <summary>Chart with segments and points treated as key intervals.</summary>
		Gantt,
		/// <summary>Chart with O/H/L/C type markers.</summary>
		Candlestick,
		/// <summary>Chart with H/L/C markers.</summary>
		HighLowClose,
		/// <summary>Chart with L/H/O/C markers.</summary>
		HighLowOpenClose,
		/// <summary>Chart with areas wound around a cylinder.</summary>
		Spiral,
		/// <summary>Chart with stacked areas wound around a cylinder.</summary>
		SpiralStacked,
		/// <summary>Chart with proportional stacked areas wound around a cylinder.</summary>
		SpiralPercent,
		/// <summary>Chart with a circular polar coordinate system.</summary>
		Polar,
		/// <summary>Chart with a circular polar coordinate system and superimposed, stacked line segments.</summary>
		PolarStacked,
		/// <summary>Chart with a circular polar coordinate system and superimposed, proportional stacked line segments.</summary>
		PolarPercent
	}

	/// <summary>
	/// Channels through which data fields are encoded on the plot.
	/// </summary>
	internal enum PlotEncodingsType
	{
		Details,
		Color,
		Shape,
		Size,
		Values,
		Category
	}
}
