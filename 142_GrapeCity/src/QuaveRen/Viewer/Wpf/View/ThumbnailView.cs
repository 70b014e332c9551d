/*
 * A single thumbnail item that registers a PaperBrush property, transparent by default, and marks
 * itself selected when a mouse button is released over it.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using GrapeCity.QuaveRen.Viewer.Wpf.View.MultiPage;

namespace GrapeCity.QuaveRen.Viewer.Wpf.View
{
	[DesignTimeVisible(false)]
	public class ThumbnailView : VirtualViewsControlItem
	{
		public static readonly DependencyProperty PaperBrushProperty = DependencyProperty.Register
		  ("PaperBrush", typeof(Brush), typeof(ThumbnailView), new PropertyMetadata(Brushes.Transparent));
		public ThumbnailView()
		{
			DefaultStyleKey = typeof(ThumbnailView);
		}

		protected override void OnMouseUp(MouseButtonEventArgs e)
		{
			base.OnMouseUp(e);
			// Any mouse button release selects this item, after the base handling runs.
			IsSelected = true;
		}

		public Brush PaperBrush
		{
			get { return (Brush)GetValue(PaperBrushProperty); }
			set { SetValue(PaperBrushProperty, value); }
		}
	}
}
