/*
 * Answers token lookups for one point view. It first asks _PointViewTokenProxyUtility about the
 * point's content encodings. When that gives null, it passes the same token, path and index to the
 * wrapped token proxy.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _PointViewTokenProxy : ITokenProxy, IQueryInterface
    {
        readonly IPointView __pointView;
        readonly IStringFormatting __stringFormatting;
        readonly List<IAggregateFieldEncodingDefinition> __contentEncodingDefinitions;
        readonly ITokenProxy __tokenProxy;
        public _PointViewTokenProxy(IPointView pointView, List<IAggregateFieldEncodingDefinition> contentEncodingDefinitions, IStringFormatting stringFormatting, ITokenProxy tokenProxy)
        {
            this.__pointView = pointView;
            this.__tokenProxy = tokenProxy;
            this.__contentEncodingDefinitions = contentEncodingDefinitions;
            this.__stringFormatting = stringFormatting;
        }
        public IValue getTokenValue(string token, string path, double? index)
        {
            // The path is used as the property to read, such as Label, Value or AggregateLabel;
            // the index is only used by the fallback.
            var property = _PointViewTokenProxyUtility._getTokenProperty(token, this.__pointView, this.__contentEncodingDefinitions, this.__stringFormatting, path);
            var regResult = property != null;
            if (regResult)
            {
                return property;
            }
            return this.__tokenProxy.getTokenValue(token, path, index);
        }
        public IQueryInterface queryInterface(string name)
        {
            // Only the token-proxy interface name returns this object; other names give null.
            var regResult = name == "ISyntaxContextTextTokenProxy";
            if (regResult)
            {
                return this;
            }
            return null;
        }
    }
}
