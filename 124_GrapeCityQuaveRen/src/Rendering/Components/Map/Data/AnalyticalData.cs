/*
 * Indexes the rows of a layer's data scope by a composite key built from a set of binding
 * expressions, so a caller holding key values can find the row that produced them. The constructor
 * flattens the layer scope into rows with GetMembers, evaluates every binding against each row
 * through MakeKey, and stores one row per distinct key. Lookup returns the matching row, or the
 * whole layer scope when nothing matches.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Rendering.Data;
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.Rendering.Components.Map.Data
{
    internal sealed class AnalyticalData
    {
        private readonly IDataScopeInternal _commonScope;
        private readonly IDictionary<DataKey, IDataScopeInternal> _scopes = new Dictionary<DataKey, IDataScopeInternal>();

        public AnalyticalData(IDataScopeInternal layerScope, IEnumerable<ExpressionInfo> bindings)
        {
            if (bindings == null) throw new ArgumentNullException(nameof(bindings));

            // Bindings are copied once into an array so every row evaluates them in the same
            // order, which DataKey relies on when it compares keys position by position.
            var template = bindings.ToArray();
            // When two rows produce equal keys, the first row with that key is used.
            _scopes = GetMembers(layerScope).GroupBy(m => MakeKey(m, template)).ToDictionary(g => g.Key, g => g.First());
            _commonScope = layerScope;
        }

        /// <summary>
        /// Falls back to the layer scope both when the key is absent and when the stored row is
        /// null.
        /// </summary>
        public IDataScopeInternal Lookup(DataKey key)
        {
            IDataScopeInternal res;
            _scopes.TryGetValue(key, out res);
            return res ?? _commonScope;
        }

        /// <summary>
        /// Builds a key of one evaluated value per binding, in binding order; with no bindings
        /// every row gets an empty key, so all rows collapse into one dictionary entry.
        /// </summary>
        private static DataKey MakeKey(IDataScopeInternal member, ExpressionInfo[] template)
        {
            var key = template.Select(x => member.Evaluate(x)).ToArray();
            return new DataKey(key);
        }

        /// <summary>
        /// A ListData gives its members, a SimpleRegionData gives the members of the ListData its
        /// GetRegion returns, and a CustomData gives the rows of all its row groupings; null or any
        /// other scope type yields no rows.
        /// </summary>
        internal static IEnumerable<IDataScopeInternal> GetMembers(IDataScopeInternal data)
        {
            if (data == null)
            {
                return Enumerable.Empty<IDataScopeInternal>();
            }

            var ld = data as ListData;
            if (ld != null)
            {
                return ld.GetMembers();
            }

            if (data is SimpleRegionData sr)
            {
                ld = sr.GetRegion(string.Empty) as ListData;
                if (ld != null)
                {
                    return ld.GetMembers();
                }
            }

            if (data is CustomData customData)
            {
                return GetCustomDataRows(customData);
            }

            return Enumerable.Empty<IDataScopeInternal>();
        }

        /// <summary>
        /// Yields rows lazily, grouping by grouping and in each grouping's own order, so the
        /// groupings are read only when the caller enumerates.
        /// </summary>
        private static IEnumerable<IDataScopeInternal> GetCustomDataRows(CustomData customData)
        {
            for (var j = 0; j < customData.DataRowGroupings.Count; j++)
            {
                var groups = customData.DataRowGroupings[j];

                foreach(IDataScopeInternal member in groups)
                {
                    yield return member;
                }
            }
        }
    }
}
