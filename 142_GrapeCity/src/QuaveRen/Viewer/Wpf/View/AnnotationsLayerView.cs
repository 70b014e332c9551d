/*
 * Follows an AnnotationLayerViewModel data context. It moves the PropertyChanged subscription from
 * the old view model to the new one and, on a context change or an "Items" change, clears the
 * "LayoutRoot" canvas of its template.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using GrapeCity.QuaveRen.Viewer.Wpf.Internal;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Wpf.View
{
  internal class AnnotationsLayerView : Control
  {
    public AnnotationsLayerView()
    {
      DefaultStyleKey = typeof (AnnotationsLayerView);
      DataContextChanged += AnnotationsLayerView_DataContextChanged;
    }

    private void AnnotationsLayerView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      // Unsubscribing the old view model stops its later changes from clearing this view.
      if (e.OldValue is AnnotationLayerViewModel oldValue && oldValue != null)
        oldValue.PropertyChanged -= OnViewModelOnPropertyChanged;
      if (DataContext is AnnotationLayerViewModel dataContext && dataContext != null)
        dataContext.PropertyChanged += OnViewModelOnPropertyChanged;
      AnnotationsChanged();
    }

    private void OnViewModelOnPropertyChanged(object o, PropertyChangedEventArgs args)
    {
      if (args.PropertyName != "Items")
        return;
      AnnotationsChanged();
    }

    private void AnnotationsChanged()
    {
      // Before the template is applied there is no LayoutRoot, so nothing is cleared.
      if (!(GetTemplateChild("LayoutRoot") is Canvas templateChild))
        return;
      templateChild.Children.Clear();
      _ = DataContext as AnnotationLayerViewModel;
    }
  }
}
