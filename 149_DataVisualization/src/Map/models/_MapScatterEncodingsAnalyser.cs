/*
 * Encodings analyser for the map scatter plot. It adds a helper that builds value definitions from
 * aggregate encoding options.
 */
using System.Collections.Generic;
using DataVisualization.models;
using DataVisualization.options;

namespace DataVisualization.Map.models
{
    #region  _MapScatterEncodingsAnalyser
    internal class _MapScatterEncodingsAnalyser
        : _BaseMapEncodingsAnalyser
    {
        public _MapScatterEncodingsAnalyser(Dictionary<string, _FieldInfo> fields)
            : base(fields)
        {

        }
        /// <summary>
        /// Only the first option is used, so the list has at most one entry. Null or empty options,
        /// or a null definition, give an empty list.
        /// </summary>
        protected List<_AggregateValueDefinition> _createValueDefinitions(List<IValueAggregateEncodingOption> options)
        {
            List<_AggregateValueDefinition> result = new List<_AggregateValueDefinition>();
            if (options != null && options.Count > 0)
            {
                var def = this.CreateValueDefinition(options[0]);
                if (def != null) result.Add(def);
            }
            return result;
        }
    }
    #endregion
}
