/*
 * Answers template queries while a cluster label's text is formatted, exposing the cluster's sum
 * and the cluster itself. The token Sum, the identifier cluster and datacontext-prefixed paths all
 * resolve against the stacked cluster view. Formatting comes from the plot's data point label
 * option or from a built-in number format.
 */
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _ClusterLabelTextProxy : ITemplateProxy
    {
        /// <summary>
        /// Prefers the format string set on the plot's data point data label option. When that
        /// format or its value is null, it falls back to the default number format of the string
        /// formatting.
        /// </summary>
        public string _getDefaultFormat(ISyntaxExpression syntaxExpression)
        {
            if (_clusterView._plotView()._dataPointDataLabelOption().format != null
                && _clusterView._plotView()._dataPointDataLabelOption().format.value != null)
            {
                return this._clusterView._plotView()._dataPointDataLabelOption().format.value;
            }
            return _stringFormatting.defaultFormat(GrapeCity.DataVisualization.Options.DataType.Number, true);
        }

        public string _getDefaultFormatType()
        {
            return null;
        }

        public IStringFormatting _getStringFormatting()
        {
            return _stringFormatting;
        }

        public IValue getTokenValue(string token, string path, double? index)
        {
            if (token == null)
            {
                return null;
            }
            // Sum is the only token recognised. It wraps the total of the cluster's visible point
            // values so that the total is formatted with the same string formatting, and any other
            // token gives null.
            if (token == "Sum")
            {
                return new _DataValueInfo(_clusterView._sum(), _stringFormatting);
            }
            return null;
        }

        public object getIdentifierValue(string identifier)
        {
            if (identifier == "cluster")
            {
                return _clusterView;
            }
            // The identifier must be longer than the prefix, so a bare datacontext gives null. The
            // rest of the identifier is used as a binding path on the cluster view; for example,
            // datacontext.name passes .name.
            const string prefix = "datacontext";
            if (identifier.Length > prefix.Length && identifier.substring(0, prefix.Length) == prefix)
            {
                if (_clusterView != null)
                {
                    var dataBinding = new _AnyValueBinding(identifier.substring(prefix.Length));
                    return dataBinding._getValue(_clusterView);
                }
            }
            return null;
        }

        public IQueryInterface queryInterface(string name)
        {
            if (name == "_ClusterLabelTextProxy"
                || name == "IClusterTextProxy"
                || name == "LabelTextProxy")
            {
                return this;
            }
            return null;
        }

        private IStackClusterView _clusterView;
        private IStringFormatting _stringFormatting;
        /// <summary>
        /// When no string formatting is given, one is built from the built-in builders and the plot
        /// definition's plugin collection.
        /// </summary>
        public _ClusterLabelTextProxy(IStackClusterView clusterView, IStringFormatting stringFormatting)
        {
            _clusterView = clusterView;
            _stringFormatting = stringFormatting != null ? stringFormatting : _BuildInStringFormatBuilderCollection._defaultBuildInstringFormatBuilders()._stringFormating(null, clusterView._plotView()._getDefinition()._pluginCollection);
        }
    }
}
