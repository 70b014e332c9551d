/*
 * Keeps clicks in a templated ListBox of ParameterOptionViewModel items in step with those
 * options. A mouse-up on an option's CheckBox moves the list's selection to that option's Index. A
 * mouse-up on an item's Border whose ContentPresenter holds an option toggles that option's
 * Selected flag.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Wpf.View
{
    using Border = System.Windows.Controls.Border;
    [System.ComponentModel.DesignTimeVisible(false)]
    [TemplatePart(Name = OptionsBox, Type = typeof(ListBox))]
    public class MultivalueParameterEditor : Control
    {
        private const string OptionsBox = "OptionsBox";
        /// <summary>
        /// The OptionsBox part, found when the template is applied; the CheckBox branch writes its
        /// selection.
        /// </summary>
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
        /// Runs in the tunneling phase, so it sees releases over any child element.
        /// e.OriginalSource is the element actually under the pointer.
        /// </summary>
        protected override void OnPreviewMouseUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonUp(e);
            if (e.OriginalSource is CheckBox)
            {
                var viewModel = ((CheckBox)e.OriginalSource).DataContext as ParameterOptionViewModel;
                if (viewModel == null)
                {
                    return;
                }
                // Uses the option's own Index as its position in the list.
                _optionsBox.SelectedIndex = viewModel.Index;
            }
            else
            {
                // A click on the item's border, outside the check box, flips the option directly.
                if (e.OriginalSource is Border)
                {
                    var border = (Border)e.OriginalSource;
                    if (border.Child is ContentPresenter)
                    {
                        var contentPresenter = (ContentPresenter)border.Child;
                        if (contentPresenter.Content is ParameterOptionViewModel)
                        {
                            var viewModel = contentPresenter.Content as ParameterOptionViewModel;
                            viewModel.Selected = !viewModel.Selected;
                        }
                    }
                }
            }
        }
    }
}
