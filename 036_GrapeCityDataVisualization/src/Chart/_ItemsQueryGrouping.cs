/*
 * Represents one node of the query grouping tree. It holds the node's key, its field definitions,
 * an item map that the query fills with aggregate and select values, the slice set of the rows in
 * the group, and links to its parent and children.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _ItemsQueryGrouping : IQueryGrouping, ITreeNode<IQueryGrouping>, IGrouping<DataValueType>
    {
        public DataValueType key { get; private set; }
        public _Map<string, DataValueType> item { get; private set; }
        public List<IDataFieldDefinition> definitions { get; private set; }

        private readonly _ItemsDataSlices _DataSlices;
        private readonly List<IQueryGrouping> _Children;
        private readonly IQueryGrouping _Parent;

        public _ItemsQueryGrouping(DataValueType key, _ItemsDataSlices dataSlices, IQueryGrouping parent, List<IDataFieldDefinition> definitions)
        {
            this.key = key;
            this.definitions = definitions;
            // The children list starts empty and _getChildren hands out this same list, so
            // children added to the returned list become this node's children.
            this._Children = new List<IQueryGrouping>();
            this._DataSlices = dataSlices;
            this.item = new _Map<string, DataValueType>();
            // The parent is kept as given, so _getParent returns null for a node built without
            // one.
            this._Parent = parent;
        }

        public IDataSlices _dataSlices
        {
            get { return this._DataSlices; }
        }

        public List<IQueryGrouping> _getChildren()
        {
            return this._Children;
        }

        public IQueryGrouping? _getParent()
        {
            return this._Parent;
        }

        public _ItemsDataSlices _getDataSlices()
        {
            return this._DataSlices;
        }
    }
}
