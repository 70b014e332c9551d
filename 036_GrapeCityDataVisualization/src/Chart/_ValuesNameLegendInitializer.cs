/*
 * Builds an itemized legend that groups data points by their series value definition and the
 * summed value of the legend's first data field. `_setUp` walks every Cartesian plot view bound to
 * the legend's plot definition, then each of its groups and series. It creates one legend item per
 * distinct key and records that item's points in the legend's key map. `_apply` then sorts the
 * items, applies the adopter and colors them. Items sharing a values name form a group that gets
 * one color from the plot area's color iterator, tinted by position.
 */
using System;

namespace GrapeCity.DataVisualization.Chart
{
	using Object = System.Object;
	using System.Collections.Generic;
	using GrapeCity.DataVisualization.Options;
	using GrapeCity.DataVisualization.TypeScript;

	public class _ValuesNameLegendInitializer : _ItemizedLegendInitializer<_ValuesNameDataPointItemizedLegendDataModel, _ValuesNameLegendEncodingDefinition>
	{
		public _ValuesNameLegendInitializer(IPlotAreaView plotAreaView, _ValuesNameDataPointItemizedLegendDataModel legend, _ValuesNameLegendEncodingDefinition definition)
			: base(plotAreaView, legend, definition)
		{
		}

		protected override void _setUp()
		{
			var self = this;
			var _definition = self._definition;
			// The formatter is resolved from the built-in format builders and the plot
			// definition's plugins, and it is handed to each new item.
			var stringFormatting = _BuildInStringFormatBuilderCollection._defaultBuildInstringFormatBuilders()._stringFormating(null, _definition._plotDefinition._pluginCollection);
			var items = new List<_ItemizedValuesNameLegendItem>();
			var groupCallback = default(ITraverseViewCallBack<ICartesianGroupView, ITraverseContext>);
			var forof_e_i = this._getRequiredCartesianPlotViews(_plotAreaView, _definition).GetEnumerator();
			try { while (forof_e_i.MoveNext()) { var cartesianPlotView = forof_e_i.Current;
				if (cartesianPlotView != null && !(_definition == null))
				{
					// The group callback is created once and reused for every plot view, while the
					// series callback is recreated for each group.
					cartesianPlotView._traverseCartesianGroupView<ITraverseContext>(groupCallback != null ? groupCallback : (groupCallback = (cartesianGroupView, traverseGroupCtx) =>
					{
						var seriesCallback = default(ITraverseViewCallBack<ICartesianSeriesView, ITraverseContext>);
						cartesianGroupView._traverseCartesianSeriesView<ITraverseContext>(seriesCallback != null ? seriesCallback : (seriesCallback = (series, traverseSeriesCtx) =>
						{
							var valuesNameFormat = default(string);
							var item = default(_ItemizedValuesNameLegendItem);
							var valueDefinition = series.valueDefinition;
							var forof_p_i = series._getCartesianPointViews().GetEnumerator();
							try { while (forof_p_i.MoveNext()) { var point = forof_p_i.Current;
								var valueText = default(string);
								// Empty points get no item, and their `valueText` stays null.
								if (!point._isEmptyModel())
								{
									var aggregateValue = default(DataValueType);
									// Without data field definitions, `valueText` stays null, so
									// all non-empty points of a series share one key.
									if (_definition._dataFieldDefinitions != null && _definition._dataFieldDefinitions.Count > 0)
									{
										aggregateValue = point._getAggregateValue(_definition._dataFieldDefinitions.get(0)._dataField, Aggregate.Sum);
										valueText = "" + aggregateValue;
									}
									var key = _ItemizedValuesNameLegendItem._generateKey(valueDefinition, valueText);
									// The first point with a new key creates the item, its point
									// list and its symbol, and later points only join the list.
									// For example, two points of one series whose sums are both 5
									// give one item holding both points.
									var points = self._legend._dataPointKeysMap._get(key);
									if (points == null)
									{
										points = new List<IPointView>();
										// The display text formats the aggregate with the first
										// data field's format, or is null when there are no data
										// fields.
										valuesNameFormat = self._getValuesNameFormat(aggregateValue, _definition);
										items.push(item = new _ItemizedValuesNameLegendItem(self._legend, valueDefinition, valueText, valuesNameFormat, stringFormatting));
										self._legend._dataPointKeysMap._set(key, points);
										item._setSymbol(self._getLegendSymbol());
									}
									points.push(point);
								}
								var pointKey = _ItemizedValuesNameLegendItem._generateKey(valueDefinition, valueText);
								var keyPoints = self._legend._dataPointKeysMap._get(pointKey);
								if (keyPoints == null)
								{
									keyPoints = new List<IPointView>();
								}
								keyPoints.push(point);
							}} finally { forof_p_i.Dispose(); }
						}), null);
					}), null);
				}
			}} finally { forof_e_i.Dispose(); }
			var legendItems = this._legend.__items;
			_ItemizedLegendItemDataModel[] newItems = items.toArray();
			// Adds the collected items to the legend's item list, which `_apply` later groups and
			// colors.
			legendItems.push(newItems);
		}

		protected override void _apply()
		{
			// Colors are assigned last, so the tints follow the item order as it stands after
			// sorting.
			_sortItems();
			_adopterApply(_plotAreaView);
			this._setItemColor(_plotAreaView);
		}

		private List<ICartesianPlotView> _getRequiredCartesianPlotViews(IPlotAreaView plotAreaView, ILegendDefinition definition)
		{
			var cartesianPlotView = default(ICartesianPlotView);
			var result = new List<ICartesianPlotView>();
			var forof_e_i = plotAreaView._getPlotViews().GetEnumerator();
			try { while (forof_e_i.MoveNext()) { var xy = forof_e_i.Current;
				if (xy is ICartesianPlotView)
				{
					cartesianPlotView = xy as ICartesianPlotView;
					// Skips plot views built from a plot definition other than the legend's.
					if (cartesianPlotView._getDefinition() != definition._plotDefinition)
						continue;
					result.push(cartesianPlotView);
				}
			}} finally { forof_e_i.Dispose(); }
			return result;
		}

		private string _getValuesNameFormat(DataValueType value, _ValuesNameLegendEncodingDefinition definition)
		{
			var format = default(string);
			if (definition._dataFieldDefinitions != null)
			{
				if (definition._dataFieldDefinitions.Count > 0)
				{
					format = definition._dataFieldDefinitions.get(0)._format;
					return this._getDataFormat(value, format);
				}
			}
			return null;
		}

		private string _getDataFormat(DataValueType value, string format)
		{
			var formatting = _BuildInStringFormatBuilderCollection._defaultBuildInstringFormatBuilders()._stringFormating(null, _definition._plotDefinition._pluginCollection);
			if (formatting != null)
			{
				// Without an explicit format, numbers and dates fall back to the formatter's
				// default format, and other values keep a null format.
				if (!(format != null))
				{ 
					if (_DataValueTypeUtility.isNumber(value))
					{
						format = formatting.defaultFormat(DataType.Number, false);
					}
					else if (_DataValueTypeUtility.isDate(value))
					{
						format = formatting.defaultFormat(DataType.DateTime, false);
					}
				}
			}
			return formatting.format(format, value, null);
		}

		private void _setItemColor(IPlotAreaView cv)
		{
			var forof_e_i = this._getItemizedLegendItems().GetEnumerator();
			try { while (forof_e_i.MoveNext()) { var items = forof_e_i.Current;
				// Each non-empty group draws one base color, so the color iterator advances once
				// per group.
				if (items.Count > 0)
				{
					var itemColor = this._getItemColor(cv);
					for (var index = 0; index < items.Count; index++)
					{
						GrapeCity.DataVisualization.TypeScript.ArrayExtension.get(items, index)._updateColor(this._getNextItemColor(itemColor, index, items.Count));
					}
				}
			}} finally { forof_e_i.Dispose(); }
		}

		private List<List<_ItemizedValuesNameLegendItem>> _getItemizedLegendItems()
		{
			var groupsByName = new Dictionary<string, List<_ItemizedValuesNameLegendItem>>();
			var groups = new List<List<_ItemizedValuesNameLegendItem>>();
			var forof_d_i = this._legend.__items.GetEnumerator();
			try { while (forof_d_i.MoveNext()) { var item = (_ItemizedValuesNameLegendItem)forof_d_i.Current;
				// Items without a key each form their own group. Keyed items are grouped by values
				// name, and groups are kept in order of first appearance.
				if (item._key() == null)
				{
					groups.push(new List<_ItemizedValuesNameLegendItem>(){item});
				}
				else
				{
					var valuesName = item._valuesName();
					if (DictionaryExtension.get(groupsByName, valuesName) == null)
					{
						DictionaryExtension.set(groupsByName, valuesName, new List<_ItemizedValuesNameLegendItem>());
						groups.push(DictionaryExtension.get(groupsByName, valuesName));
					}
					DictionaryExtension.get(groupsByName, valuesName).push(item);
				}
			}} finally { forof_d_i.Dispose(); }
			return groups;
		}

		private IColor _getItemColor(IPlotAreaView plotAreaView)
		{
			return _getColorIterator(plotAreaView)._next(true);
		}

		private IColor _getNextItemColor(IColor color, double index, double count)
		{
			// The tint grows with position: for three items the factors are 0, 1/3 and 2/3, so the
			// first item gets tint 0. If no tinted color is produced, the base color is used.
			var tinted = _ColorUtility._buildColorByTint(color, index / count);
			if (tinted != null)
			{
				return tinted;
			}
			return color;
		}
	}
}
