using System;
using GrapeCity.QuaveRen.ReportsCore.AssemblyResources;
using GrapeCity.QuaveRen.Expressions.Internal;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents a title on the x-axis or y-axis in a chart data region.
	/// </summary>
	[Serializable]
	public sealed class ChartAxisTitle : Title
	{
		public ChartAxisTitle() : base()
		{
		}

		/// <summary>
		/// Not range-checked here, unlike the other enum properties of the chart model.
		/// </summary>
		public AxisTextOrientation TextOrientation { get; set; }
	}
}
