namespace GrapeCity.DataVisualization.Chart{
    public class Registry{
        public static void Register(){
            PluginCollection.defaultPluginCollection.register(BoxSymbolDefinitionBuilder._boxSymbolDefinitionBuilder);
            PluginCollection.defaultPluginCollection.register(DashSymbolDefinitionBuilder._dashSymbolDefinitionBuilder);
            PluginCollection.defaultPluginCollection.register(DiamondSymbolDefinitionBuilder._diamondSymbolDefinitionBuilder);
            PluginCollection.defaultPluginCollection.register(DotSymbolDefinitionBuilder._dotSymbolDefinitionBuilder);
            PluginCollection.defaultPluginCollection.register(PlusSymbolDefinitionBuilder._plusSymbolDefinitionBuilder);
            PluginCollection.defaultPluginCollection.register(TriangleSymbolDefinitionBuilder._triangleSymbolDefinitionBuilder);
            PluginCollection.defaultPluginCollection.register(XSymbolDefinitionBuilder._xSymbolDefinitionBuilder);

            PluginCollection.defaultPluginCollection.register(new BELROVANDonutFlippingDataLabelPlugin());
            PluginCollection.defaultPluginCollection.register(new _IncreaseRule());
            PluginCollection.defaultPluginCollection.register(new _DecreaseRule());
            PluginCollection.defaultPluginCollection.register(new _TotalRule());
            PluginCollection.defaultPluginCollection.register(_LineAxisDefinitionBuilder._defaultLineAxisDefinitionBuilder);
            PluginCollection.defaultPluginCollection.register(_RadialAxisDefinitionBuilder._defaultRadialAxisDefinitionBuilder);

            PluginCollection.defaultPluginCollection.register(_PolygonalAxisDefinitionBuilder._defaultPolygonalAxisDefinitionBuilder);
            PluginCollection.defaultPluginCollection.register(_TextAxisDefinitionBuilder._defaultTextAxisDefinitionBuilder);
            PluginCollection.defaultPluginCollection.register(_RadialParallelAxisDefinitionBuilder._defaultParallelRadialAxisDefinitionBuilder);
            PluginCollection.defaultPluginCollection.register(_LineParallelAxisDefinitionBuilder._defaultBuilder,true);
            PluginCollection.defaultPluginCollection.register(_XyParallelCoordinateSystemDefinitionPlugin._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_ExcelAxisLabelLayoutPolicy.excelAxisLabelLayoutPolicy);

            PluginCollection.defaultPluginCollection.register(_ExcelAxisLabelExpandPolicy.excelAxisLabelExpandPolicy);
            PluginCollection.defaultPluginCollection.register(_XyCoordinateSystemPlugin._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_XyCartesianCoordinateSystemDefinitionPlugin._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_RadialCartesianCoordinateSystemDefinitionPlugin._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_PolygonalCartesianCoordinateSystemDefinitionPlugin._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_MirrorXyCartesianCoordinateSystemDefinitionPlugin._defaultPlugin,true);

            PluginCollection.defaultPluginCollection.register(_MirrorRadialCartesianCoordinateSystemDefinitionPlugin._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_MirrorPolygonalCartesianCoordinateSystemDefinitionPlugin._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_AreaCartesianPlotDefinitionPlugin._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_BarCartesianPlotDefinitionPlugin._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_LineCartesianPlotDefinitionPlugin._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_ScatterCartesianPlotDefinitionPlugin._defaultPlugin,true);

            PluginCollection.defaultPluginCollection.register(_EmptyCartesianPlotDefinitionPlugin._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_NativeDataLabelPlugin._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_SmartDataLabelPlugin._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_BarLineOverlayPlugin._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_ErrorBarOverlayPlugin._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_WaterfallPlotDefinitionPlugin._defaultPlugin,true);

            PluginCollection.defaultPluginCollection.register(_TextCategoriesCoordinateSystemDefinitionPlugin._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_MirrorTextCategoriesCoordinateSystemDefinitionPlugin._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_TextCartesianPlotDefinitionPlugin._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_EllipseOverlayPlugin._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_ImageOverlayPlugin._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_LineOverlayPlugin._defaultPlugin,true);

            PluginCollection.defaultPluginCollection.register(_NeedleOverlayPlugin._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_PathOverlayPlugin._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_RectangleOverlayPlugin._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_TextOverlayPlugin._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_CartesianReferenceBandOverlayPlugin._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_CartesianReferenceLineOverlayPlugin._defaultPlugin,true);

            PluginCollection.defaultPluginCollection.register(_CumulativeMovingAverageTrendlineOverlayPlugin._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_ExponentialTrendlineOverlayPlugin._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_ExponentialMovingAverageTrendlineOverlayPlugin._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_FourierTrendlineOverlayPlugin._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_LinearTrendlineOverlayPlugin._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_LogarithmicTrendlineOverlayPlugin._defaultPlugin,true);

            PluginCollection.defaultPluginCollection.register(_MovingAnnualTotalTrendlineOverlayPlugin._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_SimpleMovingAverageTrendlineOverlayPlugin._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_PolynomialTrendlineOverlayPlugin._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_PowerTrendlineOverlayPlugin._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_WeightedMovingAverageTrendlineOverlayPlugin._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_AxisConditionalFormattingRulePlugin._defaultPlugin,true);

            PluginCollection.defaultPluginCollection.register(_OverlayItemConditionalFormattingRulePlugin._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_AggregateDataSourceTransformPlugin._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_BinDataSourceTransformPlugin._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_CalculateDataSourceTransformPlugin._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_UnpivotDataSourceTransformPlugin._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_CandlestickPlotPlugin._defaultPlugin,true);

            PluginCollection.defaultPluginCollection.register(_HlocPlotPlugin._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_StockReferenceLineOverlayPlugin._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_CumulativeMovingAverageStockTrendlineOverlayPlugin._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_ExponentialMovingAverageStockTrendlineOverlayPlugin._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_ExponentialStockTrendlineOverlayPlugin._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_FourierStockTrendlineOverlayPlugin._defaultPlugin,true);

            PluginCollection.defaultPluginCollection.register(_LinearStockTrendlineOverlayPlugin._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_LogarithmicStockTrendlineOverlayPlugin._defaultPlugin);
            PluginCollection.defaultPluginCollection.register(_MovingAnnualTotalStockTrendlineOverlayPlugin._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_PolynomialStockTrendlineOverlayPlugin._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_PowerStockTrendlineOverlayPlugin._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_SimpleMovingAverageStockTrendlineOverlayPlugin._defaultPlugin,true);

            PluginCollection.defaultPluginCollection.register(_WeightedMovingAverageStockTrendlineOverlayPlugin._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_SunburstPlotPlugin._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_TreeMapPlotPlugin._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_SunburstPointVisibilityPolicyPlugin._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_AreaRadialParallelPlotPlugin._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_LineRadialParallelPlotPlugin._defaultPlugin,true);

            PluginCollection.defaultPluginCollection.register(_LineXyParallelPlotPlugin._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_RankflowPlotPlugin._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(BELROVANClusterLabelPlugin.defaultPlugin,false);
            PluginCollection.defaultPluginCollection.register(BELROVANDataLabelPlugin.defaultPlugin,false);
            PluginCollection.defaultPluginCollection.register(BELROVANDonutFlippingDataLabelPlugin.defaultPlugin,false);
            PluginCollection.defaultPluginCollection.register(BELROVANSwappedBarAlignmentDataLabelPlugin.defaultPlugin,false);

            PluginCollection.defaultPluginCollection.register(BELROVANSwappedBarFloatingDataLabelPlugin.defaultPlugin,false);
            PluginCollection.defaultPluginCollection.register(MultiFunctionalDataLabelPlugin.defaultPlugin,false);
            PluginCollection.defaultPluginCollection.register(NullValueTextInfoPolicyPlugin.defaultPlugin,false);
            PluginCollection.defaultPluginCollection.register(SjsLegendViewManagerPlugin.defaultPlugin,false);
            PluginCollection.defaultPluginCollection.register(TrendlineExpressionPlugin.defaultPlugin,false);
#if FUNNEL_PIE_LAYOUTS // FunnelPlotLayout and PiePlotLayout stand in no part (their plug-in files are left out of the build)
            PluginCollection.defaultPluginCollection.register(FunnelPlotLayoutPlugin.defaultPlugin,false);
#endif

            PluginCollection.defaultPluginCollection.register(PieExcelPlotLayoutPlugin.defaultPlugin,false);
            PluginCollection.defaultPluginCollection.register(DonutExcelPlotLayoutPlugin.defaultPlugin,false);
#if FUNNEL_PIE_LAYOUTS
            PluginCollection.defaultPluginCollection.register(PiePlotLayoutPlugin.defaultPlugin,false);
#endif
            PluginCollection.defaultPluginCollection.register(_ShowZeroValueBarDonutDataPointViewLayoutPlugin.defaultPlugin,false);
            PluginCollection.defaultPluginCollection.register(_ShowZeroValueBarRectangleDataPointViewLayoutPlugin.defaultPlugin,false);
            PluginCollection.defaultPluginCollection.register(_YLinearAxisScalePolicyV1Plugin.defaultPlugin,false);

            PluginCollection.defaultPluginCollection.register(_ExcelLegendItemSortingPolicyPlugin._defaultPlugin,false);
            PluginCollection.defaultPluginCollection.register(_SankeyRadialCoordinateSystemPlugin._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(new _SankeyRadialCoordinateSystemLayoutPlugin(),true);
            PluginCollection.defaultPluginCollection.register(_SankeyXyPlotPlugin._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_SankeyRadialPlotPlugin._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_CustomLegendEncodingDefinitionBuilder._defaultPlugin,true);

            PluginCollection.defaultPluginCollection.register(_ValuesNameLegendEncodingDefinitionBuilder._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_StockLegendEncodingDefinitionBuilder._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_HierarchicalLegendEncodingDefinitionBuilder._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_OptionLegendMergePolicy._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_ColorShapeLegendMergePolicy._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_ValuesNameLegendMergePolicy._defaultPlugin,true);

            PluginCollection.defaultPluginCollection.register(_HierarchicalLegendDataPointsPolicyPlugin._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_CustomLegendInitializerBuilder._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_ValuesNameLegendInitializerBuilder._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_EmptyLegendInitializerBuilder._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_HierarchicalLegendInitializerBuilder._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_LightnessLegendInitializerBuilder._defaultPlugin,true);

            PluginCollection.defaultPluginCollection.register(_CartesianLegendLayerDefinition._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_ExcelLegendInitializerBuilder._defaultPlugin,false);
            PluginCollection.defaultPluginCollection.register(BELROVANPointSpacePolicyPlugin._defaultPlugin,false);
            PluginCollection.defaultPluginCollection.register(_BelrovanSizeLegendInitializerBuilder._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_DefaultNativeDataLabelLayoutPlugin._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_RadialBarNativeDataLabelLayoutPlugin._defaultPlugin,true);

            PluginCollection.defaultPluginCollection.register(_PieNativeDataLabelLayoutPlugin._defaultPlugin,true);
            PluginCollection.defaultPluginCollection.register(_LibreOfficePieNativeDataLabelLayoutPlugin._defaultPlugin,false);
       } 
        
    }
}
