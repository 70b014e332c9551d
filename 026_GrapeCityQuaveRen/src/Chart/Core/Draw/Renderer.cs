/*
 * Base for chart-type renderers tied to one ChartLayer. Subclasses implement Draw and SeriesIndex.
 * This class supplies the list of visible series and builds legend entries: it walks a series'
 * points, picks point or series styles, markers and text, fills the text in through the layer's
 * GetLabelText, and makes each entry through the overridable CreateLegendItem.
 */
using System.Collections;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Chart.Markers;

namespace GrapeCity.QuaveRen.Chart.Core.Draw
{
	internal abstract class Renderer
	{
		readonly ChartLayer _layer;
		/// <summary>
		/// Returns a new list of the layer's series views whose Visible flag is set, in their
		/// original order.
		/// </summary>
		public virtual IEnumerable GetFilteredSeriesColl()
		{
			ArrayList coll = new ArrayList();
			foreach(SeriesView sv in Layer.SeriesViews)
				if(sv.Visible)  coll.Add(sv);
			return coll;
		}
 
		public virtual bool IsAxisRanged { get { return true; } }
		public abstract void Draw(Device device,ref LayerDrawContext layerDrawContext);

		/// <summary>
		/// Gives no legend items by default; Scatter and StackedArea override this by calling
		/// stdCreateLegendItems with their marker shape.
		/// </summary>
		public virtual AbstractLegendItem[] CreateLegendItems(SeriesView seriesView) // legendItem for "just one series!"
		{
			return null;
		}
		public virtual AbstractLegendItem CreateLegendItem(StdLegendMarkers markerStyle,
							     SeriesStyleBase seriesStyle,
							     string text,Marker marker) // legendItem for "one series point!" 
		{
			return new StdLegendItem(markerStyle,seriesStyle as SeriesStyle,text,marker);
		}

		public virtual int[] SeriesIndexA(SeriesIndexes idx)
		{
			int index = SeriesIndex(idx);
			// A negative index from SeriesIndex means the series is absent, and yields null rather
			// than an empty array.
			return (index >= 0 ? new int[] {index} : null);
		}

		public abstract int SeriesIndex(SeriesIndexes idx); // -1, if not existing

		protected Renderer(ChartLayer layer)
		{
			_layer = layer;
		}
		protected AbstractLegendItem[] stdCreateLegendItems(SeriesView seriesView,StdLegendMarkers legendMarkerShape)
		{
			return CreateLegendItems(seriesView,legendMarkerShape);
		}
		/// <summary>
		/// Works in two modes. Without LegendPerPoints, only points with their own displayable
		/// SeriesStyle get items, and a single series-wide item is used if none qualify. With
		/// LegendPerPoints, every non-empty point gets an item. For example, three points with only
		/// point 1 styled give one item in the first mode and three in the second.
		/// </summary>
		protected AbstractLegendItem[] CreateLegendItems(SeriesView seriesView,StdLegendMarkers legendMarkerShape)
		{
			var legendItems = new ArrayList();
			
			if(!seriesView.LegendPerPoints)
			{
				if(seriesView.Layer != null && seriesView.Point.HasPerPointStyles)
				{
					for(int i = 0;i < seriesView.PointCount;i++)
					{
						if(!seriesView.Series.IsEmpty(i))
						{
							if(seriesView.Point.IsStyleSpecified(i))
							{
								DataPointStyle p = seriesView.Point[i];
								if(p != null)
								{
									if(p.SeriesStyle is SeriesStyle && p.SeriesStyle.DisplayInLegend)
									{
										string legendText=p.SeriesStyle.LegendText;
										// Text falls back from the point's legend text to the
										// series legend text, then to the "{Value}" template,
										// which GetLabelText fills in for point i.
										if(legendText.Length <=0)
											legendText=seriesView.LegendText;
										if(legendText.Length <=0)
											legendText = "{Value}";

										var text = Layer.GetLabelText(seriesView,i,legendText);

										var li = CreateLegendItem(legendMarkerShape,p.SeriesStyle,text,p.Marker);
										legendItems.Add(li);
									}
								}
							}
						}
					}
				}

				// No per-point item was produced, so the whole series gets one entry with its own
				// style, marker and legend text or name.
				if(legendItems.Count == 0) // Default Legend?!
				{
					var li = CreateLegendItem(legendMarkerShape,seriesView.Style,GetSeriesLegendText(seriesView),seriesView.Marker);
					legendItems.Add(li);
				}
			}
			else // seriesView.LegendPerPoints !
			{
				if(seriesView.Layer != null)
				{
					for(int i = 0; i < seriesView.PointCount; i++)
					{
						if(!seriesView.Series.IsEmpty(i))
						{
							SeriesStyleBase legendSeriesStyle = null;
							var legendText = string.Empty;
							Marker legendMarker = null;

							if(seriesView.Point.IsStyleSpecified(i))
							{
						
								DataPointStyle p = seriesView.Point[i];
								if(!p.SeriesStyle.DisplayInLegend)
								{
									continue;
								}

								if((p != null) && (p.SeriesStyle is SeriesStyle))
								{
									legendSeriesStyle=p.SeriesStyle;
									legendText = p.SeriesStyle.LegendText;
									legendMarker = p.Marker;
								}
							}

							if(legendText.Length <=0)
								legendText=seriesView.LegendText;
							if(legendText.Length <=0)
								legendText = "{Value}";

							string text = Layer.GetLabelText(seriesView,i,legendText);
							// The style and marker default to the series' own when the point has
							// no usable SeriesStyle.
							var li = CreateLegendItem(legendMarkerShape,
										      (legendSeriesStyle == null) ? seriesView.Style : legendSeriesStyle,text,
										  (legendMarker == null) ? seriesView.Marker : legendMarker);
							legendItems.Add(li);
						}
					}
				}
			}
			return legendItems.ToArray(typeof(AbstractLegendItem)) as AbstractLegendItem[];

		}

		protected static string GetSeriesLegendText(SeriesView seriesView)
		{
			string text = seriesView.LegendText;
			// Null or empty legend text falls back to the series name.
			if(text == null || text.Length <= 0)
				text = seriesView.Name;
			return text;
		}

		public ChartLayer Layer => _layer;
	}
}
