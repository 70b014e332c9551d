/*
 * Computes and draws reference lines on a cartesian plot view. ___prepareOverlay runs first and
 * builds one value per group: either the option's fixed value or an aggregate over point values or
 * X-axis positions. It records the min and max of those values as the overlay's extent on the axis
 * the line marks. _layout then turns each value in ___values into a two-point segment through the
 * axis scales, or into a full circle for X lines on radial plots. _render draws the stored
 * segments and circles, so the calls must run in the order prepare, layout, render.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Drawing;
using DataVisualization.options;
using DataVisualization.models;


namespace DataVisualization
{
    internal class _CartesianReferenceLineOverlay : _Overlay
    {
        /// <summary>
        /// Each entry holds two screen x and two screen y coordinates for one segment; _layout
        /// fills it and _render draws it.
        /// </summary>
        private List<tXsYs> ___lines = new List<tXsYs>();
        /// <summary>
        /// Circles for X-axis lines on radial plots; every one spans 0 to 2π, so only the radius
        /// differs.
        /// </summary>
        private List<tStartangleEndangleRadius> ___circles = new List<tStartangleEndangleRadius>();
        /// <summary>
        /// One reference value per group, boxed because it holds either the option's fixed value or
        /// an aggregate result; _layout sends each through the axis scales.
        /// </summary>
        private List<object> ___values = new List<object>();
        public _CartesianReferenceLineOverlay(_PlotView plotview, IOverlayOption option): base(plotview,option)
        {
        }

        public override void ___prepareOverlay()
        {
            // Extents are reset to NaN and values cleared, so a pass that finds nothing leaves no
            // range or lines from an earlier pass.
            this.___maxx = double.NaN;
            this.___minx = double.NaN;
            this.___maxy = double.NaN;
            this.___miny = double.NaN;
            this.___values.Clear();
            var yvalues = new List<List<ICartesianPointModel>>();
            // If the option is not a reference line option, nothing is computed and the extents
            // stay NaN.
            var op = this.___option as _ReferenceLineOverlayOption;
            if(op!=null)
            {
                var detailLevel = op.detailLevel;
                // Without a fixed value, points are aggregated. Group detail gives one group and
                // one line per series; other levels pool all series into a single group and a
                // single line.
                if (op.value == null)
                {
                    if (detailLevel == DetailLevel.Group)
                    {
                        // Each series becomes its own group below, so Group detail yields one
                        // value per series; a plot that is not a _CartesianPlot adds no group.
                        var plot = this._plotview()._data() as _CartesianPlot;
                        if (plot != null)
                        {
                            foreach (var series in plot.seriesList)
                            {
                                var points = new List<ICartesianPointModel>();
                                points.AddRange(series.points.Select(i => (i as ICartesianPointModel)));
                                yvalues.Add(points);
                            }
                        }
                    }
                    else
                    {
                        var plot = this._plotview()._data();
                        var points = new List<ICartesianPointModel>();
                        var cartesianPlot = plot as _CartesianPlot;
                        if(cartesianPlot != null)
                        {
                            foreach (var series in cartesianPlot.seriesList)
                            {
                                foreach (var point in series.points)
                                {
                                    points.Add(point as ICartesianPointModel);
                                }
                            }
                            yvalues.Add(points);
                        }
                    }
                    foreach(var yvalue in yvalues)
                    {
                        var groupData = new List<double>();
                        // The data to aggregate depends on the axis and on swapAxes. Swapped X
                        // lines and unswapped Y lines use point values, and points with a null
                        // value are dropped. The other two cases map every point's dimension to an
                        // X-axis position.
                        if (this._plotview()._option().config.swapAxes)
                        {
                            if (op.axis == "X")
                            {
                                groupData = yvalue.Where(i => i.value != null).Select(i => i.value.Value).ToList();
                            }
                            else
                            {
                                // If the plot view is not a _CartesianPlotView, groupData stays
                                // empty and the aggregate runs over no data.
                                if (this.___plotview is _CartesianPlotView plot)
                                {
                                    groupData = yvalue.Select(i => plot._getAxisXValue(i.dimension)).ToList();
                                }
                            }
                        }
                        else
                        {
                            if (op.axis == "X")
                            {
                                if (this.___plotview is _CartesianPlotView plot)
                                {
                                    groupData = yvalue.Select(i => plot._getAxisXValue(i.dimension)).ToList();
                                }
                            }
                            else
                            {
                                groupData = yvalue.Where(i => i.value != null).Select(i => i.value.Value).ToList();
                            }
                        }
                        // A group adds exactly one value when its aggregate matches a listed case;
                        // any other aggregate adds nothing for that group.
                        switch (op.aggregate)
                        {
                            case ReferenceLineAggregate.Sum:
                                this.___values.Add(Statics.Sum(groupData));
                                break;
                            case ReferenceLineAggregate.Max:
                                this.___values.Add(Statics.Max(groupData));
                                break;
                            case ReferenceLineAggregate.Min:
                                this.___values.Add(Statics.Min(groupData));
                                break;
                            case ReferenceLineAggregate.Average:
                                this.___values.Add(Statics.Average(groupData));
                                break;
                            case ReferenceLineAggregate.Median:
                                this.___values.Add(Statics.Median(groupData));
                                break;
                            case ReferenceLineAggregate.Count:
                                this.___values.Add(Statics.Count(groupData));
                                break;
                        }
                    }
                }else
                {
                    // A fixed value gives a single line whatever the detail level or number of
                    // series.
                    this.___values.Add(op.value);
                }

                // Extents stay NaN when the list is empty, which happens when no group was
                // produced, for example when the plot is not cartesian.
                if (this.___values.Count == 0)
                {
                    return;
                }
                // The extent goes on the axis the line marks after swapping. For example, values 3
                // and 7 for an unswapped Y line give miny 3 and maxy 7 and leave the x extents
                // NaN. With swapAxes the same values would set the x extents instead.
                if (this._plotview()._option().config.swapAxes)
                {
                    if(op.axis == "X")
                    {
                        this.___maxy = (double)(this.___values.Max());
                        this.___miny = (double)(this.___values.Min());
                    }else
                    {
                        this.___maxx = (double)(this.___values.Max());
                        this.___minx = (double)(this.___values.Min());
                    }
                }else
                {
                    if (op.axis == "X")
                    {
                        this.___maxx = (double)(this.___values.Max());
                        this.___minx = (double)(this.___values.Min());
                    }
                    else
                    {
                        this.___maxy = (double)(this.___values.Max());
                        this.___miny = (double)(this.___values.Min());
                    }
                }
            }
        }

        public override void _layout(IRender engine, RectangleF rectangle)
        {
            // Geometry is rebuilt on every layout from the values prepared earlier, so a resize
            // never draws old coordinates.
            this.___lines.Clear();
            this.___circles.Clear();
            // For a non-cartesian view or another option type, both lists stay empty and render
            // draws nothing.
            if (this.___plotview is _CartesianPlotView plot)
            {
                if (this.___option is _ReferenceLineOverlayOption op)
                {
                    var xAxis = plot._getAxisX()._scale();
                    var yAxis = plot._getAxisY()._scale();
                    foreach (var y in this.___values)
                    {
                        tXsYs line = new tXsYs { xs = new List<double>(), ys = new List<double>() };
                        if (op.axis == "X")
                        {
                            if (this.___plotview._option().config.radial)
                            {
                                var cx = plot._cx();
                                var cy = plot._cy();
                                var circle = new tStartangleEndangleRadius { startangle = 0, endangle = 0, radius = 0 };
                                circle.startangle = 0;
                                circle.endangle = 2 * Math.PI;
                                // The X scale output is used directly as the radius, so the circle
                                // passes through every point at that X value around the centre.
                                circle.radius = (double)xAxis.value(y);
                                this.___circles.Add(circle);
                            }
                            else
                            {
                                // A vertical segment: the same screen x twice, with y running from
                                // the Y axis's max to its min.
                                line.xs.Add((double)xAxis.value(y));
                                line.xs.Add(line.xs[0]);
                                line.ys.Add((double)yAxis.value(yAxis.max));
                                line.ys.Add((double)yAxis.value(yAxis.min));
                            }
                        }
                        else
                        {
                            if (this.___plotview._option().config.radial)
                            {
                                var cx = plot._cx();
                                var cy = plot._cy();
                                // On a radial plot the X scale gives radii and the Y scale gives
                                // an angle in radians. Each end becomes (cx + r·cos θ, cy + r·sin
                                // θ). With θ = 0, radii 100 and 0 and centre (50,50), the segment
                                // runs from (150,50) to (50,50).
                                line.xs.Add((double)xAxis.value(xAxis.max));
                                line.ys.Add((Math.Sin((double)yAxis.value(y)) * line.xs[0]) + cy);
                                line.xs.Add((double)xAxis.value(xAxis.min));
                                line.ys.Add((Math.Sin((double)yAxis.value(y)) * line.xs[1]) + cy);

                                // The x coordinates are overwritten only after both y values are
                                // computed, because the y formula reads the radius still held in
                                // xs.
                                line.xs[0] = (Math.Cos((double)yAxis.value(y)) * line.xs[0]) + cx;
                                line.xs[1] = (Math.Cos((double)yAxis.value(y)) * line.xs[1]) + cx;
                            }
                            else
                            {
                                // A horizontal segment across the full X range at the value's
                                // screen y.
                                line.xs.Add((double)xAxis.value(xAxis.max));
                                line.xs.Add((double)xAxis.value(xAxis.min));
                                line.ys.Add((double)yAxis.value(y));
                                line.ys.Add((double)yAxis.value(y));
                            }
                        }
                        // A line is added for every value, including an empty one when a circle
                        // was built instead; render skips those.
                        this.___lines.Add(line);
                    }
                }
            }
        }


        /// <summary>
        /// Default stroke for reference lines: the colour provider's first colour, width 1, no dash
        /// pattern.
        /// </summary>
        protected _LineStyleOption _defaultStyle(_CartesianPlotView plotview)
        {
            return new _LineStyleOption
            {
                opacity = Double.NaN,
                stroke = plotview._plotAreaView()._dvView()._colorProvider().getColor(0),
                strokeWidth = 1,
                strokeDasharray = null
            };
        }

        public override void _render(_RenderContext context)
        {
            var engine = context._render();
            // The transform pair limits the style changes below to this overlay's drawing.
            engine.beginTransform();
            if (this.___plotview is _CartesianPlotView plot)
            {
                Utils._applyStyle(engine, this._defaultStyle(plot));
                // The option style is applied after the default, so its set properties are applied
                // last.
                if (this.___option.style != null)
                {
                    Utils._applyStyle(engine, this.___option.style);
                }
                foreach (var line in this.___lines)
                {
                    // Skips the empty lines left for radial X values, whose geometry is held in
                    // ___circles.
                    if (line.xs.Count >= 2 && line.ys.Count >= 2)
                    {
                        engine.drawLine(line.xs[0], line.ys[0], line.xs[1], line.ys[1], "", null);
                    }
                }
                var groupName = Utils.___Constant_Core_Line_ClassName;
                foreach (var circle in this.___circles)
                {
                    var cx = plot._cx();
                    var cy = plot._cy();
                    // Each circle is drawn as a pie segment around the current plot centre,
                    // sweeping endangle − startangle (2π), with fill "none" so only its outline
                    // shows.
                    engine.drawPieSegment(cx, cy, circle.radius, circle.startangle, circle.endangle - circle.startangle, groupName, new _DataPointStyleOption { fill = "none" }, "");
                }
            }
            engine.restoreTransform();
        }
    }

}
