/*
 * Handles mouse releases over a list of parameter options held in the OptionsBox ListBox from the
 * template. A release over a CheckBox selects the list row given by the option's Index. A release
 * over a Border whose child is a ContentPresenter showing an option flips that option's Selected
 * flag.
 */
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Input;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Wpf.View
{
    [DesignTimeVisible(false)]
    [TemplatePart(Name = OptionsBox, Type = typeof(ListBox))]
    public class MultivalueParameterEditor : Control
    {
        private const string OptionsBox = nameof(OptionsBox);

        private ListBox _optionsBox;

        public MultivalueParameterEditor()
        {
            DefaultStyleKey = typeof(MultivalueParameterEditor);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _optionsBox = GetTemplateChild(OptionsBox) as ListBox;
        }

        /// <summary>
        /// Runs in the preview phase, so it sees the release before the list and its items handle
        /// it. Any other original source, or a source without an option view model, is ignored.
        /// </summary>
        protected override void OnPreviewMouseUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonUp(e);

            ParameterOptionViewModel parameterOptionViewModel;

            var checkBox = e.OriginalSource as CheckBox;
            if (checkBox != null)
            {
                parameterOptionViewModel = checkBox.DataContext as ParameterOptionViewModel;
                if (parameterOptionViewModel == null)
                    return;
                _optionsBox.SelectedIndex = parameterOptionViewModel.Index;
                return;
            }
           
            var border = e.OriginalSource as Border;
            if (border == null)
                return;

            var presenter = border.Child as ContentPresenter;

            if (presenter == null)
                return;

            parameterOptionViewModel = presenter.Content as ParameterOptionViewModel;
            if (parameterOptionViewModel == null)
                return;

            parameterOptionViewModel.Selected = !parameterOptionViewModel.Selected;
        }
    }
}
