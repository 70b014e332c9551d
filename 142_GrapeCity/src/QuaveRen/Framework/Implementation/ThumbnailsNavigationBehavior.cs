/*
 * Moves the current page of the viewer model with the keyboard while a thumbnails ScrollViewer has
 * focus. The model comes from the host's DataContext when it is a ThumbnailsViewModel and is
 * refreshed when the data context changes; Detach clears it. HandleKey maps key presses to
 * delegate commands that change CurrentPane.CurrentPageIndex, each guarded by a CanExecute that
 * needs a model and a current page index. Up and Down move by a whole row of thumbnails using the
 * container's column count.
 */
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GrapeCity.QuaveRen.Viewer.Wpf.View.MultiPage;
using Size = System.Windows.Size;

namespace GrapeCity.QuaveRen.Framework.Implementation
{
    /// <summary>
    /// Navigates pages in <see cref="ViewerModel"/>.
    /// </summary>
    /// <seealso cref="GrapeCity.QuaveRen.Framework.Behaviors.Behavior{ScrollViewer}" />
    public class ThumbnailsNavigationBehavior : ScrollBehavior
    {
        /// <summary>
        /// Set through Initilalize and cleared by Detach; while it is null, every command reports
        /// that it cannot run.
        /// </summary>
        ViewerModel _model;

        /// <summary>
        /// Initializes a new instance of the <see cref="ThumbnailsNavigationBehavior"/> class.
        /// </summary>
        public ThumbnailsNavigationBehavior()
        {
            GoToPage = new DelegateCommand<int>(
                page => _model.CurrentPane.CurrentPageIndex = page,
                page => _model != null && _model.CurrentPane.CurrentPageIndex != null && (page >= 0 && page < _model.Document.PageCount)
            );

            GoPreviousPage = new DelegateCommand(
                () => _model.CurrentPane.CurrentPageIndex = _model.CurrentPane.CurrentPageIndex - 1,
                () => _model != null && _model.CurrentPane.CurrentPageIndex != null && _model.CurrentPane.CurrentPageIndex > 0);
            GoNextPage = new DelegateCommand(
                () => _model.CurrentPane.CurrentPageIndex = _model.CurrentPane.CurrentPageIndex + 1,
                () => _model != null && _model.CurrentPane.CurrentPageIndex < _model.Document.PageCount - 1);
            GoFirstPage = new DelegateCommand(
                () => _model.CurrentPane.CurrentPageIndex = 0,
                () => _model != null && _model.CurrentPane.CurrentPageIndex != null && _model.CurrentPane.CurrentPageIndex > 0);
            GoLastPage = new DelegateCommand(
                () => _model.CurrentPane.CurrentPageIndex = _model.Document.PageCount - 1,
                () => _model != null && _model.CurrentPane.CurrentPageIndex < _model.Document.PageCount - 1);
        }

        internal void Initilalize(ThumbnailsViewModel viewModel)
        {
            // When the data context is not a ThumbnailsViewModel, nothing is picked and the
            // previously set model is kept.
            viewModel?.PickModels(model => _model = model);
        }

        IDelegateCommand GoToPage { get; set; }
        IDelegateCommand GoPreviousPage { get; set; }
        IDelegateCommand GoNextPage { get; set; }
        /// <summary>
        /// Gets a command that navigates viewer control to the first page.
        /// </summary>
        /// <value>
        /// The command that navigates to the first page.
        /// </value>
        public IDelegateCommand GoFirstPage { get; private set; }
        /// <summary>
        /// Gets a command that navigates viewer control to the last page.
        /// </summary>
        /// <value>
        /// The command that navigates to the last page.
        /// </value>
        public IDelegateCommand GoLastPage { get; private set; }

        /// <inheritdoc />
        protected override void Attach(ScrollViewer host)
        {
            host.PreviewKeyDown += HostOnKeyDown;
            host.DataContextChanged += HostOnDataContextChanged;
            // Reads the current data context at once, since DataContextChanged only reports later
            // changes.
            Initilalize(HostObject.DataContext as ThumbnailsViewModel);
        }

        /// <inheritdoc />
        protected override void Detach(ScrollViewer host)
        {
            host.PreviewKeyDown -= HostOnKeyDown;
            host.DataContextChanged -= HostOnDataContextChanged;
            _model = null;
        }

        void HostOnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Initilalize(HostObject.DataContext as ThumbnailsViewModel);
        }

        void HostOnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Handled)
                return;
            if (!IsEnabled)
                return;
            // With any modifier held, moving keys are marked handled but do nothing, so they
            // neither navigate nor reach the ScrollViewer's own scrolling; other keys pass
            // through.
            if (Keyboard.Modifiers != 0)
            {
                e.Handled = IsMovingKey(e.Key);
                return;
            }
            e.Handled = HandleKey(e.Key);
        }

        static bool IsMovingKey(Key key)
        {
            return key == Key.Left   || key == Key.Up     || key == Key.PageUp   || key == Key.Home ||
                   key == Key.Right  || key == Key.Down   || key == Key.PageDown || key == Key.End;
        }

        #region Virtual thumbnails scrolling
        bool HandleKey(Key key)
        {
            // Null when the content is not a VirtualViewsControl, in which case Up and Down do
            // nothing and stay unhandled.
            VirtualViewsControl container = HostObject.Content as VirtualViewsControl;
            switch (key)
            {
                case Key.Left:
                    if (GoPreviousPage.CanExecute(null))
                    {
                        GoPreviousPage.Execute(null);
                    }
                    // The key counts as handled whenever a model exists, even when the command
                    // could not run at the first or last page, so the key never falls through to
                    // scrolling.
                    return _model != null;
                case Key.Right:
                    if (GoNextPage.CanExecute(null))
                    {
                        GoNextPage.Execute(null);
                    }
                    return _model != null;
                case Key.Home:
                    if (GoFirstPage.CanExecute(null))
                    {
                        GoFirstPage.Execute(null);
                    }
                    return _model != null;
                case Key.End:
                    if (GoLastPage.CanExecute(null))
                    {
                        GoLastPage.Execute(null);
                    }
                    return _model != null;
                case Key.Up:
                    if (_model != null && container != null && _model.CurrentPane.CurrentPageIndex != null)
                    {
                        var command = GoToPage;
                        // One row up is one column count back: with 4 columns, page 5 goes to page
                        // 1, while page 2 would give -2, which GoToPage rejects.
                        var newValue = _model.CurrentPane.CurrentPageIndex.Value - container.CalculatedColumnCount;
                        if (command.CanExecute(newValue))
                            command.Execute(newValue);
                    }
                    break;
                case Key.Down:
                    if (_model != null && container != null && _model.CurrentPane.CurrentPageIndex != null)
                    {
                        var command = GoToPage;
                        // One row down likewise: with 4 columns and 10 pages, page 5 goes to 9,
                        // but page 7 would give 11 and nothing moves.
                        var newValue = _model.CurrentPane.CurrentPageIndex.Value + container.CalculatedColumnCount;
                        if (command.CanExecute(newValue))
                            command.Execute(newValue);
                    }
                    break;
                default:
                    // PageUp, PageDown and all other keys return false, so the ScrollViewer still
                    // handles them.
                    return false;
            }
            // Up and Down count as handled only when both the model and the thumbnail container
            // exist.
            return _model != null && container != null;
        }
        #endregion
    }

}
