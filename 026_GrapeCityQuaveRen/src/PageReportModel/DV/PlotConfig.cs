using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;

namespace GrapeCity.QuaveRen.PageReportModel.DV
{
	/// <summary>
	/// Visual settings of a plot; the shown setters range-check only Offset and InnerRadius.
	/// </summary>
	public class PlotConfig
	{
		/// <summary>
		/// Sets a value indicating whether the chart includes lines.
		/// </summary>
		public bool BarLines { get; set; }
		/// <summary>
		/// Sets a value indicating whether the chart is clipped within its calculated chart area.
		/// </summary>
		public ClippingMode ClippingMode { get; set; }
		/// <summary>
		/// Sets an Action element which defines the chart navigation hyperlink.
		/// </summary>
		public Action Action { get; set; } = new Action();
		/// <summary>
		/// Sets a value indicating whether null values are replaced with 0 or simply calculated as gaps (points are not plotted).
		/// </summary>
		public ShowNulls ShowNulls { get; set; } = ShowNulls.Gaps;
		
		/// <summary>
		/// Sets the overall clockwise rotation (in degrees) of all plotted points.
		/// </summary>
		/// <remarks>
		/// This element is only valid for Pie Chart Types. For other types it has no effect.
		/// </remarks>
		public int StartAngle { get; set; }

		/// <summary>
		/// Sets the angle (in degrees) that charting actively plots points.
		/// </summary>
		public int Sweep { get; set; } = 360;
		/// <summary>
		/// Sets the Style definition for the plot area.
		/// </summary>
		public Style Style { get; set; } = new Style();
		/// <summary>
		/// Sets a value that specifies the positioning radius, from 0 to 1, of the inner hole in a donut chart.
		/// </summary>
		/// <remarks>
		/// The default setting is 0, which is the center of the chart.
		/// </remarks>
		[DefaultValue(0d)]
		public double Offset
		{
			// Backing field starts at 0, which matches the DefaultValue attribute above.
			get { return _offset; }
			set
			{
				// Both ends are inclusive, so 0 and 1 are accepted; NaN fails both comparisons and
				// is stored.
				if (value < 0 || value > 1)
					throw new ArgumentOutOfRangeException(string.Format(Resources.InvalidIntegerRange, 0, 1));
				// Reached only after the range check, so a rejected value leaves the previous one
				// in place.
				_offset = value;
			}
		}
		private double _offset;

		/// <summary>
		/// Gets or sets a Boolean value indicating whether the chart is a radial chart.
		/// </summary>
		public bool Radial { get; set; }

		/// <summary>
		/// Sets a positioning value that sets/clears the margin of the inner hole in a donut chart.
		/// </summary>
		/// <remarks>
		/// It specifies the radius of the inner hole relative to the outer radius that is calculated by the report component.
		/// The default setting is 0. It sets the margin to none, which means the chart is rendered without an inner hole.
		/// The value range of the field is from 0 to 1.
		/// </remarks>
		public double InnerRadius
		{
			// No DefaultValue attribute here, although the backing field also starts at 0.
			get { return _innerRadius; }
			set
			{
				// Same inclusive 0 to 1 rule as Offset, so a value of 1.0 passes.
				if (value < 0 || value > 1)
					throw new ArgumentOutOfRangeException(string.Format(Resources.InvalidIntegerRange, 0, 1));
				_innerRadius = value;
			}
		}
		private double _innerRadius;

		/// <summary>
		/// Sets the shape used to identify individual values on the chart.
		/// </summary>
		public SymbolShape SymbolShape { get; set; }

		/// <summary>
		/// Gets or sets a value whether chart axes should be swapped around.
		/// </summary>
		public bool SwapAxes { get; set; }

		/// <summary>
		/// Gets or sets a value whether chart symbols are displayed.
		/// </summary>
		public bool Symbols { get; set; }

		/// <summary>
		/// Gets or sets a value specifying how series lines should be drawn.
		/// </summary>
		public LineAspect LineAspect { get; set; }

		/// <summary>
		/// Gets or sets the value of the plot opacity. This element is independent of the opacity of the foreground color.
		/// </summary>
		public double Opacity { get; set; } = 1;

		/// <summary>
		/// Gets or sets the value of the plot symbol opacity. This element is independent of the opacity of the foreground color.
		/// </summary>
		public double SymbolOpacity { get; set; } = 1;

		/// <summary>
		/// Gets the Style element within the plot.
		/// </summary>
		public Style SymbolStyle { get; set; } = new Style();

		/// <summary>
		/// Gets or sets element that indicates formatting information about text.
		/// </summary>
		public TextConfig Text { get; set; } = new TextConfig();
		
		/// <summary>
		/// A class that allows you to specify a template that defines the appearance of the tooltip that appears when you point to a points in a chart.
		/// </summary>
		public TooltipConfig Tooltip { get; set; } = new TooltipConfig();
		/// <summary>
		/// Sets chart plot values to default values.
		/// </summary>
		/// <returns>Returns a PlotConfig object with all the default parameter values.</returns>
		public PlotConfig SetDefault()
		{
			// Resets font sizes of the plot and symbol styles, then of the nested tooltip and text
			// settings; other properties keep their values.
			Style.FontSize = Chart.DefaultFontSize;
			SymbolStyle.FontSize = Chart.DefaultFontSize;
			Tooltip.SetDefault();
			Text.SetDefault();
			return this;
		}
	}
}
