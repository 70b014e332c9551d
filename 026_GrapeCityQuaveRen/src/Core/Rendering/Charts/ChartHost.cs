using System.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Root element in the Graphics Layer - Standard. Has border frame.
	/// </summary>
	internal sealed class ChartHost : ChartBlock
	{
		private readonly Extensibility.Rendering.Components.Chart.IChart hostedChart;
		private readonly System.IServiceProvider serviceProvider;

		/// <summary>
		/// Initializes a new instance of the ChartHost class.
		/// </summary>
		/// <param name="chart">An instance of the Chart class based on IChart interface.</param>
		/// <param name="services"></param>
		public ChartHost(GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.IChart chart, System.IServiceProvider services)
		{
			// Both arguments are required because the host exposes them without null checks.
			if (chart == null)
				throw new System.ArgumentNullException("chart");
			if (services == null)
				throw new System.ArgumentNullException("services");
			hostedChart = chart;
			serviceProvider = services;
		}
		
		internal IChart Chart
		{
			get
			{
				return hostedChart;
			}
		}

		public System.IServiceProvider ServiceProvider
		{
			get
			{
				return serviceProvider;
			}
		}

		public override void SetBoundRect( ChartPlane device, RectangleF rc )
		{
			// Reserves a 3.2% margin on each side. For example, a 500x300 rectangle becomes
			// 468x280.8 at offset (16, 9.6).
			RectangleF fixed_size_rc = RectangleF.Inflate( rc, -rc.Width * 0.032f, -rc.Height * 0.032f );
			base.SetBoundRect( device, fixed_size_rc );
		}

		/// <summary>
		/// Specifies a chart type.
		/// </summary>
		public Extensibility.Rendering.Components.Chart.ChartType Type
		{
			get
			{
				return hostedChart.Type;
			}
		}
	}
}
