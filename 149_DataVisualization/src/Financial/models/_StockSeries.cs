/*
 * Builds the points of a stock series, one per date bucket when the plot's first category field is
 * a date. Items are keyed by their date truncated to the day and grouped by that key through a
 * CollectionView. Each group's items become a _StockPoint with a _DateFieldDimension that carries
 * its position. Without a date category the base cartesian point creation is used. The value axis
 * comes from a lazily created _StockValueSiteModel over the series' _StockValueDefinition.
 */
using System;
using System.Collections.Generic;

using System.Reflection;

using DataVisualization.core;
using DataVisualization.core.collections;
using DataVisualization.options;
using DataVisualization.models;

using DateTime = DataVisualization.core.DateTime;

namespace DataVisualization.Financial.models
{
    internal class _StockSeries : _CartesianSeries
    {
        internal class tmpRecored
        {
            public DateTime date { get; set; }

            public object item { get; set; }
        }

        private _StockValueSiteModel ___ySite;
        private string ___dateUnit;

        public _StockSeries(
            _StockPlot parent,
            _StockValueDefinition valueDefinition,
            _DetailDimension detailDimension,
            List<object> items,
           string dateUnit)
            : base(parent, valueDefinition, detailDimension, items, Group.Cluster)
        {
            ___dateUnit = dateUnit;
        }

        public override ISiteModel ySite
        {
            get {
                // Created on first read and kept for the life of the series.
                if (___ySite == null) {
                    ___ySite = new _StockValueSiteModel(ValueDefinition());
                }
                return ___ySite;
            }
        }

        public _StockPlot Plot()
        {
            return base._plot() as _StockPlot;
        }

        /// <summary>
        /// Hides the base _plot so callers here get the plot cast to _StockPlot; the as-cast gives
        /// null if the parent is another plot type.
        /// </summary>
        public new _CartesianPlot _plot()
        {
            return Plot();
        }

        public override _CartesianValueDefinition _valueDefinition()
        {
            return ValueDefinition();
        }

        public _StockValueDefinition ValueDefinition()
        {
            return base._valueDefinition() as _StockValueDefinition;
        }

        protected override List<_CartesianPoint> _createPoints()
        {
            return CreatePoints();
        }

        protected List<_CartesianPoint> CreatePoints()
        {
            _CategoriedDimensionDefinition dimensionDefinition = _plot()._categoriedDimensionDefinition();
            // Only the first category field decides the bucketing; a missing definition or an
            // empty list leaves cat null, which falls through to the base points.
            _FieldDefinition cat = dimensionDefinition != null && dimensionDefinition._categoryFieldDefinitions.Count > 0 ? dimensionDefinition._categoryFieldDefinitions[0] : null;
            List<_CartesianPoint> arr = new List<_CartesianPoint>();
            if (cat is _DateFieldDefinition) {
                _DateFieldDefinition fieldDefinition = (_DateFieldDefinition)cat;
                var table = new Dictionary<DateTime, object>();
                foreach (object item in items) {
                    object val = item.GetProperty<object>(cat._name());
                    DateTime date = fieldDefinition.Field()._parse(val);
                    if (date != null) {
                        // Only the "Day" unit adds entries; with any other unit the table stays
                        // empty and no points are created for this series.
                        switch (___dateUnit) {
                            case "Day":
                                // The time part is zeroed so that all items of one calendar day
                                // share a key.
                                table.Add(new DateTime(date.getFullYear(), date.getMonth(), date.getDate(), 0, 0, 0), item);
                                break;
                        }
                    }
                }
                // The dictionary's KeyValuePair entries expose Key and Value properties, which the
                // grouping and the loop below read back.
                CollectionView view = new CollectionView(table, null);
                PropertyGroupDescription description = new PropertyGroupDescription("Key");
                view.groupDescriptions.Add(description);
                int index = 0;
                foreach (CollectionViewGroup entry in view.groups) {
                    DateTime date = (DateTime)entry.items[0].GetProperty("Key");
                    List<object> items2 = new List<object>();
                    foreach (object item in entry.items) {
                        items2.Add(item.GetProperty("Value"));
                    }
                    // index counts groups from 0 in the order the view returns them and becomes
                    // the dimension's position.
                    arr.Add(_createPoint(items2, new _DateFieldDimension(fieldDefinition, date, index)));
                    index++;
                }
                return arr;
            }
            return base._createPoints();
        }

        protected override _CartesianPoint _createPoint(List<object> items, _Dimension dimension)
        {
            return new _StockPoint(this, items, dimension);
        }

        public void _applyDataPointConditionFormattingRules(Array rules)
        {
            _points();
        }
    }
}
