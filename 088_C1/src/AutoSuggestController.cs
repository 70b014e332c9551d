/*
 * Implements type-ahead for a dropdown text box. It works out the text a key press would produce,
 * appends the first sorted match with the added tail selected, and opens a suggestion dropdown
 * filtered by the typed text. HandleKeyPress drives almost all of this. HandleKeyDown handles
 * Escape, Enter and Tab while suggesting, and ApplyPendingOpen opens a dropdown that
 * HandleKeyPress only requested. _isAutoSuggestModeEnabled, _isTextMatch and _matchingText are
 * shared by every handler, and only CloseDropDown and ResetSuggesting end suggesting mode.
 * Candidates come from the custom source or from the box's own suggestions, as AutoCompleteSource
 * selects.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using System.Collections;
using C1.Win.Input;

internal class AutoSuggestController
{
    #region fields

    private IAutoSuggestBox _edit;
    /// <summary>
    /// Set when a key press wants the dropdown opened but not at once; ApplyPendingOpen consumes
    /// and clears it.
    /// </summary>
    private bool _requestDropDownOpening;
    /// <summary>
    /// True while suggestions are shown for _matchingText.
    /// </summary>
    private bool _isAutoSuggestModeEnabled;
    /// <summary>
    /// True while the box shows an appended completion with its added tail selected; it changes how
    /// the next key, Backspace and focus changes are handled.
    /// </summary>
    private bool _isTextMatch;
    /// <summary>
    /// The text the user actually typed, used as the filter for matches and suggestions;
    /// CloseDropDown empties it.
    /// </summary>
    private string _matchingText;
    /// <summary>
    /// Starts true; HandleFocusChanged sets it from HideSelection before starting the timer and
    /// reads it when the opposite focus change arrives.
    /// </summary>
    private bool _isAutoCompleteCompleted = true;

    #endregion fields
    #region ctor

    public AutoSuggestController(IAutoSuggestBox edit)
    {
        this._edit = edit;
    }

    #endregion
    #region properties

    public bool IsSuggesting
    {
        get { return _isAutoSuggestModeEnabled; }
    }

    #endregion
    #region methods
    /// <summary>
    /// Collapses the selection to a caret after the last character, but only while suggesting and
    /// while the box text still contains the typed text, ignoring case.
    /// </summary>
    public void MoveCaretToEnd()
    {
        if (_isAutoSuggestModeEnabled && _edit.Text.Contains(_matchingText, StringComparison.CurrentCultureIgnoreCase))
            _edit.Select(_edit.Text.Length, 0);
    }
    /// <summary>
    /// Opens the requested dropdown and, while suggesting, refilters it by the typed text; the
    /// request flag is cleared in every case, so one request opens the dropdown at most once.
    /// </summary>
    public void ApplyPendingOpen()
    {
        if (_requestDropDownOpening)
        {
            _edit.DroppedDown = true;
            if (_isAutoSuggestModeEnabled)
                _edit.UpdateSuggestions(_edit.AutoSuggestMode, _matchingText);
        }
        _requestDropDownOpening = false;
    }
    public void ResetSuggesting()
    {
        _isAutoSuggestModeEnabled = false;
    }
    /// <summary>
    /// Acts only while suggesting with the dropdown open. Escape closes without taking the
    /// highlighted suggestion. Enter and Tab close and may take it, and only Enter then selects the
    /// whole text.
    /// </summary>
    public void HandleKeyDown(KeyEventArgs e)
    {
        if (_isAutoSuggestModeEnabled && _edit.DroppedDown)
        {
            if (e.KeyCode == Keys.Escape)
            {
                CloseDropDown(false, false);
                e.Handled = true;
                return;
            }
            if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Tab)
            {
                CloseDropDown(true, e.KeyCode == Keys.Enter);
                e.Handled = true;
                return;
            }
        }
    }
    public void HandleKeyPress(KeyPressEventArgs e)
    {
        // While the dropdown is open, every path below writes the text itself and swallows the key
        // by setting KeyChar to '\0'.
        if (_isAutoSuggestModeEnabled && _edit.DroppedDown)
        {
            // isText is the text the box would hold after this key. For example, "Apple" with
            // "ple" selected plus 'r' gives "Apr".
            var isText = GetText(e.KeyChar);
            _matchingText = isText;
            _edit.UpdateSuggestions(_edit.AutoSuggestMode, _matchingText);

            // if first letter not match with any then close drop down
            if (isText.Length == 0 || GetMatches(_matchingText).Count == 0)
            {
                // With nothing to filter by or no candidate left, the dropdown closes with
                // pressEnterOrTab false, which in editable styles puts the typed text back into
                // the box.
                CloseDropDown();
                e.Handled = true;
                e.KeyChar = '\0';
                return;
            }

            // A completion is already shown. With its tail selected, Backspace makes GetText drop
            // only that tail, so the box falls back to the typed text; any other key re-appends
            // the first match.
            if (_isTextMatch)
            {
                // if not match delete character then we extend first matching text
                if (e.KeyChar == (char)Keys.Back)
                {
                    _isTextMatch = false;
                    _edit.ApplyCompletion(isText);
                    _edit.Select(_edit.Text.Length, 0);
                    e.Handled = true;
                    e.KeyChar = '\0';
                    return;
                }

                // The list has at least one item here because its count was checked for the same
                // _matchingText above. The selection starts right after the typed text inside the
                // match: typed "ap" in "Apple" gives 0 + 2 = 2 and selects "ple", while in
                // Contains mode typed "pl" gives 1 + 2 = 3 and selects "le".
                var autoComplete = GetMatches(_matchingText)[0];
                _edit.ApplyCompletion(autoComplete);
                var index = autoComplete.IndexOf(_matchingText, 0, StringComparison.CurrentCultureIgnoreCase)
                    + _matchingText.Length;

                _edit.Select(index, autoComplete.Length - index);
                e.Handled = true;
                e.KeyChar = '\0';
                return;
            }

            // if not delete character, dot then we make another matching
            if (e.KeyChar != (char)Keys.Back
                && e.KeyChar != '.'
                && _edit.AutoCompleteMode == AutoCompleteMode.SuggestAppend)
            {
                // Starts append mode inside the open dropdown; Backspace and '.' skip this, so
                // they never pull in a completion.
                var appendText = GetMatches(_matchingText)[0];
                _isTextMatch = true;

                var start = appendText.IndexOf(isText, 0, StringComparison.CurrentCultureIgnoreCase)
                    + isText.Length;

                _edit.ApplyCompletion(appendText);
                _edit.Select(start, appendText.Length - start);
                e.Handled = true;
                e.KeyChar = '\0';
                return;
            }

            // we need this if AutoCompleteMode != SuggestAppend
            _edit.ApplyCompletion(_matchingText);
            // The box shows the typed text as it is, with the caret after it and no completion
            // tail selected.
            _edit.Select(_edit.Text.Length, 0);
            e.Handled = true;
            e.KeyChar = '\0';
            return;
        }

        // The dropdown is closed or suggesting is off. The code first tries to append a
        // completion, then decides whether to start suggesting.
        var text = GetText(e.KeyChar);

        // need for correct work in dropdown control
        if (e.KeyChar != 8
            && IsMatchingAvailable(text))
        {
            // Append mode swallows the key and gives the box the first sorted match with the
            // not-yet-typed part selected, so the next typed character overwrites that part.
            _matchingText = text;

            _isTextMatch = true;
            e.Handled = true;
            e.KeyChar = '\0';

            var matchedText = GetMatches(text)[0];

            _edit.ApplyCompletion(matchedText);
            int i = matchedText.IndexOf(_matchingText, 0, StringComparison.CurrentCultureIgnoreCase) + _matchingText.Length;
            _edit.Select(i, matchedText.Length - i);
        }
        else
        {
            // Enter while a completion is shown accepts it by selecting the whole text instead of
            // letting the key through; every other key ends append mode.
            if (_isTextMatch
                && e.KeyChar != 8
                && e.KeyChar != '.'
                && e.KeyChar == (char)Keys.Enter)
            {
                e.Handled = true;
                e.KeyChar = '\0';
                _edit.SelectAll();
            }
            _isTextMatch = false;
        }

        // KeyChar is already '\0' here when the key was swallowed above. With a completion shown
        // the dropdown opens now; otherwise opening is left to ApplyPendingOpen.
        if (IsAutoSuggestAvailable(text) && e.KeyChar != (char)Keys.Escape)
        {
            _matchingText = text;
            _isAutoSuggestModeEnabled = true;
            if (_isTextMatch)
                _edit.DroppedDown = true;
            else
                _requestDropDownOpening = true;
            _edit.UpdateSuggestions(_edit.AutoSuggestMode, _matchingText);
        }
    }
    /// <summary>
    /// Matters only while a completion is shown. When hide is true and HideSelection is on, a short
    /// timer turns HideSelection off; on the opposite call HideSelection is turned back on.
    /// </summary>
    public void HandleFocusChanged(bool hide)
    {
        if (_isAutoSuggestModeEnabled && _isTextMatch)
        {
            if (hide)
            {
                if (_edit.HideSelection)
                {
                    _isAutoCompleteCompleted = _edit.HideSelection;
                    HideSelectionTimer();
                }
            }
            else if (_edit.HideSelection == false && _isAutoCompleteCompleted)
                _edit.HideSelection = true;
        }
    }
    /// <summary>
    /// Does in code what typing does: it appends the first match of text with its tail selected and
    /// opens the dropdown directly, because suggesting mode is switched on just before the branch
    /// that tests it.
    /// </summary>
    public void SuggestText(string text)
    {
        if (IsMatchingAvailable(text))
        {
            _matchingText = text;

            _isAutoSuggestModeEnabled = true;
            var autocomplete = GetMatches(text)[0];

            _edit.ApplyCompletion(autocomplete);
            int i = autocomplete.IndexOf(_matchingText, 0, StringComparison.CurrentCultureIgnoreCase) + _matchingText.Length;
            _edit.Select(i, autocomplete.Length - i);

            if (_isAutoSuggestModeEnabled)
                _edit.DroppedDown = true;
            else
                _requestDropDownOpening = true;
            _edit.UpdateSuggestions(_edit.AutoSuggestMode, _matchingText);
        }
    }
    #endregion methods 
    #region private

    /// <summary>
    /// Each call creates a new timer that fires once after about 10 ms, stops itself and turns
    /// HideSelection off.
    /// </summary>
    private void HideSelectionTimer()
    {
        Timer timer = new Timer();
        timer.Interval = 10;
        timer.Tick += delegate (object s, EventArgs e)
        {
            ((Timer)s).Stop();
            _edit.HideSelection = false;
        };
        timer.Start();
    }

    /// <summary>
    /// Predicts the text after the key without changing the box. The selection is removed, as
    /// typing over it would do, then a printable key is appended or inserted at the caret, and
    /// Backspace drops the last character. Escape yields an empty string. For example, "Apple" with
    /// "ple" selected plus Backspace gives "Ap", since removing the selection counts as the
    /// deletion.
    /// </summary>
    private string GetText(char key)
    {
        if (key == (char)Keys.Escape)
            return "";

        bool isSelectionRemoved = false;
        string enteredText = _edit.Text;
        if (_edit.SelectionLength > 0)
        {
            enteredText = enteredText.Remove(_edit.SelectionStart, _edit.SelectionLength);
            isSelectionRemoved = true;
        }

        if (_edit.DropDownStyle != DropDownStyle.DropDownList)
        {
            enteredText = _edit.Text;
            if (enteredText.Length >= _edit.SelectionStart && _edit.SelectionLength > 0)
                enteredText = enteredText.Remove(_edit.SelectionStart, _edit.SelectionLength);
        }

        if (IsChar(key))
        {
            // While suggesting, or with the caret at or past the end, the key is appended;
            // otherwise it goes in at SelectionStart.
            if (_isAutoSuggestModeEnabled || _edit.SelectionStart >= enteredText.Length)
                enteredText = enteredText + key;
            else
                enteredText = enteredText.Insert(_edit.SelectionStart, key.ToString());
        }
        else if (key == (char)Keys.Back && !isSelectionRemoved && enteredText.Length > 0)
        {
            // Removes the last character rather than the one before the caret, and only when no
            // selection was removed.
            enteredText = enteredText.Remove(enteredText.Length - 1);
        }

        return enteredText;
    }
    #region Utils
    /// <summary>
    /// Control characters such as Backspace and Escape return false, but whitespace controls such
    /// as tab and carriage return pass as characters.
    /// </summary>
    private static bool IsChar(char key)
    {
        return char.IsLetterOrDigit(key) || char.IsWhiteSpace(key) || char.IsPunctuation(key) || char.IsSymbol(key);
    }
    /// <summary>
    /// This method is used for the sorting of the found items which contains the given text
    /// in any place.
    /// </summary>
    private List<string> GetMatches(string text)
    {
        // Matching ignores case in the current culture. A prefix match always counts, and a match
        // further in counts only in Contains mode. Duplicates are skipped and the result is
        // sorted, so index 0 is the first match in default string order. An empty text matches
        // every item, since IndexOf then returns 0.
        var items = new List<string>();
        foreach (string item in ContentItems())
        {
            if (!items.Contains(item))
            {
                var index = item.IndexOf(text, StringComparison.CurrentCultureIgnoreCase);
                if (index == 0 || (index > 0 && _edit.AutoSuggestMode == AutoSuggestMode.Contains))
                {
                    items.Add(item);
                }
            }
        }
        items.Sort();
        return items;
    }

    /// <summary>
    /// Yields the custom source strings, or the box's suggestions by index from 0 to CharacterCount
    /// - 1; any other AutoCompleteSource yields nothing.
    /// </summary>
    private IEnumerable ContentItems()
    {
        if (_edit.AutoCompleteSource == AutoCompleteSource.CustomSource)
        {
            foreach (string item in _edit.AutoCompleteCustomSource)
            {
                yield return item;
            }
        }
        else if (_edit.AutoCompleteSource == AutoCompleteSource.ListItems)
        {
            for (int i = 0; i < _edit.CharacterCount; i++)
                yield return _edit.GetSuggestion(i);
        }
    }

    /// <summary>
    /// Returns false when IsEditable is true, the text is empty, the dropdown is already open, the
    /// Suggest flag is missing, the source is neither ListItems nor a non-empty custom source, or
    /// nothing matches.
    /// </summary>
    private bool IsAutoSuggestAvailable(string text)
    {
        if (_edit.IsEditable)
            return false;

        if (string.IsNullOrEmpty(text))
        {
            return false;
        }

        if (_edit.DroppedDown)
            return false;

        else if (!_edit.AutoCompleteMode.HasFlag(AutoCompleteMode.Suggest))
        {
            return false;
        }

        if (_edit.AutoCompleteSource != AutoCompleteSource.ListItems)
        {
            if (_edit.AutoCompleteSource != AutoCompleteSource.CustomSource ||
                _edit.AutoCompleteCustomSource == null ||
                _edit.AutoCompleteCustomSource.Count == 0)
            {
                return false;
            }
        }
        
        if(GetMatches(text).Count == 0)
            return false;

        return true;
    }

    /// <summary>
    /// Determines whether automatching for the given text is applicable.
    /// </summary>
    private bool IsMatchingAvailable(string text)
    {
        if (_edit.IsEditable)
            return false;

        // Unless a completion is already shown, appending happens only when the selection reaches
        // the end of the text, so typing in the middle never triggers a completion.
        if (!_isTextMatch && _edit.SelectionStart + _edit.SelectionLength < _edit.Text.Length)
            return false;

        if (string.IsNullOrEmpty(text))
        {
            return false;
        }

        if (!_edit.AutoCompleteMode.HasFlag(AutoCompleteMode.Append))
        {
            return false;
        }

        if (_edit.AutoCompleteSource != AutoCompleteSource.ListItems)
        {
            if (_edit.AutoCompleteSource != AutoCompleteSource.CustomSource ||
                _edit.AutoCompleteCustomSource == null ||
                _edit.AutoCompleteCustomSource.Count == 0)
            {
                return false;
            }
        }

        var items = GetMatches(text);
        if (items.Count == 0)
        {
            return false;
        }
        else
        {
            // An item equal to the text ignoring case leaves nothing to append. For example,
            // "apple" against the item "Apple" returns false.
            if (items.FindAll(
                delegate (string x)
            {
                return String.Compare(text, x, true) == 0;
            }
                ).Count > 0)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Closes the dropdown, ends suggesting, then picks the final text. Without Enter or Tab in an
    /// editable style it restores the typed text. In DropDownList with nothing selected it clears
    /// the text. With Enter or Tab, nothing selected and a highlighted suggestion, it takes that
    /// suggestion. Otherwise the text stays as it is.
    /// </summary>
    private void CloseDropDown(bool pressEnterOrTab = false, bool CtrlA = false)
    {
        string curText = string.Empty;
        // A GetCaretIndex of -1 means no suggestion is highlighted, which leaves curText empty.
        int index = _edit.GetCaretIndex();
        if (index != -1)
        {
            curText = _edit.GetSuggestion(_edit.GetCaretIndex());
        }

        _isAutoSuggestModeEnabled = false;
        _edit.DroppedDown = false;

        if (!pressEnterOrTab && (_edit.DropDownStyle != DropDownStyle.DropDownList))
        {
            _edit.ApplyCompletion(_matchingText);
        }
        else if (_edit.DropDownStyle == DropDownStyle.DropDownList && _edit.SelectedIndex == -1)
        {
            _edit.ApplyCompletion("");
        }
        else if (pressEnterOrTab && _edit.SelectedIndex == -1 && index != -1)
        {
            _edit.ApplyCompletion(curText);
        }

        // The suggestion list is refreshed with an empty filter once suggesting ends.
        _matchingText = string.Empty;
        _edit.UpdateSuggestions(_edit.AutoSuggestMode, _matchingText);

        if (CtrlA)
        {
            _edit.SelectAll();
        }
        else
        {
            _edit.Select(_edit.Text.Length, 0);
        }
    }

    #endregion Utils
    #endregion private
}
