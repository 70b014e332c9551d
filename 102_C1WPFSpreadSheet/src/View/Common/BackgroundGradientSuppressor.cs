using System.Windows;
using System.Windows.Media;

#if MVVM
namespace C1.WPF.SpreadSheet.View.Common
#else
namespace C1.WPF.SpreadSheet
#endif
{
	/// <summary>
    /// Suppress gradients on background brush
    /// so that we don't sacrifice performance by drawing gradient brushes
    /// </summary>
	public sealed class BackgroundGradientSuppressor : DependencyObject
	{
		/// <summary>
		/// Retrieves the value set to the attached property
		/// </summary>
		/// <param name="obj">The object to retrieve the attached property from</param>
		/// <returns>THe value of the property</returns>
		public static Brush GetBackground(DependencyObject obj)
		{
			return (Brush)obj.GetValue(BackgroundProperty);
		}

		/// <summary>
		/// Sets the value of the attached property for the specified object
		/// </summary>
		/// <param name="obj">The object to which to attach the property</param>
		/// <param name="value">The value of the attached property</param>
		public static void SetBackground(DependencyObject obj, Brush value)
		{
			obj.SetValue(BackgroundProperty, value);
		}


		public static readonly DependencyProperty BackgroundProperty =
			DependencyProperty.RegisterAttached("Background", typeof(Brush), typeof(BackgroundGradientSuppressor),
			new PropertyMetadata(new SolidColorBrush(), OnBackgroundPropertyChanged));


		private static void OnBackgroundPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var fe = (FrameworkElement)d;
			var brush = (Brush)e.NewValue;
            fe.Visibility = Visibility.Visible;
			// hide the element when the brush is missing, transparent or a linear gradient
			if (brush == null
                || brush.Opacity == 0
                || (brush as SolidColorBrush != null && (brush as SolidColorBrush).Color.A == 0)
				|| brush is LinearGradientBrush)
			{
				 fe.Visibility = Visibility.Collapsed;
			}
		}
	}
}
