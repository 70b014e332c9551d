using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart;
using GrapeCity.QuaveRen.Chart.Core;
using Xunit;

namespace GrapeCity.QuaveRen.Tests
{
	/// <summary>
	/// The chart engine (068's model, SharpGraphCore and GDI+ renderer): a bar series laid out and
	/// drawn into a bitmap, the hit map of the drawn chart, the legend, and the checks of the model.
	/// </summary>
	public class ChartTests
	{
		private static readonly Color BarColor = Color.FromArgb(200, 30, 30);
		private static readonly double[] Values = { 3, 5, 2 };

		private static SharpGraphCore NewBarChart(out Series series, Legend legend = null)
		{
			var chart = new SharpGraphCore();
			chart.UIOptions = UIOptions.ForceHitTesting;
			var area = new ChartArea(true);
			chart.ChartAreas.Add(area);
			series = new Series
			{
				Type = ChartType.Bar2D,
				ChartArea = area,
				AxisX = area.Axes[0],
				AxisY = area.Axes[2],
				Backdrop = new GrapeCity.QuaveRen.Chart.Graphics.Backdrop(BarColor),
			};
			foreach (var value in Values)
				series.Points.AddY(value);
			if (legend != null)
			{
				legend.DockArea = area;
				chart.Legends.Add(legend);
				series.Legend = legend;
				series.LegendText = "Sales";
			}
			chart.Series.Add(series);
			return chart;
		}

		private static bool IsBar(Color c) => Math.Abs(c.R - BarColor.R) < 8 && Math.Abs(c.G - BarColor.G) < 8 && Math.Abs(c.B - BarColor.B) < 8;

		/// <summary>The runs of bar colour along a row of the bitmap: (first x, last x).</summary>
		private static List<(int From, int To)> BarRuns(Bitmap bmp, int y, int fromX = 0)
		{
			var runs = new List<(int, int)>();
			int start = -1;
			for (int x = fromX; x <= bmp.Width; x++)
			{
				bool bar = x < bmp.Width && IsBar(bmp.GetPixel(x, y));
				if (bar && start < 0)
					start = x;
				else if (!bar && start >= 0)
				{
					runs.Add((start, x - 1));
					start = -1;
				}
			}
			return runs;
		}

		/// <summary>The lowest row that has bar colour in it (the bars stand on the x axis).</summary>
		private static int BarBase(Bitmap bmp)
		{
			for (int y = bmp.Height - 1; y >= 0; y--)
				if (BarRuns(bmp, y).Count > 0)
					return y;
			return -1;
		}

		/// <summary>The height of the bar-coloured column above the base at x.</summary>
		private static int Height(Bitmap bmp, int x, int baseY)
		{
			int y = baseY;
			while (y >= 0 && IsBar(bmp.GetPixel(x, y)))
				y--;
			return baseY - y;
		}

		[Fact]
		public void BarSeriesIsDrawnIntoABitmapWithBarsInProportion()
		{
			var chart = NewBarChart(out _);
			using (var bmp = new Bitmap(400, 300))
			using (var g = System.Drawing.Graphics.FromImage(bmp))
			{
				g.Clear(Color.White);
				chart.DrawContent(g, new Rectangle(0, 0, 400, 300));

				int baseY = BarBase(bmp);
				Assert.InRange(baseY, 150, 299);
				var bars = BarRuns(bmp, baseY - 2);
				Assert.Equal(3, bars.Count);
				// The bars are equally wide, left to right in point order, with the white plot area
				// between them.
				int width = bars[0].To - bars[0].From;
				Assert.True(width > 10, "bar width " + width);
				foreach (var bar in bars)
					Assert.InRange(bar.To - bar.From, width - 1, width + 1);
				Assert.Equal(Color.White.ToArgb(), bmp.GetPixel(bars[0].To + 3, baseY - 2).ToArgb());

				// Heights follow the values 3 : 5 : 2.
				var heights = new int[3];
				for (int i = 0; i < 3; i++)
					heights[i] = Height(bmp, (bars[i].From + bars[i].To) / 2, baseY);
				double unit = heights[1] / Values[1];
				Assert.True(unit > 10, "pixels per unit " + unit);
				for (int i = 0; i < 3; i++)
					Assert.InRange(heights[i], Values[i] * unit - 2, Values[i] * unit + 2);
			}
		}

		[Fact]
		public void HitTestFindsTheSeriesPointUnderTheMouse()
		{
			var chart = NewBarChart(out var series);
			using (var bmp = new Bitmap(400, 300))
			using (var g = System.Drawing.Graphics.FromImage(bmp))
			{
				g.Clear(Color.White);
				// Nothing has been drawn yet, so nothing is hit.
				Assert.Null(chart.HitTest(200, 200));

				var map = chart.SgDrawContent(g, new Rectangle(0, 0, 400, 300), DrawParts.Chart);
				Assert.NotNull(map);

				int baseY = BarBase(bmp);
				var bars = BarRuns(bmp, baseY - 2);
				Assert.Equal(3, bars.Count);
				for (int i = 0; i < 3; i++)
				{
					var hit = chart.HitTest((bars[i].From + bars[i].To) / 2, baseY - 5);
					Assert.NotNull(hit);
					Assert.Same(series, hit.Item);
					Assert.Equal(i, hit.ItemCount);
				}
				// The chart's own background is no series point.
				var corner = chart.HitTest(bmp.Width - 3, 3);
				Assert.True(corner == null || !(corner.Item is Series));
			}
		}

		[Fact]
		public void AnnotationLineReadsXmlThatStartsWithADeclaration()
		{
			var line = new GrapeCity.QuaveRen.Chart.Annotations.AnnotationLine { StartPoint = new GrapeCity.QuaveRen.Chart.Graphics.Point2d(4, 7) };
			var read = new GrapeCity.QuaveRen.Chart.Annotations.AnnotationLine("<?xml version=\"1.0\"?>" + line.ToXmlString());
			Assert.Equal(4f, read.StartPoint.X);
			Assert.Equal(7f, read.StartPoint.Y);
		}

		[Fact]
		public void LegendShowsTheSeriesMarkerBesideThePlotArea()
		{
			var chart = NewBarChart(out _, new Legend());
			using (var bmp = new Bitmap(400, 300))
			using (var g = System.Drawing.Graphics.FromImage(bmp))
			{
				g.Clear(Color.White);
				chart.DrawContent(g, new Rectangle(0, 0, 400, 300));

				int baseY = BarBase(bmp);
				var bars = BarRuns(bmp, baseY - 2);
				Assert.Equal(3, bars.Count);
				// The legend (aligned top left, so docked left) holds a marker in the series colour
				// near the top, left of the bars.
				var marker = new List<(int From, int To)>();
				int markerY = -1;
				for (int y = 0; y < 60 && marker.Count == 0; y++)
				{
					marker = BarRuns(bmp, y);
					markerY = y;
				}
				Assert.Single(marker);
				Assert.True(marker[0].To < bars[0].From, "legend marker at x " + marker[0].From + ".." + marker[0].To);
				Assert.InRange(marker[0].To - marker[0].From, 3, 60);
				Assert.True(markerY < baseY - 100);
			}
		}

		[Fact]
		public void PyramidOfOneValueIsDrawn()
		{
			var chart = new SharpGraphCore();
			var area = new ChartArea(true);
			chart.ChartAreas.Add(area);
			// Fixed axis ranges: a pyramid has no scale to work out.
			foreach (var i in new[] { 0, 2 })
			{
				area.Axes[i].Min = 0;
				area.Axes[i].Max = 1;
				area.Axes[i].SmartLabels = false;
			}
			var series = new Series { Type = ChartType.Pyramid, ChartArea = area, AxisX = area.Axes[0], AxisY = area.Axes[2], Backdrop = new GrapeCity.QuaveRen.Chart.Graphics.Backdrop(BarColor) };
			series.Points.AddY(4);
			chart.Series.Add(series);
			using (var bmp = new Bitmap(400, 300))
			using (var g = System.Drawing.Graphics.FromImage(bmp))
			{
				g.Clear(Color.White);
				chart.DrawContent(g, new Rectangle(0, 0, 400, 300));
				// The one value is the whole pyramid, in the series colour across the middle.
				var runs = BarRuns(bmp, 150);
				Assert.Single(runs);
				Assert.True(runs[0].To - runs[0].From > 100, "pyramid width " + (runs[0].To - runs[0].From));
			}
		}

		[Fact]
		public void ModelChecksRefuseBadValues()
		{
			var area = new ChartArea(true);
			// Five standard axes (X, X top, Y, Y right, Z): a sixth is refused; the message is a
			// numbered text of the product's hidden table, so it reads as its number.
			var sixth = Assert.Throws<InvalidOperationException>(() => area.Axes.Add(new Axis()));
			Assert.Equal("33868", sixth.Message);

			// The depth ratio lies between 0 and 1; the message table is not in the sources, so the
			// text is its key.
			Assert.Throws<ArgumentException>(() => area.ZDepthRatio = 2f);
			area.ZDepthRatio = 0.5f;
			Assert.Equal(0.5f, area.ZDepthRatio);

			var legend = new Legend();
			Assert.Throws<System.ComponentModel.InvalidEnumArgumentException>(() => legend.Alignment = (Alignment)1000);

			var series = new Series();
			Assert.Throws<ArgumentNullException>(() => series.Points.DataBindXY(null, new[] { 1.0 }));
			// One X value for each point; the named message reads as its name.
			var count = Assert.Throws<ArgumentException>(() => series.Points.DataBindXY(new object[] { "a", "b" }, new[] { 1.0 }));
			Assert.StartsWith("ErrArgXValueCount", count.Message);
			series.Points.DataBindXY(new object[] { "a", "b" }, new[] { 1.0, 2.0 });
			Assert.Equal(2, series.Points.Count);
		}

		[Fact]
		public void ChangingTheChartTypeRedefinesACustomPropertyOfAnotherType()
		{
			// Kagi takes the reversal amount as text, point and figure as a whole number: "3%" does
			// not convert, so the property is kept with the new type and no value.
			var series = new Series { Type = ChartType.Kagi };
			series.Properties["ReversalAmount"] = "3%";
			series.Type = ChartType.PointAndFigure;
			Assert.Equal(typeof(int), series.Properties.GetProperties()["ReversalAmount"].PropertyType);
			Assert.Null(series.Properties["ReversalAmount"]);
		}
		[Fact]
		public void BezierValueAxisSkipsAnEmptyPoint()
		{
			var chart = new SharpGraphCore();
			var area = new ChartArea(true);
			chart.ChartAreas.Add(area);
			var series = new Series { Type = ChartType.Bezier, ChartArea = area, AxisX = area.Axes[0], AxisY = area.Axes[2], Line = new GrapeCity.QuaveRen.Chart.Graphics.Line(BarColor, 3) };
			series.Points.AddY(100);
			series.Points.AddY(110);
			series.Points.Add(new DataPoint(null, new DoubleArray(new[] { 0.0 }), true));
			series.Points.AddY(105);
			series.Points.AddY(108);
			chart.Series.Add(series);
			using (var bmp = new Bitmap(400, 300))
			using (var g = System.Drawing.Graphics.FromImage(bmp))
			{
				g.Clear(Color.White);
				chart.DrawContent(g, new Rectangle(0, 0, 400, 300));
				// The empty point takes no part in the value range, so the axis spans about 100 to
				// 110 and the curve from 100 to 110 runs over most of the plot's height.
				int top = -1, bottom = -1;
				for (int y = 0; y < bmp.Height; y++)
					if (BarRuns(bmp, y).Count > 0)
					{
						if (top < 0)
							top = y;
						bottom = y;
					}
				Assert.True(top >= 0, "no curve drawn");
				Assert.True(bottom - top > 120, "curve from y " + top + " to " + bottom);
			}
		}

		[Fact]
		public void BubbleChartScalesItsValueAxisToTheYValues()
		{
			var chart = new SharpGraphCore();
			var area = new ChartArea(true);
			chart.ChartAreas.Add(area);
			// Each point holds its Y value and then its bubble size: the Y values, not the sizes,
			// set the value axis, so the bubbles stand at the heights of 100, 300 and 200.
			var series = new Series { Type = ChartType.Bubble, ChartArea = area, AxisX = area.Axes[0], AxisY = area.Axes[2], Backdrop = new GrapeCity.QuaveRen.Chart.Graphics.Backdrop(BarColor) };
			series.Points.AddY(100, 1);
			series.Points.AddY(300, 1);
			series.Points.AddY(200, 1);
			chart.Series.Add(series);
			using (var bmp = new Bitmap(400, 300))
			using (var g = System.Drawing.Graphics.FromImage(bmp))
			{
				g.Clear(Color.White);
				chart.DrawContent(g, new Rectangle(0, 0, 400, 300));
				// The top row of each bubble, left to right.
				var tops = new List<int>();
				bool inBubble = false;
				for (int x = 0; x < bmp.Width; x++)
				{
					int top = -1;
					for (int y = 0; y < bmp.Height && top < 0; y++)
						if (IsBar(bmp.GetPixel(x, y)))
							top = y;
					if (top >= 0 && !inBubble)
						tops.Add(top);
					else if (top >= 0)
						tops[tops.Count - 1] = Math.Min(tops[tops.Count - 1], top);
					inBubble = top >= 0;
				}
				Assert.Equal(3, tops.Count);
				Assert.True(tops[1] < tops[2] - 20 && tops[2] < tops[0] - 20, "bubble tops " + string.Join(", ", tops));
			}
		}

		[Fact]
		public void SeriesPutInThroughTheIndexerForwardItsValueChanges()
		{
			var chart = NewBarChart(out var first);
			var senders = new List<object>();
			chart.Series.SeriesCollectionChangedHandler += (sender, e) => senders.Add(sender);
			var second = new Series { Type = ChartType.Bar2D };
			chart.Series[0] = second;
			second.ValueMemberX = " ";
			first.ValueMemberX = " ";
			Assert.Equal(new object[] { second }, senders);
		}

		[Fact]
		public void EmptyBarSeriesKeepsItsSlotSoTheNextSeriesStaysInPlace()
		{
			// The second series' bars, drawn beside a first series with points and beside an empty
			// first series: both times they stand in the second slot of each category.
			var lefts = new List<int>[2];
			for (int run = 0; run < 2; run++)
			{
				var chart = new SharpGraphCore();
				var area = new ChartArea(true);
				chart.ChartAreas.Add(area);
				var first = new Series { Type = ChartType.Bar2D, ChartArea = area, AxisX = area.Axes[0], AxisY = area.Axes[2], Backdrop = new GrapeCity.QuaveRen.Chart.Graphics.Backdrop(Color.Blue) };
				if (run == 0)
					foreach (var value in Values)
						first.Points.AddY(value);
				var second = new Series { Type = ChartType.Bar2D, ChartArea = area, AxisX = area.Axes[0], AxisY = area.Axes[2], Backdrop = new GrapeCity.QuaveRen.Chart.Graphics.Backdrop(BarColor) };
				foreach (var value in Values)
					second.Points.AddY(value);
				chart.Series.Add(first);
				chart.Series.Add(second);
				using (var bmp = new Bitmap(400, 300))
				using (var g = System.Drawing.Graphics.FromImage(bmp))
				{
					g.Clear(Color.White);
					chart.DrawContent(g, new Rectangle(0, 0, 400, 300));
					lefts[run] = BarRuns(bmp, BarBase(bmp) - 2).ConvertAll(bar => bar.From);
				}
			}
			Assert.Equal(3, lefts[0].Count);
			Assert.Equal(lefts[0], lefts[1]);
		}

		[Fact]
		public void EqualPointsAreFoundAsKeys()
		{
			var points = new HashSet<GrapeCity.QuaveRen.Chart.Graphics.Point2d> { new GrapeCity.QuaveRen.Chart.Graphics.Point2d(4, 7) };
			Assert.True(points.Contains(new GrapeCity.QuaveRen.Chart.Graphics.Point2d(4, 7)));
		}

		[Fact]
		public void WallRangeOnAYAxisIsCloned()
		{
			var area = new ChartArea(true);
			var range = new WallRange();
			range.AdjacentAxes.Add(area.Axes[2]);
			var copy = (WallRange)range.Clone();
			Assert.Same(area.Axes[2], copy.AdjacentAxes[0]);
			Assert.Equal(1, ((AxesCollection)range.AdjacentAxes.Clone()).Count);
		}

		[Fact]
		public void AxisLabelsAreCopiedIntoAnArray()
		{
			var labels = new ChartArea(true).Axes[0].Labels;
			labels.Add("North");
			labels.Add("South");
			var copy = new string[3];
			labels.CopyTo(copy, 1);
			Assert.Equal(new[] { null, "North", "South" }, copy);
		}

	}

	/// <summary>
	/// The WinForms chart control (068 Chart/Win SharpGraph) on a form: it paints the chart, and
	/// its hit test finds the points of the last paint.
	/// </summary>
	public class ChartControlTests
	{
		[Fact]
		public void ControlOnAFormPaintsTheBarsAndHitTestsThem()
		{
			using (var form = new Form { ClientSize = new Size(400, 300) })
			{
				var chart = new GrapeCity.QuaveRen.Chart.Win.SharpGraph { Dock = DockStyle.Fill };
				var area = new ChartArea(true);
				chart.ChartAreas.Add(area);
				var series = new Series
				{
					Name = "Sales",
					Type = ChartType.Bar2D,
					ChartArea = area,
					AxisX = area.Axes[0],
					AxisY = area.Axes[2],
					Backdrop = new GrapeCity.QuaveRen.Chart.Graphics.Backdrop(Color.FromArgb(200, 30, 30)),
				};
				series.Points.AddY(3);
				series.Points.AddY(5);
				series.Points.AddY(2);
				chart.Series.Add(series);
				form.Controls.Add(chart);
				form.Show();
				Application.DoEvents();

				using (var bmp = new Bitmap(chart.Width, chart.Height))
				{
					chart.DrawToBitmap(bmp, new Rectangle(Point.Empty, bmp.Size));
					// The middle bar (5) is the tallest: scan its column from the bottom.
					int x = -1, bottom = -1;
					for (int y = bmp.Height - 1; y >= 0 && x < 0; y--)
						for (int i = 0; i < bmp.Width; i++)
							if (bmp.GetPixel(i, y).ToArgb() == Color.FromArgb(200, 30, 30).ToArgb())
							{
								x = i;
								bottom = y;
								break;
							}
					Assert.True(x >= 0, "no bar drawn");
					var runs = new List<int>();
					for (int i = 0; i < bmp.Width; i++)
						if (bmp.GetPixel(i, bottom - 1).ToArgb() == Color.FromArgb(200, 30, 30).ToArgb() && (i == 0 || bmp.GetPixel(i - 1, bottom - 1).ToArgb() != Color.FromArgb(200, 30, 30).ToArgb()))
							runs.Add(i);
					Assert.Equal(3, runs.Count);

					// The hit map of the paint leads back to the series and the point's index.
					for (int i = 0; i < runs.Count; i++)
					{
						var hit = chart.HitTest(runs[i] + 3, bottom - 3);
						Assert.NotNull(hit);
						Assert.Same(series, hit.Item);
						Assert.Equal(i, hit.ItemCount);
					}
				}
			}
		}

		[Fact]
		public void ControlRefusesAnUnknownCommand()
		{
			using (var chart = new GrapeCity.QuaveRen.Chart.Win.SharpGraph())
			{
				var error = Assert.Throws<System.ComponentModel.InvalidEnumArgumentException>(() => chart.DoCommand((UICommand)99));
				Assert.Contains("19185", error.Message);
			}
		}

		/// <summary>A section report chart's areas as the designer's area collection editor lists them (copied into a plain list): the list holds the chart's area.</summary>
		[Fact]
		public void DesignersAreaListHoldsTheChartsArea()
		{
			var chart = new GrapeCity.QuaveRen.SectionReportModel.ChartControl();
			var area = new ChartArea(true);
			chart.ChartAreas.Add(area);
			var areas = (System.Collections.ICollection)Activator.CreateInstance(typeof(ChartArea).Assembly.GetType("GrapeCity.QuaveRen.Design.ArDesigner.Designers.ChartAreasCollection", true),
				System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, new object[] { chart }, null);
			Assert.Contains(area, new System.Collections.ArrayList(areas).ToArray());
		}
	}
}
