/*
 * Keeps the selected item visible: once the template is applied, every selection change in the
 * ListView part scrolls the new selection into view. Without that part the control only shows its
 * style.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Wpf.View
{
    [DesignTimeVisible(false)]
    [TemplatePart(Name = ListView, Type = typeof(ListView))]
    public class ThumbnailPanel : Control
    {
        private const string ListView = nameof(ListView);

        private System.Windows.Controls.ListView _listView;

        public ThumbnailPanel()
        {
            DefaultStyleKey = typeof(ThumbnailPanel);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _listView = GetTemplateChild(ListView) as System.Windows.Controls.ListView;

            if (_listView == null)
            {
                return;
            }

            _listView.SelectionChanged += (sender, args) => _listView.ScrollIntoView(_listView.SelectedItem);
        }
    }
}
