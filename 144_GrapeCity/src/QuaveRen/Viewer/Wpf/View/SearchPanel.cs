/*
 * No code-side behavior at all; the default style for this type defines it completely.
 */
using System.Windows;
using System.Windows.Controls;

namespace GrapeCity.QuaveRen.Viewer.Wpf.View
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public class SearchPanel : Control
    {
        public SearchPanel()
        {
            DefaultStyleKey = typeof(SearchPanel);
        }
    }
}
