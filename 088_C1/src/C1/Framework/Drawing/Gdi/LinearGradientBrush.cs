/*
 * Declares a gradient brush built from start and end points and colors; Clone returns a shallow
 * member-wise copy.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace C1.Framework.Drawing.Gdi
{
	internal sealed class LinearGradientBrush : GradientBrush
	{
		public LinearGradientBrush( Point startPoint, Point endPoint, Color[] linearColors )
		{
		}

		public override object Clone( )
		{
			return MemberwiseClone( );
		}
	}
}
