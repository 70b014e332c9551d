/*
 * Sealed GradientBrush whose Clone returns a shallow memberwise copy of the instance.
 */
namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi
{
	using System.Drawing;

	internal sealed class LinearGradientBrush : GradientBrush
	{
		public LinearGradientBrush(Point startPoint, Point endPoint, Color[] linearColors)
		{
		}

		public override object Clone()
		{
			return MemberwiseClone();
		}
	}
}
