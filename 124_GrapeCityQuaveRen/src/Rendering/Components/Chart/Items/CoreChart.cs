/*
 * Holds the chart definition and a service provider, both required to be non-null, and exposes the
 * chart's Type. Bounds it receives are shrunk on each side by 3.2% of width and height before
 * Region stores them.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items
{
    using RectangleF = System.Drawing.RectangleF;
	#region CoreChart
	/// <summary>
	/// Summary description for Chart.
	/// </summary>
	internal sealed class CoreChart : Region
	{
		private readonly IChart _chart;

		public CoreChart(IChart chart, IServiceProvider services)
		{
			if (chart == null)
			{
				throw new ArgumentNullException("chart");
			}

            if (services == null)
            {
                throw new ArgumentNullException(nameof(services));
            }

			_chart = chart;
            _services = services;
		}

		internal IChart Chart
		{
			get { return _chart; }
		}

        public IServiceProvider ServiceProvider => _services;
        public override void SetBoundRect(MeasuringDevice device, RectangleF rc)
        {
            // Example: (0,0,1000,500) becomes (32,16,936,468).
            rc = RectangleF.Inflate(rc, -rc.Width * 0.032f, -rc.Height * 0.032f);
            base.SetBoundRect(device, rc);
        }

		public ChartType Type { get { return _chart.Type; } }

        private readonly IServiceProvider _services;
	}
	#endregion
}
