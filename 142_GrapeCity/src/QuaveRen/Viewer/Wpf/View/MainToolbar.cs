/*
 * Connects the preview's main toolbar template to a ToolbarViewModel taken from the DataContext.
 * OnApplyTemplate wires the current-page text box: losing focus re-reads its bound text and clears
 * the view model's PageNumberHasFocus, and the mouse wheel pages forward or back. On each
 * DataContext change the previous subscriptions are disposed and new listeners focus the page box,
 * refresh its text and disable the zoom combo during paged scrolling. Dispose releases those
 * listeners and unsubscribes the command adapters on the buttons.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using GrapeCity.QuaveRen.Converters;
using GrapeCity.QuaveRen.Viewer.Wpf.Internal;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Wpf.View
{
    /// <summary>
    /// Implements the main toolbar for the preview
    /// </summary>
    [DesignTimeVisible(false)]
    [TemplatePart(Name = CurPageTextArea, Type = typeof(TextBox))]
    [TemplatePart(Name = ZoomComboBox, Type = typeof(ZoomComboBox))]
    public class MainToolbar : Control, IDisposable
    {
        private const string CurPageTextArea = "CurPageTextArea";
        private const string ZoomComboBox = "ZoomComboBox";

        private TextBox _curPage;
        private ToolbarViewModel _viewModel;
        /// <summary>
        /// Holds the view model listeners and is replaced on every DataContext change, so the old
        /// view model's listeners are released first.
        /// </summary>
        private DisposablesCollection _disposables = new DisposablesCollection();

        /// <summary>
        /// Instantiate <see cref="MainToolbar"/> control
        /// </summary>
        public MainToolbar()
        {
            DefaultStyleKey = typeof(MainToolbar);
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                // In the designer no DataContext handler is attached, so no view model is ever
                // used there.
                return;
            }
            DataContextChanged += OnDataContextChanged;
        }

        /// <inheritdoc />
        public void Dispose()
        {
            _disposables.Dispose();
            // Visits this control and its visual descendants to reach each button whose Command is
            // a CommandAdapter.
            foreach (var control in this.GetAllVisualChildrenAndSelf<ButtonBase>())
            {
                if (control.Command is CommandAdapter ca)
                {
                    ca.UnSubscribeEvents();
                }
            }
        }

        /// <inheritdoc />
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _curPage = GetTemplateChild(CurPageTextArea) as TextBox;
            _curPage.LostFocus += OnCurPageLostFocus;
            _curPage.LostKeyboardFocus += OnCurLostKeyboardFocus;
            _curPage.MouseWheel += OnCurMouseWheel;
            // A focus request made before the template existed found _curPage null in the
            // listener, so it is honored here instead.
            if (_viewModel != null && _viewModel.PageNumberHasFocus)
            {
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
            var delta = args.Delta;
            // A negative wheel delta (scrolling down) goes to the next page; zero or positive goes
            // to the previous page, each only when the command can execute.
            if (delta < 0 && _viewModel.GoNextPage.CanExecute(null))
            {
                _viewModel.GoNextPage.Execute(null);
            }
            else if (delta >= 0 && _viewModel.GoPreviousPage.CanExecute(null))
            {
                _viewModel.GoPreviousPage.Execute(null);
            }
        }

        private void UpdateText()
        {
            if (_curPage == null)
            {
                return;
            }
            var bindingExpression = _curPage.GetBindingExpression(TextBox.TextProperty);
            // UpdateTarget copies the source value back into the text box, replacing any text
            // typed but not pushed to the source.
            bindingExpression?.UpdateTarget();
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            // A data context that is not a ToolbarViewModel clears _viewModel and releases the
            // old subscriptions.
            _viewModel = DataContext as ToolbarViewModel;
            _disposables.Dispose();
            _disposables = new DisposablesCollection();
            if (_viewModel == null)
            {
                return;
            }
            _disposables.Add(
                _viewModel.Listen(m => m.PageNumberHasFocus, () =>
                                                             {
                                                                 if (_viewModel.PageNumberHasFocus)
                                                                 {
                                                                     _curPage?.Focus();
                                                                     _curPage?.SelectAll();
                                                                 }
                                                             }),
                _viewModel.Listen(m => m.CurrentPageAndCount, () => UpdateText()),
                _viewModel.Listen(m => m.IsPagedScrolling, () =>
                {
                        // The zoom combo is looked up from the template on each change rather than
                        // cached; it is disabled while paged scrolling is on.
                        if (this.GetTemplateChild(ZoomComboBox) is ZoomComboBox zoomComboBox)
                        {
                            zoomComboBox.IsEnabled = !_viewModel.IsPagedScrolling;
                        }
                }));
        }
    }
}
