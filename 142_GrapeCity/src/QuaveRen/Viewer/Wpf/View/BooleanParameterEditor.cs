/*
 * Template-only control for a boolean parameter; the constructor just points WPF at its default
 * style.
 */
using System.ComponentModel;
using System.Windows.Controls;
using GrapeCity.Viewer.Common.Interactivity;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Wpf.View
{
  [DesignTimeVisible(false)]
  public class BooleanParameterEditor : Control
  {
    public BooleanParameterEditor() => DefaultStyleKey = typeof (BooleanParameterEditor);
  }
}
