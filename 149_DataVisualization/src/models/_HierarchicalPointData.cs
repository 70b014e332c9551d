/*
 * Non-root node of the hierarchical point tree. It keeps its parent node, derives its depth from
 * that parent, and finds the root or its topmost branch by walking up the parent chain.
 */
using DataVisualization.options;
namespace DataVisualization.models
{
    internal class _HierarchicalPointData : _HierarchicalBasePointData
    {
        private _HierarchicalBasePointData _parent;
        private _DataPointStyleOption __style;


        public _HierarchicalPointData(_HierarchicalBasePointData parent, string name, _AggregateValueDefinition valueDefinition, System.Collections.Generic.List<object> items)
            : base(name,  valueDefinition, items)
        {
            this._parent = parent;

        }
        public override IModel parent
        {
            get
            {
                return this._parent;
            }
        }

        /// <summary>
        /// Recursive: the root reports 0, so a child of the root is 1 and its children are 2.
        /// </summary>
        public override double depth
        {
            get
            {
                return (parent as _HierarchicalBasePointData).depth + 1;
            }
           
        }
        public override IDataPointStyleOption _style() { return this.Style();}

       
        /// <summary>
        /// Created on first use from the plot's option style, reached through the root, and cached
        /// afterwards.
        /// </summary>
        public _DataPointStyleOption Style()
        {
            if (this.__style == null)
            {
                this.__style = new _DataPointStyleOption(this._root().parent._option().config.style);
            }
            return this.__style;
        }

        /// <summary>
        /// Walks up through parent nodes until it reaches the root. Returns null if the chain
        /// reaches a parent of any other type.
        /// </summary>
        public _HierarchicalRootPointData _root()
        {
            if (this._parent is _HierarchicalPointData  && this._parent as _HierarchicalPointData != null)
            {
                return (this._parent as _HierarchicalPointData)._root();
            }
            else if (this._parent is _HierarchicalRootPointData && this._parent as _HierarchicalRootPointData !=null)
            {
                return this._parent as _HierarchicalRootPointData;
            }
            return null;
        }
        /// <summary>
        /// Returns the ancestor directly below the root, or this node if its parent is the root;
        /// that is, the top-level branch this node belongs to. Returns null under the same
        /// condition as _root.
        /// </summary>
        public _HierarchicalPointData _top()
        {
            if (this._parent is _HierarchicalPointData && this._parent as _HierarchicalPointData != null)
            {
                return (this._parent as _HierarchicalPointData)._top();
            }
            else if (this._parent is _HierarchicalRootPointData && this._parent as _HierarchicalRootPointData != null) 
            {
                return this;
            }
            return null;
        }
    }
}
