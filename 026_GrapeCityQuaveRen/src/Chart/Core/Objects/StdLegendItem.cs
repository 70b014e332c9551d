using System;
using System.Drawing;

using GrapeCity.QuaveRen.Chart.Axes;
using GrapeCity.QuaveRen.Chart.Core.Draw;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Graphics.Primitives;
using GrapeCity.QuaveRen.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Chart.Serie;
using GrapeCity.QuaveRen.Chart.Style;

namespace GrapeCity.QuaveRen.Chart.Core.Objects
{
	/// <summary>
	/// Description of a single legend item.
	/// </summary>
	internal class StdLegendItem : AbstractLegendItem
    {
        #region legend styles factory

        /// <summary>
        /// Create a global legend item with data specified by SeriesView and style defined by StdLegendMarkers enumeration.
        /// </summary>
        /// <param name="markerStyle"></param>
        /// <param name="seriesView"></param>
        /// <param name="text">Text displayed in this legend item.</param>
        public StdLegendItem( StdLegendMarkers markerStyle, SeriesView seriesView, String text) :
            this( markerStyle, seriesView.Style as SeriesStyle, text, seriesView.Marker) {
        }
        #endregion
        #region legend data item

        /// <summary>
        /// Set by calcMarkerSize while the size is measured, then reused by draw; draw depends on
        /// the size having been calculated first.
        /// </summary>
        protected Size markerSize = Size.Empty;
        private CustomLegendItem legendItemData;

        public StdLegendItem( StdLegendMarkers markerStyle, SeriesStyle seriesStyle, String text, Marker marker) {
            legendItemData = new CustomLegendItem();
            legendItemData.Style = markerStyle;
            legendItemData.Text = text;
            legendItemData.Marker = marker;

            if (seriesStyle != null)
            {
                legendItemData.Backdrop = seriesStyle.Backdrop;
                legendItemData.Border = new Border(seriesStyle.BorderLine, 0);
                legendItemData.Line = seriesStyle.Line;
            }

            //Bars of 3D series take the color of the line backdrop
            if (seriesStyle is SeriesStyleArea3D && markerStyle == StdLegendMarkers.Bar)
                legendItemData.Backdrop = ((SeriesStyleArea3D)seriesStyle).LineBackdrop;
        }

        /// <summary>
        /// Create a legend item based on custom one
        /// </summary>
        /// <param name="legendItem"></param>
        public StdLegendItem( CustomLegendItem legendItem) {
            legendItemData = legendItem;
        }
        #endregion
        #region MeasureItemSize	function

        protected override SizeF calcInternalSize(Device device)
        {
			//Legend item size is calculated from text only
			Text text = new Text(this.Font.ToGraphicsTextStyle(), PointF.Empty, legendItemData.Text);
			RectangleF textSize = device.MeasureText(text).Bounds;

			// The cell is 1.4 times the text height, rounded. For example, text height 20 gives
			// cell 28, and with the default marker of 34 by 17 the item is (text width + 39) by
			// max(28, 21).
			int cellHeight = (int)(textSize.Height * 1.4f + 0.5f);

            calcMarkerSize( cellHeight);

			//Additional 5 points are needed for legend text
			return new SizeF((int)textSize.Width + 5 + markerSize.Width,
                Math.Max( cellHeight, markerSize.Height+4));
        }
        #endregion
        #region Drawing functions

        protected override void draw(Device device)
        {
            RectangleF boundBlock = this.boundRect;
			// Pushes the marker and text 5 units down inside the bounds.
			boundBlock.Offset(0, 5);

            float widthRatio = 1;
            float heightRatio = 1;

            // When the layout gives less than the minimum size, the marker and font shrink by the
            // same ratios.
            if(boundBlock.Width < this.MinSize.Width)
                widthRatio = boundBlock.Width / this.MinSize.Width;

            if(boundBlock.Height < this.MinSize.Height)
                heightRatio = boundBlock.Height / this.MinSize.Height;
            
            //CQ7132: not rendered legend in vector mode

            bool oldPreserveColorInfo = device.PreserveColorInfo;
            // Colour information is kept while the marker is drawn and restored afterwards.
            device.PreserveColorInfo = true;

            RectangleF rcMarker = new RectangleF(
                boundBlock.X,
                boundBlock.Y,
                markerSize.Width * widthRatio,
                markerSize.Height * heightRatio);

            DrawLegendMarker(device, rcMarker);

			device.PreserveColorInfo = oldPreserveColorInfo;


            // draw text:
            /*
             * Font will not be resized within layout manager, 
             * so it is resized here with the same ratios as the marker
             * and keeps the font family of the original font.
             */
            if(legendItemData.Text != String.Empty)
            {
                bool test = false;
                //Create local chart font with current text
                ChartFont itemFont = new ChartFont();
                itemFont.Angle = this.Font.Angle;
                itemFont.Color = this.Font.Color;
                itemFont.SysFont = this.Font.SysFont;

                //We have to resize font
                Font systemFont = itemFont.SysFont;
                try
                {
                    // The font scales by the smaller of the two ratios so the text keeps its
                    // proportions, and never drops below size 1.
                    itemFont.SysFont = new Font(systemFont.FontFamily, 
                        Math.Max(systemFont.Size * Math.Min(widthRatio, heightRatio), 1), 
                        systemFont.Style, systemFont.Unit,
                        systemFont.GdiCharSet, systemFont.GdiVerticalFont);
                }
                catch
                {
                    //If font cannot be scaled, simply use its existing size
                    itemFont.SysFont = systemFont;
                    test = true;
                }

                //If it could be resized
                //we need to draw text
                if(!test)
                {
					TextStyle style = itemFont.ToGraphicsTextStyle();
					style.Anchor = TextAnchor.TopLeft;

					device.Draw(
						new Graphics.Shapes.Text(
							style,
							new PointF(boundBlock.Left + markerSize.Width * widthRatio + 5, boundBlock.Top),
							legendItemData.Text));
                }
            }
        }

        /// <summary>
        /// Performs legend marker drawing procedure.
        /// Legend markers can be of two types:  
        /// 1) Marker for lines
        /// 2) Marker for another stuff.
        /// </summary>
        /// <param name="device"></param>
        /// <param name="rcMarker"></param>
        private void DrawLegendMarker( Device device, RectangleF rcMarker)
        {
            CustomLegendItem legendItemData = this.legendItemData;

            if( legendItemData == null)
            {
                return;
            }

            if(legendItemData.Backdrop != null)
                legendItemData.Backdrop.GraphicsBackdrop.IsInvertedY = false;

            // Takes 1 unit off each side horizontally so neighbouring markers do not touch.
            rcMarker.Inflate( -1, 0);

			Shape legend = getLegendMarker( legendItemData, rcMarker);
			if( legend != null)
			{
				device.Draw( legend);
			}

			if( legendItemData.Marker != null)
            {
				Marker marker = legendItemData.Marker;
                int savedSize = marker.Size;
				// The point marker is sized to 45 percent of the item height for the legend, and
				// the series size is put back after drawing.
				marker.Size = (int)(MinSize.Height * 0.45f);

				//Amount of markers depends of the "breaking" between markers.
				PointF LegendOffset = new PointF( rcMarker.Left + markerSize.Width / 2, rcMarker.Top + rcMarker.Height / 2);
				for(int i = 0; i < 1; ++i)
                {
					marker.Backdrop.GraphicsBackdrop.IsInvertedY = false;
					marker.Draw( device, LegendOffset, null);
					LegendOffset.X += markerSize.Width / 2;
				}
                marker.Size = savedSize;
			}
        }
        #endregion

        #region Calculation routine functions

        protected virtual void calcMarkerSize(int cellHeight)
        {
            markerSize = new Size(
                (int)(cellHeight  * 1.2f + 0.5f), 
                (int)(cellHeight * 0.6f + 0.5f)); 
        }

		protected virtual Shape getLegendMarker( CustomLegendItem li, RectangleF rcMarker)
		{
			Shape legendShape = null;;
			switch( li.Style) 
			{
				case StdLegendMarkers.Line:
                    if (li.Line != null)
					{
						// The line sample is drawn across the vertical middle of the marker
						// rectangle.
						rcMarker.Offset(0, markerSize.Height/2);

						legendShape = new GrapeCity.QuaveRen.Chart.Graphics.Shapes.Polyline(li.Line,
										rcMarker.Location,
										new PointF(rcMarker.Right, rcMarker.Top));

                    }
					break;
				case StdLegendMarkers.Bar:
				case StdLegendMarkers.Area:
                    Line legendLine = (li.Border != null && li.Border.Line != null) ? li.Border.Line.Clone() as Line : new Line();
                    // The border weight is capped at 4, and the rectangle is inset by half the
                    // weight so a thick border stays inside. For example, weight 3 gives an inset
                    // of 1.
                    legendLine.Weight = Math.Min(4, legendLine.Weight);
                    if (legendLine.Weight > 1)
                    {
                        rcMarker = RectangleF.Inflate(rcMarker,
						    -(float)Math.Floor(legendLine.Weight / 2.0F),
						    -(float)Math.Floor(legendLine.Weight / 2.0F)
					    );
                    }

                    legendShape = new GrapeCity.QuaveRen.Chart.Graphics.Shapes.Rectangle(legendLine, (GrapeCity.QuaveRen.Chart.Graphics.Backdrop)null, rcMarker.X, rcMarker.Y, rcMarker.Width, rcMarker.Height);

					if( li.Backdrop != null)
					{
						// Bars on Legend must not have white background for 3D charts,
						// so the backdrop is fitted to the marker rectangle by its actual type.
						li.Backdrop.GraphicsBackdrop.FitToRectangle( rcMarker);

                        ((GrapeCity.QuaveRen.Chart.Graphics.Shapes.Rectangle)legendShape).FillStyle = li.Backdrop.GraphicsBackdrop;
					}

                    // Area markers raise the bottom-left corner to half height, which slants the
                    // shape and sets it apart from a bar.
                    if (li.Style == StdLegendMarkers.Area)
                    {
                        ((GrapeCity.QuaveRen.Chart.Graphics.Shapes.Rectangle)legendShape).BottomLeft = 
                            new PointF(rcMarker.X, rcMarker.Y + rcMarker.Height / 2.0F);
					}
					break;
			}
			return legendShape;
		}

        #endregion

        #region legendustomLegend functions

        /// <summary>
        /// Legend text should be got from current data point style, but DataStyle could be explode,
        /// so we should calculate also data min/max range.
        /// </summary>
        /// <param name="seriesView"></param>
        /// <param name="pointStyle"></param>
        /// <param name="pointNo"></param>
        /// <returns></returns>
        internal static String getPointLegendText(SeriesView seriesView, SeriesStyle pointStyle, int pointNo) {
            String legendText = String.Empty;

            if (pointStyle != null)
            {
                legendText = pointStyle.LegendText;
            }

            // Label formatting runs only when the text holds a '{' placeholder; other text is used
            // as is.
            if ( legendText.IndexOf( '{') >= 0 && 
                seriesView != null && seriesView.Layer != null)
            {
                legendText = seriesView.Layer.GetLabelText( seriesView, pointNo, legendText);
            }
            return legendText;
        }
        #endregion
    }
}
