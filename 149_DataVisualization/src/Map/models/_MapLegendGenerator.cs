/*
 * Builds legends for map plots in three passes over the plots, which must run in this order. The
 * first pass registers each plot's color, size and shape definitions with the plot legend manager,
 * then feeds every point's field value into the matching legend. The second pass styles each
 * distinct legend once, even when several plots resolve to it. The third pass finds each point's
 * legend item and copies its color, shape or size onto the point, relying on the items added and
 * styled earlier.
 */
using System;
using System.Collections.Generic;

using DataVisualization.options;
using DataVisualization.models;
namespace DataVisualization.Map.models
{
	class _MapLegendGenerator : _LegendGenerator
	{
		public _MapLegendGenerator( _PlotLegendManager plotLegendManager, _PlotAreaLegendManager plotAreaLegendManager) : base(plotLegendManager, plotAreaLegendManager)
		{

		}

		public void _generate(List<_BaseMapPlot>plots)
		{
			// Create Legend with item
			var plotLegendManager = this._plotLegendManager();

			foreach (var Plot in plots)
			{
				// The _findLegend calls below retrieve whatever legend is registered here for the
				// same definition and type.
				plotLegendManager._apply(Plot._colorDefinition(), LegendType.Color, null);
				plotLegendManager._apply(Plot._sizeDefinition(), LegendType.Size, null);
				plotLegendManager._apply(Plot._shapeDefinition(), LegendType.Shape, null);
			}

			foreach (var Plot in plots)
			{
				var ColorLegend = plotLegendManager._findLegend(Plot._colorDefinition(), LegendType.Color);
				var SizeLegend = plotLegendManager._findLegend(Plot._sizeDefinition(), LegendType.Size);
				var ShapeLegend = plotLegendManager._findLegend(Plot._shapeDefinition(), LegendType.Shape);

				foreach (var Point in Plot._points())
				{
					if( ColorLegend != null )
					{
						// A color legend may be range-based or value-based. A range-based one is
						// split further by whether its definition is itemized or binned, since
						// each exposes its own field definition. Any other legend kind is skipped.
						var def1 = ColorLegend as _ItemizedRangePointLegend;
						if( def1 != null )
						{
							if(def1._definition().IsType<_ItemizedRangeLegendDefinition>())
							{
								// Converts this point's grouped rows through the legend field's
								// _toItem and adds the result as a legend item.
								def1._add(def1._definition().GetValue<_ItemizedRangeLegendDefinition>()._fieldDefinition()._field()._toItem(Point._items()));
							}
							else if(def1._definition().IsType<_BinItemizedRangeLegendDefinition>())
							{
								def1._add(def1._definition().GetValue<_BinItemizedRangeLegendDefinition>()._fieldDefinition()._field()._toItem(Point._items()));
							}
						}
						else
						{
							var def2 = ColorLegend as _ItemizedValuePointLegend;
							if( def2 != null )
							{
								def2._add(def2.Definition()._fieldDefinition()._field()._toItem(Point._items()));
							}
						}
					}

					if(ShapeLegend != null )
					{
						// Shapes come only from value-based legends.
						var def = ShapeLegend as _ItemizedValuePointLegend;
						if(def != null )
						{
							def._add(def.Definition()._fieldDefinition()._field()._toItem(Point._items()));
						}
					}

					if ( SizeLegend != null )
					{
						// Sizes come only from range-based legends, using the same split between
						// itemized and binned definitions as color.
						var def = SizeLegend as _ItemizedRangePointLegend;
						if( def != null )
						{
							if ( def._definition().IsType<_ItemizedRangeLegendDefinition>())
							{
								def._add(def._definition().GetValue< _ItemizedRangeLegendDefinition>()._fieldDefinition()._field()._toItem(Point._items()));
							}
							else if ( def._definition().IsType< _BinItemizedRangeLegendDefinition>())
							{
								def._add(def._definition().GetValue<_BinItemizedRangeLegendDefinition>()._fieldDefinition()._field()._toItem(Point._items()));
							}
						}
					}
				}
			}

			var ColorLegends = new List<_Legend>();
			var SizeLegends = new List<_Legend>();
			var ShapeLegends = new List<_Legend>();

			foreach( var Plot in plots )
			{
				var ColorLegend = plotLegendManager._findLegend(Plot._colorDefinition(), LegendType.Color);

				// The IndexOf check styles a legend shared by several plots only once. If plots A
				// and B resolve to the same color legend, _applyColor runs on A's turn only.
				if( ColorLegend != null && ColorLegends.IndexOf(ColorLegend) == -1 )
				{
					var def1 = ColorLegend as _ItemizedRangePointLegend;
					if( def1 != null )
					{
						def1._applyColor();
					}
					else
					{
						var def2 = ColorLegend as _ItemizedValuePointLegend;
						if(def2 != null)
						{
							def2._applyColor();
						}
					}
					ColorLegends.Add(ColorLegend);
				}

				var SizeLegend = plotLegendManager._findLegend(Plot._sizeDefinition(), LegendType.Size);

				if ( SizeLegend != null && SizeLegends.IndexOf(SizeLegend) == -1 )
				{
					var def1 = SizeLegend as _ItemizedRangePointLegend;
					if( def1 != null )
					{
						def1._applySize();
					}
					// The legend is recorded even when it is not range-based, so it is not visited
					// again.
					SizeLegends.Add(SizeLegend);
				}
				var ShapeLegend = plotLegendManager._findLegend(Plot._shapeDefinition(), LegendType.Shape);

				if( ShapeLegend != null && ShapeLegends.IndexOf(ShapeLegend) == -1 )
				{
					var def1 = ShapeLegend as _ItemizedValuePointLegend;
					if(def1 != null )
					{
						def1._applyShape();
					}
					ShapeLegends.Add(ShapeLegend);
				}
			}

			foreach( var Plot in plots )
			{
				var ColorLegend = plotLegendManager._findLegend(Plot._colorDefinition(), LegendType.Color);
				var SizeLegend = plotLegendManager._findLegend(Plot._sizeDefinition(), LegendType.Size);
				var ShapeLegend = plotLegendManager._findLegend(Plot._shapeDefinition(), LegendType.Shape);

				foreach ( var Point in Plot._points())
				{
					// The blocks below each look up this point's legend item and copy one
					// attribute from it onto the point.
					_LegendItem item = null;

					if ( ColorLegend != null)
					{
						var def1 = ColorLegend as _ItemizedRangePointLegend;
						if(def1 != null)
						{
							if(def1._definition().IsType<_ItemizedRangeLegendDefinition>())
							{
								item = def1._findLegendItem(def1._definition().GetValue<_ItemizedRangeLegendDefinition>()._fieldDefinition()._field()._toItem(Point._items()));
							}
							else if (def1._definition().IsType<_BinItemizedRangeLegendDefinition>())
							{
								item = def1._findLegendItem(def1._definition().GetValue<_BinItemizedRangeLegendDefinition>()._fieldDefinition()._field()._toItem(Point._items()));
							}
						}
						else
						{
							var def2 = ColorLegend as _ItemizedValuePointLegend;
							if ( def2 != null )
							{
								item = def2._findLegendItem(def2.Definition()._fieldDefinition()._field()._toItem(Point._items()));
							}
						}

						if (item != null)
						{
							// A point whose value matches no item keeps its existing color.
							Point.color = item._color();
						}
					}

					if( ShapeLegend != null )
					{
						var def = ShapeLegend as _ItemizedValuePointLegend;
						if( def != null )
						{
							item = def._findLegendItem(def.Definition()._fieldDefinition()._field()._toItem(Point._items()));
						}

						if ( item != null )
						{
							Point.shape = item._shape();
						}
					}

					if(SizeLegend != null )
					{
						var def = SizeLegend as _ItemizedRangePointLegend;
						if( def != null )
						{
							if (def._definition().IsType<_ItemizedRangeLegendDefinition>())
							{
								item = def._findLegendItem(def._definition().GetValue<_ItemizedRangeLegendDefinition>()._fieldDefinition()._field()._toItem(Point._items()));
							}
							else if ( def._definition().IsType<_BinItemizedRangeLegendDefinition>())
							{
								item = def._findLegendItem(def._definition().GetValue<_BinItemizedRangeLegendDefinition>()._fieldDefinition()._field()._toItem(Point._items()));
							}
						}

						if(item != null )
						{
							Point.size = item._size();
						}
					}
				}
			}
		}
	}
}
