/*
 * A control that empties the Canvas named LayoutRoot in its template whenever its data context
 * changes or the AnnotationLayerViewModel's Items property changes.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Wpf.View
{
    internal class AnnotationsLayerView : Control
    {
        public AnnotationsLayerView()
        {
            DefaultStyleKey = typeof (AnnotationsLayerView);
            // The handler keeps exactly one view model subscribed at a time, moving the
            // PropertyChanged hook from the old context to the new one.
            DataContextChanged += AnnotationsLayerView_DataContextChanged;
        }

        private void AnnotationsLayerView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Unhooking the old model stops its later Items changes from still clearing this view
            // after the context moved on.
            var oldModel = e.OldValue as AnnotationLayerViewModel;
            if (oldModel != null)
                oldModel.PropertyChanged -= OnViewModelOnPropertyChanged;

            var newModel = DataContext as AnnotationLayerViewModel;
            if (newModel != null)
                newModel.PropertyChanged += OnViewModelOnPropertyChanged;

            AnnotationsChanged();
        }

        private void OnViewModelOnPropertyChanged(object o, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == nameof(AnnotationLayerViewModel.Items))
                AnnotationsChanged();
        }

        private void AnnotationsChanged()
        {
            // Before the template is applied, this lookup gives null and the change is ignored.
            var layoutRoot = GetTemplateChild("LayoutRoot") as Canvas;
            if (layoutRoot == null)
                return;
            layoutRoot.Children.Clear();
        }
    }
}
