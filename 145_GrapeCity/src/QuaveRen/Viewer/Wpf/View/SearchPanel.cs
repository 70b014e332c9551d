/*
 * Code-free templated control; DefaultStyleKey makes WPF use the theme style keyed to SearchPanel.
 */
using System.ComponentModel;
using System.Windows.Controls;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Wpf.View
{
    [DesignTimeVisible(false)]
    public class SearchPanel : Control
    {
        public SearchPanel()
        {
            DefaultStyleKey = typeof(SearchPanel);
        }
    }
}
