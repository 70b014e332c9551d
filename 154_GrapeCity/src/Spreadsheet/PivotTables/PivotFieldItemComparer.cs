/*
 * Sorts pivot field items by turning each comparable index into a PivotValue once, in a
 * constructor, and then comparing two indexes by looking up their stored values. With a data
 * field, the values are aggregated totals per item or per layout node, compared through
 * PivotFieldItemValueComparer with caption tie-breaks. Without a data field, they are item
 * captions or raw cache values, compared by a fixed type ranking. Direction is applied by negating
 * results, and the values are fixed at construction, so results reflect the data as it stood when
 * the comparer was built.
 */
using System;
using System.Collections.Generic;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.PivotTables.CalcEngine;

namespace GrapeCity.Spreadsheet.PivotTables
{
	internal class PivotFieldItemComparer : IComparer<int>
	{
		private SortOrder _order;
		private PivotField _field;
		private PivotDataField _dataField;
		/// <summary>
		/// One value per comparable index: the indexes passed to Compare are positions in this
		/// array and, with a data field, in _nodes too.
		/// </summary>
		private PivotValue[] _cacheValues;
		private bool _customListSort = false;
		private IComparer<string> _customListComparer;
		private PivotLayoutNode[] _nodes;

		public PivotFieldItemComparer(PivotTable pivotTable, PivotField pivotField,
			PivotCacheField cacheField, PivotDataField dataField, SortOrder order, PivotLayoutNode parentNode = null)
		{
			_order = order;
			_field = pivotField;
			var itemLength = cacheField.Count;
			_cacheValues = new PivotValue[itemLength];
			if ((_dataField = dataField) != null)
			{
				PivotCacheDefinition pivotCache = pivotTable.PivotCache;
				// Without a parent, each field item gets its own node whose record bitmap is that
				// item's cache records, so its value aggregates just those records.
				if (parentNode == null)
				{
					var childNodes = new PivotLayoutNode[itemLength];
					for (var i = 0; i < itemLength; i++)
					{
						var cacheItemIndex = pivotField.GetFieldItem(i).CacheItemIndex;
						var node = new PivotLayoutNode(null, pivotField, i, cacheItemIndex);
						childNodes[i] = node;
						var (indexBitMap, active, _) = cacheField.GetIndexBitmap(pivotCache, cacheItemIndex);
						// An inactive bitmap passes null rather than false to the node.
						node.SetIndexBitmap(indexBitMap, active? (bool?)true: null);
						_cacheValues[i] = PivotTableGenerator.CalculateValue(pivotCache, pivotTable.Layout, node, null, dataField, dataField.Function);
					}
					_nodes = childNodes;
				}
				else
				{
					// The array is sized by the cache field's item count, but here only the first
					// childNodesLength slots get values.
					var (childNodes, childNodesLength) = parentNode.GetChildNodes();
					for (var i = 0; i < childNodesLength; i++)
					{
						var childNode = childNodes[i];
						_cacheValues[i] = PivotTableGenerator.CalculateValue(pivotCache, pivotTable.Layout, childNode, null, dataField, dataField.Function);
					}
					_nodes = childNodes;
				}
			}
			else if (_field == null)
			{
				for (var i = 0; i < itemLength; i++)
				{
					_cacheValues[i] = cacheField.GetValue(i);
				}
			}
			else
			{
				// With a field, the values are what GetCaption returns for each item position;
				// without one, raw cache values are used.
				for (var i = 0; i < itemLength; i++)
				{
					var captionValue = _field.GetCaption(i);
					_cacheValues[i] = captionValue;
				}
			}

			// Custom list sorting affects only text-versus-text comparisons. The cast requires the
			// table to be a SpreadsheetPivotTable, otherwise it throws InvalidCastException.
			_customListSort = pivotTable.UseCustomListSorting;
			if (_customListSort)
			{
				_customListComparer = new CustomListComparer(((SpreadsheetPivotTable)pivotTable).Worksheet._workbookSet);
			}
		}

		/// <summary>
		/// Any SortType other than Ascending gives descending order.
		/// </summary>
		public PivotFieldItemComparer(PivotTable pivotTable, PivotField pivotField, PivotDataField dataField)
			: this(pivotTable, pivotField, pivotField.CacheField, dataField, pivotField.SortType == FieldSortType.Ascending ? SortOrder.Ascending : SortOrder.Descending)
		{
		}

		/// <summary>
		/// Orders a field's items by their captions (by the cache values when pivotField is null),
		/// ascending: the order items get when a field is refreshed or re-sorted.
		/// </summary>
		public PivotFieldItemComparer(PivotTable pivotTable, PivotField pivotField, PivotCacheField cacheField)
			: this(pivotTable, pivotField, cacheField, null, SortOrder.Ascending)
		{
		}

		public PivotFieldItemComparer(PivotDataField dataField)
		{
			_dataField = dataField;
		}

		/// <summary>
		/// Builds values for count given nodes. Each value is measured either against items of
		/// keyField or, when keyField is null, as the node's grand total.
		/// </summary>
		public PivotFieldItemComparer(PivotLayout pivotLayout, PivotCacheDefinition pivotCache, PivotLayoutNode[] nodes, int count,
			PivotField pivotField, PivotField keyField, int keyItemIndex, PivotDataField dataField, ConsolidationFunction function = ConsolidationFunction.None)
		{
			_order = pivotField.SortType == FieldSortType.Ascending ? SortOrder.Ascending : SortOrder.Descending;
			var cacheField = pivotField.CacheField;
			_cacheValues = new PivotValue[count];
			_dataField = dataField;
			_nodes = nodes;
			_field = pivotField;
			if (keyField != null)
			{
				// A negative key index gives each node i a keyField node for item i that carries
				// node i's record bitmap. That node is aggregated with the function argument, not
				// the data field's own function.
				if (keyItemIndex < 0)
				{
					for (var i = 0; i < count; i++)
					{
						var itemNode = new PivotLayoutNode(null, keyField, i, i);
						itemNode.SetIndexBitmap(nodes[i].GetIndexBitmap(), null);
						_cacheValues[i] = PivotTableGenerator.CalculateValue(pivotCache, pivotLayout, itemNode, null, dataField, function);
					}
				}
				else
				{
					// One key node serves all nodes, so each value is the node's total at its
					// intersection with that key item, using the data field's function.
					var keyNode = new PivotLayoutNode(null, keyField, keyItemIndex, keyItemIndex);
					var (indexBitMap, active, _) = keyField.GetIndexBitmap(pivotCache, keyField.GetItemIndexFromCacheItemIndex(keyField.GetFieldItem(keyItemIndex).CacheItemIndex));
					keyNode.SetIndexBitmap(indexBitMap, active ? (bool?)true : null);
					for (var i = 0; i < count; i++)
					{
						var node = nodes[i];
						_cacheValues[i] = PivotTableGenerator.CalculateValue(pivotCache, pivotLayout, node, keyNode, dataField, dataField.Function);
					}
				}
			}
			else
			{
				_field = pivotField;
				// The context starts null and is passed by ref, so one context is shared across
				// every node's grand-total call.
				CalculatedFieldCalculationContext context = null;
				for (var i = 0; i < count; i++)
				{
					var node = nodes[i];
					_cacheValues[i] = PivotTableGenerator.CalculateGrandTotalValue(ref context, pivotCache, pivotLayout, node, dataField, dataField.Function);
				}
			}
		}

		/// <summary>
		/// A data field, set by any constructor given one, selects value comparison; otherwise the
		/// type-ranked item comparison is used.
		/// </summary>
		public int Compare(int x, int y)
		{
			if (_dataField != null)
			{
				return CompareTotalValue(x, y);
			}
			return CompareFieldItem(x, y);
		}

		private int CompareTotalValue(int x, int y)
		{
			var cmp = PivotFieldItemValueComparer.CompareValue(_order == SortOrder.Ascending, _cacheValues, x, y);
			// Equal totals fall back to the nodes' captions, in the same direction. For example,
			// two items that both total 10, captioned A and B, come out A, B ascending and B, A
			// descending.
			if (cmp == 0)
			{
				var tx = _nodes[x].ItemIndex;
				var ty = _nodes[y].ItemIndex;
				cmp = _field.GetCaption(tx).CompareAsPivotValue(_field.GetCaption(ty));
				cmp = _order == SortOrder.Ascending ? cmp : -cmp;
			}
			return cmp;
		}

		/// <summary>
		/// The ascending rank is numbers and dates, then text, logicals, errors and finally
		/// empties. Descending negates every result, so empties come first.
		/// </summary>
		private int CompareFieldItem(int x, int y)
		{
			int cmp;
			PivotValue valueX = _cacheValues[x];
			PivotValue valueY = _cacheValues[y];
			switch (valueX.Type)
			{
				case PivotValueType.Empty:
					switch (valueY.Type)
					{
						case PivotValueType.Empty:
							cmp = 0;
							break;
						default:
							cmp = 1;
							break;
					}
					break;
				case PivotValueType.Error:
					switch (valueY.Type)
					{
						case PivotValueType.Empty:
							cmp = -1;
							break;
						case PivotValueType.Error:
							// Two errors order by their numeric enum value.
							cmp = (int)valueX.Error - (int)valueY.Error;
							break;
						default:
							cmp = 1;
							break;
					}
					break;
				case PivotValueType.Logical:
					switch (valueY.Type)
					{
						case PivotValueType.Empty:
						case PivotValueType.Error:
							cmp = -1;
							break;
						case PivotValueType.Logical:
							cmp = valueX.Logical.CompareTo(valueY.Logical);
							break;
						default:
							cmp = 1;
							break;
					}
					break;
				case PivotValueType.Text:
					switch (valueY.Type)
					{
						case PivotValueType.Empty:
						case PivotValueType.Error:
						case PivotValueType.Logical:
							cmp = -1;
							break;
						case PivotValueType.Text:
							if (_customListSort)
							{
								cmp = _customListComparer.Compare(valueX.Text, valueY.Text);
							}
							else
							{
								// Text is compared under the current culture ignoring case, so
								// "apple" and "Apple" tie at 0.
								cmp = string.Compare(valueX.Text, valueY.Text, StringComparison.CurrentCultureIgnoreCase);
							}
							break;
						default:
							cmp = 1;
							break;
					}
					break;
				case PivotValueType.Number:
					switch (valueY.Type)
					{
						case PivotValueType.Empty:
						case PivotValueType.Error:
						case PivotValueType.Logical:
						case PivotValueType.Text:
							cmp = -1;
							break;
						case PivotValueType.Number:
							cmp = valueX.Number.CompareTo(valueY.Number);
							break;
						case PivotValueType.DateTime:
							// Dates become serial numbers, so a number and a date compare
							// numerically in either operand order.
							cmp = valueX.Number.CompareTo(CalcHelper.ToNumber(valueY.DateTime, false, false));
							break;
						default:
							cmp = 1;
							break;
					}
					break;
				case PivotValueType.DateTime:
					switch (valueY.Type)
					{
						case PivotValueType.Empty:
						case PivotValueType.Error:
						case PivotValueType.Logical:
						case PivotValueType.Text:
							cmp = -1;
							break;
						case PivotValueType.Number:
							cmp = CalcHelper.ToNumber(valueX.DateTime, false, false).CompareTo(valueY.Number);
							break;
						case PivotValueType.DateTime:
							cmp = valueX.DateTime.CompareTo(valueY.DateTime);
							break;
						default:
							cmp = 1;
							break;
					}
					break;
				default:
					cmp = 0;
					break;
			}
			return _order == SortOrder.Ascending ? cmp : -cmp;
		}
	}
}
