/*
 * Builds a trellis layout from data items by grouping them along columns and rows according to the
 * layout's field definitions, with each side grouped on its own. Each grouping becomes a tree of
 * _TrellisGroup objects plus a flat list of leaf _TrellisNode objects. Leaves get consecutive
 * indexes, so every group knows the span of leaf positions it covers. The leaf counts give the
 * column and row counts.
 */
using System.Collections.Generic;
using DataVisualization.core.collections;
namespace DataVisualization.models
{
	internal class _TrellisData
	{
		private _TrellisColumnsData ___columnsData;
		private _TrellisRowsData ___rowsData;
		
		public _TrellisData(_TrellisColumnsData columnsData, _TrellisRowsData rowsData)
		{
			___columnsData = columnsData;
			___rowsData = rowsData;
		}
		public static _TrellisData _create(List<object> items, _TrellisLayoutDefinition definition)
		{
			// No definition means no trellis. The same items are grouped once for columns and once
			// for rows.
			if (definition == null) { return null; }

			var columnsGroups = _createGroup(items, definition._columnFieldDefinitions());
			var rowsGroups = _createGroup(items, definition._rowFieldDefinitions());
			var columnsData = new _TrellisColumnsData(columnsGroups.groups, columnsGroups.nodes);
			var rowsData = new _TrellisRowsData(rowsGroups.groups, rowsGroups.nodes);
			return new _TrellisData(columnsData, rowsData);
		}
		private static tTrellisGroups _createGroup(List<object> items, List<_FieldDefinition> fieldDefinitions)
		{
			// Each field definition adds one nesting level. Without any grouping, all items form
			// one node at index 0, so that side still has a count of one.
			var view = new CollectionView(items, null);
			//添加分组
			for (var i = 0; i < fieldDefinitions.Count; i++)
			{
				var group = new _FieldDefinitionGroupDescription(fieldDefinitions[i]);
				view.groupDescriptions.Add(group);
			}
			var groups = new List<_TrellisGroup>();
			var nodes = new List<_TrellisNode>();
			var start = 0;
			if (view.groups != null && view.groups.Count > 0)
			{
				foreach (var group in view.groups)
				{
					var item = _createNode(start, group, nodes);
					groups.Add(item);
					// The next top-level group starts right after the last leaf of the previous
					// group.
					start = (int)item._end + 1;
				}
			}
			else
			{
				nodes.Add(new _TrellisNode(items, start));
			}
			return new tTrellisGroups() { groups = groups, nodes = nodes };
		}
		/// <summary>
		/// Leaves are appended to nodes in depth-first order, so a node's index equals its position
		/// in that list. Example: field A holds x and y, and field B holds p and q under x but only
		/// p under y. The leaves are x/p at 0, x/q at 1 and y/p at 2, so group x spans 0 to 1 and
		/// group y spans 2 to 2.
		/// </summary>
		private static _TrellisGroup _createNode(double start, CollectionViewGroup group, List<_TrellisNode> nodes)
		{
            if (group.groups != null && group.groups.Count > 0)
            {
                var children = new List<_TrellisGroup>();
                double childstart = start;
                foreach (var chd in group.groups)
                {
                    var child = _createNode(childstart, chd, nodes);
                    children.Add(child);
                    childstart = child._end + 1;
                }
                // Group names are turned into strings, so the group value holds text whatever the
                // key's type.
                return new _TrellisGroup(new MultiType(group.name + ""), group.items, children, start, childstart - 1);
            }
            nodes.Add(new _TrellisNode(group.items, start));
            return new _TrellisGroup(new MultiType(group.name + ""), group.items, new List<_TrellisGroup>(), start, start);
        }
		public _TrellisColumnsData _columnsData()
		{
			return ___columnsData;
		}
		public _TrellisRowsData _rowsData()
		{
			return ___rowsData;
		}
	}
	internal class _TrellisColumnsData
	{
		private List<_TrellisGroup> ___groups;
		private List<_TrellisNode> ___nodes;
		public _TrellisColumnsData(List<_TrellisGroup> groups, List<_TrellisNode> nodes)
        {
			___groups = groups;
			___nodes = nodes;
        }
		public List<_TrellisGroup> _groups()
		{
			return ___groups;
		}
		public List<_TrellisNode> _nodes()
		{
			return ___nodes;
		}
		public double _columnCount()
		{
			return ___nodes.Count;
		}
	}
	internal class _TrellisRowsData
	{
		private List<_TrellisGroup> ___groups;
		private List<_TrellisNode> ___nodes;
		public _TrellisRowsData(List<_TrellisGroup> groups, List<_TrellisNode> nodes)
		{
			___groups = groups;
			___nodes = nodes;
		}
		public List<_TrellisGroup> _groups()
		{
			return ___groups;
		}
		public List<_TrellisNode> _nodes()
		{
			return ___nodes;
		}
		public double _rowCount()
		{
			return ___nodes.Count;
		}
	}
	internal class _TrellisGroup 
	{
		public readonly MultiType _value;
		public readonly List<object> _items;
		public readonly List<_TrellisGroup> _children;
		public readonly double _start;
		public readonly double _end;
		public _TrellisGroup(MultiType value, List<object> items, List<_TrellisGroup>children, double start, double end)
		{
			_value = value;
			_items = items;
			_children = children;
			_start = start;
			_end = end;
		}
	}
	internal class _TrellisNode 
	{
		private double ___index;
		private List<object> ___items;
		public _TrellisNode(List<object> items, double index)
		{
			___items = items;
			___index = index;
		}
		public double _index()
		{
			return ___index;
		}
		public List<object>  _items()
		{
			return ___items;	
		}
		/// <summary>
		/// Matches items with the list's Equals-based IndexOf.
		/// </summary>
		public bool _contains(object item)
		{
			return ___items.IndexOf(item) >= 0;
		}
	}
}
