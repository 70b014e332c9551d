/*
 * Tells the remote design-time client which local classes replace designers and type editors named
 * by their server-side type names. Each entry pairs a fully qualified type name string with a
 * client proxy designer or editor type. The array is built once in the constructor and returned by
 * every GetDefinitions call. Because the class is exported with the type routing attribute and
 * marked shared, composition discovers it and hands out one instance per container.
 */
using System.Composition;
using Microsoft.DotNet.DesignTools.Client.TypeRouting;
using GrapeCity.Win.Spread.RemoteClient.Editor;

namespace GrapeCity.Win.Spread.RemoteClient.TypeRouting
{
    /// <summary>
    /// One shared instance per composition container means the definitions array below is built
    /// only once there.
    /// </summary>
    [Shared]
    [ExportTypeRoutingDefinitionProvider]
    internal class SpreadsheetDesignerRoutingDefinitionProvider : TypeRoutingDefinitionProvider
    {
        /// <summary>
        /// Set once in the constructor and not reassigned afterwards.
        /// </summary>
        private readonly TypeRoutingDefinition[] _definitions;

        /// <summary>
        /// Builds every definition eagerly, so all mapped client types are referenced as soon as
        /// the provider is created.
        /// </summary>
        public SpreadsheetDesignerRoutingDefinitionProvider()
        {
            // Each string must be the exact full type name used on the server side; the
            // AlternatingRowCollectionEditor entry uses the same string that editor returns as its
            // Name. Several flags editors share one generic editor closed over the enum it edits,
            // so another flags property needs only a new entry here.
            var designer = new[] {
                RerouteDesigner<SpreadsheetProxyDesigner>("GrapeCity.Win.Spread.Design.Surface.Core.SpreadDesigner"),
                RerouteDesigner<FormulaTextBoxProxyDesigner>("GrapeCity.Win.Spread.Design.Surface.Core.FormulaTextBoxDesigner"),
                RerouteDesigner<RibbonBarProxyDesigner>("GrapeCity.Win.Ribbon.Design.Surface.Core.GrapeCityRibbonBarDesigner"),
                RerouteDesigner<NameTextBoxProxyDesigner>("GrapeCity.Win.Spread.Design.Surface.Core.NameTextBoxDesigner"),
                RerouteDesigner<SpreadChartProxyDesigner>("GrapeCity.Win.Spread.Design.Surface.Core.SpreadChartDesigner"),
                RerouteDesigner<FpChartProxyDesigner>("GrapeCity.Win.Chart.Design.Surface.Core.FpChartDesigner"),
                RerouteDesigner<SheetViewProxyDesigner>("FarPoint.Win.Spread.SheetView"),

                RerouteEditor<SheetCollectionEditor>("FarPoint.Win.Spread.Design.SheetCollectionEditor"),
                RerouteEditor<AboutEditor>("FarPoint.Win.AboutEditor"),
                RerouteEditor<FlagsEnumUITypeEditor<LegacyBehaviors>>("FarPoint.Win.Spread.Design.LegacyBehaviorsEditor"),
                RerouteEditor<DefaultGroupEditor>("FarPoint.Win.Spread.DefaultGroupEditor"),
                RerouteEditor<SheetSkinEditor>("FarPoint.Win.Spread.SheetSkinEditor"),
                RerouteEditor<FlagsEnumUITypeEditor<PreferredSizeColumnOptions>>("FarPoint.Win.Spread.Design.AutoFitColumnOptionsEditor"),
                RerouteEditor<FlagsEnumUITypeEditor<PreferredSizeRowOptions>>("FarPoint.Win.Spread.Design.AutoFitRowOptionsEditor"),
                RerouteEditor<FlagsEnumUITypeEditor<ClipboardOptions>>("FarPoint.Win.Spread.Design.ClipboardOptionsEditor"), 
                RerouteEditor<FlagsEnumUITypeEditor<SelectionBlockOptions>>("FarPoint.Win.Spread.Design.SelectBlockOptionsEditor"),
                RerouteEditor<FlagsEnumUITypeEditor<EnhancedShapeBehaviors>>("FarPoint.Win.Spread.Design.EnhancedShapeBehaviorsEditor"),
                RerouteEditor<FlagsEnumUITypeEditor<FlagArrowKeys>>("FarPoint.Win.Spread.Design.FlagArrowKeysEditor"),
                RerouteEditor<FlagsEnumUITypeEditor<System.Text.RegularExpressions.RegexOptions>>("FarPoint.Win.Spread.Design.RegexOptionsEditor"),
                RerouteEditor<FlagsEnumUITypeEditor<ValidateReasons>>("FarPoint.Win.Spread.Design.ValidateReasonsEditor"),
                RerouteEditor<TouchZoomSnapPointsEditor>("FarPoint.Win.Spread.Design.TouchZoomSnapPointsEditor"),
                RerouteEditor<GroupInfoCollectionEditor>("FarPoint.Win.Spread.Design.GroupInfoCollectionEditor"),
                RerouteEditor<SmartPrintRulesCollectionEditor>("FarPoint.Win.Spread.Design.SmartPrintRulesCollectionEditor"),
                RerouteEditor<SpreadChartCollectionEditor>("FarPoint.Win.Spread.Design.SpreadChartCollectionEditor"),
                RerouteEditor<NamedStyleCollectionEditor>("FarPoint.Win.Spread.Design.NamedStyleCollectionEditor"),
                RerouteEditor<AlternatingRowCollectionEditor>("FarPoint.Win.Spread.Design.AlternatingRowCollectionEditor"),
                RerouteEditor<SpreadSkinEditor>("FarPoint.Win.Spread.SpreadSkinEditor"),
                RerouteEditor<ScrollBarButtonsEditor>("FarPoint.Win.Spread.ScrollBarButtonsEditor"),
                RerouteEditor<FillEditor>("FarPoint.Win.Chart.Design.FillEditor"),
                RerouteEditor<LineEditor>("FarPoint.Win.Chart.Design.LineEditor"),
                RerouteEditor<MarkerEditor>("FarPoint.Win.Chart.Design.MarkerEditor"),
                RerouteEditor<ProjectionEditor>("FarPoint.Win.Chart.Design.ProjectionEditor"),
                RerouteEditor<BevelEditor>("FarPoint.Win.Chart.Design.BevelEditor"),
                RerouteEditor<LabelNumberFormatEditor>("FarPoint.Win.Chart.Design.LabelNumberFormatEditor"),
                RerouteEditor<LabelAreaCollectionEditor>("FarPoint.Win.Chart.Design.LabelAreaCollectionEditor"),
                RerouteEditor<LegendAreaCollectionEditor>("FarPoint.Win.Chart.Design.LegendAreaCollectionEditor"),
                RerouteEditor<PlotAreaCollectionEditor>("FarPoint.Win.Chart.Design.PlotAreaCollectionEditor"),
                RerouteEditor<SeriesCollectionEditor>("FarPoint.Win.Chart.Design.SeriesEditor"),
                RerouteEditor<ValueAxisCollectionEditor>("FarPoint.Win.Chart.Design.ValueAxisCollectionEditor"),
                RerouteEditor<StripeCollectionEditor>("FarPoint.Win.Chart.Design.StripeCollectionEditor"),
                RerouteEditor<LineCollectionEditor>("FarPoint.Win.Chart.Design.LineCollectionEditor"),
                RerouteEditor<FillCollectionEditor>("FarPoint.Win.Chart.Design.FillCollectionEditor"),
                RerouteEditor<MarkerCollectionEditor>("FarPoint.Win.Chart.Design.MarkerCollectionEditor"),
                RerouteEditor<LineSeriesCollectionEditor>("FarPoint.Win.Chart.Design.LineSeriesCollectionEditor"),
                RerouteEditor<DoubleCollectionEditor>("FarPoint.Win.Chart.Design.DoubleCollectionEditor"),
                RerouteEditor<BevelCollectionEditor>("FarPoint.Win.Chart.Design.BevelCollectionEditor"),
                RerouteEditor<StringCollectionEditor>("FarPoint.Win.Chart.Design.StringCollectionEditor"),
                RerouteEditor<LightCollectionEditor>("FarPoint.Win.Chart.Design.LightEditor"),
            };
            // The order of entries as written is the order GetDefinitions yields them in.
            _definitions = designer;
        }

        /// <summary>
        /// Returns the stored array itself, not a copy, so every call hands out the same instance.
        /// </summary>
        public override System.Collections.Generic.IEnumerable<TypeRoutingDefinition> GetDefinitions()
        {
            return _definitions;
        }
    }
}
