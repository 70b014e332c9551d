/*
 * Has no logic of its own; its look and behavior come entirely from the default style keyed to its
 * own type.
 */
using System.Windows;
using System.Windows.Controls;

namespace GrapeCity.QuaveRen.Viewer.Wpf.View
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public class BooleanParameterEditor : Control
    {
        public BooleanParameterEditor()
        {
            DefaultStyleKey = typeof(BooleanParameterEditor);
        }
    }
}
