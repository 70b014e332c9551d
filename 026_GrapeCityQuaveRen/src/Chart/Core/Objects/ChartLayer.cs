/*
 * Draws one chart layer, meaning its series and annotations on the plane spanned by its x and y
 * axes at depth Z, and builds label and tooltip text from format masks. Draw wraps all work
 * between OnPreDraw and OnPostDraw, so the antialiasing mode pushed at the start is always popped.
 * It stores the context depth and scale in _zDepth and _zScaleFactor, then sets the plane and lets
 * the Renderer draw the series. Annotations are drawn last, with directional lighting off.
 * GetLabelText rewrites a mask such as "{Value:F2}" into an indexed composite format and fills the
 * matching argument array for string.Format.
 */
#region Using directives
using GrapeCity.QuaveRen.Chart.Markers;
using GrapeCity.QuaveRen.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Chart.Interfaces;
using System;
using System.Text.RegularExpressions;
using System.Collections;
using System.Globalization;

using System.Drawing;
using GrapeCity.QuaveRen.Chart.Core;
using GrapeCity.QuaveRen.Graphics;
using GrapeCity.QuaveRen.Chart.Core.Draw;
using GrapeCity.QuaveRen.Chart.Core.Objects.Annotations;
using GrapeCity.QuaveRen.Chart.Graphics.Devices;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Graphics.Style;
using GrapeCity.QuaveRen.Chart.Graphics.Extensions;
using MessageRes = GrapeCity.QuaveRen.SectionDesigner.Properties.Resources;

#endregion

namespace GrapeCity.QuaveRen.Chart.Core.Objects
{

	/// <summary>Represents a plot in 3D space, as well as an element of layer collection</summary>
	internal class ChartLayer : ControlDrawCallback
	{
		private bool _visible = true;
		private SeriesViewCollection _seriesViewColl;
		internal PlotAreaPlace Parent;
		private Axis _axisX;
		private Axis _axisY;
		private GrapeCity.QuaveRen.Chart.Graphics.Line _seriesLine;
		private float _z;
		private Renderer _renderer;

		/// <summary>
		/// Sorts layers by their Z value. Any object that is not a ChartLayer sorts before a layer.
		/// </summary>
		internal class ZOrderComparer : IComparer
		{
			private int _orderSign = 1;

			/// <summary>Constructs comparer instance</summary>
			/// <param name="accending">Defines accending or descending order</param>
			public ZOrderComparer(bool accending)
			{
				// A false argument flips the sign of every result, so the sort runs from the
				// highest Z down.
				_orderSign = accending ? 1 : -1;
			}

			/// <summary>Implements ordering rule</summary>
			/// <param name="x">First series</param>
			/// <param name="y">Second series</param>
			/// <returns></returns>
			public int Compare(Object x, Object y)
			{
				ChartLayer layer1 = x as ChartLayer;
				ChartLayer layer2 = y as ChartLayer;
				if (layer1 == null)
					return -1;
				if (layer2 == null)
					return 1;
				// Math.Sign turns the float difference into -1, 0 or 1. For example, Z 0.25
				// against 0.75 gives -1 ascending and +1 descending. Math.Sign throws on NaN, so
				// run ChartLayerCollection.AutoLayoutZ before sorting to replace unset NaN Z
				// values.
				return _orderSign * Math.Sign(layer1.Z - layer2.Z);
			}
		}

		/// <summary>Constructor</summary>
		/// <param name="axisX">The x axis</param>
		/// <param name="axisY">The y axis</param>
		/// <param name="z">The position along the z coordinate</param>
		/// <param name="formatProvider">format provider</param>
		public ChartLayer( Axis axisX, Axis axisY,float z,IFormatProvider formatProvider, GrapeCity.QuaveRen.Chart.Graphics.Line seriesLine)
		{
			_axisX = axisX;
			_axisY = axisY;
			_seriesLine = seriesLine;
			// A NaN z counts as unplaced; ChartLayerCollection.AutoLayoutZ later spreads such
			// layers evenly over 0..1.
			_z = z;
			_formatProvider = formatProvider;
		}

		/// <summary>Flag of layer vizibility</summary>
		public bool Visible
		{
			get
			{
				return _visible;
			}
			set
			{
				_visible = value;
			}
		}


		/// <summary>The x axis</summary>
		public Axis AxisX
		{
			get
			{
				return _axisX;
			}
		}

		/// <summary>The y axis</summary>
		public Axis AxisY
		{
			get
			{
				return _axisY;
			}
		}

		/// <summary>Series line</summary>
		public GrapeCity.QuaveRen.Chart.Graphics.Line SeriesLine
		{
			get
			{
				return	_seriesLine;
			}
		}

		/// <summary>The position along the z axis in normalized viewport coordinates</summary>
		public float Z
		{
			get
			{
				return _z;
			}
			set
			{
				_z = value;
			}
		}

		/// <summary>Series representation collection</summary>
		public SeriesViewCollection SeriesViews
		{
			get
			{
				// Created on first access with this layer as owner, so the getter never returns
				// null.
				if (_seriesViewColl == null)
					_seriesViewColl = new SeriesViewCollection( this );
				return _seriesViewColl;
			}
		}

		/// <summary>Renderer.</summary>
		/// <value>Renderer.</value>
		public Renderer Renderer
		{
			get
			{
				return _renderer;
			}
			set
			{
				_renderer = value;
			}
		}


		/// <summary>Draws the layer content</summary>
		/// <param name="layerDrawContext">Draw context</param>
		public void Draw(ref LayerDrawContext layerDrawContext)
		{
			try
			{
				// OnPreDraw runs before the visibility check. A hidden or renderer-less layer
				// still pushes the antialiasing mode and raises PreDraw, and the finally block
				// pops the mode and raises PostDraw.
				this.OnPreDraw(layerDrawContext.device);

				if (Renderer == null || !Visible)
					return;
				//save the context
				this._zDepth = layerDrawContext.zPos;
				this._zScaleFactor = layerDrawContext.zScale;

				// set up the 2d plane, where the drawing will be executed
				// actually, layer content drawn in xy chart axes
				layerDrawContext.device.SetPlane(
					new Graphics.Vector3d( 0f, 0f, Z * layerDrawContext.zScale ),
					_axisX.AxisWorldVector,
					_axisY.AxisWorldVector
					);

				// Renderer.Draw runs with PreserveColorInfo forced on, and the previous setting is
				// put back right after it.
				bool bPrevState = layerDrawContext.device.PreserveColorInfo;
				layerDrawContext.device.PreserveColorInfo = true;
				// draw series
				Renderer.Draw(layerDrawContext.device,ref layerDrawContext );


				layerDrawContext.device.PreserveColorInfo = bPrevState;
				// draw lines/hot regions/labels
				if(_annotations != null)
				{
					// Lighting is switched off while annotations are drawn, so they are not shaded
					// with the 3D scene. The previous ratio is restored afterwards.
					var saveDirectionalLightRatio = layerDrawContext.device.DirectionalLightRatio;
					layerDrawContext.device.DirectionalLightRatio = 0;
					_annotations.Draw( layerDrawContext.device, AxisX,AxisY);
					layerDrawContext.device.DirectionalLightRatio = saveDirectionalLightRatio;
				}


			}
			finally
			{
				this.OnPostDraw(layerDrawContext.device);
			}
		}

		/// <summary>
		/// Hold the zPos and zScale of the last Draw call that had a renderer and a visible layer.
		/// </summary>
		internal float _zDepth;
		internal float _zScaleFactor;
		internal PointF _tooltipPosition;
		internal SeriesView _tooltipSeriesview;
		internal Label _tooltipLabel;
		/// <summary>
		/// Point index passed to GetLabelText when drawTooltip builds the tooltip text.
		/// </summary>
		internal int _tooltipItemCount = -1;

		/// <summary>
		/// Passed to string.Format in GetLabelTextImpl, so numbers and dates in labels follow this
		/// provider's culture.
		/// </summary>
		private readonly IFormatProvider _formatProvider;

		/// <summary>
		/// Optional; when it is null, Draw skips annotations.
		/// </summary>
		public AnnotationPlane _annotations;

		/// <summary>
		/// Returns true only when a tooltip series view is set and its label text is not empty.
		/// _tooltipLabel must then be set too, because its Format is read.
		/// </summary>
		internal bool drawTooltip( Device device )
		{
			bool retval=false;

			if( _tooltipSeriesview != null)
			{
				var saveDirectionalLightRatio = device.DirectionalLightRatio;
				device.DirectionalLightRatio = 0;
				string text = GetLabelText( _tooltipSeriesview ,_tooltipItemCount, _tooltipLabel.Format);
				if (text != null && text.Length>0	)
				{
					using( new Device.StateKeeper( device ) )
					{
						device.DirectionalLightRatio = 0;
						// setup viewing
						device.OutputRegion = new Rectangle( Point.Empty, device.OutputRegion.Size );
						// The output region moves to the origin, and the plane's origin goes to
						// the top edge with y pointing down. _tooltipPosition is therefore read as
						// pixels from the top-left corner. StateKeeper restores the device state
						// on dispose.
						device.SetPlane( Graphics.Vector3d.OrtY * device.OutputRegion.Height, Graphics.Vector3d.OrtX, -Graphics.Vector3d.OrtY );
						//calc size and draw it
						_tooltipLabel.Draw(device, _tooltipPosition, text, 0);
					}
					retval = true;
				}
				device.DirectionalLightRatio = saveDirectionalLightRatio;
			}
			return retval;
		}

		/// <summary>
		/// Writes the value and its field name into the same slot. names.IndexOf(field) then gives
		/// the argument index used when the mask is rewritten.
		/// </summary>
		private void putArray( object[] array, CoreUtil.StringArray ops, int pos,string name, object value )
		{
			array[pos] = value;
			ops[pos] = name;
		}


		public string GetLabelText(SeriesView seriesView, int pointNo,string formatMask)
		{
			// A null view throws before the try block, so only this case escapes the error-text
			// handling below.
			if (seriesView == null) throw new ArgumentNullException("sv");

			try
			{
				return GetLabelTextImpl(seriesView, pointNo, formatMask);
			}
			catch(Exception ex)
			{
				// Any other failure, including a FormatException from a bad mask, becomes "#ERROR:
				// message" in the label text.
				return string.Format(CultureInfo.InvariantCulture, "#ERROR: {0}", ex.Message);
			}		
		}
		
		private string GetLabelTextImpl(SeriesView sv, int pointNo, string formatMask)
		{

			if (formatMask == null || formatMask.Length == 0 )
				return string.Empty;

			if (this.Renderer == null )
				return string.Empty;

			// Returns empty when the point is past the view's end or the view has fewer series
			// than the renderer's SeriesIndexes.Count requires.
			if ( ( pointNo >= sv.PointCount )
				|| ( sv.SeriesSet.Count < Renderer.SeriesIndex( SeriesIndexes.Count ) ) )
				return string.Empty;


			CoreUtil.StringArray names = new CoreUtil.StringArray();
			int sc = sv.SeriesSet.Count;
			int labelDpSc = (sv.LabelsDataProviders!=null)? sv.LabelsDataProviders.Length: 0;
			// Slot layout: 0..sc-1 hold Value0..Value{sc-1}; slots from sc on hold the named
			// fields. The 7 + 2 extra slots cover Index, Name, Value, XValue, YValue and the two
			// total/percent pairs. For example, sc = 3 with no label providers gives 12 slots.
			object[] obj = new object[7 + sc + 2 + labelDpSc];

			CoreUtil.StringArray ops = new CoreUtil.StringArray();
			// Captures the word after "{" that ends at ":" or "}"; the character class also
			// accepts "|". For example, "{Value:F1} ({Pct:P0})" yields Value and Pct. ops holds
			// the distinct names and only decides whether totals are computed.
			Regex regex = new Regex(@"\{(\w+)[:|\}]");
			MatchCollection matches = regex.Matches( formatMask );
			int i = matches.Count;
			while(--i >= 0)
			{
				string s = matches[i].Groups[1].Value;
				if(ops.IndexOf(s) < 0)
					ops.Add(s);
			}

			// Named fields start at slot sc, right after Value0..Value{sc-1}.
			int j = sc;

			// u is the renderer's main value series. It feeds Value, the totals, and YValue when
			// the renderer has no YValue series.
			int u =	Renderer.SeriesIndex(SeriesIndexes.Value);

			putArray( obj, names, j++, "Index", (double) pointNo );
			// Without a name provider no Name slot exists, so "{Name}" takes the unknown-field
			// path below.
			if( sv.PointNameProvider != null )
				putArray(obj, names, j++, "Name", sv.PointNameProvider.GetPointName( pointNo ));

			// Date series hold OLE Automation doubles, which FromOADate turns into DateTime so
			// date format strings apply.
			if (sv.SeriesSet[u].IsDateTime)
				putArray( obj, names, j++, "Value", DateTime.FromOADate(sv.SeriesSet[u][pointNo]));
			else
				putArray( obj, names, j++, "Value", sv.SeriesSet[u][pointNo] );

			//some renderers does not support "XValue" property
			if( Renderer.SeriesIndex( SeriesIndexes.XValue ) >= 0 )
			{
				var tmp=sv.SeriesSet[ Renderer.SeriesIndex( SeriesIndexes.XValue ) ][pointNo];
                if (sv.SeriesSet[Renderer.SeriesIndex(SeriesIndexes.XValue)].IsDateTime)
					putArray( obj, names, j++, "XValue", DateTime.FromOADate(tmp) );
				else
					putArray( obj, names, j++, "XValue", tmp);
			}
			else
			{
				// XValue falls back to the point index when the renderer has no XValue series.
				putArray( obj, names, j++, "XValue", (double) pointNo );
			}
			//some renderers does not support "YValue" property
			if( Renderer.SeriesIndex( SeriesIndexes.YValue ) >= 0 )
			{
				var tmp=sv.SeriesSet[ Renderer.SeriesIndex( SeriesIndexes.YValue ) ][pointNo];
				if (sv.SeriesSet[Renderer.SeriesIndex(SeriesIndexes.YValue)].IsDateTime)
					putArray( obj, names, j++, "YValue", DateTime.FromOADate(tmp) );
				else
					putArray( obj, names, j++, "YValue", tmp);
			}
			else
			{
				// YValue falls back to the main value series u.
				var tmp=sv.SeriesSet[ u ][pointNo];
				if (sv.SeriesSet[u].IsDateTime)
					putArray( obj, names, j++, "YValue", DateTime.FromOADate(tmp) );
				else
					putArray( obj, names, j++, "YValue", tmp);
			}


			//some renderers does not support "PTotal", "PPct" properties
			if (ops.IndexOf("PTotal") >= 0 || ops.IndexOf("PPct") >= 0)
			{
				// PTotal sums series u at this point over all views in the layer, skipping views
				// that have too few points. For example, values 2, 3 and 5 give PTotal 10, and
				// PPct for 3 is 30. A zero total yields infinity.
				object PTotal=(double)0;
				foreach (SeriesView svItem in this.SeriesViews)
					if( pointNo < svItem.SeriesSet[u].Count )
						PTotal = (double)PTotal + svItem.SeriesSet[u][pointNo];

				putArray(obj, names, j++, "PTotal",PTotal);
				putArray(obj, names, j++, "PPct",
					((double)PTotal == 0) ? double.PositiveInfinity : (sv.SeriesSet[u][pointNo] * 100 / (double)PTotal));
			}


			//some renderers does not support "Total", "Pct" properties
			if (ops.IndexOf("Total") >= 0 || ops.IndexOf("Pct") >= 0)
			{
				// Total sums series u over all points of this view. For example, points 1, 4 and 5
				// give Total 10, and Pct for 4 is 40. Both pairs are computed only when the mask
				// names them.
				object Total=sv.SeriesSet[u].CalcAggValue(AggregateFunc.Sum);
				putArray(obj, names, j++, "Total",Total);
				putArray(obj, names, j++, "Pct",
					((double)Total == 0) ? double.PositiveInfinity : (sv.SeriesSet[u][pointNo] * 100 / (double)Total));
			}

			// Label data binded props
			if (sv.LabelsDataProviders != null)
			{
				// Label providers appear as DataBind0, DataBind1 and so on, in provider order.
				for (int n=0; n<sv.LabelsDataProviders.Length; n++)
				{
					if (sv.LabelsDataProviders[n].IsDateTime)
						putArray( obj, names, j++, "DataBind" + n.ToString(), DateTime.FromOADate(sv.LabelsDataProviders[n][pointNo]) );
					else
						putArray( obj, names, j++, "DataBind" + n.ToString(), sv.LabelsDataProviders[n][pointNo] );
				}
			}
			// ordinal series indexed properties
			for (int n=0; n<sc; n++)
			{
				// Fills slots 0..sc-1, which the slot count reserved ahead of the named fields.
				if (sv.SeriesSet[n].IsDateTime)
					putArray( obj, names, n, "Value" + n.ToString(), DateTime.FromOADate(sv.SeriesSet[n][pointNo]) );
				else
					putArray( obj, names, n, "Value" + n.ToString(), sv.SeriesSet[n][pointNo] );
			}
			// Matches are rewritten from last to first, so earlier match indices stay valid as
			// lengths change. A known field keeps its "{" and trailing ":" or "}", for example
			// "{Pct:P0}" with Pct in slot 7 becomes "{7:P0}". An unknown field "{Foo}" becomes
			// "?#Foo{0}", printing "?#Foo" followed by argument 0.
			string newMask = formatMask;
			i = matches.Count  ;
			while(--i >= 0)
			{
				string s = matches[i].Groups[1].Value;
				int oi = names.IndexOf(s);
				if(oi >= 0)
					newMask = newMask.Substring(0, matches[i].Index + 1) +
					oi.ToString(CultureInfo.InvariantCulture) +
					newMask.Substring(matches[i].Length + matches[i].Index - 1);
				else
					newMask = newMask.Substring(0, matches[i].Index) +
						"?#" + s +
						"{0" +
						newMask.Substring(matches[i].Length + matches[i].Index - 1);
			}

			// The values are boxed objects, so the format specifiers in the mask apply to their
			// actual double or DateTime types.
			return string.Format(_formatProvider, newMask, obj );
		}
	}
}
