/*
 * Builds a multi-level detail definition from a detail encoding option whose field text lists
 * levels separated by ">", and sorts items for it. Unlike the categoried dimension, it keeps the
 * levels in written order and applies no labels. It stores the group mode and the null exclusion
 * flag alongside an optional sort. _equals compares the sort, the flags, the group and the level
 * list position by position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataVisualization.options;
using static DataVisualization.core.Utils;

namespace DataVisualization.models
{
    internal class _HierarchicalFieldsDetailDefinition : _DetailDefinition
    {
        public readonly List<_FieldDefinition> _fieldDefinitions;
        public readonly bool _excludeNulls;
        public _HierarchicalFieldsDetailDefinition(List<_FieldDefinition> fieldDefinitions, Group group, bool excludeNulls, _SortDefinition sortDefinition) : base(group, sortDefinition)
        {
            _excludeNulls = excludeNulls;
            _fieldDefinitions = fieldDefinitions;

        }

        /// <summary>
        /// Returns null when the field text is null or when no level parses. Levels that fail to
        /// parse are dropped silently, so "A&gt;Unknown&gt;B" yields [A, B]. A _SortEncodingOption
        /// gives a field sort. A simple sort is built only when isNumber accepts the sort option,
        /// with no separate OrderType check as in the single-field detail definition.
        /// </summary>
        public static _HierarchicalFieldsDetailDefinition _parse(IDetailEncodingOption option, Dictionary<string, _FieldInfo> fields)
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
            else if (isNumber(sortOption))
            {
                sortDefinition = _SimpleSortDefinition._parse(sortOption.GetValue<OrderType>());
            }
            var fieldWithFormats = option.field.Split(">");
            var list = new List<_FieldDefinition>();
            for (var i = 0; i < fieldWithFormats.Length; i++)
            {
                var fieldDefinition = _FieldDefinition._parse(fieldWithFormats[i], fields);
                if (fieldDefinition != null)
                {
                    list.Add(fieldDefinition);
                }
            }
            var hasValidFields = list.Count() > 0;

            if (hasValidFields)
            {
                // A missing group falls back to Cluster.
                return new _HierarchicalFieldsDetailDefinition(list, option.group == null ? Group.Cluster : option.group.Value, option.excludeNulls, sortDefinition);
            }
            return null;
        }

        /// <summary>
        /// Returns the same list when there is no sort. Otherwise it sorts a copy ascending by the
        /// sort field's comparer, or by the first written level for a simple sort, then reverses it
        /// for descending order.
        /// </summary>
        public override List<object> _sort(List<object> items)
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
                    onItems.Sort(_fieldDefinitions[0]._field().InfoComparer);
                }
                if (sd._order() == OrderType.Descending)
                {
                    onItems.Reverse();
                }
                return onItems;
            }
        }

        /// <summary>
        /// Definitions of other detail kinds are never equal.
        /// </summary>
        public override bool _equals(_DetailDefinition obj)
        {
            if (obj is _HierarchicalFieldsDetailDefinition o)
            {
                return this._equals(o);
            }
            return false;
        }
        /// <summary>
        /// Equal when the sort definitions are both absent or equal, excludeNulls and the group
        /// match, and the level lists are the same instance or have pairwise equal entries in
        /// order. Lists with differing counts give false.
        /// </summary>
        public bool _equals(_HierarchicalFieldsDetailDefinition obj)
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

                if (this._excludeNulls == obj._excludeNulls && this._group() == obj._group())
                {
                    if (object.ReferenceEquals(_fieldDefinitions, obj._fieldDefinitions))
                    {
                        return true;
                    }
                    if (_fieldDefinitions != null && obj._fieldDefinitions != null && _fieldDefinitions.Count == obj._fieldDefinitions.Count)
                    {
                        for (var i = 0; i < _fieldDefinitions.Count; i++)
                        {
                            if (!_fieldDefinitions[i]._equals(obj._fieldDefinitions[i]))
                            {
                                return false;
                            }
                        }
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
