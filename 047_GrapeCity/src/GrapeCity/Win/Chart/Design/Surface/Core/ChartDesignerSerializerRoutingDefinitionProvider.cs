/*
 * Registers the chart designer's CodeDom serializers with the designer's type-routing mechanism,
 * so that a serializer requested by its fully qualified type-name string resolves to a concrete
 * type in this assembly. The class builds one fixed array of routing definitions when it is
 * constructed and returns that array unchanged whenever the host asks for definitions.
 */
using System.Collections.Generic;
using System.Composition;
using Microsoft.DotNet.DesignTools.TypeRouting;
using FarPoint.Win.Chart;

namespace GrapeCity.Win.Chart.Design.Surface.Core
{
	/// <summary>
	/// Shared makes the composition container create a single instance. The export attribute is
	/// what lets the designer host discover this provider; without it, none of these routes are
	/// registered.
	/// </summary>
	[Shared, ExportTypeRoutingDefinitionProvider]
	internal class ChartDesignerSerializerRoutingDefinitionProvider : TypeRoutingDefinitionProvider
	{
		/// <summary>
		/// Each entry pairs a serializer type with the name the designer uses to request it. The
		/// PointFSerializer entries route the names of the derived classes declared in
		/// PointFSerializer.cs to the closed generic type itself, one entry per plot-area type. The
		/// last three entries close other generic serializers over a collection or area type in the
		/// same way. A serializer that is not added here, with both its name and its type, has no
		/// route from this provider.
		/// </summary>
		private readonly TypeRoutingDefinition[] _definitions = new[]
		{
			RerouteDesignerSerializer<CustomizedCollectionCodeDomSerializer>(
				 "GrapeCity.Win.Chart.Design.Surface.Core.CustomizedCollectionCodeDomSerializer"),
			RerouteDesignerSerializer<DoubleCollectionCollectionCodeDomSerializer>(
				 "GrapeCity.Win.Chart.Design.Surface.Core.DoubleCollectionCollectionCodeDomSerializer"),
			RerouteDesignerSerializer<LabelAreaCodeDome>(
				 "GrapeCity.Win.Chart.Design.Surface.Core.LabelAreaCodeDome"),
			RerouteDesignerSerializer<NullItemBevelCollectionCodeDomSerializer>(
				 "GrapeCity.Win.Chart.Design.Surface.Core.NullItemBevelCollectionCodeDomSerializer"),
			RerouteDesignerSerializer<NullItemFillCollectionCodeDomSerializer>(
				 "GrapeCity.Win.Chart.Design.Surface.Core.NullItemFillCollectionCodeDomSerializer"),
			RerouteDesignerSerializer<NullItemLineCollectionCodeDomSerializer>(
				 "GrapeCity.Win.Chart.Design.Surface.Core.NullItemLineCollectionCodeDomSerializer"),
			RerouteDesignerSerializer<NullItemMarkerCollectionCodeDomSerializer>(
				 "GrapeCity.Win.Chart.Design.Surface.Core.NullItemMarkerCollectionCodeDomSerializer"),
			RerouteDesignerSerializer<NullItemStringCollectionCodeDomSerializer>(
				 "GrapeCity.Win.Chart.Design.Surface.Core.NullItemStringCollectionCodeDomSerializer"),
			RerouteDesignerSerializer<StringCollectionCollectionCodeDomSerializer>(
				 "GrapeCity.Win.Chart.Design.Surface.Core.StringCollectionCollectionCodeDomSerializer"),

			RerouteDesignerSerializer<PointFSerializer<YPlotArea>>(
                 "GrapeCity.Win.Chart.Design.Surface.Core.YPlotAreaPointFSerializer"),
            RerouteDesignerSerializer<PointFSerializer<LabelArea>>(
                 "GrapeCity.Win.Chart.Design.Surface.Core.LabelAreaPointFSerializer"),
            RerouteDesignerSerializer<PointFSerializer<PiePlotArea>>(
                 "GrapeCity.Win.Chart.Design.Surface.Core.PiePlotAreaPointFSerializer"),
            RerouteDesignerSerializer<PointFSerializer<PolarPlotArea>>(
                 "GrapeCity.Win.Chart.Design.Surface.Core.PolarPlotAreaPointFSerializer"),
            RerouteDesignerSerializer<PointFSerializer<RadarPlotArea>>(
                 "GrapeCity.Win.Chart.Design.Surface.Core.RadarPlotAreaPointFSerializer"),
            RerouteDesignerSerializer<PointFSerializer<SunburstPlotArea>>(
                 "GrapeCity.Win.Chart.Design.Surface.Core.SunburstPlotAreaPointFSerializer"),
            RerouteDesignerSerializer<PointFSerializer<TreemapPlotArea>>(
                 "GrapeCity.Win.Chart.Design.Surface.Core.TreemapPlotAreaPointFSerializer"),
            RerouteDesignerSerializer<PointFSerializer<XYPlotArea>>(
                 "GrapeCity.Win.Chart.Design.Surface.Core.XYPlotAreaPointFSerializer"),
            RerouteDesignerSerializer<PointFSerializer<XYZPlotArea>>(
                 "GrapeCity.Win.Chart.Design.Surface.Core.XYZPlotAreaPointFSerializer"),

            RerouteDesignerSerializer<ClearCollectionCodeDomSerializer<PolarRadiusAxisCollection>>(
                 "GrapeCity.Win.Chart.Design.Surface.Core.PolarRadiusAxisCollectionCodeDomSerializer"),
            RerouteDesignerSerializer<ClearCollectionCodeDomSerializer<LightCollection>>(
                 "GrapeCity.Win.Chart.Design.Surface.Core.LightCollectionCodeDomSerializer"),
            RerouteDesignerSerializer<WaterfallSeriesCodeDomSerializer<LabelArea>>(
                 "GrapeCity.Win.Chart.Design.Surface.Core.LabelAreaWaterfallSeriesCodeDomSerializer"),
		};

		/// <summary>
		/// Returns the same array instance on every call, so every caller sees the fixed list built
		/// at construction.
		/// </summary>
		public override IEnumerable<TypeRoutingDefinition> GetDefinitions() => _definitions;
	}
}
