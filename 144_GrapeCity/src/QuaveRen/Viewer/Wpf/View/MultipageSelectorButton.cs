/*
 * A user control whose template must contain a GridSizeEditor named MultipageSelectorControl. The
 * control exposes a Style for the template to use. Once the template is applied, it subscribes to
 * that editor's Selected event, where it reads the DataContext as a ToolbarViewModel.
 */
using System.Windows;
using System.Windows.Controls;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Wpf.View
{
    [System.ComponentModel.DesignTimeVisible(false)]
    internal class MultipageSelectorButton : UserControl
    {
        public MultipageSelectorButton()
        {
            DefaultStyleKey = typeof(MultipageSelectorButton);
        }

        /// <summary>
        /// A Style object for the template to apply; it is null by default.
        /// </summary>
        public static readonly DependencyProperty ButtonStyleKeyProperty = DependencyProperty.Register(
            "ButtonStyleKey", typeof(Style), typeof(MultipageSelectorButton), new PropertyMetadata(null));

        public Style ButtonStyleKey
        {
            get { return (Style)GetValue(ButtonStyleKeyProperty); }
            set { SetValue(ButtonStyleKeyProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // A template without this part throws, rather than leaving the control unwired.
            var gridSizeControl = GetTemplateChild("MultipageSelectorControl") as GridSizeEditor;
            if (gridSizeControl == null)
                throw new System.Exception("GridSizeEditor control not found");

            gridSizeControl.Selected += (sender, args) =>
                                            {
                                                var viewModel = DataContext as ToolbarViewModel;
                                            };
        }
    }
}
