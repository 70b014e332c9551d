/*
 * Turns a category encoding option into an ordered list of category field levels, and then turns a
 * set of data items into a tree of labelled groups whose leaves are positioned category
 * dimensions. _parse builds the definition from text such as "Region>Country" and keeps the field
 * list reversed, so index 0 is the last written level. _analyse sorts the items with _sort and
 * groups them through a CollectionView with one group description per level, from outermost to
 * innermost. It then reorders the top-level groups with _sortGroup and walks the tree with
 * _createNode, which numbers leaves one after another and gives each group the span of its leaves.
 */
using DataVisualization.core;
using DataVisualization.core.collections;
using DataVisualization.options;
using DataVisualization.plugins;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DataVisualization.models
{
    internal class _CategoriedDimensionDefinition : _DimensionDefinition
    {
        private _SortDefinition ___sortDefinition;
        /// <summary>
        /// Category levels are held in reverse of the written order: for "Region&gt;Country" this
        /// holds Country at index 0 and Region at index 1.
        /// </summary>
        public readonly List<_FieldDefinition> _categoryFieldDefinitions;
        public _CategoriedDimensionDefinition(List<_FieldDefinition> categoryFieldDefinitions, _SortDefinition sortDefinition)
        {
            _categoryFieldDefinitions = categoryFieldDefinitions;
            ___sortDefinition = sortDefinition;
        }

        /// <summary>
        /// Returns null when the option has no field or when no level parses. A sort option holding
        /// a _SortEncodingOption becomes a field sort, one holding an OrderType becomes a simple
        /// sort, and anything else leaves no sort.
        /// </summary>
        public static _CategoriedDimensionDefinition _parse(ICategoryEncodingOption option,Dictionary<string, _FieldInfo> fields)
        {
            if (option.field == null)
            {
                return null;
            }
            _SortDefinition sortDefinition = null;
            var sortOption = option.sort;
            if (sortOption.IsType<_SortEncodingOption>())
            {
                sortDefinition = _FieldSortDefinition._parse(sortOption.GetValue<_SortEncodingOption>(), fields);
            }
            else if (sortOption.IsType<OrderType>())
            {
                sortDefinition = _SimpleSortDefinition._parse(sortOption.GetValue<OrderType>());
            }
            var categoryFields = new List<_FieldDefinition>();
            // Levels are split on ">" and labels on ",". Labels are matched by position in the
            // written order, so a level that fails to parse still uses up its label slot.
            var categoryFieldsWithFormats = option.field.Split(">");
            var labels = new string[0];
            if (!string.IsNullOrEmpty(option.label))
            {
                labels = option.label.Split(",");
            }
            for (var i = 0; i < categoryFieldsWithFormats.Length; i++)
            {
                var fieldDefinition = _FieldDefinition._parse(categoryFieldsWithFormats[i], fields);
                if (fieldDefinition != null)
                {
                    if (i < labels.Length)
                    {
                        fieldDefinition._label(labels[i]);
                    }
                    categoryFields.Add(fieldDefinition);
                }
            }
            // Reversed after labelling, so labels stay with their written fields while index 0
            // becomes the innermost level.
            categoryFields.Reverse();
            if (categoryFields.Count > 0)
            {
                return new _CategoriedDimensionDefinition(categoryFields, sortDefinition);
            }
            return null;
        }


        public _SortDefinition _sortDefinition()
        {
            return ___sortDefinition;
        }

        /// <summary>
        /// Name and label come from index 0, the last written level. The list is assumed non-empty,
        /// which _parse guarantees.
        /// </summary>
        public override string _name()
        {
            return _categoryFieldDefinitions[0]._name();
        }

        public override string _label()
        {
            return _categoryFieldDefinitions[0]._label();
        }

        public class tCategoriedDimensionDefinitionAnalysisResult
        {
            public List<_CategoriedDimensionGroup> groups;
            public List<_Dimension> dimensions;
        }

        /// <summary>
        /// Leaf positions run from 0 across the whole tree in the order groups are visited. start
        /// moves past each top-level group's last leaf, or by one for a top-level leaf. Example:
        /// with regions A (countries x, y) and B (z), x=0 and y=1, so A spans 0..1, then z=2 and B
        /// spans 2..2.
        /// </summary>
        public tCategoriedDimensionDefinitionAnalysisResult _analyse(List<object> items, _CartesianValueDefinition[] valueDefinitions)
        {
            List<_CategoriedDimensionGroup> groups;
            List<_Dimension> dimensions;
            int start;
            var cFieldDefinitions = _categoryFieldDefinitions;

            var collection = new CollectionView(_sort(items));

            // Group descriptions are added from the last index down, which is the written order,
            // so the first written field forms the outermost grouping.
            for (var i = cFieldDefinitions.Count - 1; i >= 0; i--)
            {
                var cd = cFieldDefinitions[i];
                var groupDescription = new _FieldDefinitionGroupDescription(cd);
                collection.groupDescriptions.Add(groupDescription);
            }
            groups = new List<_CategoriedDimensionGroup>();
            dimensions = new List<_Dimension>();


            start = 0;
            // With no items or no groups, both result lists come back empty.
            if (collection.groups != null && collection.groups.Count > 0)
            {
                foreach (var group in _sortGroup(collection.groups.ToArray(), valueDefinitions))
                {
                    var node = _createNode(start, group, dimensions);
                    if (node.IsType<_CategoriedDimensionGroup>())
                    {
                        var v = node.GetValue<_CategoriedDimensionGroup>();
                        groups.Add(v);
                        start = (int)v._end + 1;
                    }
                    else
                    {
                        start++;
                    }
                }
            }

            return new tCategoriedDimensionDefinitionAnalysisResult()
            {
                groups = groups,
                dimensions = dimensions
            };
        }

        /// <summary>
        /// With no sort definition, the input list itself is returned. Otherwise a copy is sorted
        /// ascending with the comparer of the sort's own field for a field sort, or of index 0 (the
        /// last written level) for a simple sort. The copy is then reversed for descending order.
        /// </summary>
        public List<object> _sort(List<object> items)
        {
            var sd = _sortDefinition();
            if (sd == null)
            {
                return items;
            }
            else
            {
                var onItems = items.ToList();


                if (sd is _FieldSortDefinition fsd)
                {
                    onItems.Sort(fsd._field().InfoComparer);
                }
                else if (sd is _SimpleSortDefinition ssd)
                {
                    onItems.Sort(_categoryFieldDefinitions[0]._field().InfoComparer);
                }
                if (sd._order() == OrderType.Descending)
                {
                    onItems.Reverse();
                }
                return onItems;
            }
        }

        public override bool _equals(_DimensionDefinition obj)
        {
            if (obj is _CategoriedDimensionDefinition o)
            {
                return _equals(o);
            }
            return false;
        }
        /// <summary>
        /// Equal when the sort definitions are both absent or equal, and the level lists match
        /// element by element, in the same order and with the same count.
        /// </summary>
        public bool _equals(_CategoriedDimensionDefinition obj)
        {
            if (object.ReferenceEquals(this, obj))
            {
                return true;
            }
            if (obj != null)
            {
                if (_sortDefinition() == null && obj._sortDefinition() != null)
                {
                    return false;
                }
                else if (_sortDefinition() != null && obj._sortDefinition() == null)
                {
                    return false;
                }
                else if (_sortDefinition() != null && obj._sortDefinition() != null)
                {
                    if (!_sortDefinition()._equals(obj._sortDefinition()))
                    {
                        return false;
                    }
                }
                if (object.ReferenceEquals(_categoryFieldDefinitions, obj._categoryFieldDefinitions))
                {
                    return true;
                }
                if (_categoryFieldDefinitions != null && obj._categoryFieldDefinitions != null && _categoryFieldDefinitions.Count == obj._categoryFieldDefinitions.Count)
                {
                    for (var i = 0; i < _categoryFieldDefinitions.Count; i++)
                    {
                        if (!_categoryFieldDefinitions[i]._equals(obj._categoryFieldDefinitions[i]))
                        {
                            return false;
                        }
                    }
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Builds one tree node recursively. A group with subgroups becomes a
        /// _CategoriedDimensionGroup spanning start to the last leaf position, p - 1. A group
        /// without subgroups becomes a _CategoriedDimension at position start and is also appended
        /// to the shared dimensions list, so that list ends up in leaf order.
        /// </summary>
        private MultiType _createNode(double start, CollectionViewGroup group, List<_Dimension> dimensions)
        {
            if (group.groups != null && group.groups.Count > 0)
            {
                var subGroups = new List<_CategoriedDimensionGroup>();
                var p = start;
                foreach (var subgroup in group.groups)
                {
                    var node = _createNode(p, subgroup, dimensions);
                    if (node.IsType<_CategoriedDimensionGroup>())
                    {
                        var v = node.GetValue<_CategoriedDimensionGroup>();
                        subGroups.Add(v);
                        p = (int)v._end + 1;
                    }
                    else
                    {
                        p++;
                    }
                }
                string labelString;
                // Group labels are formatted by the "Default" string-formatting plugin with the
                // level's format when both exist; otherwise the group name's ToString() is used.
                // Leaf names are not formatted.
                var formatting = _Plugins._stringFormatting("Default");
                if (formatting != null && group._gd is _FieldDefinitionGroupDescription gd)
                {
                    string format = gd._definition._format();
                    labelString = formatting.format(format, group.name);
                }
                else
                {
                    labelString = group.name.ToString();
                }
                return new MultiType(new _CategoriedDimensionGroup(new MultiType(labelString), group.items, subGroups, start, p - 1));
            }
            else
            {
                var c = new _CategoriedDimension(group.items, new MultiType(group.name), (int)start);
                dimensions.Add(c);
                return new MultiType(c);
            }
        }
        /// <summary>
        /// Only a field sort reorders groups, and only when some value definition is an aggregate
        /// whose name equals the sort field's name; otherwise the groups come back unchanged.
        /// Matching groups are compared by that aggregate computed over each group's items, in
        /// ascending order, and then reversed for descending order.
        /// </summary>
        public CollectionViewGroup[] _sortGroup(CollectionViewGroup[] groups, _CartesianValueDefinition[] valueDefinitions)
        {
            var sd = _sortDefinition() as _FieldSortDefinition;
            if (sd == null)
            {
                return groups;
            }
            var valueDefinition = valueDefinitions.Where(value => value is _AggregateCartesianValueDefinition aValue && value.name == sd._field()._name);
            if (valueDefinition != null && valueDefinition.Count() > 0)
            {
                var sortValueDefinition = valueDefinition.First() as _AggregateCartesianValueDefinition;
                {
                    var cgGroups = groups.ToList();
                    // List.Sort is not stable, so groups with equal aggregates may change their
                    // relative order.
                    cgGroups.Sort(delegate (CollectionViewGroup g1, CollectionViewGroup g2)
                    {
                        var collection1 = new CollectionView(g1.items);
                        var collection2 = new CollectionView(g2.items);
                        var v1 = collection1.getAggregate(sortValueDefinition._aggregate, sortValueDefinition.name);
                        var v2 = collection2.getAggregate(sortValueDefinition._aggregate, sortValueDefinition.name);
                        if (v1 != v2)
                        {
                            return v1 > v2 ? 1 : -1;
                        }
                        return 0;
                    });


                    if (sd._order() == OrderType.Descending)
                    {
                        cgGroups.Reverse();
                    }
                    return cgGroups.ToArray();
                }
            }

            return groups;
        }

    }
}
