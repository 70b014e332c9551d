/*
 * Maps keyboard keys on a ScrollViewer to page navigation and scrolling. Attach hooks the host's
 * preview key and mouse events and its data context changes, and each data context change re-reads
 * the ViewerModel into _model through PickModels. Key presses flow from HostOnKeyDown to
 * HandleKey, which either runs one of six page commands against _model.CurrentPane or scrolls the
 * host directly. HandleKey's return value becomes KeyEventArgs.Handled. Clicking the host focuses
 * it so that later key presses reach it.
 */
using System.Windows.Controls;
using System.Windows.Input;

using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Framework.Implementation
{
    public class NavigationBehavior : ScrollBehavior
    {
        /// <summary>
        /// Set through PickModels and cleared on Detach. Every command's CanExecute reports false
        /// while it is null, and HandleKey uses it to decide whether page keys count as handled.
        /// </summary>
        private ViewerModel _model;

        /// <summary>
        /// Each command pairs an action on the current pane's page index with a guard. The guards
        /// use null-conditional lifted comparisons, so a null _model gives false instead of
        /// throwing. For example, with PageCount 10 and index 9, GoNextPage and GoLastPage cannot
        /// execute, and with index 0, GoPreviousPage and GoFirstPage cannot.
        /// </summary>
        public NavigationBehavior()
        {
            GoPreviousPage = new DelegateCommand(() => _model.CurrentPane.CurrentPageIndex--,
                () => (_model?.CurrentPane.CurrentPageIndex) > 0);
            GoNextPage = new DelegateCommand(() => _model.CurrentPane.CurrentPageIndex++,
                () => _model?.CurrentPane.CurrentPageIndex < _model?.Document.PageCount - 1);
            // History moves set the page index to the pane history's Previous or Next value
            // instead of stepping by one.
            GoHistoryBack = new DelegateCommand(() => _model.CurrentPane.CurrentPageIndex = _model.CurrentPane.History.Previous,
                () => _model != null && _model.CurrentPane.History.HasPrevious);
            GoHistoryNext = new DelegateCommand(() => _model.CurrentPane.CurrentPageIndex = _model.CurrentPane.History.Next,
                () => _model != null && _model.CurrentPane.History.HasNext);
            GoFirstPage = new DelegateCommand(() => _model.CurrentPane.CurrentPageIndex = 0,
                () => _model?.CurrentPane.CurrentPageIndex > 0);
            GoLastPage = new DelegateCommand(() => _model.CurrentPane.CurrentPageIndex = _model.Document.PageCount - 1,
                () => _model?.CurrentPane.CurrentPageIndex < _model?.Document.PageCount - 1);
        }

        private IDelegateCommand GoPreviousPage { get; set; }
        private IDelegateCommand GoNextPage { get; set; }
        /// <summary>
        /// Only the first-page and last-page commands are public; the others are reached only
        /// through HandleKey.
        /// </summary>
        public IDelegateCommand GoFirstPage { get; private set; }
        public IDelegateCommand GoLastPage { get; private set; }

        private IDelegateCommand GoHistoryBack { get; set; }

        private IDelegateCommand GoHistoryNext { get; set; }

        protected override void Attach(ScrollViewer host)
        {
            host.PreviewKeyDown += HostOnKeyDown;
            host.PreviewMouseDown += HostOnMouseDown;
            host.DataContextChanged += HostOnDataContextChanged;

            // Picks up a data context already present when attaching, since DataContextChanged
            // fires only on later changes.
            Initilalize(HostObject.DataContext as ViewTypeViewModel);
        }

        protected override void Detach(ScrollViewer host)
        {
            host.PreviewKeyDown -= HostOnKeyDown;
            host.PreviewMouseDown -= HostOnMouseDown;
            host.DataContextChanged -= HostOnDataContextChanged;

            _model = null;
        }

        private void HostOnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Focusing the host on any mouse button lets later keyboard input reach its
            // PreviewKeyDown handler.
            HostObject.Focus();
        }

        private void HostOnDataContextChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            Initilalize(HostObject.DataContext as ViewTypeViewModel);
        }

        private void Initilalize(ViewTypeViewModel viewModel)
        {
            viewModel?.PickModels((model, _) => { _model = model; });
        }

        /// <summary>
        /// Returns whether the key should be marked handled. Page keys report handled whenever a
        /// model is attached, even when the guard blocks the command or a modifier suppresses it,
        /// so PageUp on the first page is still consumed. Plain scroll keys always report handled,
        /// and unlisted keys return false so other handlers still see them.
        /// </summary>
        internal bool HandleKey(Key key)
        {
            switch (key)
            {
                // Key.Prior and Key.Next are PageUp and PageDown; only unmodified presses change
                // the page.
                case Key.Prior:
                    if (Keyboard.Modifiers == ModifierKeys.None)
                    {
                        if (GoPreviousPage.CanExecute(null))
                        {
                            GoPreviousPage.Execute(null);
                        }
                    }
                    return _model != null;
                case Key.Next:
                    if (Keyboard.Modifiers == ModifierKeys.None)
                    {
                        if (GoNextPage.CanExecute(null))
                        {
                            GoNextPage.Execute(null);
                        }
                    }
                    return _model != null;
                case Key.Home:
                    if (Keyboard.Modifiers == ModifierKeys.Control)
                    {
                        if (GoFirstPage.CanExecute(null))
                        {
                            GoFirstPage.Execute(null);
                        }
                        return _model != null;
                    }
                    else
                    {
                        // Without Ctrl, Home and End scroll within the current content instead of
                        // changing the page.
                        HostObject.ScrollToVerticalOffset(0d);
                        return true;
                    }
                case Key.End:
                    if (Keyboard.Modifiers == ModifierKeys.Control)
                    {
                        if (GoLastPage.CanExecute(null))
                        {
                            GoLastPage.Execute(null);
                        }
                        return _model != null;
                    }
                    else
                    {
                        // The last reachable offset is the extent minus the viewport, e.g. 2000 −
                        // 600 = 1400.
                        HostObject.ScrollToVerticalOffset(HostObject.ExtentHeight - HostObject.ViewportHeight);
                        return true;
                    }
                case Key.Left:
                    // Ctrl+Left and Ctrl+Right walk the pane's navigation history; plain arrows
                    // scroll by a fixed 15 units.
                    if (Keyboard.Modifiers == ModifierKeys.Control)
                    {
                        if (GoHistoryBack.CanExecute(null))
                        {
                            GoHistoryBack.Execute(null);
                        }
                        return _model != null;
                    }
                    else
                    {
                        ScrollHorizontally(-15d);
                        return true;
                    }
                case Key.Right:
                    if (Keyboard.Modifiers == ModifierKeys.Control)
                    {
                        if (GoHistoryNext.CanExecute(null))
                        {
                            GoHistoryNext.Execute(null);
                        }
                        return _model != null;
                    }
                    else
                    {
                        ScrollHorizontally(15d);
                        return true;
                    }
                case Key.Up:
                    ScrollVertically(-15d);
                    return true;
                case Key.Down:
                    ScrollVertically(15d);
                    return true;
                default:
                    return false;
            }
        }

        private void HostOnKeyDown(object sender, KeyEventArgs e)
        {
            // Events already handled elsewhere, or arriving while the behavior is disabled, are
            // left untouched.
            if (e.Handled)
            {
                return;
            }
            if (!IsEnabled)
            {
                return;
            }
            e.Handled = HandleKey(e.Key);
        }

        private void ScrollVertically(double delta)
        {
            // Offsets are passed unclamped; the ScrollViewer limits them to its scrollable range.
            HostObject.ScrollToVerticalOffset(HostObject.VerticalOffset + delta);
        }

        private void ScrollHorizontally(double delta)
        {
            HostObject.ScrollToHorizontalOffset(HostObject.HorizontalOffset + delta);
        }
    }
}
