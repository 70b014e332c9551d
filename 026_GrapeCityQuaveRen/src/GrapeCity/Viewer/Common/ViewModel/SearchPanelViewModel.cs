/*
 * Runs text searches over the viewer's current document and holds the results for a sidebar panel.
 * The constructor looks up a search service in the application context and wires FindAll and Clear
 * to it, or to inert commands when no service is registered. FindAllImpl resets prior results,
 * starts a search from before the first match with int.MaxValue as the count, and posts every
 * batch the service reports to the application context, where it is appended to SearchResults. A
 * version counter, bumped by each reset, lets batches from a superseded search or a clear be
 * dropped. Selecting a result index highlights and notifies that result, and a document change
 * resets status and results.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.Viewer.Common.ViewModel
{
  public sealed class SearchPanelViewModel : ActiveModel
  {
    readonly IApplicationContext _applicationContext;
    bool _isMatchCase, _isMatchWholeWord;
    string _searchString;
    object _contextMenu;
    string _text;

    readonly ObservableCollection<SearchResultViewModel> _searchResults;
    int? _currentSearchResultIndex;
    FindStatus _status;

    /// <summary>
    /// Both delegates stay null without a search service; ResetResults, which also runs from the
    /// constructor, therefore invokes them with the null-conditional operator.
    /// </summary>
    readonly Action<SearchResult> _highlightResult = null;
    readonly Action<SearchResult> _notifyResult = null;
    readonly ISearchService _searchService;
    /// <summary>
    /// Incremented by every ResetResults; FindAllImpl captures it so that results posted after a
    /// later reset are ignored.
    /// </summary>
    int _searchVersion;

    public SearchPanelViewModel(ViewerModel model, IApplicationContext applicationContext)
    {
      if (model == null)
        throw new ArgumentNullException(nameof(model));
      if (applicationContext == null)
        throw new ArgumentNullException(nameof(applicationContext));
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
        // Enabled only for a search string that is not empty after trimming and a document with at
        // least one page; for example "  " trims to empty and disables the command.
        FindAll = new DelegateCommand(() => FindAllImpl(model),
          () => !string.IsNullOrEmpty(_searchString.Trim()) && (model.Document.PageCount > 0));
        // Clear also resets both match options and the search string, and setting SearchString
        // re-evaluates whether FindAll can run.
        Clear = new DelegateCommand(() =>
                                    {
                                      Status = FindStatus.None;
                                      MatchCase = false;
                                      MatchWholeWord = false;
                                      SearchString = string.Empty;
                                      ResetResults();
                                    });
        _highlightResult = r => model.Document.HighlightSearchResult = r;
        _notifyResult = r => model.Document.NotifySearchResult = r;
        IsRunningInsideVisualStudio = model.IsRunningInsideVisualStudio;
      }
      Action resetOnDocumentChanged = () =>
        {
          Status = FindStatus.None;
          ResetResults();
          UpdateCommandStatus(FindAll);
        };

      // Outside a design tool, a page-count change re-evaluates FindAll, so a document that gains
      // its first pages enables the command.
      if (DesignModeDetector.NotInDesignTool)
      {
        //Reset search results if current document was changed
        model.Listen(m => m.Document, resetOnDocumentChanged);
        model.Listen(m => m.Document, d => d.PageCount, () => UpdateCommandStatus(FindAll));
      }

      // Runs the reset once now so initial status, highlight and FindAll availability match what a
      // document change would produce.
      resetOnDocumentChanged();
    }

    public IDelegateCommand FindAll { get; private set; }

    public IDelegateCommand Clear { get; private set; }

    public string SearchString
    {
      get
      {
        return _searchString;
      }
      set
      {
        // The callback re-evaluates FindAll, so editing the text can enable or disable the
        // command.
        SetProperty(() => SearchString, ref _searchString, value, _ => UpdateCommandStatus(FindAll));
      }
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

    public ObservableCollection<SearchResultViewModel> SearchResults
    {
      get
      {
        return _searchResults;
      }
    }

    public int? CurrentSearchResultIndex
    {
      get
      {
        return _currentSearchResultIndex;
      }
      set
      {
        // Null means no selection; otherwise the index must address an existing result, e.g. with
        // 3 results only 0 to 2 are accepted and 3 throws.
        if (value.HasValue && ((value < 0) || (value.Value >= _searchResults.Count)))
          throw new ArgumentOutOfRangeException(nameof(value));
        // A non-null selection highlights its result in the document and then notifies it.
        SetProperty(() => CurrentSearchResultIndex, ref _currentSearchResultIndex, value, resultIndex =>
                                                                                          {
                                                                                            if (!resultIndex.HasValue)
                                                                                              return;
                                                                                            var result = _searchResults[resultIndex.Value].Result;
                                                                                            _highlightResult(result);
                                                                                            _notifyResult(result);
                                                                                          });
      }
    }

    public FindStatus Status
    {
      get
      {
        return _status;
      }
      internal set
      {
        SetProperty(() => Status, ref _status, value);
      }
    }

    public object ContextMenu
    {
      get { return _contextMenu; }
      set { _contextMenu = value; RaisePropertyChanged(() => ContextMenu); }
    }

    public string Text
    {
      get { return _text; }
      set { _text = value; RaisePropertyChanged(() => Text); }
    }

    private void ResetResults()
    {
      // The selection is cleared before the collection so it never refers past the end of an
      // emptied list.
      CurrentSearchResultIndex = null;
      _highlightResult?.Invoke(SearchResult.BeforeBegin);
      _searchResults.Clear();
      _searchVersion++;
    }

    private void FindAllImpl(ViewerModel model)
    {
      var doc = model.Document;
      if (doc == null)
        return;
      ResetResults();
      // Captured after ResetResults has bumped the counter, so this search owns the new version.
      var version = _searchVersion;
      var options = new FindOptions(_searchString, _isMatchCase, _isMatchWholeWord, false);
      _searchService.Find(doc, options, SearchResult.BeforeBegin, int.MaxValue, (d, r) =>
        {
          // Results for a document that is no longer the model's current one are discarded.
          if (d != model.Document)
            return;
          // Batches are applied through the application context's Post rather than directly inside
          // the service callback.
          _applicationContext.Context.Post(_ =>
                                           {
                                             // A later search or clear has superseded this one.
                                             if (version != _searchVersion)
                                               return;
                                             foreach(var sr in r)
                                             {
                                               _searchResults.Add(new SearchResultViewModel(sr.DisplayText, sr));
                                             }
                                             // The check uses the accumulated collection, so a
                                             // batch arriving after earlier matches keeps status
                                             // None and selects index 0 again.
                                             if (_searchResults.Count==0)
                                             {
                                               Status = FindStatus.NotFound;
                                               // With no matches at all, status becomes NotFound
                                               // and the document is notified with PastEnd.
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

  /// <summary>
  /// Pairs a result's display text with the result it came from; only code in this assembly can
  /// create one.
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
