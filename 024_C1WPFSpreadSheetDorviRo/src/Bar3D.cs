using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace C1.WPF.SpreadSheet.DorviRo
{
    /// <summary>
    /// Represents the 3D bar.
    /// </summary>
    public class Bar3D : FrameworkElement3D, ISupportOrigin
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the C1.WPF.SpreadSheet.DorviRo.Bar3D class.
        /// </summary>
        public Bar3D()
            : base(new BarShape3D())
        {
        }
        /// <summary>
        /// Bars take part in clustering.
        /// </summary>
        protected override bool IsClustered { get { return true; } }
        #endregion // Constructor

        #region EdgeSmoothing

        /// <summary>
        /// Identifies the <see cref="EdgeSmoothing"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty EdgeSmoothingProperty =
            DependencyProperty.Register("EdgeSmoothing",
            typeof(double), typeof(Bar3D), new PropertyMetadata((double)0.2, OnEdgeSmoothingChanged));

        /// <summary>
        /// Assumes Geometry is still the BarShape3D set in the constructor; any other geometry
        /// makes this cast throw.
        /// </summary>
        private static void OnEdgeSmoothingChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            Bar3D element = (Bar3D)obj;
            ((BarShape3D)element.Geometry).EdgeSmoothing = element.EdgeSmoothing;
        }

        /// <summary>
        /// Gets or sets the radius of rounded corners of the 3D bar.
        /// </summary>
        public double EdgeSmoothing
        {
            // Defaults to 0.2, and each change is passed on to the bar shape.
            get { return (double)GetValue(EdgeSmoothingProperty); }
            set { SetValue(EdgeSmoothingProperty, value); }
        }

        #endregion
    }
}
