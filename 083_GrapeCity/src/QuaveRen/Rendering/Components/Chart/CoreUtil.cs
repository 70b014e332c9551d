/*
 * Static helpers for chart rendering: value and type tests, formatting through the report's text
 * layout service, and small support types. RegisteredDrawHelper brackets drawing in a using block:
 * construction starts a registered draw on a device, and disposal ends it with any point index or
 * draw parameters it was given.
 */
using System;
using GrapeCity.QuaveRen.Diagnostics;
using GrapeCity.QuaveRen.Rendering.Text;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart
{
	internal static class CoreUtil
	{

		public static bool IsValueBetween(double value, double min, double max)
		{
			// Bounds may come in either order and the range is half-open, so IsValueBetween(10, 0,
			// 10) is false while IsValueBetween(0, 10, 0) is true.
			return Math.Min(min, max) <= value && value < Math.Max(min, max);
		}

		public static bool IsOneFigureChart(PageReportModel.Chart Chart)
		{
			return Chart.Type == PageReportModel.ChartType.Pie
				|| Chart.Type == PageReportModel.ChartType.Doughnut
				|| Chart.Type == PageReportModel.ChartType.Funnel
				|| Chart.Type == PageReportModel.ChartType.Pyramid;
		}

		internal static string FormatString(object value, Chart chart)
		{
			var renderingContext = chart.RenderingContext;
#pragma warning disable CS0618 // Type or member is obsolete
			var layout = (ITextLayoutService)renderingContext.GetService(typeof(ITextLayoutService));
#pragma warning restore CS0618 // Type or member is obsolete
			if (layout == null)
			{
				DiagContext.Layout.Fail("Can't get report text layout service");
				// Without the service, the failure is reported to diagnostics and the plain
				// ToString result is used.
				return value.ToString();
			}
			// Narrows the general service to one for this chart, then formats with an empty format
			// string.
			layout = layout.GetTextLayoutService(chart);

			return layout.Format(value, string.Empty);
		}

		internal static bool IsNumber(this object value)
		{
			// Only boxed built-in numeric types match; null, bool, char and numeric strings give
			// false.
			return value is sbyte
					|| value is byte
					|| value is short
					|| value is ushort
					|| value is int
					|| value is uint
					|| value is long
					|| value is ulong
					|| value is float
					|| value is double
					|| value is decimal;
		}

		public sealed class RegisteredDrawHelper : IDisposable
		{
			private readonly IMouseHandler handler;
			private readonly DrawingDevice device;
			private readonly DrawParams drawParams;

			public RegisteredDrawHelper(IMouseHandler handler, DrawingDevice device)
			{
				this.handler = handler;
				this.device = device;
				// Start runs only when both handler and device exist, and Dispose checks the same
				// pair, so an end is issued only for a started draw.
				if (this.handler != null && this.device != null)
					device.RegisteredDrawStart();
			}

			private readonly int pointIndex;
			/// <summary>
			/// Set together with pointIndex, so an index of zero can be told apart from no index.
			/// </summary>
			private readonly bool isItemCountSpecified;

			public RegisteredDrawHelper(IMouseHandler handler, DrawingDevice device, int pointIndex) : this(handler, device)
			{
				this.pointIndex = pointIndex;
				isItemCountSpecified = true;
			}

			public RegisteredDrawHelper(IMouseHandler handler, DrawingDevice device, DrawParams drawParams) : this(handler, device)
			{
				this.drawParams = drawParams;
			}

			public RegisteredDrawHelper(ControlDrawAndMouseCallback drawnObject, DrawingDevice device)
				: this(drawnObject == null ? null : drawnObject.ControlMouseHandler, device)
			{ }

			public RegisteredDrawHelper(ControlDrawAndMouseCallback drawnObject, DrawingDevice device, DrawParams drawParams)
				: this(drawnObject, device)
			{
				this.drawParams = drawParams;
			}

			public RegisteredDrawHelper(ControlDrawAndMouseCallback drawnObject, DrawingDevice device, int pointIndex)
				: this(drawnObject, device)
			{
				this.pointIndex = pointIndex;
				isItemCountSpecified = true;
			}

			public void Dispose()
			{
				if (handler != null && device != null)
				{
					// Draw parameters take precedence over a point index; with neither, only the
					// handler is passed.
					if (drawParams != null)
					{
						device.RegisteredDrawEnd(handler, drawParams);
					}
					else if (isItemCountSpecified)
					{
						device.RegisteredDrawEnd(handler, pointIndex);
					}
					else
					{
						device.RegisteredDrawEnd(handler);
					}
				}
			}
		}

		/// <summary>
		/// Pairs a value with a flag; the default instance holds zero with IsDerived false.
		/// </summary>
		public struct DerivableDouble
		{
			public bool IsDerived;
			public double Value;

			public DerivableDouble(bool isDerived, double val)
			{
				IsDerived = isDerived;
				Value = val;
			}
		}
	}
}
