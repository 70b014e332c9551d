using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GrapeCity.QuaveRen.Viewer.Wpf.View.MultiPage;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.ViewModel;

#if !DESIGN

namespace GrapeCity.QuaveRen.Framework.Implementation
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// Implements navigation through the pages of <see cref="PropertyBehavior{T}.HostObject">behavior host</see>.
    /// </summary>
    public class ThumbnailsNavigationBehavior : ScrollBehavior
    {
        private ViewerModel _model;

        /// <summary>
        /// Constructs navigation behavior instance.
        /// </summary>
        public ThumbnailsNavigationBehavior()
        {
            GoToPage = new DelegateCommand<int>(
                page =>
                {
                    _model.CurrentPane.CurrentPageIndex = page;
                },
                page =>
                _model != null && _model.CurrentPane.CurrentPageIndex.HasValue && page >= 0 &&
                page < _model.Document.PageCount);

            GoPreviousPage = new DelegateCommand(
                () =>
                {
                    _model.CurrentPane.CurrentPageIndex = _model.CurrentPane.CurrentPageIndex - 1;
                },
                () => _model != null && _model.CurrentPane.CurrentPageIndex.HasValue &&
                      _model.CurrentPane.CurrentPageIndex > 0);

            GoNextPage = new DelegateCommand(
                () =>
                {
                    _model.CurrentPane.CurrentPageIndex = _model.CurrentPane.CurrentPageIndex + 1;
                },
                () => _model != null && _model.CurrentPane.CurrentPageIndex.HasValue &&
                      _model.CurrentPane.CurrentPageIndex < _model.Document.PageCount - 1);

            GoFirstPage = new DelegateCommand(
                () =>
                {
                    _model.CurrentPane.CurrentPageIndex = 0;
                },
                () => _model != null && _model.CurrentPane.CurrentPageIndex.HasValue &&
                      _model.CurrentPane.CurrentPageIndex.Value > 0);

            GoLastPage = new DelegateCommand(
                () =>
                {
                    _model.CurrentPane.CurrentPageIndex = _model.Document.PageCount - 1;
                },
                () => _model != null && _model.Document.PageCount.HasValue &&
                      _model.CurrentPane.CurrentPageIndex < _model.Document.PageCount - 1);
        }

        internal void Initilalize(ThumbnailsViewModel viewModel)
        {
            if (viewModel == null)
            {
                return;
            }

            viewModel.PickModels(model =>  _model = model );
        }

        /// <summary>
        /// Gets or sets the page navigation command.
        /// </summary>
        /// <value>The <see cref="IDelegateCommand"/>
        /// instance used to change the current page to a new value.</value>
        private IDelegateCommand GoToPage { get; set; }

        /// <summary>
        /// Gets or sets the command that navigates to the previous page.
        /// </summary>
        /// <value>The <see cref="IDelegateCommand"/>
        /// instance used to change the current page to the previous one.</value>
        private IDelegateCommand GoPreviousPage { get; set; }

        /// <summary>
        /// Gets or sets the command that navigates to the next page.
        /// </summary>
        /// <value>The <see cref="IDelegateCommand"/>
        /// instance used to change the current page to the next one.</value>
        private IDelegateCommand GoNextPage { get; set; }

        /// <summary>
        /// Gets the command that navigates to the first page.
        /// </summary>
        /// <value>The <see cref="IDelegateCommand"/>
        /// instance used to change the current page to the first one.</value>
        public IDelegateCommand GoFirstPage { get; private set; }

        /// <summary>
        /// Gets the command that navigates to the last page.
        /// </summary>
        /// <value>The <see cref="IDelegateCommand"/>
        /// instance used to change the current page to the last one.</value>
        public IDelegateCommand GoLastPage { get; private set; }

        /// <summary>
        /// Called after the behavior is attached.
        /// </summary>
        protected override void Attach(ScrollViewer host)
        {
            host.PreviewKeyDown += HostOnKeyDown;
            host.DataContextChanged += HostOnDataContextChanged;
            Initilalize(HostObject.DataContext as ThumbnailsViewModel);
        }

        /// <summary>
        /// Called when the behavior is being detached.
        /// </summary>
        protected override void Detach(ScrollViewer host)
        {
            host.PreviewKeyDown -= HostOnKeyDown;
            host.DataContextChanged -= HostOnDataContextChanged;
            _model = null;
        }

        private void HostOnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Initilalize(HostObject.DataContext as ThumbnailsViewModel);
        }

        private void HostOnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Handled)
            {
                return;
            }

            if (!IsEnabled)
            {
                return;
            }

            if (Keyboard.Modifiers > 0)
            {
                e.Handled = IsMovingKey(e.Key);
                return;
            }

            e.Handled = HandleKey(e.Key);
        }

        private static bool IsMovingKey(Key key)
        {
            return key == Key.Up
                   || key == Key.Down
                   || key == Key.Left
                   || key == Key.Right
                   || key == Key.Home
                   || key == Key.End
                   || key == Key.PageUp
                   || key == Key.PageDown;
        }

        private bool HandleKey(Key key)
        {
            var vc = HostObject.Content as VirtualViewsControl;
            switch (key)
            {
                case Key.Left:
                    if (GoPreviousPage.CanExecute(null))
                    {
                        GoPreviousPage.Execute(null);
                    }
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
                    if (_model != null && vc != null && _model.CurrentPane.CurrentPageIndex.HasValue)
                    {
                        var pageIndex = _model.CurrentPane.CurrentPageIndex.Value - vc.CalculatedColumnCount;
                        if (GoToPage.CanExecute(pageIndex))
                        {
                            GoToPage.Execute(pageIndex);
                        }
                    }
                    return _model != null && vc != null;

                case Key.Down:
                    if (_model != null && vc != null && _model.CurrentPane.CurrentPageIndex.HasValue)
                    {
                        var pageIndex = _model.CurrentPane.CurrentPageIndex.Value + vc.CalculatedColumnCount;
                        if (GoToPage.CanExecute(pageIndex))
                        {
                            GoToPage.Execute(pageIndex);
                        }
                    }
                    return _model != null && vc != null;
                default:
                    return false;
            }
        }
    }
}

#endif
