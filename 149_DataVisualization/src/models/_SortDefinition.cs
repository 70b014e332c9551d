/*
 * Sort definitions that carry an optional order. A simple sort holds only the order, while a field
 * sort also names a field and an optional aggregate used to reorder groups of records. Both are
 * parsed from encoding options and return null when the option lacks what they need.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataVisualization.core.collections;
using DataVisualization.options;
namespace DataVisualization.models
{
    class _FieldSortDefinition : _SortDefinition
    {
        private _FieldInfo ___field;
        private Aggregate? ___aggregate;

        public _FieldSortDefinition(_FieldInfo field, OrderType? order, Aggregate? aggregate = null) : base(order)
        {
            this.___field = field;
            this.___aggregate = aggregate;
        }

        public static _FieldSortDefinition _parse(ISortEncodingOption option, Dictionary<String, _FieldInfo> fields)
        {
            // A field sort needs an option, a non-empty field name and an order; the aggregate may
            // be absent.
            if (option == null || String.IsNullOrEmpty(option.field) || option.order == null)
            {
                return null;
            }
            // The name is used as given, without the trimming that field-definition specs get.
            _FieldInfo field = fields.ContainsKey(option.field) ? fields[option.field] : null;
            if (field == null)
            {
                return null;
            }
            return new _FieldSortDefinition(field, option.order, option.aggregate);
        }

        public _FieldInfo _field()
        {
            return this.___field;
        }

        /// <summary>
        /// With an aggregate, the groups are ordered by that aggregate of the sort field over each
        /// group's records (stable, so equal values keep their order); otherwise they stay as given.
        /// </summary>
        public IEnumerable<CollectionViewGroup> _sortGroups(IEnumerable<CollectionViewGroup> groups)
        {
            if (!this.___aggregate.HasValue)
            {
                return groups;
            }
            // Each group's key comes from a collection view over that group's items, aggregating
            // the sort field by name. LINQ ordering is deferred, so this runs each time the result
            // is enumerated. For example, with Sum ascending, a group whose values total 7 comes
            // before one totalling 10.
            Func<CollectionViewGroup, double> value = g => new CollectionView(g.items).getAggregate(this.___aggregate.Value, this.___field._name);
            // Any order other than Descending, including null, sorts ascending.
            return this._order() == OrderType.Descending ? groups.OrderByDescending(value) : groups.OrderBy(value);
        }

        public override bool _equals(_SortDefinition obj)
        {
            if (this == obj) return true;
            _FieldSortDefinition sortDefinition = obj as _FieldSortDefinition;
            if (sortDefinition != null)
            {
                // The nullable aggregates compare as equal when both are absent.
                return this._order() == sortDefinition._order() && this.___aggregate == sortDefinition.___aggregate && this._field()._equals(sortDefinition._field());
            }
            return false;
        }
    }

    class _SimpleSortDefinition : _SortDefinition
    {
        public _SimpleSortDefinition(OrderType order) : base(order)
        {
        }

        public static _SimpleSortDefinition _parse(OrderType? option)
        {
            if (option == null) {
                return null;
            }
            return new _SimpleSortDefinition((OrderType)option);
        }

        public override bool _equals(_SortDefinition obj)
        {
            if (this == obj) return true;
            // Equal exactly when the other is also a simple sort with the same order.
            if(obj is _SimpleSortDefinition)
            {
                var order = this._order();
                var objOrder = obj._order();
                if (order != objOrder) {
                return false;
                }
                return order == objOrder;
            }
            return false;
        }
    }

    abstract class _SortDefinition
    {
        /// <summary>
        /// The order can be null through the field-sort constructor, though its parser never passes
        /// a null order.
        /// </summary>
        private OrderType? ___order;

        public abstract bool _equals(_SortDefinition obj);

        public _SortDefinition(OrderType? order)
        {
            this.___order = order;
        }

        public OrderType? _order()
        {
            return this.___order;
        }
    }
}
