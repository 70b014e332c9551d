/*
 * Abstract base for stock value definitions: subclasses must turn a point's items into an item and
 * a value, and report the value range that the stock value axis uses.
 */
using System.Collections.Generic;
using DataVisualization.options;
using DataVisualization.plugins;

using DataVisualization.models;

namespace DataVisualization.Financial.models
{
	internal abstract class _StockValueDefinition : _CartesianValueDefinition
	{
		public abstract double _max();

		public abstract double _min();

		public _StockValueDefinition(_DimensionDefinition dimensionDefinition) 
			: base(dimensionDefinition)
		{ }

		public abstract override MultiType _toItem(List<object> items);

		public abstract override double? _toValue(List<object> items);
	}
}
