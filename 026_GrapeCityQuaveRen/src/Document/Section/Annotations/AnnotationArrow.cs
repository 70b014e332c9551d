/*
 * Draws an annotation shaped as a block arrow pointing up, down, left or right, with its text in
 * the arrow's shaft. RecalcLayout turns the direction and the annotation's size into a closed
 * seven-point GraphicsPath and a text rectangle, both in device units relative to the annotation's
 * top-left corner. Every raised property change and Load rebuild them at Globals' DPI. Render
 * rebuilds them when its graphics has another DPI or the printing flag changed, then fills,
 * outlines and writes the text.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

namespace GrapeCity.QuaveRen.Document.Section.Annotations
{
	/// <summary>
	/// Sealed text annotation whose Render draws the arrow outline; the direction is the only value
	/// it adds to the saved data.
	/// </summary>
	[ToolboxItem(false)]
    [ToolboxBitmap(typeof(Resources), "Resources.AnnotationArrow.bmp")]
    [DescriptionRes("Desc_AnnotationArrow")]
    public sealed class AnnotationArrow : AnnotationText
	{
        /// <summary>
		/// Creates new instance of Annotation arrow.
		/// </summary>
		public AnnotationArrow()
			: base()
		{
			// Every PropertyChanged raised on this object rebuilds the outline; Dispose removes
			// this handler.
			PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(AnnotationArrow_PropertyChanged);
		}

		#region Custom properties
        /// <summary>
		/// Determines direction of arrow.
		/// </summary>
		[Category("Appearance")]
		[Label("Arrow direction")]
		public ArrowDirection ArrowDirection
		{
			get
			{
				return this._direction;
			}
			set
			{
				// Assigning the current direction raises no event, so no rebuild happens.
				if (this._direction != value)
				{
					this._direction = value;
					this.OnPropertyChanged("ArrowDirection");
				}
			}
		}


		/// <summary>
		/// Saved as an Int32 after the base data and read back in the same position by Load.
		/// </summary>
		private ArrowDirection _direction;
		#endregion

		#region Path recalculation

		/// <summary>
		/// Only bounds.Size shapes the outline; the bounds' position is applied later by Render's
		/// translation. With null graphics it records Globals' DPI, so a Render on graphics with
		/// another DPI sees the mismatch and rebuilds.
		/// </summary>
		private void RecalcLayout(System.Drawing.Graphics graphics, bool printing)
		{
			System.Drawing.RectangleF bounds;
			if (graphics == null)
			{
				_annotaionDPI.X = Globals.DotsPerInchX;
				_annotaionDPI.Y = Globals.DotsPerInchY;
				bounds = Utilities.InchesToDevice(this.Bounds);
			}
			else
			{
				_annotaionDPI.X = graphics.DpiX;
				_annotaionDPI.Y = graphics.DpiY;
				bounds = Utilities.InchesToDevice(graphics, this.Bounds, printing);
			}
			SizeF size = bounds.Size;

			// Points run from one tail corner up the shaft, out to a barb, to the tip, to the
			// other barb, back to the shaft and down to the other tail corner; CloseFigure joins
			// the last point to the first. A direction outside the four cases leaves all seven
			// points at (0,0).
			PointF[] pts = new PointF[7];
			switch (this._direction)
			{
				// Example for a 100 x 200 size: (25,200), (25,60), barb (0,60), tip (50,0), barb
				// (100,60), (75,60), (75,200); the head takes the top 30% and the shaft the middle
				// half of the width.
				case ArrowDirection.Top:
					pts[0].X = size.Width * 0.25f;
					pts[0].Y = size.Height;

					pts[1].X = pts[0].X;
					pts[1].Y = size.Height * 0.30f;

					pts[2].X = 0;
					pts[2].Y = pts[1].Y;

					pts[3].X = size.Width * 0.5f;
					pts[3].Y = 0;

					pts[4].X = size.Width;
					pts[4].Y = pts[1].Y;

					pts[5].X = size.Width * 0.75f;
					pts[5].Y = pts[1].Y;

					pts[6].X = pts[5].X;
					pts[6].Y = size.Height;

					// The text fills the shaft: for 100 x 200 that is X 25, Y 60, 50 wide and 140
					// high.
					_textRectangle.X = pts[1].X;
					_textRectangle.Y = pts[1].Y;
					_textRectangle.Width = pts[5].X - pts[1].X;
					_textRectangle.Height = pts[0].Y - pts[1].Y;

					break;
				// Top turned sideways: the head takes the left 30% of the width, the shaft the
				// middle half of the height, and the text the shaft.
				case ArrowDirection.Left:
					pts[0].X = size.Width;
					pts[0].Y = size.Height * 0.25f;

					pts[1].X = size.Width * 0.30f;
					pts[1].Y = pts[0].Y;

					pts[2].X = pts[1].X;
					pts[2].Y = 0;

					pts[3].X = 0;
					pts[3].Y = size.Height * 0.5f;

					pts[4].X = pts[1].X;
					pts[4].Y = size.Height;

					pts[5].X = pts[1].X;
					pts[5].Y = size.Height * 0.75f;

					pts[6].X = size.Width;
					pts[6].Y = pts[5].Y;

					_textRectangle.X = pts[1].X;
					_textRectangle.Y = pts[1].Y;
					_textRectangle.Width = pts[0].X - pts[1].X;
					_textRectangle.Height = pts[6].Y - pts[1].Y;

					break;
				// Head takes the bottom 30%; the text rectangle runs from the tail edge down to
				// the head's base.
				case ArrowDirection.Bottom:
					pts[0].X = size.Width * 0.25f;
					pts[0].Y = 0;

					pts[1].X = pts[0].X;
					pts[1].Y = size.Height * 0.70f;

					pts[2].X = 0;
					pts[2].Y = pts[1].Y;

					pts[3].X = size.Width * 0.5f;
					pts[3].Y = size.Height;

					pts[4].X = size.Width;
					pts[4].Y = pts[1].Y;

					pts[5].X = size.Width * 0.75f;
					pts[5].Y = pts[1].Y;

					pts[6].X = pts[5].X;
					pts[6].Y = 0;

					_textRectangle.X = pts[0].X;
					_textRectangle.Y = pts[0].Y;
					_textRectangle.Width = pts[6].X - pts[0].X;
					_textRectangle.Height = pts[1].Y - pts[0].Y;
					
					break;
				// Head takes the right 30% of the width, with the tip at mid-height.
				case ArrowDirection.Right:
					pts[0].X = 0;
					pts[0].Y = size.Height * 0.25f;

					pts[1].X = size.Width * 0.70f;
					pts[1].Y = pts[0].Y;

					pts[2].X = pts[1].X;
					pts[2].Y = 0;

					pts[3].X = size.Width;
					pts[3].Y = size.Height * 0.5f;

					pts[4].X = pts[1].X;
					pts[4].Y = size.Height;

					pts[5].X = pts[1].X;
					pts[5].Y = size.Height * 0.75f;

					pts[6].X = 0;
					pts[6].Y = pts[5].Y;

					_textRectangle.X = pts[0].X;
					_textRectangle.Y = pts[0].Y;
					_textRectangle.Width = pts[1].X - pts[0].X;
					_textRectangle.Height = pts[6].Y - pts[0].Y;

					break;
			}

			// The previous path is disposed before it is replaced, so each rebuild releases the
			// old one.
			if (_path != null)
			{
				_path.Dispose();
			}

			_path = new GraphicsPath(FillMode.Alternate);
			_path.StartFigure();
			_path.AddLines(pts);
			_path.CloseFigure();

		}

		/// <summary>
		/// Called with null graphics by the property handler and Load; it clears _prevPrinting, so
		/// a later Render with printing true sees a change and rebuilds.
		/// </summary>
		private void RecalcLayout(System.Drawing.Graphics graphics)
		{
			_prevPrinting = false;
			RecalcLayout(graphics, false);			
		}

        
        #endregion

		#region Render layers
        
        internal override void Render(System.Drawing.Graphics graphics, System.Drawing.PointF location, bool printing, bool evaluation)
		{
			// Rebuild when no path exists, when the graphics DPI differs from the one recorded by
			// the last build, or when the printing flag changed; otherwise the cached path is
			// reused.
			if(this._path == null || this._annotaionDPI.X != graphics.DpiX || this._annotaionDPI.Y != graphics.DpiY || _prevPrinting != printing)
			{
				_prevPrinting = printing;
				RecalcLayout(graphics, printing);
			}
			System.Drawing.Color c = this.Color;
			
			System.Drawing.PointF glob = Utilities.InchesToDevice(graphics, location, printing);
			System.Drawing.PointF loc = Utilities.InchesToDevice(graphics, this.Bounds.Location, printing);

			// Moves the origin to the page location plus the annotation's position, both converted
			// from inches, so the origin-relative path lands in place.
			graphics.TranslateTransform(loc.X + glob.X, loc.Y + glob.Y);
			//fill
			using(System.Drawing.SolidBrush sb = new System.Drawing.SolidBrush(c))
			{
				graphics.FillPath(sb, this._path);
			}
			//border
			float penWidth = Utilities.InchesToDeviceX(graphics, (float)(0.5 / 72.0), printing);
			// Border pen is half a point (0.5/72 inch) wide in device units.
			using(System.Drawing.Pen p = new System.Drawing.Pen(this.Border.Color, penWidth))
			{
				// Bevel joins cut off the sharp tip and barb corners instead of letting miter
				// joins extend past them.
				p.LineJoin = LineJoin.Bevel;
				graphics.DrawPath(p, this._path);
			}

			// Undoes the translation, so the text is placed by offsetting its rectangle instead.
			graphics.TranslateTransform(-(loc.X + glob.X), -(loc.Y + glob.Y));
			//text
			System.Drawing.RectangleF trect = this._textRectangle;
			trect.Offset(loc.X + glob.X, loc.Y + glob.Y);
			using (System.Drawing.Brush brush = new SolidBrush(this.TextColor))
			{
				graphics.DrawString(this.Text, this.Font, brush, trect, this.Format);
			}
		}

		#endregion
		#region Private event handlers
		private void AnnotationArrow_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			RecalcLayout(null);
		}
		#endregion
		#region Serialize

		internal override void Load(BinaryReader reader, short version)
		{
			base.Load(reader, version);
			// Must mirror Save: base data first, then the direction as an Int32.
			this._direction = (ArrowDirection)reader.ReadInt32();

			// The field is set directly and raises no event, so the outline is rebuilt here.
			RecalcLayout(null);

		}

		internal override void Save(BinaryWriter writer, short version)
		{
			base.Save(writer, version);
			writer.Write((int)this._direction);
		}

		#endregion
		#region Resource management
		#region Fields
		private GraphicsPath _path;
		private RectangleF _textRectangle = RectangleF.Empty;
		private bool _prevPrinting;
		#endregion
        /// <summary>
		/// Releases all resources used by this <see cref="System.Object"/> instance.
		/// </summary>
		/// <param name="disposing"><see langword="true"/> to release both managed and unmanaged resources; <see langword="false"/> to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			// Managed cleanup only when disposing: unhook the handler and release the cached path.
			if (disposing)
			{
				this.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(this.AnnotationArrow_PropertyChanged);
				if (this._path != null)
				{
					this._path.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion Disposable support
	}
}
