/*
 * Groups the unfiltered series of a cartesian plot into buckets that share a value definition, a
 * detail definition and a group view. Buckets whose detail definition is a stack group then get
 * cumulative display values per x index. Other buckets are passed to clustering. _layout resets
 * each point's layout before it assigns positions. _percentagewise reuses the same grouping and
 * reads the display values already set, for example by _stack, rescaling them into fractions of
 * each x index's total. The class also acts as its own builder and query target.
 */
using System;
using System.Collections.Generic;
using static GrapeCity.DataVisualization.Chart._SeriesTargetElementAction;
using GrapeCity.DataVisualization.TypeScript;
using Math = GrapeCity.DataVisualization.TypeScript.Math;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Holds the series that share one value definition, one detail definition and one group view,
    /// so they are laid out together as a unit.
    /// </summary>
    internal class ValueSeriesGroupView
    {
        public IValueEncodingDefinition _valueEncodingDefinition;
        public ISingleDataFieldDetailEncodingDefinition _singleDataFieldDetailEncodingDefinition;
        public List<ICartesianSeriesView> _seriesViews;
        public ICartesianGroupView _cartesianGroupView;

        public ValueSeriesGroupView(IValueEncodingDefinition valueEncodingDefinition, ISingleDataFieldDetailEncodingDefinition singleDataFieldDetailEncodingDefinition, List<ICartesianSeriesView> seriesViews, ICartesianGroupView cartesianGroupView)
        {
            this._valueEncodingDefinition = valueEncodingDefinition;
            this._singleDataFieldDetailEncodingDefinition = singleDataFieldDetailEncodingDefinition;
            this._seriesViews = seriesViews;
            this._cartesianGroupView = cartesianGroupView;
        }
    }

    public class _CartesianPlotLayout : ICartesianPlotLayout, IQueryInterface, ICartesianPlotLayoutBuilder
    {
        /// <summary>
        /// Walks each group view and its series and adds each series to the bucket whose three keys
        /// match, creating a bucket the first time a key set appears; buckets keep the order in
        /// which their first series was seen. Example: two series with the same value definition
        /// and a null detail in one group share a bucket, while the same pair in another group view
        /// gets its own bucket.
        /// </summary>
        List<ValueSeriesGroupView> _getValueSeriesGroupViews(ICartesianPlotView plotView)
        {
            var valueSeriesGroupViews = new List<ValueSeriesGroupView>();
            plotView._traverseCartesianGroupView(delegate (ICartesianGroupView groupView, ITraverseContext traverseContext){

                groupView._traverseCartesianSeriesView(delegate (ICartesianSeriesView seriesView, ITraverseContext seriesTraverseContext){

                    // Filtered series join no bucket, so no later layout or percentage step ever
                    // touches their points.
                    if (seriesView._isFiltered())
                    {
                        return;
                    }

                    var valueDefinition = seriesView._getCartesianSeriesDataModel()._valueDefinition();
                    var detailValue = seriesView._getCartesianSeriesDataModel()._detailValue();

                    // A series without a detail value uses null as its detail key, so all such
                    // series of one group view with the same value definition share a bucket.
                    var detailDefinition = detailValue == null ? null : detailValue._definition();

                    var matchingGroupViews = valueSeriesGroupViews.filter(delegate (ValueSeriesGroupView t) {
                        // The keys are interface-typed, so == compares them by reference, not by
                        // content.
                        return t._valueEncodingDefinition == valueDefinition && t._singleDataFieldDetailEncodingDefinition == detailDefinition && t._cartesianGroupView == groupView;
                    });

                    ValueSeriesGroupView valueSeriesGroupView;
                    if (matchingGroupViews.Count == 0)
                    {
                        var seriesViews = new List<ICartesianSeriesView>();
                        valueSeriesGroupView = new ValueSeriesGroupView(valueDefinition, detailDefinition, seriesViews, groupView);
                        valueSeriesGroupViews.push(valueSeriesGroupView);
                    }
                    else
                    {
                        // At most one bucket can match, because a bucket is created only when none
                        // matched before.
                        valueSeriesGroupView = matchingGroupViews.get(0);
                    }

                    valueSeriesGroupView._seriesViews.push(seriesView);
                }, null);
            }, null);

            return valueSeriesGroupViews;
        }

        /// <summary>
        /// Points are reset per bucket before stacking, so running sums start fresh and values from
        /// an earlier pass do not carry over.
        /// </summary>
        public virtual void _layout(ICartesianPlotView plotView)
        {
            var valueSeriesGroupViews = _getValueSeriesGroupViews(plotView);

            foreach (var valueSeriesGroupView in valueSeriesGroupViews)
            {
                foreach (var seriesView in valueSeriesGroupView._seriesViews)
                {
                    foreach (var pointView in seriesView._getCartesianPointViews())
                    {
                        pointView._resetLayout();
                    }
                }

                if (valueSeriesGroupView._singleDataFieldDetailEncodingDefinition != null)
                {
                    // Only a stack-group detail definition stacks; any other detail definition,
                    // and a missing one, both go to clustering.
                    if (valueSeriesGroupView._singleDataFieldDetailEncodingDefinition is IStackGroupDetailEncodingDefintion)
                    {
                        _stack(valueSeriesGroupView._seriesViews, ValuePositionSetter.Stack, ValuePositionSetter.PreviousStack);
                    }
                    else
                    {
                        _cluster(valueSeriesGroupView._seriesViews, ValuePositionSetter.Cluster, ValuePositionSetter.PreviousStack);
                    }
                }
                else
                {
                    _cluster(valueSeriesGroupView._seriesViews, ValuePositionSetter.Cluster, ValuePositionSetter.PreviousStack);
                }
            }
        }
        protected virtual void _cluster(List<ICartesianSeriesView> seriesViews, string cluster, string previous)
        {
        }

        /// <summary>
        /// Keeps a running total per x index across the series in list order. Each point's display
        /// value becomes the sum up to and including its series, and its previous value becomes the
        /// sum before it. Example: values 3, 5 and null at one x index give display values 3, 8 and
        /// 8, with previous values null, 3 and 8.
        /// </summary>
        protected virtual void _stack(List<ICartesianSeriesView> seriesViews, string stack, string previous)
        {
            var valueSumMap = new _Map<double?, double?>();
            foreach (var seriesView in seriesViews)
            {
                foreach (var pointView in seriesView._filterPointViews())
                {
                    var xValue = pointView._getXValueIndex();
                    // This is read before the current point is added, so it is the base of this
                    // point's segment; it is null for the first point at an x index.
                    var previousValue = valueSumMap._get(xValue);

                    var displayValue = pointView._value();
                    if (!displayValue.HasValue)
                    {
                        // A missing value counts as zero, so the point sits on top of the stack
                        // without raising it.
                        displayValue = 0;
                    }

                    if (pointView._isRangePointView())
                    {
                        // A range point that opens a stack gets a base of 0 instead of null.
                        if (!previousValue.HasValue)
                        {
                            previousValue = 0;
                        }
                    }

                    pointView._setPreviousDisplayValue(previousValue);

                    if (!valueSumMap._get(xValue).HasValue)
                    {
                        valueSumMap._set(xValue, displayValue);
                    }
                    else
                    {
                        valueSumMap._set(xValue, (double)valueSumMap._get(xValue) + (double)displayValue);
                    }

                    pointView._setDisplayValue(valueSumMap._get(xValue));
                }
            }
        }

        /// <summary>
        /// Does not reset points first, so the result depends on the display values that the last
        /// layout pass left behind.
        /// </summary>
        public void _percentagewise(ICartesianPlotView plotView)
        {
            var valueSeriesGroupViews = _getValueSeriesGroupViews(plotView);

            foreach (var valueSeriesGroupView in valueSeriesGroupViews)
            {
                _percentage(valueSeriesGroupView._seriesViews, "percentage", "previous");
            }
        }

        /// <summary>
        /// Works in two passes: the first sums, per x index, the absolute height of each point
        /// (display minus previous), and the second divides each point's display and previous
        /// values by that sum. Example: stacked points 3 (previous null) and 8 (previous 3) have
        /// heights 3 and 5, a total of 8, so their display values become 0.375 and 1.0 and the
        /// second point's previous becomes 0.375.
        /// </summary>
        protected virtual void _percentage(List<ICartesianSeriesView> seriesViews, string percentage, string previous)
        {
            double? xValueIndex;
            var valueSumMap = new _Map<double?, double?>();

            // Gets the sum of the specified group.
            foreach (var seriesView in seriesViews)
            {
                foreach (var pointView in seriesView._filterPointViews())
                {
                    xValueIndex = pointView._getXValueIndex();
                    var displayValue = 0d;
                    var previousValue = 0d;
                    var stackValue = pointView._getDisplayValue();
                    if (stackValue != null)
                    {
                        if (stackValue.value != null)
                        {
                            displayValue = stackValue.value.Value;
                        }

                        if (stackValue.previous != null)
                        {
                            previousValue = stackValue.previous.Value;
                        }
                    }

                    // The absolute value keeps negative segments from cancelling positive ones in
                    // the total.
                    var v = Math.abs(displayValue - previousValue);
                    var sum = valueSumMap._get(xValueIndex);
                    valueSumMap._set(xValueIndex, sum != null ? sum + v : v);
                }
            }

            // Distributes percentage values.
            foreach (var seriesView in seriesViews)
            {
                foreach (var pointView in seriesView._filterPointViews())
                {
                    xValueIndex = pointView._getXValueIndex();
                    var maxValue = valueSumMap._get(xValueIndex);
                    // A missing or zero total leaves the points' values unchanged and avoids a
                    // division by zero.
                    if (maxValue != null && maxValue != 0)
                    {
                        var displayValue = 0d;
                        var stackValue = pointView._getDisplayValue();
                        if (stackValue != null)
                        {
                            if (stackValue.value != null)
                            {
                                displayValue = stackValue.value.Value;
                            }

                            // Only a previous value that was set is rescaled; a null previous
                            // stays null.
                            if (stackValue.previous != null)
                            {
                                var previousValue = stackValue.previous.Value;
                                pointView._setPreviousDisplayValue(previousValue / maxValue.Value);
                            }
                        }

                        pointView._setDisplayValue(displayValue / maxValue.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Returns itself as the layout, or null for a null plot view; the plugin options play no
        /// part.
        /// </summary>
        public virtual ICartesianPlotLayout buildPlotLayout(ICartesianPlotView plotView, List<GrapeCity.DataVisualization.Options.IConfigPluginOption> pluginOptions)
        {
            return plotView != null ? this : null;
        }

        public IQueryInterface queryInterface(string name)
        {
            // Answers only to the layout and layout-builder interface names and returns null for
            // any other name.
            if (name == Interfaces.ICartesianPlotLayout || name == Interfaces.ICartesianPlotLayoutBuilder)
            {
                return this;
            }

            return null;
        }
    }
}
