/*
 * A closed four-point Polyline kept as a rectangle. Setting Bounds fills the four corners. Drawing
 * uses the device's rectangle call while the corners stay aligned and no line style other than
 * None is set; otherwise it falls back to the Polyline path.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes
{
	internal sealed class Rectangle : Polyline
	{
		private Rectangle() : base( new PointF[4] )
        {		
		}

		/// <summary>
		/// Moves only corner 0, which can leave the rectangle unaligned and send drawing through
		/// the Polyline path.
		/// </summary>
		public PointF BottomLeft
		{
			get{ return Points[0]; }
			set
			{
				Points[ 0 ] = value;
			}
		}

		public RectangleF Bounds
		{
			get { return new RectangleF( Points[1], new SizeF( Points[3].X - Points[1].X, Points[3].Y - Points[1].Y) ); }
			set
			{
				// Corner order: 0 = (X, Y + Height), 1 = (X, Y), 2 = (X + Width, Y), 3 = (X +
				// Width, Y + Height); the getter rebuilds the bounds from corners 1 and 3.
				Points[1] = new PointF( value.X, value.Y );
				Points[2] = new PointF( value.X + value.Width, value.Y );
				Points[3] = new PointF( value.X + value.Width, value.Y + value.Height );
				Points[0] = new PointF( value.X, value.Y + value.Height );
			}
		}

		public override bool IsClosed
		{
			get { return true; }
			// Setting true is accepted and ignored; setting false throws.
			set { if( !value ) throw new ArgumentException( "Rectangle should be closed" ); }
		}

		public override float GetVerticalPosition()
		{
			return Points[ 0 ].Y;
		}
		
		#region Constructors

		public Rectangle(Line lineStyle, Backdrop fillStyle, float x, float y, float width, float height  )
			: this( lineStyle, fillStyle, new RectangleF( x, y, width, height ) )	{}
		
		public Rectangle(Line lineStyle, Backdrop fillStyle, RectangleF bounds) : this()
		{			
			this.LineStyle = lineStyle;
			this.FillStyle = fillStyle;
			this.Bounds = bounds;
		}

		#endregion

		protected override void DrawInternal( DrawingDevice d )	
		{
			// check special and most frequent case - aligned rectangle
			PointF[] points = Points;
			// Nothing is drawn when either diagonal collapses to a single point, as it does with
			// zero width and height.
			if( points[1] == points[3] || points[0] == points[2] )
				return;
			if( points[0].X != points[1].X || points[2].X != points[3].X || points[1].Y != points[2].Y || points[3].Y != points[0].Y ||
				( ( LineStyle != null ) && ( LineStyle.Style != Graphics.LineStyle.None ) && ( LineStyle.Style != Graphics.LineStyle.None ) ) )
			{
				base.DrawInternal( d );
				return;
			}

			d.DrawRectangle( LineStyle, FillStyle, Bounds, LineStyle != null ? LineStyle.IsCentered : false );
		}
	}
}
