/*
 * Static helpers that average colors channel by channel and find axis-aligned bounding rectangles
 * of point arrays.
 */
using System;
using System.Drawing;
namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal sealed class GeometryUtil
	{
		public static System.Drawing.Color AverageColor(Color[] colors)
		{
			if(colors.Length==0)
				return Color.Empty;
			float r=0,g=0,b=0,a=0;
			foreach(Color c in colors)
			{
				r+=c.R;
				g+=c.G;
				b+=c.B;
				a+=c.A;
			}
			// Each channel is a truncated mean: red (255,0,0) and blue (0,0,255), both at alpha
			// 255, give alpha 255, red 127, green 0, blue 127.
			return Color.FromArgb((int)(a/colors.Length), (int)(r/colors.Length),(int)(g/colors.Length),(int)(b/colors.Length));
		}
		public static RectangleF GetBounds(PointF[] points)
		{
			// A null or empty array gives an empty rectangle; points (2,5) and (8,1) give X 2, Y
			// 1, width 6, height 4.
			if(points==null || points.Length==0)
				return Rectangle.Empty;
			float l=points[0].X;
			float r=points[0].X;
			float t=points[0].Y;
			float b=points[0].Y;
			foreach(PointF p in points)
			{
				if(p.X<l)l=p.X;
				if(p.X>r)r=p.X;
				if(p.Y<t)t=p.Y;
				if(p.Y>b)b=p.Y;
			}
			return new RectangleF(l,t,r-l,b-t);
		}
		public static RectangleF GetQuadBounds(PointF[] points)
		{
			// Any count other than exactly four throws ArgumentException before an index is read.
			if(points.Length!=4)
				throw new ArgumentException("The array of the points must contain only 4 points.");
			float l=Math.Min(Math.Min(points[0].X,points[1].X),Math.Min(points[2].X,points[3].X));
			float r=Math.Max(Math.Max(points[0].X,points[1].X),Math.Max(points[2].X,points[3].X));
			float t=Math.Min(Math.Min(points[0].Y,points[1].Y),Math.Min(points[2].Y,points[3].Y));
			float b=Math.Max(Math.Max(points[0].Y,points[1].Y),Math.Max(points[2].Y,points[3].Y));
			return new RectangleF(l,t,r-l,b-t);
		}
	}
}
