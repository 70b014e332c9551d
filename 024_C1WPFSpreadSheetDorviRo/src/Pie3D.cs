/*
 * Plot element for a pie slice. The constructor supplies a Pie3DShape as its geometry. The
 * EdgeSmoothing dependency property copies each new value onto that shape.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace C1.WPF.SpreadSheet.DorviRo
{
    public class Pie3D : FrameworkElement3D
    {
        public Pie3D()
            : base(new Pie3DShape())
        {
        }

        private static void OnEdgeSmoothingChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            // Geometry must still be a Pie3DShape here, since the cast fails on any other
            // geometry.
            Pie3D element = (Pie3D)obj;
            ((Pie3DShape)element.Geometry).EdgeSmoothing = element.EdgeSmoothing;
        }

        public double EdgeSmoothing
        {
            get { return (double)GetValue(EdgeSmoothingProperty); }
            set { SetValue(EdgeSmoothingProperty, value); }
        }
        /// <summary>
        /// The callback runs only when the value changes, so the default of 0 is never pushed to
        /// the shape.
        /// </summary>
        public static readonly DependencyProperty EdgeSmoothingProperty =
            DependencyProperty.Register("EdgeSmoothing",
            typeof(double), typeof(Pie3D), new PropertyMetadata((double)0, OnEdgeSmoothingChanged));
    }
}
