/*
 * Contains only a constructor; everything visible comes from the style keyed to this type.
 */
using System.Windows;
using System.Windows.Controls;

namespace GrapeCity.QuaveRen.Viewer.Wpf.View
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public class TextBoxParameterEditor : Control
    {
        public TextBoxParameterEditor()
        {
            DefaultStyleKey = typeof(TextBoxParameterEditor);
        }
    }
}
