/*
 * Draws a text annotation inside a seven-point block-arrow outline that points up, left, down or
 * right. RecalcLayout converts the annotation's Bounds to device units, builds the arrow as a
 * closed GraphicsPath and records the shaft rectangle that holds the text; Render reuses both
 * cached fields. The layout is rebuilt on any property change, after Load, and in Render when the
 * graphics DPI or printing flag differs from the ones used last time. Save and Load append the
 * direction after the base class data, so their order must match.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Security.Permissions;
using System.IO;
using GrapeCity.QuaveRen.Design;
using GrapeCity.QuaveRen.Document.Internal;

namespace GrapeCity.QuaveRen.Document.Section.Annotations
{
    [ToolboxItem(false), ToolboxBitmap(typeof(Resources), "Resources.AnnotationArrow.bmp"), bn("Desc_AnnotationArrow")]
	public sealed class AnnotationArrow : AnnotationText
	{	
	#region Fields

			/// <summary>
			/// Which way the arrow head points; Save writes it as an Int32 and Load casts it back.
			/// </summary>
			private ArrowDirection _direction;
			/// <summary>
			/// Shaft area where Render draws the text, in device units relative to the arrow's
			/// top-left corner; set by RecalcLayout.
			/// </summary>
			private RectangleF _textRectangle = RectangleF.Empty;
			/// <summary>
			/// Cached arrow outline, replaced by each RecalcLayout and disposed with the
			/// annotation.
			/// </summary>
			private GraphicsPath _path;
			/// <summary>
			/// Printing flag of the last layout, compared in Render to decide whether to rebuild.
			/// </summary>
			private bool _prevPrinting;

	#endregion

	#region Constructiors

			/// <summary>
            /// Initializes a new instance of the <see cref="AnnotationArrow"/> class
            /// </summary>
			public AnnotationArrow():base()
			{
				// Any property change, not only ArrowDirection, rebuilds the layout.
				PropertyChanged += new PropertyChangedEventHandler(AnnotationArrow_PropertyChanged);
			}

	#endregion	
	 
	#region Properties 

			/// <summary>
			/// Get or set the ArrowDirection value. 
			/// </summary>
			/// <value>
			/// Returns the ArrowDirection value.
			/// </value>
			[Category("Appearance"), Label("Arrow direction")]
			public ArrowDirection ArrowDirection
			{
				get
				{
					return _direction;
				}
				set
				{	
					// Assigning the current value raises no event, so no rebuild happens.
					if(value != _direction)
					{
						_direction = value;
						OnPropertyChanged("ArrowDirection");
					}
				}
			}

	#endregion
	
	#region Methods
			private void RecalcLayout(Graphics graphics, bool printing)
			{
				RectangleF bounds;
				// Without a Graphics (property change or Load) the DPI comes from
				// cc.DotsPerInchX/Y; storing it in _annotaionDPI lets Render spot a mismatch with
				// the real Graphics and lay out again.
				if(graphics == null)
				{
                    float x = GrapeCity.QuaveRen.Document.Internal.cc.DotsPerInchX;
                    _annotaionDPI.X = x;
                    float y = GrapeCity.QuaveRen.Document.Internal.cc.DotsPerInchY;
                    _annotaionDPI.Y = y;

                    bounds = gb.InchesToDevice(Bounds);
				}
				else
				{
					_annotaionDPI.X = graphics.DpiX;
					_annotaionDPI.Y = graphics.DpiY;
					bounds = gb.InchesToDevice(graphics, Bounds, printing);
				}
				SizeF size1 = bounds.Size;
				PointF[] points = new PointF[7];

				// Example for Top with bounds 100 by 200: the points are (25,200), (25,60),
				// (0,60), (50,0), (100,60), (75,60), (75,200), so the head takes the top 30% of
				// the height and the shaft the middle half of the width; the text rectangle
				// becomes X 25, Y 60, width 50, height 140. A value outside the four cases leaves
				// every point at (0,0) and keeps the previous text rectangle.
				switch(_direction)
				{
					case ArrowDirection.Top:
						points[0].X = size1.Width * 0.25F;
						points[0].Y = size1.Height;
						points[1].X = points[0].X;
						points[1].Y = size1.Height * 0.3F;
						points[2].X = 0;
						points[2].Y = points[1].Y;
						points[3].X = size1.Width * 0.5F;
						points[3].Y = 0;
						points[4].X = size1.Width;
						points[4].Y = points[1].Y;
						points[5].X = size1.Width * 0.75F;
						points[5].Y = points[1].Y;
						points[6].X = points[5].X;
						points[6].Y = size1.Height;
						_textRectangle.X = points[1].X;
						_textRectangle.Y = points[1].Y;
						_textRectangle.Width = points[5].X - points[1].X;
						_textRectangle.Height = points[0].Y - points[1].Y;
						break;
					// Left and Right swap the axes: the head takes 30% of the width and the shaft
					// spans 25% to 75% of the height.
					case ArrowDirection.Left:
						points[0].X = size1.Width;
						points[0].Y = size1.Height * 0.25F;
						points[1].X = size1.Width * 0.3F;
						points[1].Y = points[0].Y;
						points[2].X = points[1].X;
						points[2].Y = 0;
						points[3].X = 0;
						points[3].Y = size1.Height * 0.5F;
						points[4].X = points[1].X;
						points[4].Y = size1.Height;
						points[5].X = points[1].X;
						points[5].Y = size1.Height * 0.75F;
						points[6].X = size1.Width;
						points[6].Y = points[5].Y;
						_textRectangle.X = points[1].X;
						_textRectangle.Y = points[1].Y;
						_textRectangle.Width = points[0].X - points[1].X;
						_textRectangle.Height = points[6].Y - points[1].Y;
						break;
					case ArrowDirection.Bottom:
						points[0].X = size1.Width * 0.25F;
						points[0].Y = 0;
						points[1].X = points[0].X;
						points[1].Y = size1.Height * 0.7F;
						points[2].X = 0;
						points[2].Y = points[1].Y;
						points[3].X = size1.Width * 0.5F;
						points[3].Y = size1.Height;
						points[4].X = size1.Width;
						points[4].Y = points[1].Y;
						points[5].X = size1.Width * 0.75F;
						points[5].Y = points[1].Y;
						points[6].X = points[5].X;
						points[6].Y = 0;
						_textRectangle.X = points[0].X;
						_textRectangle.Y = points[0].Y;
						_textRectangle.Width = points[6].X - points[0].X;
						_textRectangle.Height = points[1].Y - points[0].Y;
						break;
					case ArrowDirection.Right:
						points[0].X = 0;
						points[0].Y = size1.Height * 0.25F;
						points[1].X = size1.Width * 0.7F;
						points[1].Y = points[0].Y;
						points[2].X = points[1].X;
						points[2].Y = 0;
						points[3].X = size1.Width;
						points[3].Y = size1.Height * 0.5F;
						points[4].X = points[1].X;
						points[4].Y = size1.Height;
						points[5].X = points[1].X;
						points[5].Y = size1.Height * 0.75F;
						points[6].X = 0;
						points[6].Y = points[5].Y;
						_textRectangle.X = points[0].X;
						_textRectangle.Y = points[0].Y;
						_textRectangle.Width = points[1].X - points[0].X;
						_textRectangle.Height = points[6].Y - points[0].Y;
						break;
				}

				// The old path is disposed before it is replaced, so repeated layouts don't keep
				// old paths alive.
				if(_path != null)
				{
					_path.Dispose();
				}
					_path = new GraphicsPath(FillMode.Alternate);
					_path.StartFigure();
					_path.AddLines(points);
					_path.CloseFigure();
			}

			private void RecalcLayout(Graphics graphics)
			{
				RecalcLayout(graphics, false);
			}

			internal override void Render(Graphics graphics, PointF location, bool printing, bool evaluation)
			{
				// The layout is rebuilt on first render, or when the cached path was built for
				// another DPI or printing mode.
				if(_path == null || _annotaionDPI.X != graphics.DpiX || _annotaionDPI.Y != graphics.DpiY || _prevPrinting != printing)
				{
					_prevPrinting = printing;
					RecalcLayout(graphics, printing);
				}

				Color color = Color;
				PointF offsetF = gb.InchesToDevice(graphics, location, printing);
				PointF startF = gb.InchesToDevice(graphics, Bounds.Location, printing);
				// The path starts at (0,0), so the origin is moved to the Bounds location plus the
				// render offset before filling and outlining.
				graphics.TranslateTransform(startF.X + offsetF.X, startF.Y + offsetF.Y);

				using(SolidBrush brush = new SolidBrush(color))
					graphics.FillPath(brush, _path);

            // The border width is given in inches and converted like the other coordinates, so it
            // scales with DPI.
            var borderWidth = gb.InchesToDeviceX(graphics, 0.0069444445f, printing);
            using (Pen pen = new Pen(Border.Color, borderWidth))
				{
					pen.LineJoin = LineJoin.Bevel;
					graphics.DrawPath(pen, _path);
				}

				// Undoes the translation so later drawing on this Graphics isn't shifted; the text
				// rectangle is offset by hand instead.
				graphics.TranslateTransform(-(startF.X + offsetF.X), -(startF.Y + offsetF.Y));

				RectangleF rect = _textRectangle;
				rect.Offset(startF.X + offsetF.X, startF.Y + offsetF.Y);

				using(Brush brush = new SolidBrush(this.TextColor))
					graphics.DrawString(this.Text, this.Font, brush, rect, this.Format);

			}

	#endregion

	#region Event Handlers

		private void AnnotationArrow_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			RecalcLayout(null);
		}

	#endregion	

	#region Serialization
		internal override void Load(System.IO.BinaryReader reader, short version)
		{
			base.Load(reader, version);
			// Read after base.Load to mirror Save's order; the layout is rebuilt here because this
			// direct field write raises no property event.
			_direction = (ArrowDirection)reader.ReadInt32();
			RecalcLayout(null);
		}
        
		internal override void Save(System.IO.BinaryWriter writer, short version)
		{
			base.Save(writer, version);
			writer.Write((Int32)_direction);
		}
	#endregion

	    #region Cleanup

		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				// Detaches the handler before the path is disposed, so later property changes no
				// longer rebuild the layout.
				PropertyChanged -= new PropertyChangedEventHandler(AnnotationArrow_PropertyChanged);
                if (_path!=null)
                {
                     _path.Dispose();
                }
               
			}
			base.Dispose(disposing);
		}

		#endregion
	}
}
