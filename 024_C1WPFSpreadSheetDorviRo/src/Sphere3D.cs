/*
 * Plot element that builds a spherical shape as its geometry and sets that shape's plot style to
 * Point.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace C1.WPF.SpreadSheet.DorviRo
{
    public class Sphere3D : FrameworkElement3D
    {
        public Sphere3D()
            : base(new SphericalShape3D())
        {
            ((Shape3D)Geometry).Style = PlotStyle.Point;
        }
    }
}
