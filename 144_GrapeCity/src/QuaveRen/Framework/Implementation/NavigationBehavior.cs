/*
 * Turns key presses on a hosted ScrollViewer into report navigation and scrolling. Six delegate
 * commands built in the constructor move the current pane's page index through the viewer model
 * held in _model. Attach and each DataContextChanged refresh that model from a ViewTypeViewModel,
 * and Detach clears it. Preview key presses go through HandleKey: PageUp/PageDown and Ctrl with
 * Home, End, Left or Right run page or history commands, while plain arrows, Home and End scroll
 * the host directly. A mouse press only moves keyboard focus to the host, so later keys reach it.
 */
using System.Windows.Controls;
using System.Windows.Input;
using GrapeCity.QuaveRen.Framework.Implementation;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using ComponentModel_Viewer = GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Framework.Implementation
{
	/// <summary>
	/// Represents a behavior to use keyboard for navigation through the report. 
	/// </summary>
	public class NavigationBehavior : ScrollBehavior
	{
		/// <summary>
		/// Viewer model picked from the data context. It is null before one is found and after
		/// Detach, and every CanExecute predicate checks it first.
		/// </summary>
		private GrapeCity.Viewer.Common.Model.ViewerModel _model;
		/// <summary>
		/// Initializes a new instance of the <see cref="NavigationBehavior"/> class. 
		/// </summary>
		public NavigationBehavior()
		{
			// Page indexes are nullable, so the arithmetic stays nullable: index 3 becomes 2. The
			// predicate refuses at index 0 or when no page is current.
			GoPreviousPage = new DelegateCommand(() => { _model.CurrentPane.CurrentPageIndex = _model.CurrentPane.CurrentPageIndex - 1; }
				, () => _model != null && _model.CurrentPane.CurrentPageIndex.HasValue && _model.CurrentPane.CurrentPageIndex > 0);
			// With 5 pages the last index is 4, so index 3 can advance but 4 cannot. A null index
			// or page count makes the comparison false.
			GoNextPage = new DelegateCommand(() => _model.CurrentPane.CurrentPageIndex = _model.CurrentPane.CurrentPageIndex + 1
				, () => _model != null && _model.CurrentPane.CurrentPageIndex < _model.Document.PageCount - 1);
			// History moves assign the stored Previous or Next entry as the new index. The
			// HasPrevious/HasNext checks stop a move past either end of the history.
			GoHistoryBack = new DelegateCommand(() => { _model.CurrentPane.CurrentPageIndex = _model.CurrentPane.History.Previous; }
				, () => _model != null && _model.CurrentPane.History.HasPrevious);
			GoHistoryNext = new DelegateCommand(() => _model.CurrentPane.CurrentPageIndex = _model.CurrentPane.History.Next
				, () => _model != null && _model.CurrentPane.History.HasNext);
			GoFirstPage = new DelegateCommand(() => _model.CurrentPane.CurrentPageIndex = 0
				, () => _model != null && _model.CurrentPane.CurrentPageIndex != null && _model.CurrentPane.CurrentPageIndex.Value > 0);
			GoLastPage = new DelegateCommand(() => _model.CurrentPane.CurrentPageIndex = _model.Document.PageCount - 1
				, () => _model != null && _model.Document.PageCount != null && _model.CurrentPane.CurrentPageIndex < _model.Document.PageCount - 1);
		}

		private IDelegateCommand GoPreviousPage { get; set; }
		private IDelegateCommand GoNextPage { get; set; }
		/// <summary>
		/// Gets the <see cref="IDelegateCommand"/> object used to navigate to the first report page.
		/// </summary>
		public IDelegateCommand GoFirstPage { get; private set; }
		/// <summary>
		/// Gets the <see cref="IDelegateCommand"/> object used to navigate to the last report page.
		/// </summary>
		public IDelegateCommand GoLastPage { get; private set; }
		private IDelegateCommand GoHistoryBack { get; set; }
		private IDelegateCommand GoHistoryNext { get; set; }

		/// <summary>
		/// Attaches the current behavior to a specific <see cref="ScrollViewer"/> control.
		/// </summary>
		/// <param name="host">An object to attach a behavior.</param>
		protected override void Attach(ScrollViewer host)
		{
			// Preview events reach the behavior before the ScrollViewer's own key handling, so a
			// key marked handled here is not also processed by it.
			host.PreviewKeyDown += HostOnKeyDown;
			host.PreviewMouseDown += HostOnMouseDown;
			host.DataContextChanged += HostOnDataContextChanged;

			// Picks up a model already present in the data context; later changes arrive through
			// HostOnDataContextChanged.
			Initilalize(HostObject.DataContext as ComponentModel_Viewer.ViewTypeViewModel);
		}

		/// <summary>
		/// Detaches the current behavior from a specific <see cref="ScrollViewer"/> control.
		/// </summary>
		/// <param name="host">An object to detach a behavior.</param>
		protected override void Detach(ScrollViewer host)
		{
			host.PreviewKeyDown -= HostOnKeyDown;
			host.PreviewMouseDown -= HostOnMouseDown;
			host.DataContextChanged -= HostOnDataContextChanged;
			_model = null;
		}

		private void HostOnMouseDown(object sender, MouseButtonEventArgs e)
		{
			HostObject.Focus();
		}

		private void HostOnDataContextChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			Initilalize(HostObject.DataContext as ComponentModel_Viewer.ViewTypeViewModel);
		}

		private void Initilalize(ComponentModel_Viewer.ViewTypeViewModel viewModel)
		{
			// A data context that is not a ViewTypeViewModel leaves the previous _model in place.
			if(viewModel != null)
				viewModel.PickModels((model, _) => _model = model);
		}

		/// <summary>
		/// Returns whether the key was consumed. Page keys report consumed whenever a model exists,
		/// even if the command could not run, so the ScrollViewer does not act on them as well.
		/// Without a model they fall through to it.
		/// </summary>
		internal bool HandleKey(Key key)
		{
			switch(key)
			{
				case Key.Prior:
					if(Keyboard.Modifiers == ModifierKeys.None && GoPreviousPage.CanExecute(null))
					{
						GoPreviousPage.Execute(null);
					}
					return _model != null;

				case Key.Next:
					if(Keyboard.Modifiers == ModifierKeys.None && GoNextPage.CanExecute(null))
					{
						GoNextPage.Execute(null);
					}
					return _model != null;

				case Key.Home:
					if(Keyboard.Modifiers == ModifierKeys.Control)
					{
						if(GoFirstPage.CanExecute(null))
						{
							GoFirstPage.Execute(null);
						}
						return _model != null;
					}
					// Plain Home scrolls to the top of the content instead of changing page.
					HostObject.ScrollToVerticalOffset(0);
					return true;

				case Key.End:
					if(Keyboard.Modifiers == ModifierKeys.Control)
					{
						if(GoLastPage.CanExecute(null))
						{
							GoLastPage.Execute(null);
						}
						return _model != null;
					}
					// Largest valid offset: an extent of 2000 and a viewport of 500 give 1500.
					HostObject.ScrollToVerticalOffset(HostObject.ExtentHeight - HostObject.ViewportHeight);
					return true;

				case Key.Left:
					if(Keyboard.Modifiers == ModifierKeys.Control)
					{
						if(GoHistoryBack.CanExecute(null))
						{
							GoHistoryBack.Execute(null);
						}
						return _model != null;
					}
					// Without Ctrl, Left and Right scroll by a fixed 15 units, as Up and Down do
					// vertically.
					ScrollHorizontally(-15);
					return true;

				case Key.Right:
					if(Keyboard.Modifiers == ModifierKeys.Control)
					{
						if(GoHistoryNext.CanExecute(null))
						{
							GoHistoryNext.Execute(null);
						}
						return _model != null;
					}
					ScrollHorizontally(15);
					return true;

				case Key.Up:
					ScrollVertically(-15);
					return true;

				case Key.Down:
					ScrollVertically(15);
					return true;
			}
			// Other keys stay unhandled, so the ScrollViewer processes them normally.
			return false;
		}

		private void HostOnKeyDown(object sender, KeyEventArgs e)
		{
			// Skips keys another handler has already consumed, and does nothing while the behavior
			// is disabled.
			if(e.Handled)
				return;
			if(!IsEnabled)
				return;
			e.Handled = HandleKey(e.Key);
		}

		private void ScrollVertically(double delta)
		{
			HostObject.ScrollToVerticalOffset(HostObject.VerticalOffset + delta);
		}

		private void ScrollHorizontally(double delta)
		{
			HostObject.ScrollToHorizontalOffset(HostObject.HorizontalOffset + delta);
		}
	}
}
