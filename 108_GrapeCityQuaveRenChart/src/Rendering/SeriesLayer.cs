/*
 * Represents one layer of series drawn between a primary and a secondary axis at a depth fraction
 * Position. Render sets up the layer's coordinates and draws through the PlotBase renderer with
 * caching on, then paints labels. RenderLabel draws the single label chosen by labelSeries,
 * labelIndex, labelWriter and labelOffset. FormatLabel turns #name# tokens into composite-format
 * slots filled with point values, totals, percentages and tags. Any failure becomes
 * "#{!ERR:message}" text, except a null series, which throws.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text.RegularExpressions;
using GrapeCity.QuaveRen.Chart.Core;
using GrapeCity.QuaveRen.Chart.Core.Draw;
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal class SeriesLayer : LayerBase
	{
		#region fields and their accessors

		private readonly IFormatProvider formatProvider;

		private SeriesCollection series;

		internal PlotAreaLayout owner;

		private bool visible = true;

		private AxisBase2 primaryAxis;

		private AxisBase2 secondaryAxis;

		private Line border;

		/// <summary>
		/// A fraction of the pass height that Render uses as the layer's depth offset;
		/// LayerComparer sorts by it, and NaN marks a layer still to be placed by AssignPositions.
		/// </summary>
		private float position;

		private PlotBase renderer;

		public LabelPainter labelPainter;

		internal float layoutWidth;

		internal float layoutHeight;

		/// <summary>
		/// -1 while no point has been chosen for RenderLabel.
		/// </summary>
		internal int labelIndex = -1;

		internal PointF labelOffset;

		public bool Visible
		{
			get { return this.visible; }
			set { this.visible = value; }
		}

		public AxisBase2 PrimaryAxis
		{
			get { return this.primaryAxis; }
		}

		public AxisBase2 SecondaryAxis
		{
			get { return this.secondaryAxis; }
		}

		public Line Border
		{
			get { return this.border; }
		}

		public float Position
		{
			get { return this.position; }
			set { this.position = value; }
		}

		public SeriesCollection Series
		{
			get
			{
				if (this.series == null)
				{
					this.series = new SeriesCollection(this);
				}
				return this.series;
			}
		}

		public PlotBase Renderer
		{
			get { return this.renderer; }
			set { this.renderer = value; }
		}

		#endregion

		internal LegendItem3 labelSeries;

		internal ILabelSettings labelWriter;

		#region comparer

		internal class LayerComparer : IComparer
		{
			private int direction = 1;
			public LayerComparer(bool ascending)
			{
				if (ascending)
				{
					this.direction = 1;
					return;
				}
				this.direction = -1;
			}

			/// <summary>
			/// An argument that is not a layer sorts before one that is; with positions 0.25 and
			/// 0.75 ascending gives -1 and descending gives 1.
			/// </summary>
			public int Compare(object x, object y)
			{
				SeriesLayer first = x as SeriesLayer;
				SeriesLayer second = y as SeriesLayer;
				if (first == null)
				{
					return -1;
				}
				if (second == null)
				{
					return 1;
				}
				// Math.Sign throws ArithmeticException for NaN, so positions must be assigned
				// before sorting.
				return this.direction * Math.Sign(first.Position - second.Position);
			}
		}

		#endregion

		public SeriesLayer(AxisBase2 primaryAxis, AxisBase2 secondaryAxis, float position, IFormatProvider formatProvider, Line border)
		{
			this.primaryAxis = primaryAxis;
			this.secondaryAxis = secondaryAxis;
			this.border = border;
			this.position = position;
			this.formatProvider = formatProvider;
		}

		public void Render(ref RenderPass pass) // draw data
		{
			try
			{
				// BeginRender runs before the early return, and the finally block always pairs it
				// with EndRender.
				this.BeginRender(pass.Renderer);

				if (this.Renderer == null || !this.Visible)
				{
					return;
				}

				this.layoutWidth = pass.Width;
				this.layoutHeight = pass.Height;

				// The layer's origin is moved in depth by Position times the pass height; 0.25 of
				// 400 gives 100.
				pass.Renderer.SetCoordinates(new Orientation2(0.0f, 0.0f, this.Position*pass.Height), this.primaryAxis.Orientation, this.secondaryAxis.Orientation);

				// Caching is forced on only for the plot drawing, and the earlier setting is put
				// back afterwards.
				bool flag = pass.Renderer.CacheEnabled;
				pass.Renderer.CacheEnabled = true;
				this.Renderer.Render(pass.Renderer, ref pass);
				pass.Renderer.CacheEnabled = flag;

				if (this.labelPainter != null)
				{
					// Opacity is held at 0 while labels are painted and restored after.
					float num = pass.Renderer.Opacity;
					pass.Renderer.Opacity = 0f;
					this.labelPainter.Paint(pass.Renderer, this.PrimaryAxis, this.SecondaryAxis);
					pass.Renderer.Opacity = num;
				}
			}
			finally
			{
				this.EndRender(pass.Renderer);
			}
		}

		internal bool RenderLabel(ChartRendererBase renderer)
		{
			bool result = false;
			if (this.labelSeries != null)
			{
				float num = renderer.Opacity;
				renderer.Opacity = 0f;
				// labelWriter is used without a check, so it must be set whenever labelSeries is.
				string text = this.FormatLabel(this.labelSeries, this.labelIndex, this.labelWriter.Format);
				if (text != null && text.Length > 0)
				{
					using (new ChartRendererBase.StateScope(renderer))
					{
						renderer.Opacity = 0f;
						// Inside the scope the viewport keeps its size but moves to the origin,
						// and the coordinates put the origin at the viewport height with Y
						// reversed before the label is drawn at labelOffset.
						renderer.Viewport = new Rectangle(Point.Empty, renderer.Viewport.Size);
						renderer.SetCoordinates(Orientation2.OrtY * renderer.Viewport.Height, Orientation2.OrtX, -Orientation2.OrtY);
						this.labelWriter.DrawLabel(renderer, this.labelOffset, text, 0f);
					}
					// True only when non-empty text was drawn.
					result = true;
				}
				renderer.Opacity = num;
			}
			return result;
		}

		// keys holds the name of each argument at its index
		private void SetArgument(object[] args, ChartUtilities.StringList keys, int position, string key, object value)
		{
			args[position] = value;
			keys[position] = key;
		}

        public string FormatLabel(LegendItem3 line, int index, string format)
        {
            if (line == null)
            {
                throw new ArgumentNullException("line");
            }
            try
            {
                return FormatLabelCore(line, index, format);
            }
            catch (Exception ex)
            {
                return string.Format(
                    System.Globalization.CultureInfo.InvariantCulture, "#{{!ERR:{0}}}", ex.Message);
            }
        }

        private string FormatLabelCore(LegendItem3 line, int index, string format)
		{
			// A null or empty format gives an empty label with no work done.
			if (format == null || format.Length == 0)
			{
				return string.Empty;
			}

			// The label is empty when there is no renderer, the index is past the last point, or
			// the series has fewer value lists than the renderer needs.
			if (this.Renderer == null || index >= line.PointCount || line.Values.Count < this.Renderer.GetSeriesIndex(SeriesIndexes.Count))
			{
				return string.Empty;
			}
			ChartUtilities.StringList keys = new ChartUtilities.StringList();

			int valueCount = line.Values.Count;
			// Slots run in this order: one per value list (#V0...), then the named values, then
			// one per tag.
			object[] args = new object[valueCount + 8 + ((line.Tags == null) ? 0 : line.Tags.Length)];

			ChartUtilities.StringList names = new ChartUtilities.StringList();
			// Group 1 is the token with its leading # but not the closing one; "Sum: #TC#" yields
			// "#TC", and the \w+ branch accepts any other word.
			MatchCollection matches = new Regex("(#(?:CU?R|V[XYUIR]|S[XYUIR]|[PT]C|A[XYUIRC]|T\\.\\w+|\\w+))#").Matches(format);
			int matchIndex = matches.Count;
			// Distinct token names are collected only to decide whether the total and sum slots
			// are worth computing.
			while (--matchIndex >= 0)
			{
				string name = matches[matchIndex].Groups[1].Value;
				if (names.IndexOfValue(name) < 0)
				{
					names.Add(name);
				}
			}

			int argIndex = valueCount;
			int valueIndex = this.Renderer.GetSeriesIndex(SeriesIndexes.Value);
			this.SetArgument(args, keys, argIndex++, "#I", (double)index);
			if (line.Categories != null)
			{
				this.SetArgument(args, keys, argIndex++, "#CU", line.Categories.GetValue(index));
			}
			// Date-typed lists store OLE Automation dates, which FromOADate turns into DateTime.
			if (line.Values[valueIndex].IsDateTime)
			{
				this.SetArgument(args, keys, argIndex++, "#V", DateTime.FromOADate(line.Values[valueIndex][index]));
			}
			else
			{
				this.SetArgument(args, keys, argIndex++, "#V", line.Values[valueIndex][index]);
			}
			object value;
			// #VX is the X list's value when the renderer has one, otherwise the point index; #VY
			// likewise falls back to the main value.
			if (this.Renderer.GetSeriesIndex(SeriesIndexes.XValue) >= 0)
			{
				double xValue = line.Values[this.Renderer.GetSeriesIndex(SeriesIndexes.XValue)][index];
				if (line.Values[this.Renderer.GetSeriesIndex(SeriesIndexes.XValue)].IsDateTime)
				{
					value = DateTime.FromOADate(xValue);
				}
				else
				{
					value = xValue;
				}
			}
			else
			{
				value = (double)index;
			}
			this.SetArgument(args, keys, argIndex++, "#VX", value);
			if (this.Renderer.GetSeriesIndex(SeriesIndexes.YValue) >= 0)
			{
				double yValue = line.Values[this.Renderer.GetSeriesIndex(SeriesIndexes.YValue)][index];
				if (line.Values[this.Renderer.GetSeriesIndex(SeriesIndexes.YValue)].IsDateTime)
				{
					value = DateTime.FromOADate(yValue);
				}
				else
				{
					value = yValue;
				}
			}
			else
			{
				double mainValue = line.Values[valueIndex][index];
				if (line.Values[valueIndex].IsDateTime)
				{
					value = DateTime.FromOADate(mainValue);
				}
				else
				{
					value = mainValue;
				}
			}
			this.SetArgument(args, keys, argIndex++, "#VY", value);
			// #TC adds this point's value across every series in the layer that has the point;
			// values 2, 3 and 5 give 10, and #PC for the first is 20. A zero total gives positive
			// infinity.
			if (names.IndexOfValue("#TC") >= 0 || names.IndexOfValue("#PC") >= 0)
			{
				value = 0.0;
				foreach (LegendItem3 item in this.Series)
				{
					if (index < item.Values[valueIndex].Count)
					{
						value = (double)value + item.Values[valueIndex][index];
					}
				}
				this.SetArgument(args, keys, argIndex++, "#TC", value);
				this.SetArgument(args, keys, argIndex++, "#PC", (double)value == 0.0 ? double.PositiveInfinity : line.Values[valueIndex][index] * 100.0 / (double)value);
			}
			if (names.IndexOfValue("#SC") >= 0 || names.IndexOfValue("#AC") >= 0)
			{
				// #SC sums this series over all its points, and #AC is this point's share of that
				// sum in percent.
				value = line.Values[valueIndex].Aggregate(AggregateFunc.Sum);
				this.SetArgument(args, keys, argIndex++, "#SC", value);
				this.SetArgument(args, keys, argIndex++, "#AC", (double)value == 0.0 ? double.PositiveInfinity : line.Values[valueIndex][index] * 100.0 / (double)value);
			}
			if (line.Tags != null)
			{
				for (int i = 0; i < line.Tags.Length; i++)
				{
					double tagValue = line.Tags[i][index];
					if (line.Tags[i].IsDateTime)
					{
						value = DateTime.FromOADate(tagValue);
					}
					else
					{
						value = tagValue;
					}
					// Tags are named by position: #T.0, #T.1 and so on.
					this.SetArgument(args, keys, argIndex++, "#T." + i.ToString(), value);
				}
			}
			for (int j = 0; j < valueCount; j++)
			{
				if (line.Values[j].IsDateTime)
				{
					this.SetArgument(args, keys, j, "#V" + j.ToString(), DateTime.FromOADate(line.Values[j][index]));
				}
				else
				{
					this.SetArgument(args, keys, j, "#V" + j.ToString(), line.Values[j][index]);
				}
			}
			string formatted = format;
			matchIndex = matches.Count;
			string result;
			// Matches are replaced from last to first, so earlier match indexes stay valid. A
			// known token such as #VY# at slot 5 becomes {5}. An unknown #Foo# becomes
			// #!ERR:#Foo## because the text after it is taken from the closing #.
			while (--matchIndex >= 0)
			{
				string name = matches[matchIndex].Groups[1].Value;
				int position = keys.IndexOfValue(name);
				if (position >= 0)
				{
					formatted = formatted.Substring(0, matches[matchIndex].Index) + "{" + position.ToString(System.Globalization.CultureInfo.InvariantCulture) + "}" + formatted.Substring(matches[matchIndex].Length + matches[matchIndex].Index);
				}
				else
				{
					formatted = formatted.Substring(0, matches[matchIndex].Index) + "#!ERR:" + name + "#" + formatted.Substring(matches[matchIndex].Length + matches[matchIndex].Index - 1);
				}
			}
			// The format provider given to the constructor controls how numbers and dates are
			// written into the slots.
			result = string.Format(this.formatProvider, formatted, args);

			return result;
		}
	}
}
