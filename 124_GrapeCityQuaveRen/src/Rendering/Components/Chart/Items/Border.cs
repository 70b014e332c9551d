/*
 * Draws an outline and an optional drop shadow inside the item's bound rectangle, and converts a
 * rectangle between outer and inner size for the space these take. The outline is a rectangle
 * stroked with Line and inset by half its weight. The shadow is two ShadowColor polylines along
 * the right and bottom edges. RecalcBoundRect and Draw both work from Line weight and
 * ShadowWeight.
 */
using System;
using System.Drawing;

using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;

using System.Security.Permissions;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items
{
	#region BorderBase
	internal abstract class BorderBase : Drawable 
	{
		public override void Prepare(MeasuringDevice device) {}

		public abstract void RecalcBoundRect(ref RectangleF rect, bool bDeflate);
	}
	#endregion

	#region Border
	/// <summary>
	/// Summary description for Border.
	/// </summary>
	internal class Border : BorderBase 
	{
		Graphics.Line line = new Graphics.Line( Color.Black, 0 );
		int shadowWeight = 0;
		Color shadowColor = Color.Black;
		#region Construction
		public Border( Graphics.Line line, int shadowWeight  ) 
		{
			this.Line = line;
			this.ShadowWeight = shadowWeight;
		}

		public Border( Color color, int lineWeight ) : this( new Graphics.Line( color, lineWeight ), 0 )
		{}

		public Border() : this( new Graphics.Line( Color.Black, 0 ), 0 )
		{}
		#endregion

		#region Properties
		public Graphics.Line Line 
		{
			get { return line; }
			set { line = value; }
		}
		public int ShadowWeight 
		{
			get { return shadowWeight; }
			// Negative weights are stored as 0, which turns the shadow off in both RecalcBoundRect
			// and Draw.
			set { shadowWeight = Math.Max( 0, value ); }
		}
		public Color ShadowColor
		{
			get { return shadowColor; }
			set { shadowColor = value; }
		}
		#endregion
		/// <summary>
		/// With bDeflate the rectangle shrinks, otherwise it grows by the same amounts: the line
		/// takes its weight on every side, the shadow only on the right and bottom. Example: weight
		/// 2, shadow 3, deflating (0,0,100,50) gives (2,2,93,43).
		/// </summary>
		public override void RecalcBoundRect( ref RectangleF rect, bool bDeflate  ) 
		{
			int sign = bDeflate ? 1 : -1;
			if( ! GraphicUtils.LineIsNullOrInvisible( Line ) ) 
			{
				rect.Offset( Line.Weight * sign, Line.Weight * sign );
				rect.Width -= 2 * Line.Weight * sign;
				rect.Height -= 2 * Line.Weight * sign; 
			}
			if( shadowWeight > 0 ) 
			{
				rect.Width -= shadowWeight * sign;
				rect.Height -= shadowWeight * sign;
			}
		}
		#region Drawable overriding
		public override void Draw(DrawingDevice device, Graphics.IMeasurementsContext measurementsContext)
		{
			if( ! GraphicUtils.LineIsNullOrInvisible( this.Line ) ) 
			{
				RectangleF rect =  BoundRect;
				float lineWeight = Line.Weight;
				// Offsetting by half the weight and shrinking by one weight keeps the centred
				// stroke inside BoundRect; shadowWeight is then taken off the size so the outline
				// leaves room for the shadow.
				rect.Offset( lineWeight / 2, lineWeight / 2 );
				rect.Height -= lineWeight;
				rect.Width -= lineWeight;
				device.Draw( new Graphics.Shapes.Rectangle( Line, new Graphics.Backdrop( Color.Transparent ), (int)rect.X, (int)rect.Y, (int)rect.Width - shadowWeight, (int)rect.Height -  shadowWeight) );
			}
			
			// Draw shadow
			if( shadowWeight > 0 && shadowColor != Color.Transparent ) 
			{
				Graphics.Line line = new Graphics.Line( ShadowColor, ShadowWeight );
				// Example: ShadowWeight 4 and BoundRect (0,0,100,50) give indent 2 and r =
				// (4,4,94,44); the vertical line runs from (98,4) to y 50, 2 past r.Bottom, and
				// the horizontal one runs along y 48 back to x 4.
				int indent = ShadowWeight / 2; 
				RectangleF r = this.BoundRect;
				r.Offset( ShadowWeight , ShadowWeight );
				r.Height -= 2 * ShadowWeight - indent;
				r.Width -= 2 * ShadowWeight - indent;

				device.Draw(new Polyline[]{
						new Polyline( line, 
						new PointF(r.Right, r.Top), 
						new PointF(r.Right, r.Bottom + (ShadowWeight > 1 ? ShadowWeight - indent : 0))),
						new Polyline( line, 
						new PointF(r.Right, r.Bottom), 
						new PointF(r.Left, r.Bottom ))
				});
			}
		}
		#endregion
	}
	#endregion
}
