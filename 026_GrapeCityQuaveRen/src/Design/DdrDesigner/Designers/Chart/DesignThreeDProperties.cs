using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using System.Reflection;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart
{
	using Chart = GrapeCity.QuaveRen.PageReportModel.Chart;
	/// <summary>
	/// The design-time proxy object for the chart's ThreeDProperties object
	/// </summary>
	internal class DesignThreeDProperties : CompositeDesignPropertyBase
	{
		/// <summary>
		/// Design-time wrapper over the chart's ThreeDProperties that exposes Enabled through the
		/// shadow properties.
		/// </summary>
		private Chart chart;
		private ThreeDProperties threeDProperties;

		public DesignThreeDProperties(Chart chart)
			: base(chart.ThreeDProperties, "ThreeDProperties", chart)
		{
			Initialize(chart, chart.ThreeDProperties);
		}

		public void Initialize(Chart chart, ThreeDProperties realThreeDProperties)
		{
			this.chart = chart;
			this.threeDProperties = realThreeDProperties;
			// define which properties go in the shadow props dictionary
			var enabledProperty = typeof(DesignThreeDProperties).GetProperty("Enabled", BindingFlags.NonPublic | BindingFlags.Instance);

			ShadowProperties[enabledProperty.Name] = new CompositeShadowProperty(this, enabledProperty, this);
		}

		/// <summary>
		/// Makes it possible to use DesignThreeDProperties as ThreeDProperties transparently.
		/// </summary>
		public static implicit operator ThreeDProperties(DesignThreeDProperties designProperties)
		{
			return designProperties.threeDProperties;
		}

		private bool Enabled
		{
			get { return this.threeDProperties.Enabled; }
			set { this.threeDProperties.Enabled = value; }
		}
	}
}
