/*
 * Runs a whole-document text search through the search service taken from the application context,
 * and keeps the query, the match options, the result list and the selected result for a search
 * panel. FindAll resets the results, starts the search and posts the result handling through the
 * application context's Context. The posted step adds the results and either selects the first one
 * or sets NotFound. `_searchVersion` is shared between ResetResults and that posted step, so
 * results from a search that has since been superseded are dropped. Replacing the document clears
 * everything, and a change in page count re-evaluates whether FindAll can run.
 */
using System;
using System.Collections.ObjectModel;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.Viewer.Common.ViewModel
{
    public sealed class SearchPanelViewModel : ActiveModel
    {
        private readonly IApplicationContext _applicationContext;

        private bool _isMatchCase;
        private bool _isMatchWholeWord;
        private string _searchString;
        private object _contextMenu;
        private string _text;
        private readonly ObservableCollection<SearchResultViewModel> _searchResults;
        private int? _currentSearchResultIndex;
        private FindStatus _status;
        private readonly Action<SearchResult> _highlightResult;
        private readonly Action<SearchResult> _notifyResult;
        /// <summary>
        /// May be null; when it is, both commands are null commands and the two result delegates
        /// below are never assigned.
        /// </summary>
        private readonly ISearchService _searchService;
        /// <summary>
        /// Every ResetResults call bumps this counter, and each search captures it. If a search
        /// starts at 3 and the user clears to 4, that search's posted callback sees 3 ≠ 4 and adds
        /// nothing.
        /// </summary>
        private int _searchVersion;

        public SearchPanelViewModel(ViewerModel model, IApplicationContext applicationContext)
        {
            if (model == null)
                throw new ArgumentNullException("model");
            if (applicationContext == null)
                throw new ArgumentNullException("applicationContext");

            _applicationContext = applicationContext;
            _searchService = _applicationContext.ServiceContainer.GetService<ISearchService>();

            _status = FindStatus.None;

            _searchString = string.Empty;
            _isMatchCase = _isMatchWholeWord = false;

            _searchResults = new ObservableCollection<SearchResultViewModel>();

            if (_searchService == null)
            {
                FindAll = new NullDelegateCommand();
                Clear = new NullDelegateCommand();
            }
            else
            {
                // FindAll can run only when the trimmed query is non-empty and the document has
                // pages. For example, a query of "   " trims to empty and disables it.
                FindAll = new DelegateCommand(() => FindAllImpl(model), () => !string.IsNullOrEmpty(_searchString.Trim()) && model.Document.PageCount > 0);
                // Clear also calls ResetResults, which bumps the version, so a search still in
                // flight cannot refill the list afterwards.
                Clear = new DelegateCommand(() =>
                {
                    Status = FindStatus.None;
                    MatchCase = false;
                    MatchWholeWord = false;
                    SearchString = string.Empty;
                    ResetResults();
                });
                _highlightResult = result => model.Document.HighlightSearchResult = result;
                _notifyResult = result => model.Document.NotifySearchResult = result;
            }

            // This runs once at the end of construction and again whenever the Document is
            // replaced. The panel therefore starts empty, with FindAll's can-execute state already
            // computed.
            Action updateStatus = () =>
            {
                Status = FindStatus.None;
                ResetResults();
                UpdateCommandStatus(FindAll);
            };

            if (DesignModeDetector.NotInDesignTool)
            {
                model.Listen(m => m.Document, updateStatus);
                // The second listener reacts only to PageCount changes on the current document. It
                // re-checks FindAll's can-execute state without discarding the results.
                model.Listen(m => m.Document, d => d.PageCount, () => UpdateCommandStatus(FindAll));
            }

            updateStatus();
        }

        public IDelegateCommand FindAll { get; private set; }

        public IDelegateCommand Clear { get; private set; }

        public string SearchString
        {
            get { return _searchString; }
            set
            {
                // The query feeds FindAll's can-execute check, so each change re-evaluates the
                // command.
                this.SetProperty(() => SearchString, ref _searchString, value,
                    _ => UpdateCommandStatus(FindAll));
            }
        }

        public bool MatchWholeWord
        {
            get { return _isMatchWholeWord; }
            set
            {
                this.SetProperty(() => MatchWholeWord, ref _isMatchWholeWord, value);
            }
        }

        public bool MatchCase
        {
            get { return _isMatchCase; }
            set
            {
                this.SetProperty(() => MatchCase, ref _isMatchCase, value);
            }
        }

        public ObservableCollection<SearchResultViewModel> SearchResults
        {
            get { return _searchResults; }
        }

        public int? CurrentSearchResultIndex
        {
            get { return _currentSearchResultIndex; }
            set
            {
                // Null clears the selection. Any other value must index the current list, so
                // setting an index before the results arrive throws.
                if (value.HasValue)
                {
                    if (value.Value < 0 || value.Value >= _searchResults.Count)
                        throw new ArgumentOutOfRangeException("value");
                }

                // The callback passed to SetProperty pushes the chosen result to the document as
                // both the highlighted and the notified result. A null index skips this.
                this.SetProperty(() => CurrentSearchResultIndex, ref _currentSearchResultIndex, value,
                    resultIndex =>
                    {
                        if (!resultIndex.HasValue)
                            return;

                        SearchResult result = _searchResults[resultIndex.Value].Result;
                        _highlightResult(result);
                        _notifyResult(result);
                    });
            }
        }

        public FindStatus Status
        {
            get { return _status; }
            internal set
            {
                this.SetProperty(() => Status, ref _status, value);
            }
        }

        public object ContextMenu
        {
            get { return _contextMenu; }
            set
            {
                _contextMenu = value;
                RaisePropertyChanged(() => ContextMenu);
            }
        }

        public string Text
        {
            get { return _text; }
            set
            {
                _text = value;
                RaisePropertyChanged(() => Text);
            }
        }

        /// <summary>
        /// The index is cleared before the list is emptied, so it never refers past the end.
        /// Resetting the highlight to BeforeBegin removes the old mark, and the version bump
        /// invalidates any pending search callback.
        /// </summary>
        private void ResetResults()
        {
            CurrentSearchResultIndex = null;
            if (_highlightResult != null)
                _highlightResult(SearchResult.BeforeBegin);
            _searchResults.Clear();
            _searchVersion++;
        }

        private void FindAllImpl(ViewerModel model)
        {
            DocumentModel document = model.Document;
            // With no document the search is skipped and the existing results are kept.
            if (document == null)
                return;

            ResetResults();
            // The version is captured after ResetResults has bumped it, so this search owns the
            // new value.
            var version = _searchVersion;

            FindOptions opts = new FindOptions(_searchString, _isMatchCase, _isMatchWholeWord, false);
            // The search starts from SearchResult.BeforeBegin with int.MaxValue as the numeric
            // argument.
            this._searchService.Find(document, opts, SearchResult.BeforeBegin, int.MaxValue, (DocumentModel doc, System.Collections.Generic.IEnumerable<SearchResult> searchResults) =>
            {
                // Results are ignored if the model's document was replaced while the search ran.
                if (doc == model.Document)
                {
                    this._applicationContext.Context.Post(_ =>
                    {
                        // A later search or clear has superseded this one.
                        if (version != _searchVersion)
                            return;
                        foreach (SearchResult r in searchResults)
                        {
                            this._searchResults.Add(new SearchResultViewModel(r.DisplayText, r));
                        }

                        // An empty result set sets NotFound and notifies PastEnd. Otherwise index
                        // 0 is selected, and the setter then highlights and notifies that first
                        // result.
                        if (this._searchResults.Count == 0)
                        {
                            this.Status = FindStatus.NotFound;
                            this._notifyResult(SearchResult.PastEnd);
                        }
                        else
                        {
                            this.Status = FindStatus.None;
                            this.CurrentSearchResultIndex = 0;
                        }
                    }, 0);
                }
            });
        }
    }

    /// <summary>
    /// Pairs a result's display text with the result itself; only this assembly can create
    /// instances.
    /// </summary>
    public sealed class SearchResultViewModel
    {
        internal SearchResultViewModel(string text, SearchResult result)
        {
            Text = text;
            Result = result;
        }

        public SearchResult Result { get; private set; }

        public string Text { get; private set; }
    }
}
