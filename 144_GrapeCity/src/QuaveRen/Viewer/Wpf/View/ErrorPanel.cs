/*
 * Declares a templated control with no behavior of its own, whose look comes from its default
 * style.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Viewer.Wpf.View
{
    [DesignTimeVisible(false)]
    public class ErrorPanel : Control
    {
        public ErrorPanel()
        {
            DefaultStyleKey = typeof(ErrorPanel);
        }
    }
}
