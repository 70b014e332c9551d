/*
 * Templated parameter editor without code logic; DefaultStyleKey makes WPF apply the theme style
 * for this type.
 */
using System.ComponentModel;
using System.Windows.Controls;

namespace GrapeCity.QuaveRen.Viewer.Wpf.View
{
    [DesignTimeVisible(false)]
    public class ListParameterEditor : Control
    {
        public ListParameterEditor()
        {
            DefaultStyleKey = typeof (ListParameterEditor);
        }
    }
}
