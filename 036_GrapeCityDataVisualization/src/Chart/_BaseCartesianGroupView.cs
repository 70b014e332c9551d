/*
 * Builds and coordinates the views for one group of series inside a cartesian (or radar/radial)
 * plot. It lazily creates one series view per filtered series data model through the abstract
 * factory, binds the group to the horizontal and vertical axis views of the owner plot's
 * coordinate system, and pushes the group's dimensions into those axes. Offsets, centre, reversal,
 * stacking and percentage queries are forwarded to the owner plot view. _attachCoordinateSystem
 * has to run first, because _initAxis, _getXScaleValue and _getDataPointAxisValue read the axis
 * fields, which stay null until then. _initAxis then configures radial parameters, widens domain
 * padding and flags points outside the axis ranges, and _layout registers and lays out each series
 * view.
 */
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
namespace GrapeCity.DataVisualization.Chart
{
	public abstract class _BaseCartesianGroupView<TPlotView, TSeriesView> : _BaseView<TPlotView>, ICartesianGroupView
		where TPlotView : ICartesianPlotView
		where TSeriesView : ICartesianSeriesView
	{
		/// <summary>
		/// Cache filled on the first _getSeriesViews call; it is private and never reset here, so
		/// the series list is built only once per group view.
		/// </summary>
		private List<TSeriesView> _seriesViews;
		/// <summary>
		/// The index passed in is the count of views already kept, so a model for which the factory
		/// returns null uses up no index: if the second model yields null, the third model gets
		/// index 1.
		/// </summary>
		protected abstract TSeriesView _createCartesianSeriesView(ICartesianSeriesDataModel data, int index);
		/// <summary>
		/// Both axis fields hold screen orientation (horizontal/vertical), not data roles; they are
		/// set only by _attachCoordinateSystem, and _xAxisView/_yAxisView map them to x/y through
		/// the swap flag.
		/// </summary>
		protected IAxisView ___horizontalAxisView;
		protected IAxisView ___verticalAxisView; 
		protected readonly ICartesianGroupDataModel _dataModel;

		public _BaseCartesianGroupView(TPlotView ownerView, ICartesianGroupDataModel dataModel) : base(ownerView)
		{
			this._dataModel = dataModel;
		}
		protected AxisMode _getAxisMode()
		{
			var plotView = this._ownerView;
			return plotView._getCartesianPlotDefinition()._getAxisMode();
		}

		protected bool _isSwapedAxes()
		{
			var plotView = this._ownerView;
			return plotView._isSwapedAxes();
		}

		/// <summary>
		/// initiate series views when needed.
		/// </summary>
		protected List<TSeriesView> _getSeriesViews()
		{
			// Lazy build: series views are created from the filtered series list on first access
			// and reused afterwards.
			if (this._seriesViews == null)
			{
				this._seriesViews = new List<TSeriesView>();
				var seriesModelList = this._dataModel._filteredSeriesList();
				foreach (var seriesDataModel in seriesModelList)
				{
					var sv = this._createCartesianSeriesView(seriesDataModel, this._seriesViews.Count);
					if (sv != null)
					{
						this._seriesViews.push(sv);
					}
				}
			}
			return this._seriesViews;
		}

		public IAxisView _horizontalAxisView()
		{
			return this.___horizontalAxisView;
		}

		public IAxisView _verticalAxisView()
		{
			return this.___verticalAxisView;
		}

		/// <summary>
		/// With swapped axes, x values run along the vertical axis and y values along the
		/// horizontal one.
		/// </summary>
		public IAxisView _xAxisView()
		{
			return this._isSwapedAxes() ? this._verticalAxisView() : this._horizontalAxisView();
		}

		public IAxisView _yAxisView()
		{
			return this._isSwapedAxes() ? this._horizontalAxisView() : this._verticalAxisView();
		}

		public double? _getXOffset()
		{
			var plotview = this._ownerView;
			return plotview._getXOffset();
		}

		public double? _getYOffset()
		{
			var plotview = this._ownerView;
			return plotview._getYOffset();
		}

		public bool _reversed()
		{
			var plotview = this._ownerView;
			return plotview._reversed();
		}

		public double _cx()
		{
			var plotview = this._ownerView;
			return plotview._cx();
		}

		public double _cy()
		{
			var plotview = this._ownerView;
			return plotview._cy();
		}

		public bool _isPercentage()
		{
			var plotview = this._ownerView;
			return plotview._isPercentage();
		}

		public bool _isStack()
		{
			var plotview = this._ownerView;
			return plotview._isStack();
		}

		/// <summary>
		/// Resolves the coordinate system view named by the owner plot's definition and does
		/// nothing unless it is a cartesian coordinate system view.
		/// </summary>
		public virtual void _attachCoordinateSystem(List<IAxisOption> axisOptions)
		{
			var coordView = this._ownerView._getLayoutView()._coordinateSystemView(this._ownerView._getDefinition().coordinateSystemDefinition);
			if (coordView != null)
			{
				if (coordView is ICartesianCoordinateSystemView)
				{
					var cartesianCoordView = coordView as ICartesianCoordinateSystemView;
					// An X and a Y axis option are both required; if either is missing, the method
					// throws before attaching anything.
					var haxisOption = axisOptions.Find(a => a.type == global::GrapeCity.DataVisualization.Options.AxisType.X);
					var vaxisOption = axisOptions.Find(a => a.type == global::GrapeCity.DataVisualization.Options.AxisType.Y);
					if (haxisOption == null)
					{
						throw new RuntimeError(ErrorCode.NullReferenceException);
					}
					if (vaxisOption == null)
					{
						throw new RuntimeError(ErrorCode.NullReferenceException);
					}
					IPlotDefinition plotDefinition = this._getCartesianPlotView()._getDefinition();

					// The direction flag is passed only for mirror groups; for every other group
					// it is null.
					var forwardDirection = this._dataModel is ICartesianMirrorGroupDataModel ? (bool?)(this._dataModel as ICartesianMirrorGroupDataModel)._isForwardDirection() : null;
					var haxisView2 = cartesianCoordView._attachAxisView(haxisOption, plotDefinition, forwardDirection);
					var vaxisView2 = cartesianCoordView._attachAxisView(vaxisOption, plotDefinition, forwardDirection);
					// Fields are chosen by the attached view's own orientation, not by the
					// option's axis type. If both views report the same orientation, the Y
					// option's view wins and the other field keeps its earlier value.
					if (haxisView2 != null)
					{
						if (haxisView2._getDefinition()._orientation == Orientation.Horizontal)
						{
							this.___horizontalAxisView = haxisView2;
						}
						else if (haxisView2._getDefinition()._orientation == Orientation.Vertical)
						{
							this.___verticalAxisView = haxisView2;
						}
					}
					if (vaxisView2 != null)
					{
						if (vaxisView2._getDefinition()._orientation == Orientation.Horizontal)
						{
							this.___horizontalAxisView = vaxisView2;
						}
						else if (vaxisView2._getDefinition()._orientation == Orientation.Vertical)
						{
							this.___verticalAxisView = vaxisView2;
						}
					}

					// Swapped axes put the y dimension on the horizontal axis and the x dimension
					// on the vertical one.
					var isSwaped = this._isSwapedAxes();
					var hDimension = isSwaped ? this._dataModel._y() : this._dataModel._x();
					var vDimension = isSwaped ? this._dataModel._x() : this._dataModel._y();
					if (this.___horizontalAxisView != null)
					{
						// For a mirror group in normal axis mode, the horizontal axis receives
						// this group's dimension, then the forward-direction flag, then the mirror
						// group's dimension on the same side (x unless swapped), so one axis
						// covers both groups.
						if (this._dataModel is ICartesianMirrorGroupDataModel && this._getAxisMode() == AxisMode.Normal)
						{
							var mirrorGroupDataModel = (this._dataModel as ICartesianMirrorGroupDataModel);
							var mirrorVDimension = isSwaped ? mirrorGroupDataModel._mirrorGroup._y() : mirrorGroupDataModel._mirrorGroup._x();
							var axisModel = this.___horizontalAxisView;
							(axisModel)._applyDimension(hDimension);
							(axisModel)._setIsForwardDirection(mirrorGroupDataModel._isForwardDirection());
							(axisModel)._applyDimension(mirrorVDimension);
						}
						else
						{
							this.___horizontalAxisView._applyDimension(hDimension);
						}
					}
					if (this.___verticalAxisView != null)
					{
						// In non-normal axis modes the vertical axis gets the same two-dimension
						// treatment, but only without swapping. With swapped axes it falls through
						// to the single dimension below.
						if (this._dataModel is ICartesianMirrorGroupDataModel && this._getAxisMode() != AxisMode.Normal)
						{
							if (!isSwaped)
							{
								var mirrorGroupDataModel = (this._dataModel as ICartesianMirrorGroupDataModel);
								var mirrorVDimension = isSwaped ? mirrorGroupDataModel._mirrorGroup._x() : mirrorGroupDataModel._mirrorGroup._y();
								var axisModel = this.___verticalAxisView;
								if (axisModel == null)
								{
									return;
								}
								(axisModel)._applyDimension(vDimension);
								(axisModel)._setIsForwardDirection(mirrorGroupDataModel._isForwardDirection());
								(axisModel)._applyDimension(mirrorVDimension);
								// Returning here keeps the plain apply below from adding
								// vDimension a second time.
								return;
							}
						}
						this.___verticalAxisView._applyDimension(vDimension);
					}
				}

			}

		}
		/// <summary>
		/// The range runs from the point's previous value to its current display value; without a
		/// display value both ends are null.
		/// </summary>
		public _YValueRange _getYScaleValue(ICartesianPointView pointView)
		{
			var startValue = default(double?);
			var dataValues = pointView._getDisplayValue();
			if (dataValues != null)
			{
				startValue = dataValues.previous;
				var endValue = dataValues.value;
				return new _YValueRange(startValue, endValue);
			}
			else
			{
				return new _YValueRange(startValue, null);
			}
		}

		/// <summary>
		/// Numeric axes take the raw x only when it is a number, and time axes convert a Date
		/// through valueOf and the scale model. Every other case falls back to the point's index: a
		/// category axis, a missing axis, a string x on a linear axis or a non-Date x on a time
		/// axis.
		/// </summary>
		public double? _getXScaleValue(ICartesianPointView pointView)
		{
			var xAxis = this._xAxisView();
			var xAxisScale = xAxis != null ? xAxis._scaleModel._scale : null;
			if (xAxisScale is ILinearAxisScale || xAxisScale is ILogAxisScale)
			{
				var xValue = pointView._getXValue();
				if (TypeScript.Functions.TypeOf(xValue) == "number")
				{
					return (double?)xValue;
				}
			}
			else if (xAxisScale is ITimeAxisScale)
			{
				var xValue = pointView._getXValue();
				if (xValue != null)
				{
					if (xValue.Value is TypeScript.Date)
					{
						return xAxis._scaleModel._getActualValue(xValue.valueOf());
					}
				}
			}
			return pointView._getXValueIndex();
		}

		public void _layout(IRender render, IRectangle rectangle, IRenderContext context)
		{
			this._layoutContent(render, rectangle, context);
		}

		protected void _layoutContent(IRender render, IRectangle rectangle, IRenderContext context)
		{
			this._layoutSeriesViews(render, rectangle, context);
		}

		/// <summary>
		/// The indexOf check adds each series view to the owner's visual views only once, so
		/// repeated layouts do not duplicate entries.
		/// </summary>
		protected virtual void _layoutSeriesViews(IRender render, IRectangle rectangle, IRenderContext context)
		{
			var visualViews = this._ownerView._visualViews;
			foreach (TSeriesView seriesView in this._getSeriesViews())
			{
				if (visualViews.indexOf(seriesView) < 0)
				{
					visualViews.push(seriesView);
				}
				seriesView._layout(render, rectangle, context);
			}
		}
		public void _initAxis()
		{
			var axisView2 = this._horizontalAxisView();
			var axisView1 = this._verticalAxisView();
			// A polygonal horizontal axis is given the vertical axis view as its partner.
			if (axisView2 is IPolygonalAxisView)
			{
				(axisView2 as IPolygonalAxisView)._setOtherAxisView(axisView1);
			}
			var axisView = this._xAxisView();
			var yAxisView = this._yAxisView();
			// Both axes get the same start angle, sweep and inner radius. Sweep is converted from
			// degrees to radians, so 360 becomes 2π. The casts assume both axis views are radial.
			if (this._getAxisMode() == AxisMode.Radar || this._getAxisMode() == AxisMode.Radial)
			{
				var xRadialAxisView = (IRadialAxisView)axisView;
				var yRadialAxisView = (IRadialAxisView)yAxisView;
				xRadialAxisView._setStartAngleDegree(this._ownerView._startAngle());
				xRadialAxisView._sweep = this._ownerView._sweep() * Math.PI / 180.0;
				xRadialAxisView._innerRadius = this._ownerView._innerRadius();
				yRadialAxisView._setStartAngleDegree(this._ownerView._startAngle());
				yRadialAxisView._sweep = this._ownerView._sweep() * Math.PI / 180.0;
				yRadialAxisView._innerRadius = this._ownerView._innerRadius();
			}
			this._initAxisDomainPadding();
			var xMax = axisView != null ? axisView._scaleModel._maximum : null;
			var xMin = axisView != null ? axisView._scaleModel._minimum : null;
			var yMax = yAxisView != null ? yAxisView._scaleModel._maximum : null;
			var yMin = yAxisView != null ? yAxisView._scaleModel._minimum : null;
			this._clippingPointViews(xMin, xMax, yMin, yMax);
		}

		/// <summary>
		/// Each side of the x scale's domain padding is raised to the owner's minimum padding when
		/// that is larger. Example: scale [0.1, 0.5] with owner min 0.3 and max 0.2 becomes [0.3,
		/// 0.5]. A null padding leaves the scale untouched. The x axis must already be attached.
		/// </summary>
		protected void _initAxisDomainPadding()
		{
			var ax = this._xAxisView();
			var domainPadding = ax._scaleModel._getDomainPadding();
			if (domainPadding != null)
			{
				if (this._ownerView._xMinPadding() > domainPadding[0])
				{
					var v = this._ownerView;
					domainPadding[0] = v._xMinPadding();
				}
				if (this._ownerView._xMaxPadding() > domainPadding[1])
				{
					domainPadding[1] = this._ownerView._xMaxPadding();
				}
				ax._scaleModel._setDomainPadding(domainPadding);
			}
		}

		/// <summary>
		/// Sets valueIsOutOfAxesRange on every point of every series view; null bounds mean that
		/// side is unbounded.
		/// </summary>
		public void _clippingPointViews(double? xMin, double? xMax, double? yMin, double? yMax)
		{
			double? valueOnValidAxis = null;
			var seriesViews = this._getSeriesViews();
			foreach (var v in seriesViews)
			{
				var pointViews = v._getCartesianPointViews();
				if (pointViews != null)
				{
					foreach (var pointView in pointViews)
					{
						switch (pointView._getDataPointState())
						{
							case DataPointState.Default:
								valueOnValidAxis = this._getXScaleValue(pointView);
								// A NaN x, or an x beyond either bound, marks the point out of
								// range and skips the y check. A null x compares false against
								// both bounds.
								if (TypeScript.Functions.isNaN(valueOnValidAxis) || (valueOnValidAxis != null && xMax.HasValue && valueOnValidAxis > xMax) || (xMin.HasValue && valueOnValidAxis < xMin))
								{
									pointView.valueIsOutOfAxesRange = true;
									break;
								}
								pointView.valueIsOutOfAxesRange = this._isNumberAxisOutOfAxisRange(pointView._getYValues(true), yMin, yMax);
								break;

							// Disabled and filtered points are always reset to in range.
							case DataPointState.Disabled:
								this._setDataPointStateValueOutOfRange(pointView);
								break;

							case DataPointState.Filtered:
								this._setDataPointStateValueOutOfRange(pointView);
								break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns true on the first non-null value above the max or below the min; null values and
		/// null bounds are ignored. Example: values [null, 5, 12] with range 0–10 give true at 12.
		/// </summary>
		private bool _isNumberAxisOutOfAxisRange(List<double?> valuesOnValidAxis, double? rangeMin, double? rangeMax)
		{
			foreach (var v in valuesOnValidAxis)
			{
				if (v != null)
				{
					if (rangeMax != null)
					{
						if (v > rangeMax)
						{
							return true;
						}
					}
					if (rangeMin == null || v >= rangeMin)
					{
						continue;
					}
					return true;
				}
			}
			return false;
		}

		private void _setDataPointStateValueOutOfRange(ICartesianPointView pointView)
		{
			pointView.valueIsOutOfAxesRange = false;
		}

		public ICartesianGroupDataModel _getCartesianGroupDataModel()
		{
			return this._dataModel;
		}

		public ICartesianPlotView _getCartesianPlotView()
		{
			return (ICartesianPlotView)this._ownerView;
		}

		public int _getCartesianSeriesViewCount()
		{
			return this._getSeriesViews().Count;
		}

		public void _traverseCartesianSeriesView<TContext>(ITraverseViewCallBack<ICartesianSeriesView, TContext> callback, TContext context) where TContext : ITraverseContext
		{
			_TraverseViewUtility._traverseViewArray(callback, this._getSeriesViews(), context);
		}

		public bool _hasSelectedPointView()
		{
			var views = this._getSeriesViews();
			foreach (var view in views)
			{
				if (view._hasSelectedPointView())
				{
					return true;
				}
			}
			return false;
		}

		public List<ICartesianSeriesView> _getCartesianSeriesViews()
		{
			return this._getSeriesViews().asArray<ICartesianSeriesView>();
		}


		/// <summary>
		/// Maps a data pair to a point through the x and y scale models. It returns null if either
		/// input is null, or if either scaled value is null or NaN. The swap flag here comes from
		/// the plot config option rather than _isSwapedAxes.
		/// </summary>
		public IPoint _getDataPointAxisValue(double? dataPointXValue, double? dataPointYValue)
		{
			if (dataPointXValue == null || dataPointYValue == null)
			{
				return null;
			}
			var isSwaped = this._getCartesianPlotView()._getDefinition()._plotConfigOption.swapAxes;
			double? axisXValue, axisYValue;
			var xaxis = this._xAxisView();//Note:our x is axis is our radius
			var yaxis = this._yAxisView();//Note:our y is axis is our angle
			axisXValue = xaxis._scaleModel._value(dataPointXValue);
			axisYValue = yaxis._scaleModel._value(dataPointYValue);
			if (!TypeScript.Functions.isNaN(axisXValue) && axisXValue != null && axisYValue != null && !TypeScript.Functions.isNaN(axisYValue))
			{
				var r1 = _NativeExtension._toNonNullNumber(axisXValue, 0);
				var r2 = _NativeExtension._toNonNullNumber(axisYValue, 0);
				if (isSwaped)
				{
					// Exchanges the two scaled values, so r1 always holds the radius-side value
					// and r2 the angle-side value.
					double r3;
					double r4 = r2;
					r3 = r1;
					r1 = r4;
					r2 = r3;
				}
				// Polar conversion around the plot centre, with r1 as radius and r2 as angle in
				// radians: r1 = 10, r2 = 0, cx = 100, cy = 50 gives (110, 50).
				if (this._getAxisMode() == AxisMode.Radar || this._getAxisMode() == AxisMode.Radial)
				{
					var validDataPointXValue = Math.cos(r2) * r1 + this._cx();
					var validDataPointYValue = Math.sin(r2) * r1 + this._cy();
					return new _Point(validDataPointXValue, validDataPointYValue);
				}
				else
				{
					return new _Point(r1, r2);
				}
			}
			return null;
		}
	}
}
