/*
 * Resolves text tokens for a hierarchical point view by matching the token against the data field
 * names of the content encoding definitions. Depending on the placeholder path, it produces that
 * field's label, aggregate value or aggregate name. Tokens that match no field, or that resolve to
 * null, are passed to the wrapped fallback proxy. Fields that are also category fields of the
 * plot's detail definition resolve only when their category level lies above the point view's
 * depth, so a shallow node cannot show a deeper category.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _HierarchicalPointViewTokenProxy : ITokenProxy, IQueryInterface
    {
        /// <summary>
        /// The encoding definitions are scanned on each lookup, and tokenProxy receives every
        /// lookup that this proxy leaves unresolved.
        /// </summary>
        public _HierarchicalPointViewTokenProxy(IHierarchicalPointView pointView, List<IAggregateFieldEncodingDefinition> contentEncodingDefinitions, IStringFormatting stringFormatting, ITokenProxy tokenProxy)
        {
            this.pointView = pointView;
            this.contentEncodingDefinitions = contentEncodingDefinitions;
            this.stringFormatting = stringFormatting;
            this.tokenProxy = tokenProxy;
        }

        #region ITokenProxy

        /// <summary>
        /// The index argument reaches only the fallback proxy; it plays no part in the lookup here.
        /// </summary>
        public IValue getTokenValue(string token, string path, double? index)
        {
            var tokenValue = _getValue(token, contentEncodingDefinitions, path);
            if (tokenValue!=null)
            {
                return tokenValue;
            }

            return tokenProxy.getTokenValue(token, path, index);
        }

        #endregion

        private IValue _getValue(string name, List<IAggregateFieldEncodingDefinition> contentEncodingDefinitions, string path)
        {
            // The first definition whose field name equals the token wins, so later definitions
            // with the same name are never consulted.
            foreach (var contentEncodingDefinition in contentEncodingDefinitions)
            {
                if (contentEncodingDefinition._dataFieldDefinition._dataField._name == name)
                {
                    return _getValue(contentEncodingDefinition, path);
                }
            }

            return null;
        }

        /// <summary>
        /// Works in two stages: first it checks whether the field is one of the detail category
        /// fields and applies the depth limit, and then it resolves by path for fields that are not
        /// category fields.
        /// </summary>
        private IValue _getValue(IAggregateFieldEncodingDefinition dataFieldDefinition, string path)
        {
            var detailDefinition = pointView._getHierarchicalPlotView()._getHierarchicalPlotDefinition()._detailDefinition();
            if (detailDefinition!=null)
            {
                var categoryFields = detailDefinition._dataFieldDefinitions;

                if (categoryFields != null && categoryFields.Count > 0)
                {
                    double maxCategoryLevel = default(double);
                    int level = default(int);

                    // Depth is compared with the zero-based category level; for example, a point
                    // view at depth 2 can use category levels 0 and 1, but not level 2.
                    maxCategoryLevel = pointView._depth();

                    // Finds the field's position among the category fields by data field equality,
                    // and that position serves as its category level.
                    for (level = 0; level < categoryFields.Count; level++)
                    {
                        if (categoryFields.get(level)._dataField.equalsWith(dataFieldDefinition._dataFieldDefinition._dataField))
                        {
                            // category token can be used for current category level and levels above
                            if (level < maxCategoryLevel)
                            {
                                //category token
                                if (path == PlaceholderPath._Category)
                                {
                                    //attention: category token cannot be a data token, 
                                    // so it does not need to wapper it with a data proxy.
                                    var label = dataFieldDefinition._dataFieldDefinition._label;
                                    if (label!=null)
                                    {
                                        return new _DataValueInfo(label, stringFormatting);
                                    }

                                    return null;
                                }
                                else if (path == PlaceholderPath._Value)
                                {
                                    // The value is aggregated over this point view's data with the
                                    // definition's aggregate, so a parent node shows the total of
                                    // its subtree under that aggregate.
                                    var value = pointView._getAggregateValue(dataFieldDefinition._dataFieldDefinition._dataField, dataFieldDefinition._aggregate);
                                    if (value != (GrapeCity.DataVisualization.Options.DataValueType)null)
                                    {
                                        return new _DataValueInfo(value, stringFormatting);
                                    }

                                    return null;
                                }
                                else if (path == PlaceholderPath._SeriesName)
                                {
                                    var seriesName = dataFieldDefinition._aggregate._toString();
                                    if (seriesName != null)
                                    {
                                        return new _DataValueInfo(seriesName, stringFormatting);
                                    }

                                    return null;
                                }

                                // attention: not allow unsupported path to display.
                            }
                            // A category field that is too deep, or that has an unsupported path,
                            // stops here with null and never reaches the generic handling below;
                            // getTokenValue then falls back to the wrapped proxy.
                            return null;
                        }
                    }
                }
            }

            // Reached when the plot has no detail definition, has no category fields, or the field
            // is not among them; resolution then ignores depth.
            if (path == PlaceholderPath._Category)
            {
                var label = dataFieldDefinition._dataFieldDefinition._label;
                if (label!=null)
                {
                    return new _DataValueInfo(label, stringFormatting);
                }

                return null;
            }
            else if (path == PlaceholderPath._Value)
            {
                var value = pointView._getAggregateValue(dataFieldDefinition._dataFieldDefinition._dataField, dataFieldDefinition._aggregate);
                if (value != (GrapeCity.DataVisualization.Options.DataValueType)null)
                {
                    return new _DataValueInfo(value, stringFormatting);
                }

                return null;
            }
            else if (path == PlaceholderPath._SeriesName)
            {
                var seriesName = dataFieldDefinition._aggregate._toString();
                if (seriesName!=null)
                {
                    return new _DataValueInfo(seriesName, stringFormatting);
                }

                return null;
            }

            // Paths other than category, value and series name yield null, which sends the token
            // to the fallback proxy.
            return null;
        }

        public IQueryInterface queryInterface(string name)
        {
            // Answers only for the token proxy interface name.
            if (name == Interface_.ITokenProxy)
            {
                return this;
            }

            return null;
        }

        private readonly IHierarchicalPointView pointView;
        private readonly IStringFormatting stringFormatting;

        private readonly List<IAggregateFieldEncodingDefinition> contentEncodingDefinitions;
        private readonly ITokenProxy tokenProxy;
    }
}
