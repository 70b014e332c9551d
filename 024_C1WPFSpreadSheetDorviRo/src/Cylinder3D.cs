/*
 * Plot element that passes a cylindrical shape to the base constructor as its geometry and reports
 * itself as clustered.
 */
using System.Windows;
using System.Windows.Media.Media3D;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace C1.WPF.SpreadSheet.DorviRo
{
    public class Cylinder3D : FrameworkElement3D, ISupportOrigin
    {
        public Cylinder3D()
            : base(new CylindricShape3D())
        {
        }

        protected override bool IsClustered { get { return true; } }
    }
}
