/*
 * Pairs a color with a numeric value, used as palette stops and contour-level colors.
 */
using System.Windows.Media;

namespace C1.WPF.SpreadSheet.DorviRo3D
{
	internal class ColorValue
	{
        Color _color;

        double _value;

		public Color Color
		{
			get { return _color; }
			set { _color = value; }
		}
		public double Value
		{
			get { return _value; }
			set { _value = value; }
		}
	}
}
