/*
 * Edits a parameter that takes several values, shown as options in a templated ListBox. On
 * mouse-up the handler looks at what was clicked. A click on an option's CheckBox selects that
 * option's row in the list. A click on the row's Border, whose ContentPresenter holds the option,
 * toggles the option's Selected flag.
 */
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Input;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.EvdaVan.View
{
    /// <summary>
    /// The Multivalue parameter editor control.
    /// </summary>
    [DesignTimeVisible(false)]
    [TemplatePart(Name = OptionsBox, Type = typeof(ListBox))]
    public class MultivalueParameterEditor : Control
    {
        private const string OptionsBox = "OptionsBox";

        private ListBox _optionsBox;

        /// <summary>
        /// Initializes a new instance of the <see cref="MultivalueParameterEditor"/> class.
        /// </summary>
        public MultivalueParameterEditor()
        {
            DefaultStyleKey = typeof(MultivalueParameterEditor);
        }

        /// <inheritdoc />
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Null when the template has no ListBox named OptionsBox.
            _optionsBox = GetTemplateChild(OptionsBox) as ListBox;
        }

        /// <inheritdoc />
        protected override void OnPreviewMouseUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonUp(e);

            ParameterOptionViewModel optionViewModel;
            // The row is selected through the option's own Index. For example, a check box bound
            // to an option with Index 2 sets SelectedIndex to 2 and ends handling there.
            if (e.OriginalSource is CheckBox checkBox)
            {
                optionViewModel = checkBox.DataContext as ParameterOptionViewModel;
                if (optionViewModel == null) return;
                _optionsBox.SelectedIndex = optionViewModel.Index;
                return;
            }

            // This path needs a Border whose Child is a ContentPresenter holding a
            // ParameterOptionViewModel; any other click target changes nothing.
            var border = e.OriginalSource as Border;
            if (border == null) return;
            var presenter = border.Child as ContentPresenter;
            if (presenter == null) return;
            optionViewModel = presenter.Content as ParameterOptionViewModel;
            if (optionViewModel == null) return;
            optionViewModel.Selected = !optionViewModel.Selected;
        }
    }
}
