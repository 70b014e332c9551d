/*
 * Looks up its VirtualViewsControl part named Views after the template is applied and keeps it in
 * _views; the default style supplies everything else.
 */
using System.Windows;
using System.Windows.Controls;
using GrapeCity.QuaveRen.Viewer.Wpf.View.MultiPage;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Wpf.View
{
    [System.ComponentModel.DesignTimeVisible(false)]
    [TemplatePart(Name = Views, Type = typeof(VirtualViewsControl))]
    public class ThumbnailPanel : Control
    {
        private const string Views = "Views";
        private VirtualViewsControl _views;
        public ThumbnailPanel()
        {
            DefaultStyleKey = typeof(ThumbnailPanel);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Null when the template has no such part.
            _views = GetTemplateChild(Views) as VirtualViewsControl;
        }
    }
}
