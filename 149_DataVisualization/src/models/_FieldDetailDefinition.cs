/*
 * Builds a detail definition from a detail encoding option by resolving one field, its optional
 * label, a group mode and an optional sort, and sorts data items to match. _parse produces
 * instances, and _sort copies the items and orders them by a field comparer. _equals compares the
 * sort, the null exclusion flag, the group and the field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataVisualization.options;
using static DataVisualization.core.Utils;

namespace DataVisualization.models
{
    internal class _FieldDetailDefinition : _DetailDefinition
    {
        public readonly _FieldDefinition _fieldDefinition;
        public readonly bool _excludeNulls;
        /// <summary>
        /// The group must be non-null because its Value is read here; _parse always passes one,
        /// defaulting to Cluster.
        /// </summary>
        public _FieldDetailDefinition(_FieldDefinition fieldDefinition, Group? group, bool excludeNulls, _SortDefinition sortDefinition) : base(group.Value, sortDefinition)
        {
            _excludeNulls = excludeNulls;
            _fieldDefinition = fieldDefinition;
        }

        /// <summary>
        /// Returns null when the option's field is null or empty, or when its first field does not
        /// parse. A _SortEncodingOption gives a field sort. An option that isNumber accepts, or one
        /// that holds an OrderType, is read as an OrderType for a simple sort.
        /// </summary>
        public static _FieldDetailDefinition _parse(IDetailEncodingOption option, Dictionary<string, _FieldInfo> fields)
        {
            if (string.IsNullOrEmpty(option.field))
            {
                return null;
            }
            _SortDefinition sortDefinition = null;
            var sortOption = option.sort;
            if (sortOption.IsType<_SortEncodingOption>())
            {
                sortDefinition = _FieldSortDefinition._parse(sortOption.GetValue<_SortEncodingOption>(), fields);
            }
            else if (isNumber(sortOption) || sortOption.IsType<OrderType>())
            {
                sortDefinition = _SimpleSortDefinition._parse(sortOption.GetValue<OrderType>());
            }
            // Only the first comma-separated field and the first label are used. For
            // "Sales:0.0,Cost", the definition wraps Sales with format "0.0" and Cost is ignored.
            var fieldWithFormats = option.field.Split(",");
            var labels = new string[0];
            if (!string.IsNullOrEmpty(option.label))
            {
                labels = option.label.Split(",");
            }
            if (fieldWithFormats.Count() > 0)
            {
                var fieldDefinition = _FieldDefinition._parse(fieldWithFormats[0], fields);
                if (fieldDefinition != null)
                {
                    if (labels.Length > 0)
                    {
                        fieldDefinition._label(labels[0]);
                    }
                    return new _FieldDetailDefinition(fieldDefinition, option.group ?? Group.Cluster, option.excludeNulls, sortDefinition);
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the input list itself when there is no sort. Otherwise it sorts a copy ascending
        /// by the sort field's comparer, or by this definition's own field for a simple sort, and
        /// reverses it for descending order.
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
                else if (sd is _SimpleSortDefinition)
                {
                    onItems.Sort(_fieldDefinition._field().InfoComparer);
                }
                if (sd._order() == OrderType.Descending)
                {
                    onItems.Reverse();
                }
                return onItems;
            }
        }

        /// <summary>
        /// Equal when the sort definitions are both absent or equal, and excludeNulls, the group
        /// and the wrapped field definition all match.
        /// </summary>
        public override bool _equals(_DetailDefinition obj)
        {
            if (object.ReferenceEquals(this, obj))
            {
                return true;
            }
            if (obj is _FieldDetailDefinition fieldDetailDefinition)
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

                if (fieldDetailDefinition is _FieldDetailDefinition && this._excludeNulls == fieldDetailDefinition._excludeNulls && this._group() == fieldDetailDefinition._group() && _fieldDefinition._equals(fieldDetailDefinition._fieldDefinition))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
