/*
 * Turns cartesian plot data into positioned, hit-testable symbol views, either on a rectangular
 * grid or, when config.radial is set, in polar form around the view's centre. _loadData rebuilds
 * the plot data and the legend. _attachCoordinateSystem picks the two axis views from the layout's
 * coordinate system. _initAxisScale gives each axis a scale type, and _initAxis sets each scale's
 * domain from the data extents widened by overlays and its range from the pixel rectangle. _layout
 * then calls layoutSeries, which converts every point through those axes into a _SymbolPointView
 * and a _CircleArea in the hit tester. Rendering, selection, hover and data-label placement all
 * work from those children and the same axis scales, so each later step relies on the fields the
 * earlier steps filled.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DataVisualization.core;
using DataVisualization.models;
using DataVisualization.options;
using DataVisualization.plugins;
using RectangleF = System.Drawing.RectangleF;

namespace DataVisualization
{
	/// <summary>
	/// Keeps the pair of axis views chosen for this plot plus two lazily computed gap caches.
	/// Nearly every config value is read straight from _option() on each access rather than cached
	/// here.
	/// </summary>
	internal class _CartesianPlotView : _PlotView
	{
		/// <summary>
		/// Set only by _attachCoordinateSystem. With swapAxes on, this field gets the view built
		/// from the Y option. layoutSeries then sends data Y values through it and dimension values
		/// through ___axisY.
		/// </summary>
		private _BaseAxisView ___axisX;

		private _BaseAxisView ___axisY;

		/// <summary>
		/// Not read or written anywhere in this class.
		/// </summary>
		protected Group _group;

		/// <summary>
		/// Replaced with a new GUID-based id on every clipped render. It stays null until the first
		/// render in Clip mode.
		/// </summary>
		protected string ___clipid;

		/// <summary>
		/// Cache for _minWidthInValues. NaN means it has not been computed yet.
		/// </summary>
		private double ___minWidthInValues = double.NaN;

		/// <summary>
		/// Pixel margins computed by _analysisFitInfo and handed to both axes as their offset. All
		/// four sides start at zero.
		/// </summary>
		private tRect _fitoffset = new tRect
		{
			left = 0.0,
			top = 0.0,
			right = 0.0,
			bottom = 0.0
		};

		/// <summary>
		/// Cache for _minDistanceInDimensionValues. _loadData resets it to NaN.
		/// </summary>
		private double __minDistanceInDimensionValues = double.NaN;

		protected virtual bool symbols => _option().config.symbols;

		protected bool swapAxes => _option().config.swapAxes;

		protected ClippingMode clippingMode => _option().config.clippingMode;

		protected ShowNulls showNulls => _option().config.showNulls;

		/// <summary>
		/// A NaN inner radius in the config is read as 0, so radial ranges always start from a
		/// number.
		/// </summary>
		protected double innerRadius
		{
			get
			{
				if (double.IsNaN(_option().config.innerRadius))
				{
					return 0.0;
				}
				return _option().config.innerRadius;
			}
		}

		protected double sweep => _option().config.sweep;

		protected double startAngle => _option().config.startAngle;

		public _CartesianPlotView(_LayoutView layoutView, options.IPlotOption option)
			: base(layoutView, option)
		{
		}

		/// <summary>
		/// Computes the gap on first use and returns the cached value after that. If there are
		/// fewer than two distinct X values, the result is NaN; because NaN is also the "not
		/// cached" marker, the scan then runs again on every call.
		/// </summary>
		public double _minDistanceInDimensionValues()
		{
			if (double.IsNaN(__minDistanceInDimensionValues))
			{
				__minDistanceInDimensionValues = _calculateMinDistanceInValues();
			}
			return __minDistanceInDimensionValues;
		}

		/// <summary>
		/// Finds the smallest nonzero distance between any two distinct axis X values across all
		/// series, by comparing each new value with every value already collected. Example: values
		/// 1, 4, 6 give distances 3, 5 and 2, so the result is 2. NaN positions are ignored.
		/// </summary>
		protected double _calculateMinDistanceInValues()
		{
			double result = double.NaN;
			List<double> values = new List<double>();
			List<_CartesianSeries> seriesList = Data()._seriesList();
			foreach (_CartesianSeries series in seriesList)
			{
				List<_CartesianPoint> points = series._points();
				foreach (_CartesianPoint point in points)
				{
					double value = _getAxisXValue(point.dimension);
					if (double.IsNaN(value))
					{
						continue;
					}
					// A value equal to one already in the list stops the inner loop and is not
					// added again. The distances from that value were already measured when its
					// first copy was added.
					bool found = false;
					foreach (double existing in values)
					{
						if (existing != value)
						{
							double distance = Math.Abs(existing - value);
							if (double.IsNaN(result) || result > distance)
							{
								result = distance;
							}
						}
						else
						{
							found = true;
							break;
						}
					}
					if (!found)
					{
						values.Add(value);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// The returned key is the same string that _attachCoordinateSystem uses to look up the
		/// coordinate system view.
		/// </summary>
		public override string _coordinateSystemType()
		{
			if (_option().config.radial)
			{
				return "RadialCartesian";
			}
			return "LineCartesian";
		}

		public override _PlotData _data()
		{
			return base._data();
		}

		/// <summary>
		/// Returns null when the underlying plot data is not a _CartesianPlot.
		/// </summary>
		public _CartesianPlot Data()
		{
			return _data() as _CartesianPlot;
		}

		/// <summary>
		/// Loads data through the base class, then regenerates this plot's legend entries. Plots
		/// inside a trellis cell skip legend generation.
		/// </summary>
		public override void _loadData(_DataSource dataSource)
		{
			base._loadData(dataSource);
			if (!(_layoutView() is _TrellisCellLayoutView))
			{
				_CartesianPlot plot = Data();
				new _CartesianLegendGenerator(_legendManager(), _plotAreaView()._legendManager()).Generate(new List<_CartesianPlot>(1) { plot });
			}
			// Both gap caches were derived from the previous data, so they are cleared and will be
			// recomputed lazily.
			__minDistanceInDimensionValues = double.NaN;
			___minWidthInValues = double.NaN;
		}

		/// <summary>
		/// A point matches when every attribute the legend item sets (non-null color or shape,
		/// non-NaN size) equals the point's value; unset attributes match anything. Example: an
		/// item with color red, a null shape and a NaN size returns every red point in every
		/// series.
		/// </summary>
		public override List<IModel> _relatedPointsFromLegendItem(ILegendItemModel legendItem)
		{
			List<IModel> result = new List<IModel>();
			List<_CartesianSeries> seriesList = Data()._seriesList();
			foreach (_CartesianSeries series in seriesList)
			{
				List<_CartesianPoint> points = series._points();
				foreach (_CartesianPoint point in points)
				{
					if ((legendItem.color != null && point.color != legendItem.color) || (legendItem.shape != null && point.shape != legendItem.shape) || (!double.IsNaN(legendItem.size) && point.size != legendItem.size))
					{
						continue;
					}
					result.Add(point);
				}
			}
			return result;
		}

		/// <summary>
		/// Only color is compared here. A legend item with a null color returns every series.
		/// </summary>
		public override List<IModel> _relatedSeriesListFromLegendItem(ILegendItemModel legendItem)
		{
			List<IModel> result = new List<IModel>();
			List<_CartesianSeries> seriesList = Data()._seriesList();
			foreach (_CartesianSeries series in seriesList)
			{
				if (legendItem.color == null || !(series.color != legendItem.color))
				{
					result.Add(series);
				}
			}
			return result;
		}

		/// <summary>
		/// Resolves ___axisX and ___axisY from the coordinate system view named by config.radial. A
		/// missing axis option falls back to that view's default axis. With swapAxes, each axis is
		/// swapped to the other type. If the view is not a _CartesianCoordinateSystemView, the
		/// fields keep their earlier values and those are still written to the data.
		/// </summary>
		public override void _attachCoordinateSystem(List<_AxisOption> axisOptions)
		{
			_LayoutView layoutView = _layoutView();
			_CoordinateSystemView coordinateSystemView = null;
			coordinateSystemView = ((!_option().config.radial) ? layoutView._coordinateSystemView("LineCartesian") : layoutView._coordinateSystemView("RadialCartesian"));
			if (coordinateSystemView is _CartesianCoordinateSystemView cartesianView)
			{
				_AxisOption xOption = core.Utils.find(axisOptions, (_AxisOption value) => value.type == AxisType.X);
				_AxisOption yOption = core.Utils.find(axisOptions, (_AxisOption value) => value.type == AxisType.Y);
				// With no X option: when swapping, a Y-typed axis is built from the default X
				// axis; otherwise the default X axis is used directly.
				if (xOption == null)
				{
					if (_option().config.swapAxes)
					{
						___axisY = cartesianView._swapAxis(AxisType.Y, cartesianView._axisX()._option(), cartesianView._axisX());
					}
					else
					{
						___axisX = cartesianView._axisX();
					}
				}
				else if (_option().config.swapAxes)
				{
					_BaseAxisView swappedAxis = core.Utils.find(cartesianView._axes(), (_BaseAxisView value) => value._option() == xOption && value._type() == AxisType.Y);
					if (swappedAxis == null)
					{
						_BaseAxisView sourceAxis = core.Utils.find(cartesianView._axes(), (_BaseAxisView value) => value._option() == xOption && value._type() == AxisType.X);
						___axisY = cartesianView._swapAxis(AxisType.Y, xOption, sourceAxis);
					}
					else
					{
						___axisY = swappedAxis;
					}
				}
				else
				{
					// Without swapping, any axis carrying the X option is taken, whatever its
					// type.
					___axisX = core.Utils.find(cartesianView._axes(), (_BaseAxisView value) => value._option() == xOption);
				}
				// The Y side mirrors the X side, writing the swapped result into ___axisX.
				if (yOption == null)
				{
					if (_option().config.swapAxes)
					{
						___axisX = cartesianView._swapAxis(AxisType.X, cartesianView._axisY()._option(), cartesianView._axisY());
					}
					else
					{
						___axisY = cartesianView._axisY();
					}
				}
				else if (_option().config.swapAxes)
				{
					_BaseAxisView swappedAxis = core.Utils.find(cartesianView._axes(), (_BaseAxisView value) => value._option() == yOption && value._type() == AxisType.X);
					if (swappedAxis == null)
					{
						_BaseAxisView sourceAxis = core.Utils.find(cartesianView._axes(), (_BaseAxisView value) => value._option() == yOption && value._type() == AxisType.Y);
						___axisX = cartesianView._swapAxis(AxisType.X, yOption, sourceAxis);
					}
					else
					{
						___axisX = swappedAxis;
					}
				}
				else
				{
					___axisY = core.Utils.find(cartesianView._axes(), (_BaseAxisView value) => value._option() == yOption);
				}
			}
			// Copies the chosen axes onto the plot data so code working from the data sees the
			// same axis views.
			_data().axisX = ___axisX;
			_data().axisY = ___axisY;
		}

		/// <summary>
		/// Gives each axis a scale only if it has none yet. The choices are checked in this order:
		/// ordinal option, logarithmic option on numeric data, ordinal site, DateTime dimension,
		/// then linear. With swapAxes on, the X axis view draws its value count and data type from
		/// ySite, and the Y axis view draws them from xSite.
		/// </summary>
		public virtual void _initAxisScale()
		{
			// Runs the data layout before any scale is chosen, because the checks below read site
			// fields such as isOrdinal, valueCount and dataType.
			_layoutStack();
			_CartesianPlot cartesianPlot = Data();
			bool swapped = _option().config.swapAxes;
			_BaseAxisView axisX = _getAxisX();
			if (axisX._scale() == null)
			{
				// The GetValueOrDefault plus HasValue pair is a nullable equality test: it holds
				// only when the scale type is set and equals Ordinal.
				if (axisX.scale != null && axisX.scale.type.GetValueOrDefault() == ValueScaleType.Ordinal && axisX.scale.type.HasValue)
				{
					if (swapped)
					{
						// An ordinal axis also flags its site as ordinal, so _getAxisXValue
						// returns dimension indices instead of raw values.
						cartesianPlot.ySite.isOrdinal = true;
						axisX._scale(new _OrdinalOldAxisScale(cartesianPlot.ySite.valueCount));
					}
					else
					{
						cartesianPlot.xSite.isOrdinal = true;
						axisX._scale(new _OrdinalOldAxisScale(cartesianPlot.xSite.valueCount));
					}
				}
				else if (axisX.scale != null && ((!swapped) ? (cartesianPlot.xSite.dataType.GetValueOrDefault() == DataType.Number && cartesianPlot.xSite.dataType.HasValue) : (cartesianPlot.ySite.dataType.GetValueOrDefault() == DataType.Number && cartesianPlot.ySite.dataType.HasValue)) && axisX.scale.type.GetValueOrDefault() == ValueScaleType.Logarithmic && axisX.scale.type.HasValue)
				{
					axisX._scale(new _LogOldAxisScale(axisX.logBase));
				}
				else if (((!swapped) ? cartesianPlot.xSite.isOrdinal : cartesianPlot.ySite.isOrdinal))
				{
					axisX._scale(new _OrdinalOldAxisScale((!swapped) ? cartesianPlot.xSite.valueCount : cartesianPlot.ySite.valueCount));
				}
				else if (cartesianPlot.xSite.dataType.GetValueOrDefault() == DataType.DateTime && cartesianPlot.xSite.dataType.HasValue && !swapAxes)
				{
					axisX._scale(new _DateOldAxisScale());
				}
				else
				{
					axisX._scale(new _LinearOldAxisScale());
				}
			}
			else if (axisX.scale != null && axisX.scale.type.GetValueOrDefault() == ValueScaleType.Ordinal && axisX.scale.type.HasValue)
			{
				cartesianPlot.xSite.isOrdinal = true;
			}
			_BaseAxisView axisY = _getAxisY();
			// A Y axis that already has a scale is left as it is.
			if (axisY._scale() != null)
			{
				return;
			}
			if (axisY.scale != null && axisY.scale.type.GetValueOrDefault() == ValueScaleType.Ordinal && axisY.scale.type.HasValue)
			{
				if (swapped)
				{
					cartesianPlot.xSite.isOrdinal = true;
					axisY._scale(new _OrdinalOldAxisScale(cartesianPlot.xSite.valueCount));
				}
				else
				{
					cartesianPlot.ySite.isOrdinal = true;
					axisY._scale(new _OrdinalOldAxisScale(cartesianPlot.ySite.valueCount));
				}
			}
			else if (axisY.scale != null && ((!swapped) ? (cartesianPlot.ySite.dataType.GetValueOrDefault() == DataType.Number && cartesianPlot.ySite.dataType.HasValue) : (cartesianPlot.xSite.dataType.GetValueOrDefault() == DataType.Number && cartesianPlot.xSite.dataType.HasValue)) && axisY.scale.type.GetValueOrDefault() == ValueScaleType.Logarithmic && axisY.scale.type.HasValue)
			{
				axisY._scale(new _LogOldAxisScale(axisY.logBase));
			}
			else if (((!swapped) ? cartesianPlot.ySite.isOrdinal : cartesianPlot.xSite.isOrdinal))
			{
				axisY._scale(new _OrdinalOldAxisScale((!swapped) ? cartesianPlot.ySite.valueCount : cartesianPlot.xSite.valueCount));
			}
			else if (cartesianPlot.xSite.dataType.GetValueOrDefault() == DataType.DateTime && cartesianPlot.xSite.dataType.HasValue && swapAxes)
			{
				axisY._scale(new _DateOldAxisScale());
			}
			else
			{
				axisY._scale(new _LinearOldAxisScale());
			}
		}

		/// <summary>
		/// Hook that lets subclasses lay out stacked data. By default it runs the plot data's own
		/// layout.
		/// </summary>
		protected virtual void _layoutStack()
		{
			Data()._layout();
		}

		/// <summary>
		/// The default data is an _EmptyPlotData. Subclasses supply their own plot data by
		/// overriding this.
		/// </summary>
		protected override _PlotData _createData(_DataSource dataSource)
		{
			return new _EmptyPlotData(this, dataSource, _option());
		}

		/// <summary>
		/// Returns null if _createData yields something other than an _EmptyPlotData.
		/// </summary>
		protected _CartesianPlot CreateData(_DataSource dataSource)
		{
			return _createData(dataSource) as _EmptyPlotData;
		}

		/// <summary>
		/// Finds the smallest positive gap between consecutive points within each series. A series'
		/// first point counts as twice its distance from xSite.min. Example: with xSite.min 0 and
		/// points at 1, 3, 4, the widths are 2, 2 and 1, so the result is 1.
		/// </summary>
		protected double _minWidthInValues()
		{
			// NaN marks a cache that has not been filled yet. Loading new data clears the
			// cache.
			if (double.IsNaN(___minWidthInValues))
			{
				List<_CartesianSeries> seriesList = Data()._seriesList();
				foreach (_CartesianSeries series in seriesList)
				{
					_CartesianPoint previous = null;
					List<_CartesianPoint> points = series._points();
					foreach (_CartesianPoint point in points)
					{
						double width = double.NaN;
						double value = _getAxisXValue(point.dimension);
						// The first point of a series has no neighbour, so the space back to the
						// site minimum, doubled, stands in for a gap. A first point at or below
						// the minimum contributes nothing.
						if (previous == null)
						{
							if (value > Data().xSite.min)
							{
								width = (value - Data().xSite.min) * 2.0;
							}
						}
						else if (previous != null)
						{
							// The absolute difference keeps widths positive for unsorted series.
							// Duplicate positions give 0, which the width > 0 test below rejects.
							width = Math.Abs(value - _getAxisXValue(previous.dimension));
						}
						if (!double.IsNaN(width) && width > 0.0 && (double.IsNaN(___minWidthInValues) || ___minWidthInValues > width))
						{
							___minWidthInValues = width;
						}
						previous = point;
					}
				}
			}
			return ___minWidthInValues;
		}

		/// <summary>
		/// Maps a dimension to the number plotted on the dimension axis. String and Boolean data,
		/// and ordinal Number or DateTime data, use the dimension index. Number data uses its
		/// double value, and DateTime data uses valueOf(). A site with no data type gives 0.
		/// Anything else, such as a Number site whose value is not stored as a double, gives NaN,
		/// and layoutSeries skips such points.
		/// </summary>
		public double _getAxisXValue(_Dimension dimension)
		{
			if (Data().xSite.dataType.GetValueOrDefault() == DataType.String && Data().xSite.dataType.HasValue)
			{
				return dimension._index();
			}
			if (Data().xSite.dataType.GetValueOrDefault() == DataType.Boolean && Data().xSite.dataType.HasValue)
			{
				return dimension._index();
			}
			if (Data().xSite.dataType.GetValueOrDefault() == DataType.Number && Data().xSite.dataType.HasValue)
			{
				if (Data().xSite.isOrdinal)
				{
					return dimension._index();
				}
				MultiType numberValue = dimension._value();
				if (numberValue.IsType<double>())
				{
					return numberValue.GetValue<double>();
				}
			}
			else if (Data().xSite.dataType.GetValueOrDefault() == DataType.DateTime && Data().xSite.dataType.HasValue)
			{
				if (Data().xSite.isOrdinal)
				{
					return dimension._index();
				}
				MultiType dateValue = dimension._value();
				if (dateValue.IsType<core.DateTime>())
				{
					return dateValue.GetValue<core.DateTime>().valueOf();
				}
			}
			else if (!Data().xSite.dataType.HasValue)
			{
				// With no known data type, every point is placed at position 0.
				return 0.0;
			}
			return double.NaN;
		}

		public _BaseAxisView _getAxisX()
		{
			return ___axisX;
		}

		public _BaseAxisView _getAxisY()
		{
			return ___axisY;
		}

		public override string _clipId()
		{
			return ___clipid;
		}

		/// <summary>
		/// Horizontal centre of the view's rectangle; the radial layout and label code use it as
		/// the polar origin.
		/// </summary>
		public double _cx()
		{
			return _rectangle().Left + _rectangle().Width / 2f;
		}

		public double _cy()
		{
			return _rectangle().Top + _rectangle().Height / 2f;
		}

		/// <summary>
		/// No query rules are supported; the result is always an empty list.
		/// </summary>
		public override List<_PointData> Query(string rules)
		{
			return new List<_PointData>();
		}

		/// <summary>
		/// Points of any other type are ignored.
		/// </summary>
		public override void setSelected(_BaseData dataPoint, SelectionMode selectionMode)
		{
			if (dataPoint is _CartesianPoint cartesianPoint)
			{
				SetSelected(cartesianPoint, selectionMode);
			}
		}

		/// <summary>
		/// The first pass clears every series' selection. In every mode except Points it also
		/// clears every point, then marks points that share the color, size or shape of dataPoint
		/// under the matching mode. The second step marks dataPoint itself or its whole series.
		/// Finally the point and series views are refreshed so they redraw.
		/// </summary>
		public void SetSelected(_CartesianPoint dataPoint, SelectionMode selectionMode)
		{
			SelectionMode mode = selectionMode;
			foreach (_CartesianSeries series in Data()._seriesList())
			{
				series._selected(false);
				foreach (_CartesianPoint point in series._points())
				{
					// In Points mode earlier point selections are kept, so each call adds to the
					// selection.
					if (mode != SelectionMode.Points)
					{
						point._selected(false);
					}
					// A null dataPoint leaves only the clearing pass in effect.
					if (dataPoint == null)
					{
						continue;
					}
					switch (mode)
					{
						case SelectionMode.Color:
							{
								if (point.color != null && point.color == dataPoint.color)
								{
									point._selected(true);
								}
								break;
							}
						case SelectionMode.Size:
							{
								if (!double.IsNaN(point.size) && point.size == dataPoint.size)
								{
									point._selected(true);
								}
								break;
							}
						case SelectionMode.Shape:
							{
								if (point.shape != null && point.shape == dataPoint.shape)
								{
									point._selected(true);
								}
								break;
							}
					}
				}
			}
			// After the clearing pass, a null point or None mode ends the call without refreshing
			// any view.
			if (dataPoint == null || mode == SelectionMode.None)
			{
				return;
			}
			if (mode == SelectionMode.Point || mode == SelectionMode.Points || (int)mode == Utils.___PointS_WITHOUT_CTRL)
			{
				dataPoint._selected(true);
			}
			else if (mode == SelectionMode.Group)
			{
				// Group mode selects every point in the clicked point's series.
				foreach (_CartesianPoint point in dataPoint._series()._points())
				{
					point._selected(true);
				}
			}
			foreach (_View child in _children)
			{
				if (child is _CartesianPointView || child is _CartesianSeriesView)
				{
					(child as _PointView).refresh();
				}
			}
		}

		/// <summary>
		/// Before each adorner is returned, its rectangle is refreshed from the view's current
		/// rectangle, so the adorner follows the latest layout.
		/// </summary>
		public override List<_SelectionAdorners> _getSelections()
		{
			List<_SelectionAdorners> result = new List<_SelectionAdorners>();
			foreach (_View child in _children)
			{
				if ((child is _CartesianPointView || child is _CartesianSeriesView) && (child as _PointView)._selected())
				{
					(child as _PointView)._selection.rect = child._rectangle();
					result.Add((child as _PointView)._selection);
				}
			}
			return result;
		}

		/// <summary>
		/// Only series views take part here. The given element is hovered, every other series view
		/// is un-hovered, and each one is refreshed; the base class then handles the rest.
		/// </summary>
		public override void setHovered(_View element)
		{
			foreach (_View child in _children)
			{
				if (child is _CartesianSeriesView seriesView)
				{
					if (element == child)
					{
						child._hover(true);
					}
					else
					{
						child._hover(false);
					}
					seriesView.refresh();
				}
			}
			base.setHovered(element);
		}

		/// <summary>
		/// Returns the union of all overlay extents, skipping NaN values on each side separately.
		/// Example: overlay maxx values 5, NaN and 8 give 8. With no overlays, all four results are
		/// NaN.
		/// </summary>
		protected tMaxxMinxMaxyMiny ___getOverlayRange()
		{
			List<_Overlay> overlayList = overlays;
			double maxx = double.NaN;
			double maxy = double.NaN;
			double minx = double.NaN;
			double miny = double.NaN;
			foreach (_Overlay overlay in overlayList)
			{
				if (!double.IsNaN(overlay._maxx()))
				{
					if (double.IsNaN(maxx))
					{
						maxx = overlay._maxx();
					}
					if (overlay._maxx() > maxx)
					{
						maxx = overlay._maxx();
					}
				}
				if (!double.IsNaN(overlay._maxy()))
				{
					if (double.IsNaN(maxy))
					{
						maxy = overlay._maxy();
					}
					if (overlay._maxy() > maxy)
					{
						maxy = overlay._maxy();
					}
				}
				if (!double.IsNaN(overlay._minx()))
				{
					if (double.IsNaN(minx))
					{
						minx = overlay._minx();
					}
					if (overlay._minx() < minx)
					{
						minx = overlay._minx();
					}
				}
				if (!double.IsNaN(overlay._miny()))
				{
					if (double.IsNaN(miny))
					{
						miny = overlay._miny();
					}
					if (overlay._miny() < miny)
					{
						miny = overlay._miny();
					}
				}
			}
			return new tMaxxMinxMaxyMiny
			{
				maxx = maxx,
				minx = minx,
				maxy = maxy,
				miny = miny
			};
		}

		/// <summary>
		/// Sets each axis scale's domain from the site min and max, widened by the overlay range,
		/// and its range from the pixel rectangle. With swapAxes, axisX takes the Y extents and
		/// axisY takes the X extents. It also sets the axis titles and actual limits, and in Fit
		/// clipping mode computes the fit offsets. _initAxisScale must already have given both axes
		/// a scale.
		/// </summary>
		public virtual void _initAxis(IRender engine, RectangleF rectangle)
		{
			_CartesianPlot cartesianPlot = Data();
			_BaseAxisView axisX = _getAxisX();
			_BaseAxisView axisY = _getAxisY();
			tMaxxMinxMaxyMiny overlayRange = ___getOverlayRange();
			if (swapAxes)
			{
				double maxY = cartesianPlot.ySite.max;
				double maxX = cartesianPlot.xSite.max;
				double minY = cartesianPlot.ySite.min;
				double minX = cartesianPlot.xSite.min;
				if (!double.IsNaN(overlayRange.maxx) && overlayRange.maxx > maxX)
				{
					maxX = overlayRange.maxx;
				}
				if (!double.IsNaN(overlayRange.maxy) && overlayRange.maxy > maxY)
				{
					maxY = overlayRange.maxy;
				}
				if (!double.IsNaN(overlayRange.minx) && overlayRange.minx < minX)
				{
					minX = overlayRange.minx;
				}
				if (!double.IsNaN(overlayRange.miny) && overlayRange.miny < minY)
				{
					minY = overlayRange.miny;
				}
				if (_option().config.radial)
				{
					double inner = innerRadius;
					// The outer radius is half the rectangle's smaller side. Example: a 400 by 300
					// rectangle gives 150.
					float outer = ((!(rectangle.Width < rectangle.Height)) ? (rectangle.Height / 2f) : (rectangle.Width / 2f));
					// Converts degrees to radians. Example: startAngle 90 and sweep 180 give a
					// range from π/2 to 3π/2.
					double startRadians = (double)startAngle * Math.PI * 2.0 / 360.0;
					double endRadians = (double)(sweep + startAngle) * Math.PI * 2.0 / 360.0;
					// When swapped, the angular range goes to axisX (Y values) and the radial
					// range to axisY (dimension values). The non-swapped branch below does the
					// reverse.
					axisX._scale().domain(new List<object> { minY, maxY }).range(new List<double> { startRadians, endRadians });
					axisY._scale().domain(new List<object> { minX, maxX }).range(new List<double> { inner, outer });
					((_RadialAxis)axisX).startAngle = (double)startAngle * Math.PI / 180.0;
					((_RadialAxis)axisX).sweep = (double)sweep * Math.PI / 180.0;
					((_RadialAxis)axisX).innerRadius = innerRadius;
					((_RadialAxis)axisY).startAngle = (double)startAngle * Math.PI / 180.0;
					((_RadialAxis)axisY).sweep = (double)sweep * Math.PI / 180.0;
					((_RadialAxis)axisY).innerRadius = innerRadius;
				}
				else
				{
					// Pixel ranges run left to right for the horizontal axis and bottom to top for
					// the vertical one, so larger values appear higher on screen.
					axisX._scale().domain(new List<object> { minY, maxY }).range(new List<double>
					{
						rectangle.Left,
						rectangle.Right
					});
					axisY._scale().domain(new List<object> { minX, maxX }).range(new List<double>
					{
						rectangle.Bottom,
						rectangle.Top
					});
				}
				// The value axis gets a major grid unless the options already set one.
				if (!axisX.majorGrid.HasValue)
				{
					axisX.majorGrid = true;
				}
			}
			else
			{
				double maxY = cartesianPlot.ySite.max;
				double maxX = cartesianPlot.xSite.max;
				double minY = cartesianPlot.ySite.min;
				double minX = cartesianPlot.xSite.min;
				// For a logarithmic Y scale on a _YSiteModel, the lower bound comes from the
				// site's ___minValue instead of ySite.min.
				if (axisY._scale() is _LogOldAxisScale && cartesianPlot.ySite is _YSiteModel)
				{
					minY = (cartesianPlot.ySite as _YSiteModel).___minValue;
				}
				if (!double.IsNaN(overlayRange.maxx) && overlayRange.maxx > maxX)
				{
					maxX = overlayRange.maxx;
				}
				if (!double.IsNaN(overlayRange.maxy) && overlayRange.maxy > maxY)
				{
					maxY = overlayRange.maxy;
				}
				if (!double.IsNaN(overlayRange.minx) && overlayRange.minx < minX)
				{
					minX = overlayRange.minx;
				}
				if (!double.IsNaN(overlayRange.miny) && overlayRange.miny < minY)
				{
					minY = overlayRange.miny;
				}
				if (_option().config.radial)
				{
					double inner = innerRadius;
					float outer = ((!(rectangle.Width < rectangle.Height)) ? (rectangle.Height / 2f) : (rectangle.Width / 2f));
					double startRadians = (double)startAngle * Math.PI * 2.0 / 360.0;
					double endRadians = (double)(sweep + startAngle) * Math.PI * 2.0 / 360.0;
					axisX._scale().domain(new List<object> { minX, maxX }).range(new List<double> { inner, outer });
					axisY._scale().domain(new List<object> { minY, maxY }).range(new List<double> { startRadians, endRadians });
					((_RadialAxis)axisX).startAngle = (double)startAngle * Math.PI / 180.0;
					((_RadialAxis)axisX).sweep = (double)sweep * Math.PI / 180.0;
					((_RadialAxis)axisX).innerRadius = innerRadius;
					((_RadialAxis)axisY).startAngle = (double)startAngle * Math.PI / 180.0;
					((_RadialAxis)axisY).sweep = (double)sweep * Math.PI / 180.0;
					((_RadialAxis)axisY).innerRadius = innerRadius;
				}
				else
				{
					axisX._scale().domain(new List<object> { minX, maxX }).range(new List<double>
					{
						rectangle.Left,
						rectangle.Right
					});
					if (axisY._scale() is _LogOldAxisScale && cartesianPlot.ySite is _YSiteModel)
					{
						axisY._scale().domain(new List<object> { minY, maxY }).range(new List<double>
						{
							rectangle.Bottom,
							rectangle.Top
						});
					}
					else
					{
						axisY._scale().domain(new List<object> { minY, maxY }).range(new List<double>
						{
							rectangle.Bottom,
							rectangle.Top
						});
					}
				}
				if (!axisY.majorGrid.HasValue)
				{
					axisY.majorGrid = true;
				}
			}
			// With swapped axes the titles and actual limits cross over: the horizontal axis shows
			// ySite and the vertical one shows xSite.
			if (swapAxes)
			{
				axisY._title(cartesianPlot.xSite?.name);
				if (cartesianPlot.ySite != null)
				{
					axisX._title(cartesianPlot.ySite.name);
				}
				else
				{
					axisX._title(null);
				}
				axisX._updateActualLimits(cartesianPlot.ySite);
				axisY._updateActualLimits(cartesianPlot.xSite);
			}
			else
			{
				axisX._title(cartesianPlot.xSite?.name);
				if (cartesianPlot.ySite != null)
				{
					axisY._title(cartesianPlot.ySite.name);
				}
				else
				{
					axisY._title(null);
				}
				axisX._updateActualLimits(cartesianPlot.xSite);
				axisY._updateActualLimits(cartesianPlot.ySite);
			}
			// Fit offsets are computed only in Fit clipping mode, and only for scatter plots or
			// for line plots that draw symbols.
			if (clippingMode != ClippingMode.Fit)
			{
				return;
			}
			switch (this)
			{
				case _ScatterPlotView _:
					_analysisFitInfo(engine, rectangle);
					break;
				case _LinePlotView _:
					if (symbols)
					{
						_analysisFitInfo(engine, rectangle);
					}
					break;
			}
		}

		/// <summary>
		/// For each point: converts the dimension and Y values to pixels, creates a
		/// _SymbolPointView sized by the point, adds it to _children, and registers a matching hit
		/// circle. The axis scales must be initialised first, because convert depends on them.
		/// </summary>
		public virtual void layoutSeries(IRender engine, RectangleF rect)
		{
			_CartesianPlot cartesianPlot = Data();
			_BaseAxisView axisX = _getAxisX();
			_BaseAxisView axisY = _getAxisY();
			for (int i = 0; i < cartesianPlot._seriesList().Count; i++)
			{
				_CartesianSeries series = cartesianPlot._seriesList()[i];
				for (int j = 0; j < series._points().Count; j++)
				{
					_CartesianPoint point = series._points()[j];
					double xValue = _getAxisXValue(point.dimension);
					double size = point.size;
					// A missing or zero size falls back to 10 pixels.
					if (double.IsNaN(size) || size == 0.0)
					{
						size = 10.0;
					}
					double px = double.NaN;
					double py = double.NaN;
					if (swapAxes)
					{
						py = axisY.convert(xValue);
						if (point is _XyValuePointData valuePoint)
						{
							px = axisX.convert(valuePoint._yValue());
						}
						else if (point is _XyRangeValuePointData rangePoint)
						{
							// Range points are placed at the larger of their two bounds.
							px = axisX.convert(Math.Max(rangePoint._yLowerValue(), rangePoint._yUpperValue()));
						}
					}
					else
					{
						px = axisX.convert(xValue);
						if (point is _XyValuePointData valuePoint)
						{
							py = axisY.convert(valuePoint._yValue());
						}
						else if (point is _XyRangeValuePointData rangePoint)
						{
							py = axisY.convert(Math.Max(rangePoint._yLowerValue(), rangePoint._yUpperValue()));
						}
					}
					// With ShowNulls.Zeros, a missing Y pixel is replaced by the pixel for 0.0.
					// Only py is tested here.
					if (double.IsNaN(py) && _option().config.showNulls == ShowNulls.Zeros)
					{
						py = axisY.convert(0.0);
					}
					// Points with no resolvable coordinate get no view and no hit area at all.
					if (!double.IsNaN(px) && !double.IsNaN(py))
					{
						_SymbolPointView symbolView = null;
						// Shape lookup order: the point style's symbolShape, then point.shape,
						// then the Dot symbol if the plugin lookup returns null. Points without a
						// shape use the plot style's symbolShape, again falling back to Dot.
						if (point.shape != null)
						{
							string shapeName = string.Empty;
							if (point.style != null && !string.IsNullOrEmpty(point._style().symbolShape))
							{
								shapeName = point.style.symbolShape;
							}
							if (string.IsNullOrEmpty(shapeName))
							{
								shapeName = point.shape;
							}
							ISymbol symbol = _Plugins._symbol(shapeName);
							if (symbol == null)
							{
								symbol = _Plugins._symbol("Dot");
							}
							symbolView = new _SymbolPointView(point, symbol, this);
						}
						else
						{
							ISymbol symbol = null;
							if (!string.IsNullOrEmpty(_option().config.style.symbolShape))
							{
								symbol = _Plugins._symbol(_option().config.style.symbolShape);
							}
							if (symbol == null)
							{
								symbol = _Plugins._symbol("Dot");
							}
							symbolView = new _SymbolPointView(point, symbol, this);
						}
						// In radial mode px is a radius and py an angle in radians. Example: px
						// 100, py π/2 and centre (200, 150) place the symbol centre at (200, 250).
						if (_option().config.radial)
						{
							double radialX = Math.Cos(py) * px + _cx();
							double radialY = Math.Sin(py) * px + _cy();
							symbolView._rectangle(new RectangleF((float)(radialX - size / 2.0), (float)(radialY - size / 2.0), (float)size, (float)size));
						}
						else
						{
							symbolView._rectangle(new RectangleF((float)(px - size / 2.0), (float)(py - size / 2.0), (float)size, (float)size));
						}
						// The view is hidden when symbols are off, but it is still added along
						// with its hit area, so hidden points stay hit-testable.
						symbolView._visible(symbols);
						symbolView.refresh();
						_children.Add(symbolView);
						// The hit circle uses the symbol's screen position, and its radius is half
						// the symbol size.
						_hitTester.add(new _CircleArea(_option().config.radial ? new PointF((float)(Math.Cos(py) * px + _cx()), (float)(Math.Sin(py) * px + _cy())) : new PointF((float)px, (float)py), 0.5 * size, point));
					}
				}
			}
		}

		/// <summary>
		/// Children and hit areas are rebuilt from scratch on each layout, so repeated layouts do
		/// not pile up duplicate views.
		/// </summary>
		public override void _layout(IRender engine, RectangleF rectangle)
		{
			base._layout(engine, rectangle);
			_children = new List<_View>();
			_hitTester.clear();
			List<_CartesianSeries> seriesList = Data()._seriesList();
			if (seriesList != null && seriesList.Count > 0)
			{
				layoutSeries(engine, rectangle);
			}
		}

		/// <summary>
		/// In Clip mode, the clip rectangle takes its horizontal extent from the X axis rect and
		/// its vertical extent from the Y axis rect. It is registered under a fresh id and wraps
		/// the children in a group that is closed after they are drawn. Children are drawn only
		/// when a plot area view exists.
		/// </summary>
		protected override void _renderContent(_RenderContext context)
		{
			IRender render = context._render();
			if (clippingMode == ClippingMode.Clip)
			{
				_BaseAxisView axisX = _getAxisX();
				_BaseAxisView axisY = _getAxisY();
				___clipid = "cartesianClip" + Guid.NewGuid();
				RectangleF clip = new RectangleF(axisX.rect.Left, axisY.rect.Top, axisX.rect.Width, axisY.rect.Height);
				render.addClipRect(clip, ___clipid);
				render.startGroup(null, ___clipid);
			}
			_PlotAreaView plotAreaView = _plotAreaView();
			if (plotAreaView != null)
			{
				// Iterating over a copy means changes to _children during rendering do not disturb
				// the loop.
				List<_View> children = _children.ToList();
				for (int i = 0; i < children.Count; i++)
				{
					_View child = children[i];
					if (child != null)
					{
						___renderChild(context, child);
					}
				}
			}
			if (clippingMode == ClippingMode.Clip)
			{
				render.endGroup();
			}
		}

		/// <summary>
		/// Treats each point as a box 2×size wide, centred on its scaled pixel position, and
		/// measures how far these boxes reach past the pixel positions of the site min and max.
		/// Each overshoot, or 0 when there is none, becomes one side of _fitoffset. Example: xMax
		/// at pixel 500 and a point at 495 with size 10 give right = 485 + 20 = 505, so the right
		/// offset is 5.
		/// </summary>
		protected void _analysisFitInfo(IRender engine, RectangleF rect)
		{
			double minLeft = 0.0;
			double maxRight = 0.0;
			double minTop = 0.0;
			double maxBottom = 0.0;
			_CartesianPlot cartesianPlot = Data();
			_BaseAxisView axisX = _getAxisX();
			_BaseAxisView axisY = _getAxisY();
			for (int i = 0; i < cartesianPlot._seriesList().Count; i++)
			{
				_CartesianSeries series = cartesianPlot._seriesList()[i];
				for (int j = 0; j < series._points().Count; j++)
				{
					_CartesianPoint point = series._points()[j];
					// point.size is used as it is here, with no 10-pixel fallback as in
					// layoutSeries.
					double size = point.size;
					if (point == null)
					{
						continue;
					}
					// The dimension position goes through the Y axis view when swapped, matching
					// _initAxis, and is shifted back by size to get the box's starting edge.
					double xPos = (double)(swapAxes ? axisY : axisX)._scale().value(_getAxisXValue(point.dimension)) - size;
					double yPos = double.NaN;
					if (point is _XyValuePointData valuePoint)
					{
						yPos = (double)(swapAxes ? axisX : axisY)._scale().value(valuePoint._yValue()) - size;
					}
					else if (point is _XyRangeValuePointData rangePoint)
					{
						yPos = (double)(swapAxes ? axisX : axisY)._scale().value(Math.Max(rangePoint._yLowerValue(), rangePoint._yUpperValue())) - size;
					}
					// When swapped, the scaled positions trade roles: the Y value becomes
					// horizontal and the dimension vertical.
					double left = swapAxes ? yPos : xPos;
					double right = left + size * 2.0;
					double top = swapAxes ? xPos : yPos;
					double bottom = top + 2.0 * size;
					if (minLeft > left)
					{
						minLeft = left;
					}
					if (maxRight < right)
					{
						maxRight = right;
					}
					if (minTop > top)
					{
						minTop = top;
					}
					if (maxBottom < bottom)
					{
						maxBottom = bottom;
					}
				}
			}
			// The site extents are scaled through the same axes to find the pixel edges that the
			// overshoot is measured against.
			double xMin = (double)axisX._scale().value(swapAxes ? cartesianPlot.ySite.min : cartesianPlot.xSite.min);
			double xMax = (double)axisX._scale().value(swapAxes ? cartesianPlot.ySite.max : cartesianPlot.xSite.max);
			double yMax = (double)axisY._scale().value(swapAxes ? cartesianPlot.xSite.max : cartesianPlot.ySite.max);
			double yMin = (double)axisY._scale().value(swapAxes ? cartesianPlot.xSite.min : cartesianPlot.ySite.min);
			_fitoffset = new tRect
			{
				left = ((xMin - minLeft > 0.0) ? (xMin - minLeft) : 0.0),
				top = ((yMax - minTop > 0.0) ? (yMax - minTop) : 0.0),
				right = ((maxRight - xMax > 0.0) ? (maxRight - xMax) : 0.0),
				bottom = ((maxBottom - yMin > 0.0) ? (maxBottom - yMin) : 0.0)
			};
			// Both axes receive the same tRect instance.
			axisX.offset = _fitoffset;
			axisY.offset = _fitoffset;
		}

		public override _DataLabelPosition getLabelPosition(IRender engine, _ILabelPoint lpt, List<string> lines)
		{
			if (_option().config.radial)
			{
				return getLabelPositionRadial(engine, lpt, lines);
			}
			return getLabelPositionCartesian(engine, lpt, lines);
		}

		/// <summary>
		/// Pulls a label rectangle back inside parentRect. On each edge it crosses, it clamps that
		/// coordinate and rescales the other one along the line through the centre (_cx, _cy), so
		/// the label stays near its ray from the centre. The tests treat rect.Y as the bottom of
		/// the text, since the top test subtracts Height.
		/// </summary>
		protected RectangleF fittingLabels(RectangleF rect, RectangleF parentRect)
		{
			if ((double)rect.Left < (double)parentRect.Left)
			{
				// The vertical offset from the centre is scaled by (parentRect.Left − cx) /
				// (rect.Left − cx), the ratio by which the horizontal offset shrinks.
				rect.Y = (float)(((double)rect.Bottom - _cy()) * ((double)parentRect.Left - _cx()) / ((double)rect.Left - _cx()) + _cy() + (double)rect.Height);
				rect.X = parentRect.Left;
			}
			if ((double)rect.Right > (double)parentRect.Right)
			{
				rect.Y = (float)(((double)rect.Bottom - _cy()) * ((double)parentRect.Right - _cx()) / ((double)rect.Right - _cx()) + _cy() + (double)rect.Height);
				rect.X = parentRect.Right - rect.Width;
			}
			if ((double)(rect.Top - rect.Height) < (double)parentRect.Top)
			{
				rect.X = (float)(((double)rect.Left - _cx()) * ((double)parentRect.Top - _cy()) / ((double)rect.Top - _cy()) + _cx());
				rect.Y = parentRect.Top + rect.Height;
			}
			if ((double)rect.Bottom > (double)parentRect.Bottom)
			{
				rect.X = (float)(((double)rect.Left - _cx()) * ((double)parentRect.Bottom - _cy()) / ((double)rect.Bottom - _cy()) + _cx());
				rect.Y = parentRect.Bottom;
			}
			return rect;
		}

		/// <summary>
		/// Places a radial label. The point's angle and distance come from the axis scales (which
		/// axis holds the angle depends on swapAxes). The distance is adjusted by text position and
		/// offset, the label is shifted by quadrant, and it is then fitted into the shrunken plot
		/// area. pt1 is the point's own position and pt2 is the connector's end at the label.
		/// </summary>
		public virtual _DataLabelPosition getLabelPositionRadial(IRender engine, _ILabelPoint lpt, List<string> lines)
		{
			int defaultGap = 2;
			// lpt must be a _CircleArea; any other type makes this cast throw
			// InvalidCastException.
			_CircleArea circleArea = (_CircleArea)lpt;
			ICartesianPointModel pointModel = lpt.item as ICartesianPointModel;
			_BaseAxisView axisX = _getAxisX();
			_BaseAxisView axisY = _getAxisY();
			SizeF textSize = new SizeF(0f, 0f);
			// The text block is as wide as its widest line and as tall as all its lines together.
			foreach (string line in lines)
			{
				SizeF lineSize = engine.measureString(line, "", "");
				if (lineSize.Width > textSize.Width)
				{
					textSize.Width = lineSize.Width;
				}
				textSize.Height += lineSize.Height;
			}
			_DataLabelPosition dataLabelPosition = new _DataLabelPosition();
			TextPosition position = _data()._option().config.text.position;
			// The gap is the text stroke width when one is set, otherwise 2 pixels.
			double gap = ((_data()._option().config.text.style != null && !double.IsNaN(_data()._option().config.text.style.strokeWidth)) ? _data()._option().config.text.style.strokeWidth : ((double)defaultGap));
			float radius = ((!(_rectangle().Width < _rectangle().Height)) ? (_rectangle().Height / 2f) : (_rectangle().Width / 2f));
			double offset = _data()._option().config.text.offset;
			DataVisualization.options._LineStyleOption connectingLine = _data()._option().config.text.connectingLine;
			double centerX = _cx();
			double centerY = _cy();
			float labelX = 0f;
			float labelY = 0f;
			double angle = 0.0;
			double distance = 0.0;
			double pointDistance = 0.0;
			if (swapAxes)
			{
				angle = (double)axisY._scale().value(_getAxisXValue(pointModel.dimension));
				if (pointModel is _XyValuePointData valuePoint)
				{
					distance = (double)axisX._scale().value(valuePoint._yValue());
				}
				else if (pointModel is _XyRangeValuePointData rangePoint)
				{
					distance = (double)axisX._scale().value(rangePoint._yUpperValue());
				}
			}
			else
			{
				distance = (double)axisX._scale().value(_getAxisXValue(pointModel.dimension));
				if (pointModel is _XyValuePointData valuePoint)
				{
					angle = (double)axisY._scale().value(valuePoint._yValue());
				}
				else if (pointModel is _XyRangeValuePointData rangePoint)
				{
					angle = (double)axisY._scale().value(rangePoint._yUpperValue());
				}
			}
			pointDistance = distance;
			// For Outside or Auto labels with a connecting line and a non-negative offset, the
			// label moves out to the full plot radius, and the connector spans the distance back
			// to the point.
			if (position == TextPosition.Outside || position == TextPosition.Auto)
			{
				if (offset >= 0.0 && connectingLine != null)
				{
					distance = (double)radius;
				}
			}
			// Centre labels are pushed out by the symbol's hit radius.
			if (position == TextPosition.Center)
			{
				distance += (double)circleArea.radius;
			}
			distance += offset;
			labelX = (float)(centerX + Math.Cos(angle) * distance);
			labelY = (float)(centerY + Math.Sin(angle) * distance);
			dataLabelPosition.rect = new RectangleF(labelX, labelY, textSize.Width, textSize.Height);
			// pt1 uses the point's own distance, saved before the adjustments above.
			dataLabelPosition.pt1 = new PointF((float)(centerX + Math.Cos(angle) * pointDistance), (float)(centerY + Math.Sin(angle) * pointDistance));
			dataLabelPosition.pt1 = getLineStartPoint(lpt, dataLabelPosition.pt1);
			position = _data()._option().config.text.position;
			// Outside and Inside labels shift by half their height and width depending on which
			// side of the centre they lie, so the text sits beside the ray instead of on it.
			if (position == TextPosition.Outside)
			{
				if ((double)dataLabelPosition.rect.Top > _cy())
				{
					dataLabelPosition.rect.Y += dataLabelPosition.rect.Height;
					dataLabelPosition.rect.Y += dataLabelPosition.rect.Height / 2f;
				}
				else
				{
					dataLabelPosition.rect.Y -= dataLabelPosition.rect.Height / 2f;
				}
				if ((double)dataLabelPosition.rect.Left > _cx())
				{
					dataLabelPosition.rect.X -= dataLabelPosition.rect.Width / 2f;
					dataLabelPosition.rect.X += dataLabelPosition.rect.Height / 2f;
				}
				else
				{
					dataLabelPosition.rect.X += dataLabelPosition.rect.Width / 2f;
					dataLabelPosition.rect.X -= dataLabelPosition.rect.Width;
					dataLabelPosition.rect.X -= dataLabelPosition.rect.Height / 2f;
				}
			}
			else if (position == TextPosition.Inside)
			{
				if ((double)dataLabelPosition.rect.Top > _cy())
				{
					dataLabelPosition.rect.Y += dataLabelPosition.rect.Height;
					dataLabelPosition.rect.Y -= dataLabelPosition.rect.Height / 2f;
				}
				else
				{
					dataLabelPosition.rect.Y += dataLabelPosition.rect.Height / 2f;
				}
				if ((double)dataLabelPosition.rect.Left > _cx())
				{
					dataLabelPosition.rect.X -= dataLabelPosition.rect.Width / 2f;
					dataLabelPosition.rect.X -= dataLabelPosition.rect.Height / 2f;
				}
				else
				{
					dataLabelPosition.rect.X += dataLabelPosition.rect.Width / 2f;
					dataLabelPosition.rect.X -= dataLabelPosition.rect.Width;
					dataLabelPosition.rect.X += dataLabelPosition.rect.Height / 2f;
				}
			}
			else if (position == TextPosition.Center)
			{
				labelX = (float)(centerX + Math.Cos(angle) * distance);
				labelY = (float)(centerY + Math.Sin(angle) * distance);
				labelX -= textSize.Width / 2f;
				labelY += textSize.Height / 2f;
				dataLabelPosition.rect = new RectangleF(labelX, labelY, textSize.Width, textSize.Height);
			}
			RectangleF rect = _plotAreaView()._rectangle();
			// The fitting area is the plot area shrunk by the gap on every side. Example: a plot
			// area at 0, 0, 400 by 300 with gap 2 becomes 2, 2, 396 by 296.
			dataLabelPosition.rect = fittingLabels(dataLabelPosition.rect, new RectangleF((float)((double)rect.Left + gap), (float)((double)rect.Top + gap), (float)((double)rect.Width - 2.0 * gap), (float)((double)rect.Height - 2.0 * gap)));
			dataLabelPosition.pt2 = new PointF(dataLabelPosition.rect.Left + dataLabelPosition.rect.Width / 2f, dataLabelPosition.rect.Bottom);
			// With a stroke width set, the connector always ends at the label's horizontal middle.
			// Otherwise it ends at the label edge facing the centre.
			if (_data()._option().config.text.style != null && !double.IsNaN(_data()._option().config.text.style.strokeWidth))
			{
				dataLabelPosition.pt2.X = dataLabelPosition.rect.Left + dataLabelPosition.rect.Width / 2f;
			}
			else if ((double)(dataLabelPosition.rect.Left + dataLabelPosition.rect.Width / 2f) < _cx())
			{
				dataLabelPosition.pt2.X = dataLabelPosition.rect.Right;
			}
			else if ((double)(dataLabelPosition.rect.Left + dataLabelPosition.rect.Width / 2f) >= _cx())
			{
				dataLabelPosition.pt2.X = dataLabelPosition.rect.Left;
			}
			// pt2 sits a gap below the label in the upper half and a gap above it in the lower
			// half, then moves up one label height, consistent with Y marking the text bottom.
			if ((double)(dataLabelPosition.rect.Top + dataLabelPosition.rect.Height / 2f) < _cy())
			{
				dataLabelPosition.pt2.Y = (float)(dataLabelPosition.rect.Bottom + gap);
			}
			else if ((double)(dataLabelPosition.rect.Top + dataLabelPosition.rect.Height / 2f) >= _cy())
			{
				dataLabelPosition.pt2.Y = (float)(dataLabelPosition.rect.Top - gap);
			}
			dataLabelPosition.pt2.Y -= dataLabelPosition.rect.Height;
			return dataLabelPosition;
		}

		/// <summary>
		/// Places a rectangular-plot label and returns null unless lpt is a _CircleArea. The
		/// point's pixel position is read from the axis scales, then moved to the symbol's edge by
		/// the hit radius: upward normally, rightward when swapped. Auto is treated as Outside.
		/// </summary>
		public virtual _DataLabelPosition getLabelPositionCartesian(IRender engine, _ILabelPoint lpt, List<string> lines)
		{
			if (!(lpt is _CircleArea))
			{
				return null;
			}
			int defaultGap = 2;
			// The gap uses the stroke width only when both a stroke color and a width are set;
			// otherwise it is 2 pixels.
			double gap = ((_data()._option().config.text.style != null && !string.IsNullOrEmpty(_data()._option().config.text.style.stroke) && !double.IsNaN(_data()._option().config.text.style.strokeWidth)) ? _data()._option().config.text.style.strokeWidth : ((double)defaultGap));
			double radius = ((_CircleArea)lpt).radius;
			ICartesianPointModel pointModel = lpt.item as ICartesianPointModel;
			_BaseAxisView axisX = _getAxisX();
			_BaseAxisView axisY = _getAxisY();
			float x = 0f;
			float y = 0f;
			if (swapAxes)
			{
				y = Convert.ToSingle(axisY._scale().value(_getAxisXValue(pointModel.dimension)));
				if (pointModel is _XyValuePointData valuePoint)
				{
					x = Convert.ToSingle(axisX._scale().value(valuePoint._yValue()));
				}
				else if (pointModel is _XyRangeValuePointData rangePoint)
				{
					x = Convert.ToSingle(axisX._scale().value(rangePoint._yUpperValue()));
				}
			}
			else
			{
				x = Convert.ToSingle(axisX._scale().value(_getAxisXValue(pointModel.dimension)));
				if (pointModel is _XyValuePointData valuePoint)
				{
					y = Convert.ToSingle(axisY._scale().value(valuePoint._yValue()));
				}
				else if (pointModel is _XyRangeValuePointData rangePoint)
				{
					y = Convert.ToSingle(axisY._scale().value(rangePoint._yUpperValue()));
				}
			}
			if (swapAxes)
			{
				x += (float)radius;
			}
			else
			{
				y -= (float)radius;
			}
			SizeF textSize = new SizeF(0f, 0f);
			foreach (string line in lines)
			{
				SizeF lineSize = engine.measureString(line, "", "");
				if (lineSize.Width > textSize.Width)
				{
					textSize.Width = lineSize.Width;
				}
				textSize.Height += lineSize.Height;
			}
			RectangleF labelRect = new RectangleF(x, y, textSize.Width, textSize.Height);
			double dx = 0.0;
			double dy = 0.0;
			double offset = _data()._option().config.text.offset;
			_DataLabelPosition dataLabelPosition = new _DataLabelPosition();
			dataLabelPosition.pt1 = new PointF(x, y);
			dataLabelPosition.pt2 = new PointF(x, y);
			TextPosition textPosition = _data()._option().config.text.position;
			if (textPosition == TextPosition.Auto)
			{
				textPosition = TextPosition.Outside;
			}
			// The hit area's own point supplies the coordinate the label is centred against.
			PointF point = lpt.getPoint();
			switch (textPosition)
			{
				// Outside, not swapped: the label is centred above the point by offset + gap.
				// Example: text 40 wide, offset 5, gap 2 and point.X 100 give labelRect.X 80, and
				// Y moves up 7. When swapped, it sits offset + gap to the right, lowered by half
				// its height.
				case TextPosition.Outside:
					if (swapAxes)
					{
						labelRect.Y = point.Y;
						dx += offset + gap;
						dy += 0.5 * (double)textSize.Height;
						dataLabelPosition.pt2.X += (float)(offset + gap);
						dataLabelPosition.pt1.Y = (dataLabelPosition.pt2.Y = point.Y);
					}
					else
					{
						labelRect.X = point.X;
						dx -= 0.5 * (double)textSize.Width;
						dy -= 0.0 + (offset + gap);
						dataLabelPosition.pt1.X = (dataLabelPosition.pt2.X = point.X);
						dataLabelPosition.pt2.Y -= (float)(offset + gap);
					}
					break;
				// Inside mirrors Outside: the label goes below the point when not swapped and to
				// the left when swapped. Only offset is used here, without the gap.
				case TextPosition.Inside:
					if (swapAxes)
					{
						labelRect.Y = point.Y;
						dx -= (double)textSize.Width + offset;
						dy += 0.5 * (double)textSize.Height;
						dataLabelPosition.pt2.X -= (float)offset;
						dataLabelPosition.pt1.Y = labelRect.Top;
						dataLabelPosition.pt2.Y = labelRect.Top;
					}
					else
					{
						labelRect.X = point.X;
						dx -= 0.5 * (double)textSize.Width;
						dy += (double)textSize.Height + offset;
						dataLabelPosition.pt1.X = (dataLabelPosition.pt2.X = point.X);
						dataLabelPosition.pt2.Y += (float)offset;
					}
					break;
				case TextPosition.Center:
					labelRect.X = point.X;
					labelRect.Y = point.Y;
					dx -= 0.5 * (double)textSize.Width;
					dy += 0.5 * (double)textSize.Height;
					break;
			}
			labelRect.X += (float)dx;
			labelRect.Y += (float)dy;
			dataLabelPosition.rect = labelRect;
			RectangleF plotRect = _plotAreaView()._rectangle();
			// Outside labels that would cross the plot area's top edge (or right edge when
			// swapped) are pulled back in by defaultGap, and pt2 follows them. Inside labels get
			// the same treatment against the bottom (or left) edge.
			if (textPosition == TextPosition.Outside)
			{
				if (swapAxes)
				{
					if (labelRect.Right + defaultGap + 1f > plotRect.Right)
					{
						labelRect.X = plotRect.Right - defaultGap - labelRect.Width - 1f;
						dataLabelPosition.pt2.X = labelRect.Left - defaultGap;
					}
				}
				else if (labelRect.Top - defaultGap - labelRect.Height < plotRect.Top)
				{
					labelRect.Y = plotRect.Top + defaultGap + labelRect.Height;
					dataLabelPosition.pt2.Y = labelRect.Top + defaultGap;
				}
			}
			else if (textPosition == TextPosition.Inside)
			{
				if (swapAxes)
				{
					if (labelRect.Left - defaultGap - 1f < plotRect.Left)
					{
						labelRect.X = plotRect.Left + defaultGap + 1f;
						dataLabelPosition.pt2.X = labelRect.Right - defaultGap;
					}
				}
				else if (labelRect.Bottom + defaultGap > plotRect.Bottom)
				{
					labelRect.Y = plotRect.Bottom + defaultGap - labelRect.Height;
					dataLabelPosition.pt2.Y = labelRect.Top - defaultGap;
				}
			}
			dataLabelPosition.rect = labelRect;
			// The connector start is moved by getLineStartPoint the same way as for radial labels.
			dataLabelPosition.pt1 = getLineStartPoint(lpt, dataLabelPosition.pt1);
			return dataLabelPosition;
		}

		/// <summary>
		/// Unless the line position is Center, the connector starts one hit radius above the given
		/// point, at the symbol's top. lpt must be a _CircleArea or the cast throws.
		/// </summary>
		public override PointF getLineStartPoint(_ILabelPoint lpt, PointF pt)
		{
			if (_data()._option().config.text.linePosition != LinePosition.Center)
			{
				_CircleArea circleArea = (_CircleArea)lpt;
				double radius = circleArea.radius;
				pt.Y -= (float)radius;
			}
			return pt;
		}

		/// <summary>
		/// Tests children only when the event lies inside this view's rectangle. It walks from the
		/// last child to the first, so views added later take precedence. The first hit is tagged
		/// with the Plot element type and this plot; with no hit, it returns null.
		/// </summary>
		internal override HitTestEventArgs onHitted(MotionEvent mEvent)
		{
			if (mEvent.contains(_rectangle()))
			{
				HitTestEventArgs result = null;
				for (int index = _children.Count - 1; index >= 0; index--)
				{
					result = _children[index].onHitted(mEvent);
					if (result != null)
					{
						result.elementType.Add(ElementType.Plot);
						result.plot = this;
						return result;
					}
				}
			}
			return null;
		}
	}
}
