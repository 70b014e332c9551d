/*
 * Backs a text search panel: it holds the query and match options, runs a find-all through a
 * search service taken from the application context, and exposes the matches as an observable list
 * with a current index. Selecting an index sends that match to the document for highlighting and
 * notification. A version counter shared by ResetResults and FindAllImpl lets late callbacks from
 * an earlier search be dropped after a reset. With no search service registered, both commands do
 * nothing and the highlight and notify delegates stay null.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using GrapeCity.QuaveRen.Viewer.Common.Internal;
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
		private readonly ISearchService _searchService;
		/// <summary>
		/// Incremented by each ResetResults; a find captures it so that results arriving after a
		/// later reset, clear or document change are discarded.
		/// </summary>
		private int _searchVersion;

		public SearchPanelViewModel(ViewerModel model, IApplicationContext applicationContext)
		{
			if (model == null)
			{
				throw new ArgumentNullException(nameof(model));
			}

			if (applicationContext == null)
			{
				throw new ArgumentNullException(nameof(applicationContext));
			}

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
				// Enabled only when the query has non-whitespace text and the document has at
				// least one page; for example "  " keeps it disabled.
				FindAll = new DelegateCommand(() => FindAllImpl(model), () => !string.IsNullOrEmpty(_searchString.Trim()) && model.Document.PageCount > 0);
				Clear = new DelegateCommand(() =>
				{
					Status = FindStatus.None;
					MatchWholeWord = MatchCase = false;
					SearchString = string.Empty;
					ResetResults();
				});
				_highlightResult = (result) => model.Document.HighlightSearchResult = result;
				_notifyResult = (result) => model.Document.NotifySearchResult = result;
				IsRunningInsideVisualStudio = model.IsRunningInsideVisualStudio;
			}

			// A document swap clears status and results and re-evaluates FindAll; it also runs
			// once at the end of construction to set the initial state.
			Action updateFindCommandStatus = () => { Status = FindStatus.None; ResetResults(); UpdateCommandStatus(new[] { FindAll }); };
			if (DesignHelper.NotInDesignTool)
			{
				model.Listen(m => m.Document, updateFindCommandStatus);
				model.Listen(m => m.Document, d => d.PageCount, () => UpdateCommandStatus(new[] { FindAll }));
			}
			updateFindCommandStatus();
		}

		public IDelegateCommand FindAll { get; private set; }

		public IDelegateCommand Clear { get; private set; }

		public string SearchString
		{
			get { return _searchString; }
			set { SetProperty(() => SearchString, ref _searchString, value, _ => UpdateCommandStatus(new[] { FindAll })); }
		}

		public bool MatchWholeWord
		{
			get
			{
				return _isMatchWholeWord;
			}
			set
			{
				SetProperty(() => MatchWholeWord, ref _isMatchWholeWord, value);
			}
		}

		public bool MatchCase 
		{
			get
			{
				return _isMatchCase;
			}
			set
			{
				SetProperty(() => MatchCase, ref _isMatchCase, value);
			}
		} 

		public ObservableCollection<SearchResultViewModel> SearchResults { get { return _searchResults; } }

		public int? CurrentSearchResultIndex
		{
			get { return _currentSearchResultIndex; }
			set
			{
				// Null means no selection; otherwise the index must address an existing result, so
				// with 3 results only 0 to 2 pass.
				if (value != null &&
					(value.Value < 0 || value.Value >= _searchResults.Count))
				{
					throw new ArgumentOutOfRangeException(nameof(value));
				}
				// A non-null index sends the chosen match to the document as both highlight and
				// notification; the null-conditional calls cover the case with no search service.
				SetProperty(() => CurrentSearchResultIndex, ref _currentSearchResultIndex, value,
					(resultIndex) =>
					{
						if (!resultIndex.HasValue)
							return;
						var result = _searchResults[resultIndex.Value].Result;
						_highlightResult?.Invoke(result);
						_notifyResult?.Invoke(result);
					});
			}
		}

		public FindStatus Status
		{
			get { return _status; }
			internal set { SetProperty(() => Status, ref _status, value); }
		}

		public object ContextMenu
		{
			get
			{
				return _contextMenu;
			}
			set
			{
				_contextMenu = value;
				RaisePropertyChanged(() => ContextMenu);
			}
		}

		public string Text
		{
			get
			{
				return _text;
			}
			set
			{
				_text = value;
				RaisePropertyChanged(() => Text);
			}
		}

		private void ResetResults()
		{
			// The index is cleared before the list is emptied so it never points past the end, and
			// the highlight moves back to the before-begin position.
			CurrentSearchResultIndex = null;
			if (_highlightResult != null)
				_highlightResult(SearchResult.BeforeBegin);
			_searchResults.Clear();
			_searchVersion++;
		}

		private void FindAllImpl(ViewerModel model)
		{
			if (_searchService == null)
				return;

			var doc = model?.Document;
			if (doc == null)
			{
				return;
			}
			ResetResults();
			var version = _searchVersion;
			var options = new FindOptions(_searchString, _isMatchCase, _isMatchWholeWord, false);
			_searchService.Find(doc, options, SearchResult.BeforeBegin, Int32.MaxValue, (searchedDocument, searchResults) =>
			{
				// Results for a document that is no longer the model's current one are ignored.
				if (!ReferenceEquals(searchedDocument, model.Document))
					return;
				// Results are posted to the application's context before the observable collection
				// and properties are touched.
				_applicationContext.Context.Post(a =>
				{
					// A later search, a clear or a document change has superseded this one.
					if (version != _searchVersion)
						return;
					foreach (var result in searchResults)
					{
						_searchResults.Add(new SearchResultViewModel(result.DisplayText, result));
					}
					// No matches gives NotFound and a past-end notification; otherwise the first
					// match becomes current, which highlights it.
					if (_searchResults.Count == 0)
					{
						Status = FindStatus.NotFound;
						_notifyResult(SearchResult.PastEnd);
					}
					else
					{
						Status = FindStatus.None;
						CurrentSearchResultIndex = 0;
					}
				}, 0);
			});
		}

		public Func<bool> IsRunningInsideVisualStudio { get; }
	}
}
