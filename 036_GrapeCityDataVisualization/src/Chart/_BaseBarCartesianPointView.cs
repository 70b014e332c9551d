/*
 * Provides the shared behavior of a bar-shaped cartesian data point: it decides whether the bar
 * grows below its base line, picks the matching style, computes the x and y extents the bar covers
 * in data values, builds tracker lines along the bar's edges, and hit tests and draws the bar.
 * Drawing and the first containment test go through a DisplayablePipeLine created over this view
 * in the constructor, which other code can reach by name through queryInterface. The x extent
 * comes from the bar's position in its cluster and the plot's bar width. The y extent runs from
 * the previous stacked value, or the plot base line, to the displayed value, and _isAlternate
 * feeds both style selection and tracker placement.
 */
using GrapeCity.DataVisualization.Options;
using static GrapeCity.DataVisualization.TypeScript.Functions;
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace GrapeCity.DataVisualization.Chart
{
public abstract class _BaseBarCartesianPointView<TDataModel> : _BaseCartesianPointView<ICartesianSeriesView,TDataModel>,IBarCartesianPointView,IDisplayable
    where TDataModel : ICartesianPointDataModel
{
    /// <summary>
    /// Owned by this view; _hitTest asks it first, and _drawView flushes it inside a begin/restore
    /// transform pair.
    /// </summary>
    private readonly DisplayablePipeLine _displayablePipeline;

    /// <summary>
    /// A bar point view; it draws and hit tests itself through its own pipeline.
    /// </summary>
    protected _BaseBarCartesianPointView(ICartesianSeriesView ownerView, TDataModel data, int index, IPointStyleBuilder pointStyleBuilder = null)
        : base(ownerView, data, index, pointStyleBuilder)
    {
        _displayablePipeline = new DisplayablePipeLine(this);
    }

    /// <summary>
    /// Only the exact name "displayablePipeline" returns the private pipeline; every other name
    /// goes to the base lookup.
    /// </summary>
    public override IQueryInterface queryInterface(string name)
    {
        if (name == "displayablePipeline")
        {
            return _displayablePipeline;
        }
        return base.queryInterface(name);
    }

    public bool _isAlternate()
    {
        // The cast plot view is read only when the point has no previous stacked value.
        IBarCartesianPlotView plotView = ((object)_getPlotView()) as IBarCartesianPlotView;
        INumberStackValue displayValue = _getDisplayValue();
        double? value = null, baseLine = null;
        if (displayValue != null)
        {
            value = displayValue.value;
            if (displayValue.previous.HasValue)
            {
                baseLine = displayValue.previous;
            }
            else
            {
                baseLine = (double?)(plotView._getBaseLineValue());
            }
            if (value == null)
            {
                return false;
            }
            // A lifted comparison with a null side evaluates to false, so a null base line also
            // yields false.
            if (value < baseLine)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The alternate style applies only when one is configured and the bar is alternate; in every
    /// other case the regular style is returned.
    /// </summary>
    GrapeCity.DataVisualization.Options.IDataPointStyleOption _getStyleOption()
    {
        if(_getDefinition()._plotConfigOption.altStyle != null)
        {
            if(_isAlternate())
            {
                return _getDefinition()._plotConfigOption.altStyle;
            }
        }
        return _getDefinition()._plotConfigOption.style;
    }
    /// <summary>
    /// The chosen point style option seeds the model, and the series-level style is then merged
    /// into it.
    /// </summary>
    protected override _DataPointStyleOptionModel _createStyleModel()
    {
        var element = new _DataPointStyleOptionModel(_getStyleOption());
        var seriesData = _getCartesianSeriesView()._getCartesianSeriesDataModel();
        _DataPointStyleOptionExtension._mergeToInternalDataPointStyleOption(element, seriesData._seriesStyle());
        return element;
    }

    /// <summary>
    /// Does nothing at this level; derived views may override it, and _contains likewise reports no
    /// containment here.
    /// </summary>
    virtual public void _draw(IRender render,IRenderContext context)
    {
    }

    virtual public bool _contains(IPoint point)
    {
        return false;
    }

    /// <summary>
    /// Gathers trackers for each configured tracker option in option order, skipping options that
    /// yield null or an empty list.
    /// </summary>
    public override List<ITracker> _tracker()
    {
        var trackerViews = new List<ITracker>();
        foreach (ITrackerOption tracker in this._getDefinition()._plotConfigOption.trackers)
        {
            List<ITracker> list = this._getTrackersWithOption(tracker);
            if (list != null && list.Count > 0)
            {
                list.forEach(s =>
                    trackerViews.push(s)
                );
            }
        }

        return trackerViews;
    }

    /// <summary>
    /// Horizontal trackers on a line-type x axis are built here from the bar rectangle and the axis
    /// plot rectangle. Other options, other axes, or data models of other kinds fall back to the
    /// base tracker.
    /// </summary>
    virtual protected List<ITracker> _getTrackersWithOption(ITrackerOption option)
    {
        IRectangle rectangle = _getRectangle();

        if (option.type == TrackerType.horizontal)
        {
            IAxisView xAxis = this._getCartesianGroupView()._xAxisView();
            if (xAxis is ILineAxisView)
            {
                ILineAxisView lineAxisView = xAxis as ILineAxisView;

                if (_data is IXyValuePointDataModel)
                {
                    // For a bar above its base line, the line runs across the whole plot at the
                    // bar's value end: the top edge, or the right edge when the axes are swapped.
                    if (!this._isAlternate())
                    {
                        _Point begin = new _Point(0, 0);
                        _Point end = new _Point(0, 0);
                        if (_isSwapedAxes())
                        {
                            double right = rectangle.right;
                            begin = new _Point(right, lineAxisView._plotRect().top);
                            end = new _Point(right, lineAxisView._plotRect().bottom);
                        }
                        else
                        {
                            double top = rectangle.top;
                            begin = new _Point(lineAxisView._plotRect().left, top);
                            end = new _Point(lineAxisView._plotRect().right, top);
                        }
                        return new List<ITracker> { new _CartesianTrackLine(option,begin,end,rectangle )};
                    }
                    else if (this._isAlternate())
                    {
                        _Point begin = new _Point(0, 0);
                        _Point end = new _Point(0, 0);
                        if (_isSwapedAxes())
                        {
                            double left = rectangle.left;
                            begin = new _Point(left, lineAxisView._plotRect().top);
                            end = new _Point(left, lineAxisView._plotRect().bottom);
                        }
                        else
                        {
                            double bottom = rectangle.bottom;
                            begin = new _Point(lineAxisView._plotRect().left, bottom);
                            end = new _Point(lineAxisView._plotRect().right, bottom);
                        }
                        return new List<ITracker> { new _CartesianTrackLine(option, begin, end, rectangle)};
                    }
                    else
                    {
                        _Point begin = new _Point(0, 0);
                        _Point end = new _Point(0, 0);
                        if (_isSwapedAxes())
                        {
                            double right = rectangle.right;
                            begin = new _Point(right, lineAxisView._plotRect().top);
                            end = new _Point(right, lineAxisView._plotRect().bottom);
                        }
                        else
                        {
                            double top = rectangle.top;
                            begin = new _Point(lineAxisView._plotRect().left, top);
                            end = new _Point(lineAxisView._plotRect().right, top);
                        }
                        return new List<ITracker> { new _CartesianTrackLine(option, begin, end, rectangle)};

                    }
                }
                else if (_data is IRangeValuePointDataModel)
                {
                    _Point begin = new _Point(0,0);
                    double left = 0;
                    _Point end = new _Point(0, 0);
                    _Point begin1 = new _Point(0, 0);
                    _Point end1 = new _Point(0, 0);

                    IRectangle rect = null,rect1=null;

                    if (_isSwapedAxes())
                    {
                        // With swapped axes the slices are width/16 wide from the bar's left side:
                        // rect1 first, then rect just to its right. rect pairs with the right-edge
                        // line and rect1 with the left-edge line.
                        rect1 = new _Rectangle(rectangle.left, rectangle.top, rectangle.width / 16, rectangle.height);

                        rect = new _Rectangle(rectangle.left + rectangle.width / 16, rectangle.top, rectangle.width / 16, rectangle.height);
                        double right = rectangle.right;
                        left = rectangle.left;

                        begin = new _Point(right, lineAxisView._plotRect().top);
                        end = new _Point(right, lineAxisView._plotRect().bottom);

                        begin1 = new _Point(left, lineAxisView._plotRect().top);
                        end1 = new _Point(left, lineAxisView._plotRect().bottom);

                        return new List<ITracker> { new _CartesianTrackLine(option, begin, end, rect), new _CartesianTrackLine(option, begin1, end1, rect1)};



                    }
                    else
                    {
                        // Example: a bar 160 high with top 40 gives rect spanning y 40–50, paired
                        // with the top-edge line, and rect1 spanning 50–60, paired with the
                        // bottom-edge line.
                        rect = new _Rectangle(rectangle.left, rectangle.top, rectangle.width, rectangle.height / 16);
                        double top = rectangle.top;
                        rect1 = new _Rectangle(rectangle.left, rectangle.top+ rectangle.height / 16, rectangle.width, rectangle.height / 16);
                        double bottom1 = rectangle.bottom;

                        begin = new _Point(lineAxisView._plotRect().left, top);
                        end = new _Point(lineAxisView._plotRect().right, top);


                        begin1 = new _Point(lineAxisView._plotRect().left, bottom1);
                        end1 = new _Point(lineAxisView._plotRect().right, bottom1);

                        return new List<ITracker> { new _CartesianTrackLine(option, begin, end, rect), new _CartesianTrackLine(option, begin1, end1, rect1)};
                    }



                    
                }
            }

        }
        // The base tracker is wrapped in a one-element list; a null result means no tracker for
        // this option, and _tracker skips it.
        if(base._getTrackerWithOption(option)!= null)
        {
            return new List<ITracker> { base._getTrackerWithOption(option)};
        }
        
        return null;
    }

    /// <summary>
    /// Only points on the current z level are tested. The pipeline's containment is tried first. If
    /// it misses, the bar rectangle is tried, except for funnel point views, which use the pipeline
    /// alone. A non-null prediction can reject either hit by returning false.
    /// </summary>
    public override HitTestResult _hitTest(IPoint point,int currentZLevel,IPrediction<HitTestResult> prediction)
    {
        if (_zLevel!= currentZLevel)
        {
            return null;
        }

        if (_displayablePipeline.contains(point))
        {
            HitTestResult i = new HitTestResult(point, this, this, ElementType.dataPoint, null);
            if(prediction != null)
            {
                if(prediction != null)
                {
                    if (!prediction.predicate(i))
                    {
                        return null;
                    }
                }
                
            }
            return i;
        }
        else
        {
            if (this is IFunnelCartesianPointView)
            {
                return null;
            }
            IRectangle rectangle = _getRectangle();
            if(rectangle !=null && rectangle.contains(point))
            {
                HitTestResult result =new HitTestResult(point, this, this, ElementType.dataPoint, null);

                if(prediction != null)
                {
                    if (prediction != null)
                    {
                        if (!prediction.predicate(result))
                        {
                            return null;
                        }
                    }
                }

                return result;
            }
        }

        return null;
    }

    /// <summary>
    /// Bars never report themselves as cut off.
    /// </summary>
    public bool _cutOff()
    {
        return false;
    }

    /// <summary>
    /// The default bar width comes from the bar plot. _getXDomainValues uses it when the cluster
    /// width is NaN or null.
    /// </summary>
    protected virtual double _getBarWidth()
    {
        var plot = ((object)_getPlotView()) as IBarCartesianPlotView;
        return plot._barWidth();
    }

    /// <summary>
    /// Returns the x extent in data values, centered on the group's scale value for this point and
    /// shifted by the bar's slot in its cluster. widthRate scales the width symmetrically. When no
    /// width is available, or a log axis gives no offset, the initial domain with min and max both
    /// 2 is returned.
    /// </summary>
    virtual public IDataDomain _getXDomainValues(double? widthRate = default(double?))
    {
        var groupView = _getCartesianGroupView();
        var cartesianSeriesDataModel = _getCartesianSeriesView()._getCartesianSeriesDataModel();

        var offset = groupView._getXScaleValue(this);
        IDataDomain domain = new _DataDomain(new double?(2),new double?(2));

        var plot = ((object)groupView._getCartesianPlotView()) as IBarCartesianPlotView;
        var barExtension = _BarExtension._barExtension(plot._cartesianCoordinateSystemView());

        var barView = this._getCartesianSeriesView() as _BarCartesianSeriesView;
        var cluster = barView._getCluster();
        var barWidth = plot.__getClusterWidth(cartesianSeriesDataModel);

        if (isNaN(barWidth) || barWidth == null)
        {
            barWidth = _getBarWidth();
        }
        var w = plot._getWidth(barExtension._clusterCount(cluster), barWidth.Value);

        if (w == null)
        {
            return domain;
        }

        var barIndex = barView._getBarIndexInCluster();
        var clusterCount = barExtension._clusterCount(cluster);
        var left = 0d;
        // With a single cluster member, left stays 0 and the bar is centered on the offset.
        if (clusterCount > 1)
        {
            var minDistance = plot._minDistanceInDimensionValues();
            if (minDistance == null)
            {
                minDistance = (double?)1;
            }

            // Example: minDistance 1, barWidth 0.8, w 0.2, 3 bars: size 0.2, gap d 0.1, interval
            // -0.3. Bar indices 0, 1, 2 give left -0.3, 0, 0.3, so the outer edges land at ±0.4,
            // which is half of minDistance*barWidth.
            var size = (minDistance * barWidth) - (w * clusterCount);
            var d = (double)size / (clusterCount - 1);
            var interval = (w - (minDistance * barWidth)) * 0.5;

            left = (double)(interval + (w + d) * barIndex);
        }

        if (offset == null && groupView._xAxisView()._scaleModel._scale is ILogAxisScale)
        {
            return domain;
        }
        if (widthRate == null)
        {
            // Example: offset 5, left 0, w 0.6 gives 4.7 to 5.3; with widthRate 0.5 it gives 4.85
            // to 5.15.
            domain._min = offset + left - (w * 0.5);
            domain._max = offset + left + (w * 0.5);
        }
        else
        {
            domain._min = offset + left - (w * widthRate * 0.5);
            domain._max = offset + left + (w * widthRate * 0.5);
        }
        return domain;
    }

    /// <summary>
    /// True when the y extent starts exactly at the plot base line, as for an unstacked bar or one
    /// stacked on a previous value equal to the base line.
    /// </summary>
    virtual public bool _isBaseLinePoint()
    {
        IDataDomain yDomainValues = this._getYDomainValues();
        ICartesianPlotView pv = this._getCartesianPlotView();
        double? min = yDomainValues._min;
        if (min == pv._getBaseLineValue())
        {
            return true;
        }
        return false;
    }

    virtual public IDataDomain _getYDomainValues()
    {
        INumberStackValue displayValue = this._getDisplayValue();
        double? value = null, baseLine = null;
        ICartesianPlotView pv = this._getCartesianGroupView()._getCartesianPlotView();
        if (displayValue != null)
        {
            value = displayValue.value;
            if (displayValue.previous.HasValue && !isNaN(displayValue.previous))
            {
                baseLine = displayValue.previous;
            }
            else
            {
                baseLine = (double?)(pv._getBaseLineValue());
            }
        }

        return new _DataDomain(baseLine, value);
    }

    /// <summary>
    /// The pipeline draws between beginTransform and restoreTransform, so the transform is restored
    /// before styling. The computed style is then cleared and reapplied, followed by the external
    /// data point style.
    /// </summary>
    override protected void _drawView(IRender render,IRenderContext context)
    {
        render.beginTransform();
        _displayablePipeline._flush(render, context);
        render.restoreTransform();
        IStyle style = _calculateStyle(context);
        _StyleUtility._clearStyle(render);
        _StyleUtility._applyStyle(render, style);
        _applyDataPointExternalStyle(render);
    }

    /// <summary>
    /// Bar points never show a symbol.
    /// </summary>
    public override bool showSymbol()
    {
        return false;
    }
}
}
