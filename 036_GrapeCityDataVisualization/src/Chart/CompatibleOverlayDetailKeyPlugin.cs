/*
 * Serves as an overlay detail-key policy that is also its own builder:
 * _buildOverlayDetailKeyPolicy returns the same instance, and queryInterface exposes it under the
 * plugin, policy and builder interface names. Its one decision, _containsDetailKey, tells whether
 * a detail value's key matches any key in a configured list, and a null list matches every detail.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class CompatibleOverlayDetailKeyPlugin : IOverlayDetailKeyPolicyBuilder, IQueryInterface, IOverlayDetailKeyPolicy, IPlugin
    {
        public CompatibleOverlayDetailKeyPlugin()
        {
            _name = "";
            _type = "";
            _priority = 0;
        }

        public IOverlayDetailKeyPolicy _buildOverlayDetailKeyPolicy() //IOverlayDetailKeyPolicyBuilder
        {
            return this;
        }

        /// <summary>
        /// Each configured key is tried three ways before moving on: option equality through
        /// _OptionUtility, a null key against an empty key, and the key against the detail value
        /// joined to a string. A null detail value fails unless the list itself is null.
        /// </summary>
        public bool _containsDetailKey(List<DataValueType>? detailKeyCollection, IDetailValue? detailValue)
        {
            if (detailKeyCollection == null)
            {
                return true;
            }
            if (detailValue == null)
            {
                return false;
            }
            foreach (var detailKey in detailKeyCollection)
            {
                if (_OptionUtility._isDataEqualsConfigData(detailValue._key(), detailKey))
                {
                    return true;
                }

                var detailDataValue = detailValue._key();
                if (detailKey == null)
                {
                    if (detailDataValue == (DataValueType)"")
                    {
                        return true;
                    }
                }
                if (detailDataValue != null)
                {
                    if (detailKey == (detailDataValue + ""))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        string _name;
        public string name
        {
            get { return this._name; }
            private set { this._name = value; }
        }
        string _type;
        public string type
        {
            get { return this._type; }
            private set { this._type = value; }
        }
        double _priority;
        public double priority
        {
            get { return this._priority; }
            private set { this._priority = value; }
        }

        /// <summary>
        /// Any other name, including an empty one, yields null.
        /// </summary>
        public IQueryInterface? queryInterface(string name)
        {
            if (name == "IPlugin" || name == "IOverlayDetailKeyPolicy" || name == "IOverlayDetailKeyPolicyBuilder")
            {
                return this;
            }
            return null;
        }
    }
}
