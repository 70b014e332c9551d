using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GrapeCity.QuaveRen.Viewer.Win.Internal;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.Viewer.Common.ViewModel
{
	/// <summary>
	/// A view model that represents the state of the "Find" dialog.
	/// </summary>
	public sealed class FindDialogViewModel : ActiveModel
	{
		internal const int MaxSearchHistoryCount = 10;

		private ISearchableDocument _documentSearchable;

		private bool _isMatchCase;
		private bool _isMatchWholeWord;
		private string _searchString;
		private FindStatus _status;
		private readonly ObservableCollection<string> _searchHistory;

		private FindOptions _lastFindOptions;
		private bool _dialogJustOpened = true;

		private readonly Action<bool> _visibleSet;
		private readonly Func<bool> _visibleGet;

		private IEnumerator<SearchResult> _resultEnumerator;

		/// <summary>
		/// Initializes a new instance of the <see cref="FindDialogViewModel"/> class
		/// with the specified model to which it will bind.
		/// </summary>
		/// <param name="model">A model to which this view model will bind.</param>
		/// <exception cref="ArgumentNullException">The <paramref name="model"/> parameter is null</exception>
		public FindDialogViewModel(ViewerModel model)
		{
			if (model == null)
				throw new ArgumentNullException(nameof(model));
			_searchString = string.Empty;
			_isMatchCase = _isMatchWholeWord = false;
			_status = FindStatus.None;
			_searchHistory = new ObservableCollection<string>();
			Show = new DelegateCommand(() => { IsVisible = true; }, () => !IsVisible);
			Close = new DelegateCommand(() => { IsVisible = false; }, () => IsVisible);
			FindNext = CreateFindCommand(model, true);
			FindPrevious = CreateFindCommand(model, false);
			_visibleSet = b => model.IsFindDialogVisible = b;
			_visibleGet = () => model.IsFindDialogVisible;
			Action changeDoc = () =>
			{
				Status = FindStatus.None;
				// Clearing the last options forces the next search to build a new enumerator for
				// the new document.
				_lastFindOptions = null;
				_documentSearchable = model.Document;
				UpdateCommandStatus(FindNext, FindPrevious);
			};
			if (DesignToolState.NotInDesignTool)
			{
				model.Listen(m => m.Document, changeDoc);
				model.Listen(m => m.Document, d => d.PageCount, () => UpdateCommandStatus(FindNext, FindPrevious));
				model.Listen(m => m.IsFindDialogVisible, () =>
				{
					UpdateCommandStatus(Show, Close);
					// Opening the dialog makes the next search restart from the current page;
					// closing also clears the highlight.
					_dialogJustOpened = model.IsFindDialogVisible;
					if (model.Document != null)
						model.Document.HighlightSearchResult = SearchResult.BeforeBegin;
					RaisePropertyChanged(() => IsVisible);
				});
			}
			// Runs once so the searchable document and command states are set even in a design
			// tool, where no listeners are attached.
			changeDoc();
		}

		private DelegateCommand CreateFindCommand(ViewerModel model, bool searchForward)
		{
			if (model == null)
				throw new ArgumentNullException(nameof(model));
			return new DelegateCommand(() =>
			{
				// The last argument means search backward, so forward searches pass false.
				var options = new FindOptions(_searchString, _isMatchCase, _isMatchWholeWord,
											  !searchForward);
				ProcessFindNext(model, options);
				// The history is updated even when no match is found.
				BumpSearchHistory(_searchString);
			}, () => !string.IsNullOrEmpty(_searchString) &&
					!string.IsNullOrEmpty(_searchString.Trim()) &&
					model.Document != null && model.Document.PageCount > 0 &&
					_documentSearchable != null);
		}

		private void BumpSearchHistory(string searchString)
		{
			if (string.IsNullOrEmpty(searchString))
				return;
			var index = _searchHistory.IndexOf(searchString);
			if (index >= 0)
			{
				// The string is already first, so the history order stays the same.
				if (index == 0)
					return;
				_searchHistory.RemoveAt(index);
			}
			else
			{
				// Only a new string can grow the list, so the oldest entry is dropped to keep at
				// most ten items.
				if (_searchHistory.Count >= MaxSearchHistoryCount)
					_searchHistory.RemoveAt(_searchHistory.Count - 1);
			}
			// This inserts the field, not the argument; the two are equal only because the only
			// caller passes the field.
			_searchHistory.Insert(0, _searchString);
		}

		private void ProcessFindNext(ViewerModel model, FindOptions options)
		{
			if (model == null)
				throw new ArgumentNullException(nameof(model));
			var loadedDocumentModel = model.Document;
			if (loadedDocumentModel == null || _documentSearchable == null)
				return;
			var startSearchFromPosition = loadedDocumentModel.HighlightSearchResult;
			// A new enumerator is built only when the options change or the dialog was just
			// opened; otherwise repeated clicks continue the current walk.
			if (!options.Equals(_lastFindOptions) || _dialogJustOpened)
			{
				if (_dialogJustOpened)
				{
					// The first search after opening starts at the top of the current page, or
					// page 0 when no page index is set.
					var index = model.CurrentPane.CurrentPageIndex;
					if (index == null || index < 0)
						index = 0;
					startSearchFromPosition = SearchResult.Create(index.Value, 0, Range.Empty);
					_dialogJustOpened = false;
				}
				_resultEnumerator = _documentSearchable.Find(options, startSearchFromPosition).GetEnumerator();
				_lastFindOptions = options;
			}
			Status = FindStatus.None;
			// The enumerator is lazy, so each call advances one match from where the previous call
			// stopped.
			if (_resultEnumerator.MoveNext())
			{
				startSearchFromPosition = _resultEnumerator.Current;
			}
			else
			{
				startSearchFromPosition = !options.SearchBackward ? SearchResult.PastEnd : SearchResult.BeforeBegin;
				Status = startSearchFromPosition == SearchResult.PastEnd ? FindStatus.ReachedEnd : FindStatus.ReachedStart;
				// After a miss the enumerator restarts from the opposite end, so the next call
				// wraps around to the first match in the same direction.
				var resetPosition = options.SearchBackward ? SearchResult.PastEnd : SearchResult.BeforeBegin;
				// reset 
				_resultEnumerator = _documentSearchable.Find(options, resetPosition).GetEnumerator();
			}
			// Both the highlight and the notification receive the same position, including the end
			// markers when nothing more was found.
			loadedDocumentModel.HighlightSearchResult = startSearchFromPosition;
			loadedDocumentModel.NotifySearchResult = startSearchFromPosition;
		}

		/// <summary>
		/// Gets the command that moves to the next search occurrence.
		/// </summary>
		public IDelegateCommand FindNext { get; private set; }
		/// <summary>
		/// Gets the command that moves to the previous search occurrence.
		/// </summary>
		public IDelegateCommand FindPrevious { get; private set; }
		/// <summary>
		/// Gets the command that opens the "Find" dialog
		/// </summary>
		public IDelegateCommand Show { get; private set; }
		/// <summary>
		/// Gets the command that closes the "Find" dialog
		/// </summary>
		public IDelegateCommand Close { get; private set; }

		/// <summary>
		/// Gets or sets a value indicating whether the "Find" dialog is visible.
		/// </summary>
		public bool IsVisible
		{
			get { return _visibleGet(); }
			set { _visibleSet(value); }
		}

		/// <summary>
		/// Gets or sets the text to search for when the "Find" button is clicked.
		/// </summary>
		public string SearchString
		{
			get { return _searchString; }
			set
			{
				SetProperty(() => SearchString, ref _searchString, value, _ =>
				{
					UpdateCommandStatus(FindNext, FindPrevious);
				});
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether search is locked on whole words.
		/// When <see langword="true" /> search only matches whole words.
		/// </summary>
		public bool MatchWholeWord
		{
			get { return _isMatchWholeWord; }
			set { SetProperty(() => MatchWholeWord, ref _isMatchWholeWord, value); }
		}

		/// <summary>
		/// Gets or sets a value indicating whether search is case sensitive.
		/// When <see langword="true" /> search is case sensitive.
		/// </summary>
		public bool MatchCase
		{
			get { return _isMatchCase; }
			set { SetProperty(() => MatchCase, ref _isMatchCase, value); }
		}

		/// <summary>
		/// Gets the current status of search.
		/// </summary>
		public FindStatus Status
		{
			get { return _status; }
			internal set
			{
				SetProperty(() => Status, ref _status, value);
				// The message is derived from the status, so it is raised together with it.
				RaisePropertyChanged(() => UserMessage);
			}
		}

		/// <summary>
		/// The message notifing the user about the search status.
		/// </summary>
		public string UserMessage => _status != FindStatus.None ? _status.ToString() : string.Empty;

		/// <summary>
		/// Gets all "search history" items.
		/// </summary>
		public ObservableCollection<string> SearchHistory => _searchHistory;
	}
}
