/*
 * Acts as both the builder and the policy that decides whether an overlay's configured detail keys
 * include a given detail value. Building returns the same instance, one shared static instance is
 * exposed, and the query interface answers for both roles with itself.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using System.Collections.Generic;
    using GrapeCity.DataVisualization.Options;
    using GrapeCity.DataVisualization.TypeScript;

    public class _DefaultOverlayDetailKeyPolicyBuilder : IOverlayDetailKeyPolicyBuilder, IQueryInterface, IOverlayDetailKeyPolicy
    {
        public IOverlayDetailKeyPolicy _buildOverlayDetailKeyPolicy()
        {
            return this;
        }

        public static readonly _DefaultOverlayDetailKeyPolicyBuilder _overlayDetailKeyPolicyBuilder = new _DefaultOverlayDetailKeyPolicyBuilder();

        /// <summary>
        /// Returns false when either argument is null or nothing matches; otherwise it stops at the
        /// first configured key that the option utility counts as equal to the value's key, so
        /// duplicate keys change nothing.
        /// </summary>
        public bool _containsDetailKey(List<DataValueType> detailKeyCollection, IDetailValue detailValue)
        {
            if (detailKeyCollection == null)
            {
                return false;
            }

            if (detailValue == null)
            {
                return false;
            }

            foreach (var optionKey in detailKeyCollection)
            {
                if (_OptionUtility._isDataEqualsConfigData(detailValue._key(), optionKey))
                {
                    return true;
                }
            }

            return false;
        }

        public IQueryInterface queryInterface(string name)
        {
            if (name == "IOverlayDetailKeyPolicyBuilder")
            {
                return this;
            }

            if (name == "IOverlayDetailKeyPolicy")
            {
                return this;
            }

            return null;
        }
    }
}
