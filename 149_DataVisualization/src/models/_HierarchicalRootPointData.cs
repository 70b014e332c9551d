/*
 * Root node of the hierarchical point tree. It holds every item, reports depth 0, and links back
 * to the plot data whose option supplies the point style.
 */
using DataVisualization.options;
using System.Collections.Generic;

namespace DataVisualization.models
{
    internal class _HierarchicalRootPointData : _HierarchicalBasePointData
    {
        private _HierarchicalPlotData _parent;
        private _DataPointStyleOption __style;

        public _HierarchicalRootPointData(_HierarchicalPlotData parent, string name, _AggregateValueDefinition valueDefinition, List<object> items) :
            base(name, valueDefinition, items)
        {
            this._parent = parent;            
        }
        /// <summary>
        /// Hides the base parent with the plot data type so style lookups can reach _option()
        /// directly.
        /// </summary>
        new public _HierarchicalPlotData parent
        {
            get
            {
                return this._parent;
            }
        }

        public override double depth
        {
            get
            {
                return 0;
            }
        }
        public override IDataPointStyleOption _style() { return this.Style(); }
        /// <summary>
        /// Built on first call from the plot's configured style and cached.
        /// </summary>
        public _DataPointStyleOption Style()
        {
            if (this.__style == null)
            {
                this.__style = new _DataPointStyleOption(this.parent._option().config.style);
            }
            return this.__style;
        }
        public _HierarchicalRootPointData _root()
        {
            return this;
        }
       
    }
}
