using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Wpf.View
{
    /// <summary>
    /// Implements a control to be displayed in the report toolbar to select the preview page layout
    /// </summary>
    [DesignTimeVisible(false)]
    public class MultipageSelectorButton : UserControl
    {
        /// <summary>Identifies the dependency property.</summary>
        public static readonly DependencyProperty ButtonStyleKeyProperty = DependencyProperty.Register(nameof(ButtonStyleKey), typeof(Style), typeof(MultipageSelectorButton), new PropertyMetadata(null));

        /// <summary>
        /// Instantiate <see cref="MultipageSelectorButton"/> control
        /// </summary>
        public MultipageSelectorButton()
        {
            DefaultStyleKey = typeof(MultipageSelectorButton);
        }

        /// <summary>
        /// Gets or sets style key for the control
        /// </summary>
        public Style ButtonStyleKey
        {
            get { return (Style)GetValue(ButtonStyleKeyProperty); }
            set { SetValue(ButtonStyleKeyProperty, value); }
        }

        /// <inheritdoc />
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The template must contain a GridSizeEditor named MultipageSelectorControl; without
            // it the template cannot be applied.
            var gridSizeEditor = GetTemplateChild("MultipageSelectorControl") as GridSizeEditor;
            if (gridSizeEditor == null)
            {
                throw new System.Exception("GridSizeEditor control not found");
            }

            // The handler is added on every template application, so reapplying the template to
            // the same editor would run it more than once.
            gridSizeEditor.Selected += (sender, args) =>
            {
                // The data context is read when the event fires, not captured when the handler is
                // attached, so a later data context change is picked up.
                var viewModel = DataContext as ToolbarViewModel;
                if (viewModel == null)
                {
                    return;
                }
                // The rows come before the columns in the parameters, the reverse of the order
                // used by GridSizeEditor.Select.
                viewModel.SetViewType.Execute(new ViewTypeParameters(ViewType.MultiPage, gridSizeEditor.SelectedRowCount,
                    gridSizeEditor.SelectedColumnCount));
            };
        }
    }
}
