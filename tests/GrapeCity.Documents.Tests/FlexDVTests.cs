using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using DataVisualization;
using DataVisualization.RenderEngine;
using DataVisualization.options;
using Xunit;

namespace GrapeCity.Documents.Tests
{
    public class FlexDVTests
    {
        // The render engine a FlexDV caller hands in: draws on a bitmap through System.Drawing.
        private sealed class BitmapEngine : IRenderEngine, IDisposable
        {
            public readonly Bitmap Bitmap;
            private readonly Graphics _g;
            private readonly Stack<GraphicsState> _states = new Stack<GraphicsState>();
            public readonly List<RectangleF> Bars = new List<RectangleF>();
            public readonly List<string> Strings = new List<string>();
            public readonly List<PointF[]> Lines = new List<PointF[]>();

            public BitmapEngine(int width, int height)
            {
                Bitmap = new Bitmap(width, height);
                _g = Graphics.FromImage(Bitmap);
                _g.Clear(Color.White);
            }

            public RenderContext Context { get; } = new RenderContext { Opacity = 1, FontFamily = "DejaVu Sans", FontSize = 12 };
            public void BeginRender() { }
            public void EndRender() { }
            public void SetViewportSize(float width, float height) { }
            public void AddClipRect(RectangleF clipRect, string clipPath) => _g.SetClip(clipRect, CombineMode.Intersect);
            public void StartGroup(string className, string clipPath) => _states.Push(_g.Save());
            public void EndGroup() { if (_states.Count > 0) _g.Restore(_states.Pop()); }
            private void Shape(GraphicsPath path)
            {
                if (Context.Fill.HasValue) using (var b = new SolidBrush(Context.Fill.Value)) _g.FillPath(b, path);
                if (Context.Stroke.HasValue && Context.StrokeWidth > 0) using (var p = new Pen(Context.Stroke.Value, Context.StrokeWidth)) _g.DrawPath(p, path);
            }
            private void Shape(Action<GraphicsPath> build) { using (var path = new GraphicsPath()) { build(path); Shape(path); } }
            public void DrawEllipse(float cx, float cy, float rx, float ry) => Shape(p => p.AddEllipse(cx - rx, cy - ry, 2 * rx, 2 * ry));
            public void DrawRect(float x, float y, float w, float h)
            {
                if (Context.Fill.HasValue) Bars.Add(new RectangleF(x, y, w, h));
                Shape(p => p.AddRectangle(new RectangleF(x, y, w, h)));
            }
            public void DrawLine(float x1, float y1, float x2, float y2) => Shape(p => p.AddLine(x1, y1, x2, y2));
            public void DrawLines(PointF[] points) { Lines.Add(points); Shape(p => p.AddLines(points)); }
            public void DrawSplines(PointF[] points) => Shape(p => p.AddCurve(points));
            public void DrawPolygon(PointF[] points) => Shape(p => p.AddPolygon(points));
            public void DrawPieSegment(float cx, float cy, float radius, float startAngle, float sweepAngle) => Shape(p => p.AddPie(cx - radius, cy - radius, 2 * radius, 2 * radius, startAngle, sweepAngle));
            public void DrawDonutSegment(float cx, float cy, float radius, float innerRadius, float startAngle, float sweepAngle) => DrawPieSegment(cx, cy, radius, startAngle, sweepAngle);
            public void DrawString(string text, Point pt) => DrawStringRotated(text, pt, pt, 0);
            public void DrawStringRotated(string text, PointF pt, PointF center, float angle)
            {
                Strings.Add(text);
                using (var f = new Font(Context.FontFamily ?? "DejaVu Sans", Context.FontSize > 0 ? Context.FontSize : 12, GraphicsUnit.Pixel))
                using (var b = new SolidBrush(Context.TextFill ?? Color.Black))
                    _g.DrawString(text, f, b, pt);
            }
            public void DrawImage(string imageHref, float x, float y, float w, float h) { }
            public SizeF MeasureString(string text)
            {
                using (var f = new Font(Context.FontFamily ?? "DejaVu Sans", Context.FontSize > 0 ? Context.FontSize : 12, GraphicsUnit.Pixel))
                    return _g.MeasureString(text, f);
            }
            public void Dispose() { _g.Dispose(); Bitmap.Dispose(); }
        }

        // Option text in the form DVOption.ToJson writes: a MultiType is {ValueType, _Value}.
        private const string BarChart = @"{
            'plots': [ { 'type': 'Bar', 'encodings': {
                'values': [ { 'field': { 'ValueType': 'System.String', '_Value': 'sales' } } ],
                'category': { 'field': 'region' } } } ],
            'data': { 'values': [ { 'region': 'North', 'sales': 30 }, { 'region': 'South', 'sales': 50 }, { 'region': 'East', 'sales': 10 } ] }
        }";

        [Fact]
        public void BarChartFromJsonIsLaidOutRenderedAndHitTested()
        {
            var option = DVOption.FromJson(BarChart);
            using (var engine = new BitmapEngine(400, 300))
            {
                var chart = new FlexDV(engine, option, new SizeF(400, 300));
                chart.Layout();
                chart.Render();

                // One filled bar a region, in data order, as tall as its sales.
                Assert.Equal(3, engine.Bars.Count);
                Assert.True(engine.Bars[0].X < engine.Bars[1].X && engine.Bars[1].X < engine.Bars[2].X);
                Assert.Equal(30.0 / 50, engine.Bars[0].Height / engine.Bars[1].Height, 3);
                Assert.Equal(10.0 / 50, engine.Bars[2].Height / engine.Bars[1].Height, 3);
                Assert.Contains("South", engine.Strings);
                Assert.Contains("50", engine.Strings);
                var south = engine.Bars[1];
                var pixel = engine.Bitmap.GetPixel((int)(south.X + south.Width / 2), (int)(south.Y + south.Height / 2));
                Assert.True(pixel.B > pixel.R + 60, "bar drawn in its fill colour: " + pixel);

                var hit = chart.HitTest(new PointF(south.X + south.Width / 2, south.Y + south.Height / 2));
                Assert.Equal(ElementType.Shape, hit.elementType[0]);
                Assert.NotNull(hit.model);
                Assert.Equal(ElementType.PlotArea, chart.HitTest(new PointF(south.X + south.Width / 2, south.Y - 3)).elementType[0]);
                Assert.Null(chart.HitTest(new PointF(500, 150)));   // outside the chart
            }
        }

        [Fact]
        public void OptionTextWithoutValueTypeLeavesTheValueUnset()
        {
            // A plain string where a MultiType is expected reads as an empty value: no value
            // axis data, so no bar is drawn.
            var option = DVOption.FromJson(BarChart.Replace("{ 'ValueType': 'System.String', '_Value': 'sales' }", "'sales'"));
            using (var engine = new BitmapEngine(400, 300))
            {
                var chart = new FlexDV(engine, option, new SizeF(400, 300));
                chart.Layout();
                chart.Render();
                Assert.Empty(engine.Bars);
            }
        }

        [Fact]
        public void LineValueExcludingNullsJoinsTheRecordsAroundANull()
        {
            // Under Gaps a null value breaks the line; a value encoding that excludes nulls leaves
            // the null record out, so North and East are joined by one segment.
            const string line = @"{
                'plots': [ { 'type': 'Line', 'config': { 'showNulls': 'Gaps' }, 'encodings': {
                    'values': [ { 'field': { 'ValueType': 'System.String', '_Value': 'sales' }, 'excludeNulls': EXCLUDE } ],
                    'category': { 'field': 'region' } } } ],
                'data': { 'values': [ { 'region': 'North', 'sales': 30 }, { 'region': 'South', 'sales': null }, { 'region': 'East', 'sales': 10 } ] }
            }";
            foreach (var exclude in new[] { false, true })
            {
                using (var engine = new BitmapEngine(400, 300))
                {
                    var chart = new FlexDV(engine, DVOption.FromJson(line.Replace("EXCLUDE", exclude ? "true" : "false")), new SizeF(400, 300));
                    chart.Layout();
                    chart.Render();
                    var segments = engine.Lines.FindAll(points => points.Length == 2 && points[0].Y != points[1].Y);
                    Assert.Equal(exclude ? 1 : 0, segments.Count);
                }
            }
        }

        [Fact]
        public void CandlestickMergesTheTradesOfADayIntoOnePoint()
        {
            // Two trades on 2 January at different times and one on 3 January give two daily points.
            const string candles = @"{
                'plots': [ { 'type': 'Candlestick', 'encodings': {
                    'values': [ { 'field': { 'ValueType': 'System.String', '_Value': 'high,low,open,close' } } ],
                    'category': { 'field': 'date' } } } ],
                'data': { 'values': [
                    { 'date': '2020-01-02T09:00:00', 'high': 12, 'low': 8, 'open': 9, 'close': 11 },
                    { 'date': '2020-01-02T15:00:00', 'high': 13, 'low': 9, 'open': 11, 'close': 10 },
                    { 'date': '2020-01-03T09:00:00', 'high': 14, 'low': 10, 'open': 10, 'close': 13 } ] }
            }";
            using (var engine = new BitmapEngine(400, 300))
            {
                var chart = new FlexDV(engine, DVOption.FromJson(candles), new SizeF(400, 300));
                chart.Layout();
                Assert.Equal(2, chart.DvModel.plotAreas[0].plots[0].points.Count);
            }
        }

        [Fact]
        public void RadialBarLinesJoinTheBars()
        {
            // Bar lines on a radial bar chart add connectors between neighbouring bars.
            var drawn = new List<Color[]>();
            foreach (var barLines in new[] { "false", "true" })
            {
                var option = DVOption.FromJson(BarChart.Replace("'type': 'Bar',", "'type': 'Bar', 'config': { 'radial': true, 'barLines': " + barLines + " },"));
                using (var engine = new BitmapEngine(400, 300))
                {
                    var chart = new FlexDV(engine, option, new SizeF(400, 300));
                    chart.Layout();
                    chart.Render();
                    var pixels = new Color[400 * 300];
                    for (int i = 0; i < pixels.Length; i++)
                        pixels[i] = engine.Bitmap.GetPixel(i % 400, i / 400);
                    drawn.Add(pixels);
                }
            }
            Assert.NotEqual(drawn[0], drawn[1]);
        }

        [Fact]
        public void PlotAreaColumnWidthsApplyToTheFirstColumn()
        {
            // Star widths 3* and 1* give the first of two plot-area columns three quarters of the
            // width, so every bar of the second area lies in the last quarter.
            const string plot = "{ 'name': 'NAME', 'type': 'Bar', 'encodings': { 'values': [ { 'field': { 'ValueType': 'System.String', '_Value': 'sales' } } ], 'category': { 'field': 'region' } } }";
            var option = DVOption.FromJson(@"{
                'config': { 'plotAreaLayout': { 'columnWidths': [ '3*', '1*' ] }, 'plotAreas': [
                    { 'row': 0, 'column': 0, 'axes': [ { 'type': 'Y', 'plots': [ 'a' ] } ] },
                    { 'row': 0, 'column': 1, 'axes': [ { 'type': 'Y', 'plots': [ 'b' ] } ] } ] },
                'plots': [ " + plot.Replace("NAME", "a") + ", " + plot.Replace("NAME", "b") + @" ],
                'data': { 'values': [ { 'region': 'North', 'sales': 30 }, { 'region': 'South', 'sales': 50 }, { 'region': 'East', 'sales': 10 } ] }
            }");
            using (var engine = new BitmapEngine(400, 300))
            {
                var chart = new FlexDV(engine, option, new SizeF(400, 300));
                chart.Layout();
                chart.Render();
                Assert.Equal(6, engine.Bars.Count);
                Assert.All(engine.Bars.GetRange(0, 3), bar => Assert.True(bar.Right <= 300, "first area bar: " + bar));
                Assert.All(engine.Bars.GetRange(3, 3), bar => Assert.True(bar.X >= 300, "second area bar: " + bar));
            }
        }

        [Fact]
        public void ValueAxisFormattedDShowsPlainIntegers()
        {
            // The "d" format gives whole numbers with no separators or decimals: 50, not 50.00.
            var option = DVOption.FromJson(BarChart.Replace("'plots': [ { 'type': 'Bar',",
                "'config': { 'plotAreas': [ { 'row': 0, 'column': 0, 'axes': [ { 'type': 'X', 'plots': [ 'p' ] }, { 'type': 'Y', 'plots': [ 'p' ], 'format': 'd' } ] } ] }, 'plots': [ { 'name': 'p', 'type': 'Bar',"));
            using (var engine = new BitmapEngine(400, 300))
            {
                var chart = new FlexDV(engine, option, new SizeF(400, 300));
                chart.Layout();
                chart.Render();
                Assert.Contains("50", engine.Strings);
                Assert.DoesNotContain(engine.Strings, text => text.Contains("."));
            }
        }

        [Fact]
        public void PlotPercentageLabelsLeaveOutARecordWithoutValue()
        {
            // South has no sales: North and East share the plot total of 40.
            var option = DVOption.FromJson(BarChart.Replace("'sales': 50", "'sales': null")
                .Replace("'_Value': 'sales' }", "'_Value': 'sales' }, 'aggregate': 'List'")
                .Replace("'category': { 'field': 'region' } }", "'category': { 'field': 'region' }, 'text': [ { 'field': 'sales' } ] }, 'config': { 'text': { 'template': '{PercentagePlot}' } }"));
            using (var engine = new BitmapEngine(400, 300))
            {
                var chart = new FlexDV(engine, option, new SizeF(400, 300));
                chart.Layout();
                chart.Render();
                Assert.Contains("75.00 %", engine.Strings);
                Assert.Contains("25.00 %", engine.Strings);
            }
        }

        [Fact]
        public void BarsOfOneNegativeValueHangFromAZeroAxis()
        {
            // Every value is -20: the value axis runs from -20 up to 0, and each bar fills the
            // plot height down from the zero line.
            var option = DVOption.FromJson(BarChart.Replace("'sales': 30", "'sales': -20").Replace("'sales': 50", "'sales': -20").Replace("'sales': 10", "'sales': -20"));
            using (var engine = new BitmapEngine(400, 300))
            {
                var chart = new FlexDV(engine, option, new SizeF(400, 300));
                chart.Layout();
                chart.Render();
                Assert.Contains("-20", engine.Strings);
                Assert.Contains("0", engine.Strings);
                Assert.Equal(3, engine.Bars.Count);
                Assert.All(engine.Bars, bar => Assert.True(bar.Height > 200, "bar: " + bar));
            }
        }
    }
}
