/*
 * Holds the state of a find dialog and runs forward and backward text searches over the viewer's
 * document. Each find command builds FindOptions from the search text and match flags and calls
 * ProcessFindNext. That method keeps an enumerator over the document's matches and restarts it
 * only when the options change or the dialog was just opened, then writes the result to the
 * document's highlight and notify properties. When matches run out, Status reports the end or
 * start and the enumerator is rewound from the opposite edge, so the next call wraps around.
 * Visibility lives on the ViewerModel, and listeners on the document, its page count and that flag
 * keep the commands and state in step.
 */
using GrapeCity.Viewer.Common.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace GrapeCity.Viewer.Common.ViewModel
{
  public sealed class FindDialogViewModel : ActiveModel
  {
    /// <summary>
    /// Matches the cap of ten that BumpSearchHistory applies to SearchHistory.
    /// </summary>
    internal const int MaxSearchHistoryCount = 10;
    private ISearchableDocument _documentSearchable;
    private bool _isMatchCase;
    private bool _isMatchWholeWord;
    private string _searchString;
    private FindStatus _status;
    private readonly ObservableCollection<string> _searchHistory;
    private FindOptions _lastFindOptions;
    /// <summary>
    /// True until the first search after the dialog opens; that search starts from the current page
    /// instead of from the last highlight.
    /// </summary>
    private bool _dialogJustOpened;
    private readonly Action<bool> _visibleSet;
    private readonly Func<bool> _visibleGet;
    /// <summary>
    /// Live enumeration of matches, advanced by one match per find command.
    /// </summary>
    private IEnumerator<SearchResult> _resultEnumerator;

    public FindDialogViewModel(ViewerModel model)
    {
      this._dialogJustOpened = true;
      if (model == null)
        throw new ArgumentNullException(nameof (model));
      this._searchString = string.Empty;
      this._isMatchCase = this._isMatchWholeWord = false;
      this._status = FindStatus.None;
      this._searchHistory = new ObservableCollection<string>();
      this.Show = new DelegateCommand(() => this.IsVisible = true, (Func<bool>) (() => !this.IsVisible));
      this.Close = new DelegateCommand(() => this.IsVisible = false, (Func<bool>) (() => this.IsVisible));
      this.FindNext = this.CreateFindCommand(model, true);
      this.FindPrevious = this.CreateFindCommand(model, false);
      // IsVisible reads and writes the model's flag rather than a field, and the
      // IsFindDialogVisible listener raises IsVisible's change.
      this._visibleSet = (Action<bool>) ((bool b) => model.IsFindDialogVisible = b);
      this._visibleGet = (Func<bool>) (() => model.IsFindDialogVisible);
      // A new document resets Status and forgets the last options, which forces the next find to
      // start a fresh enumeration.
      Action updateFindCommandsAction = (Action) (() =>
      {
        this.Status = FindStatus.None;
        this._lastFindOptions = null;
        this._documentSearchable = model.Document;
        ActiveModel.UpdateCommandStatus(this.FindNext, this.FindPrevious);
      });
      if (DesignModeDetector.NotInDesignTool)
      {
        model.Listen(m => m.Document, updateFindCommandsAction);
        // Page-count changes re-evaluate the find commands, since they need at least one page.
        model.Listen(m => m.Document, d => d.PageCount, (Action) (() => ActiveModel.UpdateCommandStatus(this.FindNext, this.FindPrevious)));
        model.Listen(m => m.IsFindDialogVisible, (Action) (() =>
        {
          ActiveModel.UpdateCommandStatus(this.Show, this.Close);
          // Opening arms the restart-from-current-page behaviour; closing clears it.
          this._dialogJustOpened = model.IsFindDialogVisible;
          if (model.Document != null)
            model.Document.HighlightSearchResult = SearchResult.BeforeBegin;
          this.RaisePropertyChanged(() => this.IsVisible);
        }));
      }
      // Called once directly so the initial document is picked up even when no listeners were
      // registered.
      updateFindCommandsAction();
    }

    private DelegateCommand CreateFindCommand(ViewerModel model, bool searchForward)
    {
      if (model == null)
        throw new ArgumentNullException(nameof (model));
      return new DelegateCommand((Action) (() =>
      {
        // The last argument is SearchBackward, so FindNext passes false and FindPrevious passes
        // true.
        FindOptions options = new FindOptions(this._searchString, this._isMatchCase, this._isMatchWholeWord, !searchForward);
        this.ProcessFindNext(model, options);
        this.BumpSearchHistory(this._searchString);
      }), (Func<bool>) (() =>
      {
        // Empty or whitespace-only text disables both commands; for example "  " trims to empty.
        if (!string.IsNullOrEmpty(this._searchString) && !string.IsNullOrEmpty(this._searchString.Trim()))
        {
          int? pageCount = model.Document?.PageCount;
          // A null Document gives a null page count, which fails both tests.
          if (pageCount.GetValueOrDefault() > 0 && pageCount.HasValue)
            return this._documentSearchable != null;
        }
        return false;
      }));
    }

    private void BumpSearchHistory(string searchString)
    {
      if (string.IsNullOrEmpty(searchString))
        return;
      // History is most-recent-first: an existing entry moves to the front, one already at the
      // front stays put, and a new one enters at the front after the last entry is dropped once
      // ten are held; for example [a,b,c] with "c" becomes [c,a,b].
      int num = this._searchHistory.IndexOf(searchString);
      if (num == 0)
        return;
      if (num > 0)
        this._searchHistory.RemoveAt(num);
      else if (this._searchHistory.Count >= 10)
        this._searchHistory.RemoveAt(this._searchHistory.Count - 1);
      this._searchHistory.Insert(0, this._searchString);
    }

    private void ProcessFindNext(ViewerModel model, FindOptions options)
    {
      if (model == null)
        throw new ArgumentNullException(nameof (model));
      DocumentModel document = model.Document;
      if (document == null || this._documentSearchable == null)
        return;
      SearchResult searchResult = document.HighlightSearchResult;
      // Equal options continue the current enumeration; changed options start a new one from the
      // current highlight, or after opening from the start of the current page.
      if (!options.Equals(this._lastFindOptions) || this._dialogJustOpened)
      {
        if (this._dialogJustOpened)
        {
          // A missing or negative page index falls back to page 0.
          int num = model.CurrentPane.CurrentPageIndex ?? 0;
          if (num < 0)
            num = 0;
          searchResult = SearchResult.Create(num, 0, Range.Empty);
          this._dialogJustOpened = false;
        }
        this._resultEnumerator = this._documentSearchable.Find(options, searchResult).GetEnumerator();
        this._lastFindOptions = options;
      }
      // Clears any earlier AtEnd or AtStart before this step.
      this.Status = FindStatus.None;
      if (this._resultEnumerator.MoveNext())
      {
        searchResult = this._resultEnumerator.Current;
      }
      else
      {
        // On exhaustion, the highlight moves past the edge in the search direction and Status
        // becomes AtEnd or AtStart. The enumerator restarts from the opposite edge, so the next
        // find with the same options wraps to the first match.
        searchResult = !options.SearchBackward ? SearchResult.PastEnd : SearchResult.BeforeBegin;
        this.Status = searchResult == SearchResult.PastEnd ? FindStatus.AtEnd : FindStatus.AtStart;
        SearchResult searchOrigin = options.SearchBackward ? SearchResult.PastEnd : SearchResult.BeforeBegin;
        this._resultEnumerator = this._documentSearchable.Find(options, searchOrigin).GetEnumerator();
      }
      document.HighlightSearchResult = searchResult;
      document.NotifySearchResult = searchResult;
    }

    public IDelegateCommand FindNext { get; private set; }

    public IDelegateCommand FindPrevious { get; private set; }

    public IDelegateCommand Show { get; private set; }

    public IDelegateCommand Close { get; private set; }

    public bool IsVisible
    {
      get => this._visibleGet();
      set => this._visibleSet(value);
    }

    public string SearchString
    {
      get => this._searchString;
      // Changing the text re-evaluates whether the find commands can run.
      set => this.SetProperty<string>(() => this.SearchString, ref this._searchString, value, (Action<string>) (_ => ActiveModel.UpdateCommandStatus(this.FindNext, this.FindPrevious)));
    }

    public bool MatchWholeWord
    {
      get => this._isMatchWholeWord;
      set => this.SetProperty<bool>(() => this.MatchWholeWord, ref this._isMatchWholeWord, value);
    }

    public bool MatchCase
    {
      get => this._isMatchCase;
      set => this.SetProperty<bool>(() => this.MatchCase, ref this._isMatchCase, value);
    }

    public FindStatus Status
    {
      get => this._status;
      internal set
      {
        this.SetProperty<FindStatus>(() => this.Status, ref this._status, value);
        // UserMessage is derived from Status, so its change is raised on every set.
        this.RaisePropertyChanged(() => this.UserMessage);
      }
    }

    /// <summary>
    /// None shows nothing; any other status shows its enum name, for example "AtEnd".
    /// </summary>
    public string UserMessage => this._status != FindStatus.None ? this._status.ToString() : string.Empty;

    public ObservableCollection<string> SearchHistory => this._searchHistory;
  }
}
