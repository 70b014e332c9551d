/*
 * Defines a selectable item for the virtualized views control, styled by its default style. It
 * exposes a PaperBrush dependency property that defaults to a transparent brush.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Input;
using GrapeCity.QuaveRen.Viewer.Wpf.View.MultiPage;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Viewer.Wpf.View
{
    [DesignTimeVisible(false)]
    public class ThumbnailView : VirtualViewsControlItem
    {
        public ThumbnailView()
        {
            DefaultStyleKey = typeof(ThumbnailView);
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);
            // Selection happens when any mouse button is released, after the base handling has
            // run, and it sets IsSelected to true even if it was already set.
            IsSelected = true;
        }

        public Brush PaperBrush
        {
            get => (Brush) GetValue(PaperBrushProperty);
            set => SetValue(PaperBrushProperty, value);
        }

        public static readonly DependencyProperty PaperBrushProperty = DependencyProperty.Register(
            "PaperBrush", typeof(Brush), typeof(ThumbnailView), new PropertyMetadata(Brushes.Transparent));
    }
}
