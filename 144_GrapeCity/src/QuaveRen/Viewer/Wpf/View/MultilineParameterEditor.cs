/*
 * A bare templated control: only its type-keyed default style defines what it shows and how it
 * behaves.
 */
using System.Windows;
using System.Windows.Controls;

namespace GrapeCity.QuaveRen.Viewer.Wpf.View
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public class MultilineParameterEditor : Control
    {
        public MultilineParameterEditor()
        {
            DefaultStyleKey = typeof(MultilineParameterEditor);
        }
    }
}
