/*
 * Builds the string key that decides which cluster a bar series joins. The key joins the plot
 * option name, the identifier of the series' value definition and that definition's index among
 * the plot's value definitions. The mirror dimension key may then be appended, and the result may
 * be wrapped with the detail value's type and text. Series that produce equal strings share a
 * cluster.
 */
namespace GrapeCity.DataVisualization.Chart {
    public class _DefaultClusterKeyBuilder : IClusterKeyBuilder, IQueryInterface
    {
        public string _buildClusterKey(IBarCartesianPlotView plot, ICartesianSeriesDataModel dataSeries, GrapeCity.DataVisualization.Options.AxisMode axisMode)
        {
            double valueIndex = GrapeCity.DataVisualization.TypeScript.ArrayExtension.indexOf<IValueEncodingDefinition>(plot._getCartesianPlotDefinition()._valueDefinitions(), dataSeries._valueDefinition());
            // string.Concat treats unset array slots as empty, so only the filled slots
            // contribute, in slot order.
            string[] keyParts = new string[cy.a(25)];
            keyParts[cy.a(0)] = plot._getDefinition()._plotOption.name;
            keyParts[cy.a(1)] = cz.j("", 62087);
            keyParts[cy.a(3)] = dataSeries._valueDefinition()._getIdentifier();
            keyParts[cy.a(14)] = cz.j("", 62087);
            keyParts[cy.a(21)] = valueIndex.ToString();
            string clusterKey = string.Concat(keyParts);
            ICartesianGroupDataModel group = dataSeries._group();
            if (group is ICartesianMirrorGroupDataModel) {
                ICartesianMirrorGroupDataModel mirrorGroup = group as ICartesianMirrorGroupDataModel;
                // The mirror dimension is added only for mirror groups, and only when the axis
                // mode is not Cartesian and the plot's axes are swapped. A null mirror key is
                // written as a fixed cz.j value.
                if (axisMode != GrapeCity.DataVisualization.Options.AxisMode.Cartesian && plot._isSwapedAxes()) {
                    clusterKey = clusterKey + cz.j("", 62087) + (mirrorGroup._mirrorDimension()._key() != (GrapeCity.DataVisualization.Options.DataValueType)null ? mirrorGroup._mirrorDimension()._key().toString() : cz.j("", 63373));
                }
            }
            // Only detail values whose definition is an IClusterGroupDetailEncodingDefintion split
            // clusters further. A null detail is written as the same fixed cz.j value.
            if (dataSeries._detailValue() != null && dataSeries._detailValue()._definition() is IClusterGroupDetailEncodingDefintion) {
                string[] detailParts = new string[cy.a(25)];
                detailParts[cy.a(0)] = clusterKey;
                detailParts[cy.a(1)] = cz.j("", 62087);
                detailParts[cy.a(3)] = GrapeCity.DataVisualization.TypeScript.Functions.TypeOf(dataSeries._detail());
                detailParts[cy.a(14)] = cz.j("", 62087);
                detailParts[cy.a(21)] = dataSeries._detail() != (GrapeCity.DataVisualization.Options.DataValueType)null ? dataSeries._detail().toString() : cz.j("", 63373);
                clusterKey = string.Concat(detailParts);
            }
            return clusterKey;
        }
        public IQueryInterface queryInterface(string name)
        {
            if (name == cz.j("", 60384)) {
                return this;
            }
            return null;
        }
    }
}
