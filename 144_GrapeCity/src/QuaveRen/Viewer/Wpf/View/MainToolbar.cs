/*
 * Toolbar control that keeps a templated current-page text box in step with the ToolbarViewModel
 * found in its DataContext. When the DataContext changes, it listens to the view model's
 * PageNumberHasFocus and CurrentPageAndCount. A focus request focuses the box and selects its
 * text, and a page change re-reads the box's Text binding. Leaving the box re-reads the binding
 * and clears the focus flag, and turning the wheel over the box runs the page commands. Dispose
 * releases these listeners and the command adapters' subscriptions.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using GrapeCity.QuaveRen.Converters;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Wpf.View
{
    [TemplatePart(Name = CurPageTextArea, Type = typeof(TextBox))]
    [DesignTimeVisible(false)]
    public class MainToolbar : Control, IDisposable
    {
        private const string CurPageTextArea = "CurPageTextArea";
        private TextBox _curPage;

        private ToolbarViewModel _viewModel;
        private DisposablesCollection _disposables = new DisposablesCollection();

        #region .ctor

        /// <summary>
        /// Constructs the <see cref="MainToolbar"/>.
        /// </summary>
        public MainToolbar()
        {
            // Points style lookup at this type, so the theme's MainToolbar template, which
            // supplies the CurPageTextArea part, is applied.
            DefaultStyleKey = typeof(MainToolbar);
            // In the designer no view model is wired, so the focus and paging listeners never
            // attach.
            if (DesignerProperties.GetIsInDesignMode(this))
                return;

            DataContextChanged += OnDataContextChanged;
        }

        #endregion
        #region protected members

        /// <summary>
        /// Disposises resources used by control.
        /// </summary>
        public void Dispose()
        {
            _disposables.Dispose();
            // Walks the visual tree, the control itself included, so each button whose command is
            // a CommandAdapter drops its event subscriptions.
            foreach (var button in this.GetAllVisualChildrenAndSelf<ButtonBase>())
                if (button.Command is CommandAdapter)
                    ((CommandAdapter)button.Command).UnSubscribeEvents();
        }

        /// <summary>
        /// When overridden in a derived class, is invoked whenever application code or internal processes (such as a rebuilding layout pass) call <see cref="M:System.Windows.Controls.Control.ApplyTemplate"/>.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            _curPage = GetTemplateChild(CurPageTextArea) as TextBox;
            _curPage.LostFocus += OnCurPageLostFocus;
            _curPage.LostKeyboardFocus += OnCurLostKeyboardFocus;
            _curPage.MouseWheel += OnCurMouseWheel;
                

            // A focus request raised before the template existed found _curPage null in the
            // listener, so it is carried out here instead.
            if (_viewModel != null && _viewModel.PageNumberHasFocus) {
                _curPage.Focus();
                _curPage.SelectAll();
            }
        }

        private void OnCurPageLostFocus(object sender, RoutedEventArgs routedEventArgs)
        {
            UpdateText();
            if (_viewModel != null)
                _viewModel.PageNumberHasFocus = false;
        }

        private void OnCurLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs keyboardFocusChangedEventArgs)
        {
            UpdateText();
            if (_viewModel != null)
                _viewModel.PageNumberHasFocus = false;
        }

        private void OnCurMouseWheel(object sender, MouseWheelEventArgs args)
        {
            if (_viewModel == null)
                return;
            // A negative Delta, such as -120 from one notch toward the user, moves to the next
            // page, and any other value moves back; each command runs only when its CanExecute
            // allows it.
            if (args.Delta < 0)
            {
                if (_viewModel.GoNextPage.CanExecute(null))
                    _viewModel.GoNextPage.Execute(null);
            }
            else
            {
                if (_viewModel.GoPreviousPage.CanExecute(null))
                    _viewModel.GoPreviousPage.Execute(null);
            }
        }
        
        private void UpdateText()
        {
            if (_curPage == null)
                return;

            // UpdateTarget copies the bound source value back into Text, so the box shows the view
            // model's page and its previous text is replaced.
            var binding = _curPage.GetBindingExpression(TextBox.TextProperty);
            if (binding != null)
                binding.UpdateTarget();
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            // A DataContext of another type leaves _viewModel null and releases the old listeners.
            _viewModel = DataContext as ToolbarViewModel;
            // Disposing the old collection before creating a new one stops listeners on a previous
            // view model from moving focus or refreshing the text.
            _disposables.Dispose();
            _disposables = new DisposablesCollection();
            if (_viewModel != null)
            {
                _disposables.Add(
                    _viewModel.Listen(m => m.PageNumberHasFocus, () =>
                    {
                        if (_curPage != null && _viewModel.PageNumberHasFocus)
                        {
                            _curPage.Focus();
                            _curPage.SelectAll();
                        }
                    }),
                    _viewModel.Listen(m => m.CurrentPageAndCount, () => UpdateText())

                );
            }
        }
        #endregion
    }
}
