/*
 * Runs text search over the viewer's document for a find dialog and keeps a short history of
 * search strings. The two find commands share one enumerator of results. ProcessFindNext keeps
 * stepping it while the options stay equal and restarts it when options change or the dialog has
 * just opened. When results run out, it highlights the end reached and starts a new enumerator
 * from the opposite end. Listeners reset state on document change, refresh command availability on
 * page-count change, and on each visibility change clear the highlight and flag the next search to
 * begin at the current page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.Viewer.Common.ViewModel
{
    public sealed class FindDialogViewModel : ActiveModel
    {
        internal const int MaxSearchHistoryCount = 10;

        private readonly Action<bool> _visibleSet;
        private readonly Func<bool> _visibleGet;
        private ISearchableDocument _documentSearchable;
        private bool
            _isMatchCase,
            _isMatchWholeWord,
            _dialogJustOpened = true;

        /// <summary>
        /// Live enumeration of the current search; replaced, not reset, whenever the search
        /// restarts or wraps.
        /// </summary>
        private IEnumerator<SearchResult> _resultEnumerator;
        private string _searchString;
        private FindStatus _status;
        private readonly ObservableCollection<string> _searchHistory;
        private FindOptions _lastFindOptions;

        public FindDialogViewModel(ViewerModel model)
        {
            if (model == null)
                throw new ArgumentNullException("model");

            _searchString = string.Empty;
            _isMatchCase = _isMatchWholeWord = false;
            _status = FindStatus.None;
            _searchHistory = new ObservableCollection<string>();

            Show = new DelegateCommand(() => { IsVisible = true; }, () => !IsVisible);
            Close = new DelegateCommand(() => { IsVisible = false; }, () => IsVisible);
            FindNext = CreateFindCommand(model, true);
            FindPrevious = CreateFindCommand(model, false);

            // Visibility is stored on the model, so this view model and anything watching
            // IsFindDialogVisible read the same value.
            _visibleSet = b => { model.IsFindDialogVisible = b; };
            _visibleGet = () => model.IsFindDialogVisible;

            // Run once at construction and again on each document change; clearing
            // _lastFindOptions keeps options from an earlier document from continuing its
            // enumerator.
            Action resetState = () =>
                                    {
                                        Status = FindStatus.None;
                                        _lastFindOptions = null;
                                        _documentSearchable = model.Document;
                                        UpdateCommandStatus(FindNext, FindPrevious);
                                    };

            if (DesignModeDetector.NotInDesignTool)
            {
                model.Listen(viewer => viewer.Document, resetState);
                model.Listen(viewer => viewer.Document,
                             d => d.PageCount,
                             () => UpdateCommandStatus(FindNext, FindPrevious));
                model.Listen(viewer => viewer.IsFindDialogVisible,
                             () => {
                                       UpdateCommandStatus(Show, Close);
                                       // Opening sets the flag so the next search starts from the
                                       // current page; closing clears it.
                                       _dialogJustOpened = model.IsFindDialogVisible;
                                       if (model.Document != null)
                                           model.Document.HighlightSearchResult = SearchResult.BeforeBegin;
                                       RaisePropertyChanged(() => IsVisible);
                                   });
            }
            resetState();
        }

        private DelegateCommand CreateFindCommand(ViewerModel model, bool searchForward)
        {
            if (model == null)
                throw new ArgumentNullException("model");

            // A search string of only whitespace disables both commands, as does a missing or
            // page-less document.
            Func<bool> canExecute =
                () => !string.IsNullOrEmpty(_searchString) &&
                      !string.IsNullOrEmpty(_searchString.Trim()) &&
                      model.Document != null && model.Document.PageCount > 0 &&
                      _documentSearchable != null;

            return new DelegateCommand(
                () => {
                          // The last argument marks a backward search, so FindPrevious passes
                          // true.
                          var options = new FindOptions(_searchString, _isMatchCase, _isMatchWholeWord, !searchForward);
                          ProcessFindNext(model, options);
                          BumpSearchHistory(_searchString);
                      },
                canExecute);
        }

        private void BumpSearchHistory(string searchString)
        {
            if (string.IsNullOrEmpty(searchString))
                return;

            // Most-recent-first list capped at MaxSearchHistoryCount: a term already first is left
            // alone, a later one moves to the front, and a new term evicts the oldest once 10 are
            // stored; e.g. [a, b, c] after searching c becomes [c, a, b].
            var i = _searchHistory.IndexOf(searchString);
            if (i == 0)
                return;

            if (i > 0)
            {
                _searchHistory.RemoveAt(i);
            }
            else if (_searchHistory.Count >= MaxSearchHistoryCount)
            {
                _searchHistory.RemoveAt(_searchHistory.Count - 1);
            }
            _searchHistory.Insert(0, _searchString);
        }

        private void ProcessFindNext(ViewerModel model, FindOptions options)
        {
            if (model == null)
                throw new ArgumentNullException("model");

            var document = model.Document;
            if (document == null || _documentSearchable == null)
                return;

            var result = document.HighlightSearchResult;
            // Repeating a find with options equal by FindOptions.Equals continues the same
            // enumerator; any changed option, direction included, builds a new one starting at the
            // currently highlighted result.
            if (!options.Equals(_lastFindOptions) || _dialogJustOpened)
            {
                if (_dialogJustOpened)
                {
                    // A null or negative current page index falls back to page 0, and the search
                    // starts at offset 0 with an empty range.
                    var firstPage = model.CurrentPane.CurrentPageIndex != null ?
                        model.CurrentPane.CurrentPageIndex.Value : 0;
                    if (firstPage < 0)
                        firstPage = 0;
                    result = SearchResult.Create(firstPage, 0, Range.Empty);
                    _dialogJustOpened = false;
                }

                _resultEnumerator = _documentSearchable.Find(options, result).GetEnumerator();
                _lastFindOptions = options;
            }

            // Cleared before each step so an earlier end-of-pages message disappears when a match
            // is found.
            Status = FindStatus.None;

            if (_resultEnumerator.MoveNext())
            {
                result = _resultEnumerator.Current;
            }
            else
            {
                // Exhausted: forward searches highlight PastEnd and report EndOfPages, backward
                // ones BeforeBegin and BeginningOfPages.
                result = !options.SearchBackward? SearchResult.PastEnd : SearchResult.BeforeBegin;
                Status = result == SearchResult.PastEnd? FindStatus.EndOfPages : FindStatus.BeginningOfPages;

                SearchResult startPos = options.SearchBackward ? SearchResult.PastEnd : SearchResult.BeforeBegin;
                // The new enumerator starts from the opposite end, so the next command wraps
                // around the document.
                _resultEnumerator = _documentSearchable.Find(options, startPos).GetEnumerator();
            }
            document.HighlightSearchResult = result;
            document.NotifySearchResult = result;
        }

        public IDelegateCommand FindNext { get; private set; }
        public IDelegateCommand FindPrevious { get; private set; }
        public IDelegateCommand Show { get; private set; }
        public IDelegateCommand Close { get; private set; }

        public bool IsVisible
        {
            get { return _visibleGet(); }
            set { _visibleSet(value); }
        }

        public string SearchString
        {
            get { return _searchString; }
            set
            {
                // Changing the text re-evaluates whether the find commands may run.
                SetProperty(
                    () => SearchString,
                    ref _searchString,
                    value,
                    _ => UpdateCommandStatus(FindNext, FindPrevious));
            }
        }

        public bool MatchWholeWord
        {
            get { return _isMatchWholeWord; }
            set { SetProperty(() => MatchWholeWord, ref _isMatchWholeWord, value); }
        }

        public bool MatchCase
        {
            get { return _isMatchCase; }
            set { SetProperty(() => MatchCase, ref _isMatchCase, value); }
        }

        public FindStatus Status
        {
            get { return _status; }
            internal set
            {
                SetProperty(() => Status, ref _status, value);
                RaisePropertyChanged(() => UserMessage);
            }
        }

        public string UserMessage
        {
            // Empty while the status is None, otherwise the enum member's name.
            get { return _status == FindStatus.None ? String.Empty : _status.ToString(); }
        }

        public ObservableCollection<string> SearchHistory
        {
            get { return _searchHistory; }
        }
    }
}
