/*
 * Carries no behavior in code; the default style registered for its type supplies everything it
 * displays.
 */
using System.Windows;
using System.Windows.Controls;

namespace GrapeCity.QuaveRen.Viewer.Wpf.View
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public class ListParameterEditor : Control
    {
        public ListParameterEditor()
        {
            DefaultStyleKey = typeof(ListParameterEditor);
        }
    }
}
