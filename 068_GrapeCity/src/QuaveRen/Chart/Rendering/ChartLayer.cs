/*
 * Represents one plot layer tied to a source axis, a target axis and a Position. It renders
 * through its legend layout and painter, and it formats data-point label text. Render wraps its
 * work in the BeforeRender and AfterRender events, and does nothing more unless IndexMap is set
 * and the layer is Visible. DrawLabel and FormatLabelText turn a template such as "{x} of {Sum}"
 * into a composite format string. The placeholders in that string index an argument array built
 * from the point's column values, totals and extra arrays. ChartLayerCollection hands its panel to
 * inserted layers and gives evenly spaced positions to layers whose Position is NaN.
 */
using System;
using System.Globalization;
using GrapeCity.QuaveRen.Chart.Core;
using GrapeCity.QuaveRen.Chart.Core.Draw;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics;
using System.Drawing;
using System.Text.RegularExpressions;
using Vector = GrapeCity.QuaveRen.Chart.Rendering.OrientationKind;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
    internal class ChartLayer : RenderElement
    {
        #region Class fields

		/// <summary>
		/// Created on first access to DataView.
		/// </summary>
		private DataSeriesCollection dataView;
		internal PlotArea2 Panel;
		private AxisBase2 sourceSpace, targetSpace;
		private Line baseLine;
        private float position;
        private LegendRendererBase indexMap;
	    public ElementRenderer Painter;
	    internal float RenderOrigin;
	    internal float RenderScale;
	    /// <summary>
	    /// LabelLocation, Data, Label and PointIndex must be set before DrawLabel; a null Data
	    /// makes it return false.
	    /// </summary>
	    internal PointF LabelLocation;
	    internal DataSeries Data;
	    internal AlignedTextElement Label;

	    private bool visible = true;
        /// <summary>
        /// Row index that DrawLabel passes to FormatLabelText.
        /// </summary>
        internal int PointIndex = -1;
	    /// <summary>
	    /// Used by the final string.Format, so number and date formatting follow it; when it is
	    /// null, string.Format uses the current culture.
	    /// </summary>
	    private readonly IFormatProvider formatProvider;

        #endregion
        #region Construction

		public ChartLayer (AxisBase2 a, AxisBase2 b, float c, IFormatProvider d, Line e)
		{
			this.sourceSpace = a; 
			this.targetSpace = b;
			this.baseLine = e;
            this.position = c;
		    formatProvider = d;
		}
	  
        #endregion
        #region Properties

		public bool Visible 
		{
			get
			{
				return this.visible;
			}
			set
			{
				this.visible = value;
			}
		}

		public AxisBase2 SourceSpace
		{
			get
			{
				return this.sourceSpace;
			}
		}

		public AxisBase2 TargetSpace
		{
			get
			{
				return this.targetSpace;
			}
		}

		public Line BaseLine
		{
			get
			{
				return this.baseLine;
			}
		}

		public float Position
		{
			get
			{
				return this.position;
			}
			set
			{
				this.position = value;
			}
		}

		/// <summary>
		/// Lazily created with this layer as owner; FormatLabelTextCore sums over its series for
		/// Sum and Per.
		/// </summary>
		public DataSeriesCollection DataView
		{
			get
			{
				if (this.dataView == null) 
				{
					this.dataView = new DataSeriesCollection (this);
				}
				return this.dataView;
			}
		}

		public LegendRendererBase IndexMap
		{
			get
			{
				return this.indexMap;
			}
			set
			{
				this.indexMap = value;
			}
		}
        #endregion
        #region Public methods

		/// <summary>
		/// a.Scale and a.Index are stored on the layer, and Position times a.Index goes into the
		/// vector passed to SetPoints before the legend lays out. AfterRender is raised in finally,
		/// so the anti-aliasing mode set by RaiseBeforeRender is reset even when drawing throws.
		/// </summary>
		public void Render (ref RenderContext a)
		{
			ChartRendererBase e = a.Target;
			try
			{
				RaiseBeforeRender (e);

				if (IndexMap != null) 
				{
					if (Visible == true) 
					{
						this.RenderOrigin = a.Scale;
						this.RenderScale = a.Index;
						a.Target.SetPoints (new Vector(0, 0, this.Position * a.Index), this.sourceSpace.Orientation, this.targetSpace.Orientation);

						// ShouldTransform is forced on only for LayoutLegend and then put back.
						bool c = a.Target.ShouldTransform;
						a.Target.ShouldTransform = true;

						IndexMap.LayoutLegend (a.Target, ref a);

						a.Target.ShouldTransform = c;

						if (Painter != null) 
						{
							// Opacity is set to 0 while the painter renders and restored
							// afterwards.
							float d = a.Target.Opacity;
							a.Target.Opacity = 0;

							Painter.Render (a.Target, SourceSpace, TargetSpace);
							a.Target.Opacity = d;
						}
					}
				}
			}
			finally
			{
				RaiseAfterRender (a.Target);
			}
		}

        /// <summary>
        /// Returns true only when Data is set and the formatted text is non-empty; the label is
        /// then drawn inside a renderer state scope. Opacity is restored on both paths.
        /// </summary>
        internal bool DrawLabel (ChartRendererBase a)
        {
            bool b;

            if (Data != null)
            {
                b = false;
                float c = a.Opacity;
                a.Opacity = 0;

                string d = FormatLabelText (Data, PointIndex, Label.Text);
                if (d != null && d.Length > 0)
                {
                    using (new ChartRendererBase.StateScope(a))
                    {
                        a.Opacity = 0;
                        // The clip rectangle is moved to the origin with its size kept, and the
                        // point mapping is reset to match before drawing.
                        a.ClipBounds = new System.Drawing.Rectangle (System.Drawing.Point.Empty, a.ClipBounds.Size);
                        a.SetPoints (Vector.kxd * a.ClipBounds.Height, Vector.kxc, -Vector.kxd);
                        // A size of 0 makes the label offset 30% of its height.
                        Label.DrawText (a, LabelLocation, d, 0);
                    }
                    b = true;
                }
            
                a.Opacity = c;
            }
            else
                b = false;

            return b;
        }

        #endregion

        #region Nested Objects

        /// <summary>
        /// Orders layers by Position, ascending for true and descending for false; a null x sorts
        /// first and a null y last. Math.Sign throws on NaN, so run NormalizePositions before
        /// sorting layers that have no position.
        /// </summary>
        internal class LayerComparer : System.Collections.IComparer
        {
            private int direction = 1;

		    public LayerComparer (bool a)
		    {
		        direction = a ? 1 : -1;
		    }

            public int Compare (object x, object y)
            {
                ChartLayer d = x as ChartLayer;
                ChartLayer e = y as ChartLayer;

                if (d == null)
                    return -1;

                if (e == null)
                    return 1;

                return direction * (System.Math.Sign (d.Position - e.Position));
            }
        }
        #endregion

        /// <summary>
        /// Keeps a and b aligned: the name at index c is the placeholder that will select a[c].
        /// </summary>
        private void SetArgument (object[] a, ChartExtensions.StringCollection2 b, int c, string name, object d)
        {
            a[c] = d;
            b[c] = name;
        }

        /// <summary>
        /// A null series throws. Any exception from formatting becomes the text "&lt;Error:
        /// message&gt;", so the label shows the message instead of failing the render.
        /// </summary>
        public string FormatLabelText (DataSeries a, int b, string c)
        {
            if (a == null) throw new ArgumentNullException(typeof(DataSeries).ToString());
            try
            {
                return FormatLabelTextCore (a, b, c);
            }
            catch (Exception e)
            {
                return string.Format (CultureInfo.InvariantCulture, "<Error: {0}>", e.Message);
            }
        }

        /// <summary>
        /// Builds an argument array. Its first Points.Count slots hold the row's column values
        /// (named d0, d1, and so on). After them come i, InfoTag, x, y and Start, then the optional
        /// totals, then n0, n1 and so on from PointArray. Each {name} in c is then rewritten to
        /// that name's index. Returns empty when the template is missing, IndexMap is null, or the
        /// range checks below fail.
        /// </summary>
        private string FormatLabelTextCore (DataSeries a, int b, string c)
        {
            if (IndexMap == null || c == null || c.Length == 0) return string.Empty;

            if (b >= a.MinimumValue || a.Points.Count < IndexMap.MapSeriesIndex (SeriesIndexes.Count))
                return string.Empty;

            var colNames = new ChartExtensions.StringCollection2 ();
            int count = a.Points.Count;
            // Nine extra slots cover i, InfoTag, x, y, Start, Sum, Per, RelativeSum and
            // RelativePer, the most that can be set after the column values.
            object[] objArgs = new object[count + 9 + (a.PointArray == null ? 0 : a.PointArray.Length)];

            var special = new ChartExtensions.StringCollection2 ();
	        // Placeholder names are collected once each; they only decide whether the totals below
	        // are computed.
	        MatchCollection matches = new Regex (@"\{(\w+)\}").Matches (c);
	        for (int i = matches.Count; --i >= 0;)
	        {
	            string name = matches[i].Groups[1].Value;
	            if (special.IndexOf(name) < 0)
	                special.Add (name);
	        }

            // colX is the column mapped for SeriesIndexes.Value; it feeds x, the Start fallback
            // and both totals.
            int colI = count, colX = IndexMap.MapSeriesIndex (SeriesIndexes.Value);
            SetArgument (objArgs, colNames, colI++, "i", (double) b);
            // InfoTag takes a slot only when Labels exist, which shifts every later index by one.
            if (a.Labels != null) SetArgument (objArgs, colNames, colI++, "InfoTag", a.Labels.GetValue (b));
            if (a.Points [colX].azyv) // if x series is time
                SetArgument (objArgs, colNames, colI++, "x", DateTime.FromOADate (a.Points [colX][b])); // Date
            else
                SetArgument (objArgs, colNames, colI++, "x", a.Points [colX][b]);
            object arg;
	        // y comes from the XValue column when it is mapped, otherwise from the row index.
	        if (IndexMap.MapSeriesIndex (SeriesIndexes.XValue) >= 0)
            {
                var v = a.Points[IndexMap.MapSeriesIndex(SeriesIndexes.XValue)][b];
                if (a.Points [IndexMap.MapSeriesIndex (SeriesIndexes.XValue)].azyv)
                    arg = DateTime.FromOADate (v);
                else
                    arg = v;
            }
            else
                arg = (double) b;
            SetArgument (objArgs, colNames, colI++, "y", arg);
            // Start comes from the YValue column when it is mapped, otherwise it repeats the Value
            // column.
            if (IndexMap.MapSeriesIndex (SeriesIndexes.YValue) >= 0)
            {
                var v = a.Points [IndexMap.MapSeriesIndex (SeriesIndexes.YValue)][b];
                
                if (a.Points [IndexMap.MapSeriesIndex (SeriesIndexes.YValue)].azyv)
                    arg = DateTime.FromOADate (v);
                else
                    arg = v;
            }
            else
            {
                var v = a.Points [colX][b];
                if (a.Points [colX].azyv)
                    arg = DateTime.FromOADate (v);
                else
                    arg = v;
            }
            SetArgument (objArgs, colNames, colI++, "Start", arg);
            // Sum adds row b of the Value column across the DataView series that have that row.
            // For values 2, 3 and 5, Sum is 10 and Per for the series holding 3 is 30; a zero sum
            // gives Per infinity.
            if (special.IndexOf ("Sum") >= 0 || special.IndexOf ("Per") >= 0)
            {
                arg = 0d;
                foreach (DataSeries series in DataView)
                    if (b < series.Points [colX].azys)
                        arg = (double) arg + series.Points [colX][b];
                SetArgument (objArgs, colNames, colI++, "Sum", arg);
                SetArgument (objArgs, colNames, colI++, "Per", ((double)arg == 0) ? double.PositiveInfinity : (a.Points[colX][b] * 100d / (double)arg));
            }
            if (special.IndexOf ("RelativeSum") >= 0 || special.IndexOf ("RelativePer") >= 0)
            {
                // RelativeSum totals this series' own Value column; RelativePer is row b's share
                // of it in percent, or infinity when the total is 0.
                arg = a.Points [colX].mer (AggregateFunc.Sum);
                SetArgument (objArgs, colNames, colI++, "RelativeSum", arg);
                SetArgument (objArgs, colNames, colI++, "RelativePer", ((double) arg == 0) ? double.PositiveInfinity : (a.Points[colX][b] * 100d / (double)arg));
            }
            if (a.PointArray != null)
                for (var i = 0 ; i < a.PointArray.Length; ++i)
                {
                    var v = a.PointArray [i][b];
                    // PointArray entries flagged IsSorted are turned into dates with
                    // DateTime.FromOADate.
                    if (a.PointArray [i].IsSorted)
                        arg = DateTime.FromOADate (v);
                    else
                        arg = v;
                    SetArgument (objArgs, colNames, colI++, "n" + i, arg);
                }
            // Column values fill indices 0 to count-1, below the named extras.
            for (var i = 0; i < count; ++i)
                if (a.Points [i].azyv)
                    SetArgument (objArgs, colNames, i, "d" + i, DateTime.FromOADate (a.Points [i][b]) );
                else
                    SetArgument (objArgs, colNames, i, "d" + i, a.Points [i][b]);

            string name0 = c;
            int k = matches.Count;
            // Matches are rewritten from last to first so the indices of earlier matches stay
            // valid. A known name keeps its braces: "{x}" with x at index 5 becomes "{5}".
            while (--k >= 0)
            {
                string name = matches[k].Groups[1].Value;
                int din = colNames.IndexOf(name);
                if (din >= 0)
                    name0 = name0.Substring (0, matches[k].Index + 1) + din.ToString(CultureInfo.InvariantCulture) + name0.Substring (matches [k].Length + matches [k].Index - 1);
                else
                    name0 = name0.Substring (0, matches [k].Index) + "{" + name + ":[#" + din + "]}" + name0.Substring (matches [k].Length + matches [k].Index - 1);
            }

            // string.Format throws on an invalid placeholder index or format; FormatLabelText
            // turns that into the error text.
            return string.Format(formatProvider, name0, objArgs);
        }
    }

    /// <summary>
    /// Typed wrapper over CollectionBase; each insert through List gives the layer this
    /// collection's panel.
    /// </summary>
    internal sealed class ChartLayerCollection : System.Collections.CollectionBase
    {
        private PlotArea2 panel;

		public ChartLayerCollection (PlotArea2 a)
		{
			this.panel = a;
		}

		public int Add(ChartLayer newLayer)
		{
			return base.List.Add (newLayer);
		}

	    public void RemoveLayer (ChartLayer a)
        {
            List.Remove (a);
        }

	    public ChartLayer GetLayer (int a)
        {
            return ((ChartLayer) (List[a]));
        }

		public int IndexOfLayer (ChartLayer a)
		{
			return base.List.IndexOf(a);
		}

		protected override void OnInsertComplete(int index, object value)
		{
			ChartLayer layer = value as ChartLayer;
			if (layer != null)
			{
				layer.Panel = this.panel;
			}
		}
        /// <summary>
        /// Assigns evenly spaced positions inside 0..1, in collection order, to layers whose
        /// Position is NaN; layers that already have a position keep it. Four unset layers get
        /// 0.125, 0.375, 0.625 and 0.875.
        /// </summary>
        public void NormalizePositions ()
        {
            System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
        
	        // collect layers without a position
	        foreach (ChartLayer layer in this)
	            if (Single.IsNaN(layer.Position))
	                arrayList.Add (layer);
        
	        if (arrayList.Count == 0)
	            return;

	        var spacing = 1f/arrayList.Count;
        
	        // relative positions
	        for (int i = 0 ; i < arrayList.Count; ++i)
	        {
	            ChartLayer layer = (ChartLayer) arrayList[i];
	            layer.Position = (spacing*(i + 0.5f));
	        }
        }
    }
}
