/*
 * Implements an edit segment whose value is one item from a fixed list of text/value pairs, chosen
 * by typing either one of the item's keywords or the start of its text. Insert feeds input one
 * character at a time through MatchKeywords and MatchText, which ask each KeyEnumItem how well the
 * input matches it. The chosen item's Text becomes the segment text and its Value the segment
 * value. _keyBuffer carries a partly typed keyword across Insert calls, and Limit narrows the
 * candidate list _items out of _allItems by value range. Edits that change the selection and
 * succeed end with ValidateValue, which passes Value to ValidateValueAction; Snap and Revert save
 * and restore all the segment state except that callback.
 */
using System;
using System.Collections.Generic;
using System.Text;
using GrapeCity.Win;

namespace GrapeCity.Win.Text
{
    /// <summary>
    /// The selection is held only in _selectedItem; the shown text, CurrentLength, Status and Value
    /// are derived from it on every read rather than stored.
    /// </summary>
    internal class KeyEnumSegment : AbstractSegment, IValueHolder
    {
        /// <summary>
        /// Candidates for matching and selection, which are _allItems filtered by the current value
        /// range. Items and Limit replace this list instead of editing it in place, so a snapshot
        /// that references an older list keeps it intact.
        /// </summary>
        private List<KeyEnumItem> _items;
        /// <summary>
        /// Every item given to the constructor or to Items; Limit filters from this list, so
        /// widening the range later brings dropped items back.
        /// </summary>
        private List<KeyEnumItem> _allItems;
        /// <summary>
        /// Current item, or null when the segment is empty; after Items or Limit it is looked up
        /// again by value and becomes null if that value is gone.
        /// </summary>
        private KeyEnumItem _selectedItem = null;
        /// <summary>
        /// Length bounds over _items, meaning the longest and shortest item text; they fall back to
        /// int.MaxValue and 0 when there is nothing to measure.
        /// </summary>
        private int _maximumLength = int.MaxValue;
        private int _minimumLength = 0;
        /// <summary>
        /// Value bounds: the constructor and Items set them to the range of item values, Limit sets
        /// them to its arguments, and Complete clamps into them.
        /// </summary>
        private int _maxValue = int.MaxValue;
        private int _minValue = 0;
        /// <summary>
        /// When false, MinimumLength reads 0 and RightToLeft is forced to true.
        /// </summary>
        private bool _fixLength = true;
        private bool _rightToLeft = false;
        private Action<int> _validateValueActon = null;
        /// <summary>
        /// Keyword characters typed so far. They are kept between Insert calls so a multi-character
        /// keyword can be entered one key at a time, and cleared when an item is completed, the
        /// item list changes or the segment is cleared.
        /// </summary>
        private string _keyBuffer = string.Empty;

        /// <summary>
        /// Value reports EmptyValue (-1) while nothing is selected.
        /// </summary>
        public static readonly int EmptyValue = -1;
        public static readonly int InvalidValue = -2;

        /// <summary>
        /// Snapshot for Snap and Revert; it holds references to the item lists rather than copies.
        /// </summary>
        protected class KeyEnumSegmentSnapPackage : AbstractSegmentSnapPackage
        {
            public string _keyBuffer;
            public List<KeyEnumItem> _allItems;
            public KeyEnumItem _selectedItem;
            public List<KeyEnumItem> _items;
            public int _maximumLength;
            public int _minimumLength;
            public int _maxValue;
            public int _minValue;
            public bool _fixLength;
            public bool _rightToLeft;

            public KeyEnumSegmentSnapPackage(KeyEnumSegment segment)
                : base(segment)
            {
                this._keyBuffer = segment._keyBuffer;
                this._allItems = segment._allItems;
                this._items = segment._items;
                this._selectedItem = segment._selectedItem;
                this._maximumLength = segment._maximumLength;
                this._minimumLength = segment._minimumLength;
                this._maxValue = segment._maxValue;
                this._minValue = segment._minValue;
                this._fixLength = segment._fixLength;
                this._rightToLeft = segment._rightToLeft;
            }
        }
        /// <summary>
        /// Scans the items once for the longest and shortest text and the highest and lowest value.
        /// A null or empty array raises ArgumentNullException and a null entry raises
        /// ArgumentException, before any field is set.
        /// </summary>
        public KeyEnumSegment(KeyEnumItem[] items)
        {
            if (items == null || items.Length == 0)
            {
                throw new ArgumentNullException("items");
            }

            // The sentinels start outside any real value, so the first item sets all four bounds.
            int max = 0, min = int.MaxValue;
            int maxValue = int.MinValue, minValue = int.MaxValue;

            foreach (var item in items)
            {
                if (item == null)
                {
                    throw new ArgumentException(SR.GetString("ArgumentException.CanNotAddNullItem"));
                }

                if (item.Text.Length > max)
                {
                    max = item.Text.Length;
                }
                if (item.Text.Length < min)
                {
                    min = item.Text.Length;
                }
                if (item.Value > maxValue)
                {
                    maxValue = item.Value;
                }
                if (item.Value < minValue)
                {
                    minValue = item.Value;
                }
            }

            // Both fields share one list, so the segment starts unfiltered.
            this._allItems = this._items = new List<KeyEnumItem>(items);
            // If every item text is empty, max stays 0 and MaximumLength becomes unbounded.
            this._maximumLength = ((max == 0) ? int.MaxValue : max);
            this._minimumLength = ((min == int.MaxValue) ? 0 : min);
            this._maxValue = ((maxValue == int.MinValue) ? int.MaxValue : maxValue);
            this._minValue = ((minValue == int.MaxValue) ? 0 : minValue);
        }

        /// <summary>
        /// The getter returns a copy of the filtered candidates, not of _allItems. The setter
        /// repeats the constructor's scan, drops any Limit filter and empties the key buffer.
        /// </summary>
        public KeyEnumItem[] Items
        {
            get
            {
                return _items.ToArray();
            }
            set
            {
                if (value == null || value.Length == 0)
                {
                    throw new ArgumentNullException("value");
                }

                int max = 0, min = int.MaxValue;
                int maxValue = int.MinValue, minValue = int.MaxValue;

                foreach (var item in value)
                {
                    if (item == null)
                    {
                        throw new ArgumentException(SR.GetString("ArgumentException.CanNotAddNullItem"));
                    }

                    if (item.Text.Length > max)
                    {
                        max = item.Text.Length;
                    }
                    if (item.Text.Length < min)
                    {
                        min = item.Text.Length;
                    }

                    if (item.Value > maxValue)
                    {
                        maxValue = item.Value;
                    }
                    if (item.Value < minValue)
                    {
                        minValue = item.Value;
                    }
                }

                this._allItems = this._items = new List<KeyEnumItem>(value);
                this._maximumLength = ((max == 0) ? int.MaxValue : max);
                this._minimumLength = ((min == int.MaxValue) ? 0 : min);
                this._maxValue = ((maxValue == int.MinValue) ? int.MaxValue : maxValue);
                this._minValue = ((minValue == int.MaxValue) ? 0 : minValue);
                _keyBuffer = string.Empty;

                // The selection survives only if a new item has the same Value, and the first such
                // item is taken; otherwise it becomes null.
                if (this._selectedItem != null)
                {
                    this._selectedItem = this.GetItem(this._selectedItem.Value);
                }
            }
        }

        /// <summary>
        /// Index into the filtered _items, or -1 when nothing is selected; setting an index out of
        /// range clears the selection.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                if (this._selectedItem != null)
                {
                    return this._items.IndexOf(this._selectedItem);
                }
                return -1;
            }
            set
            {
                KeyEnumItem item = null;
                if (value >= 0 && value < this._items.Count)
                {
                    item = this._items[value];
                }

                if (item != this._selectedItem)
                {
                    this._selectedItem = item;
                    // The caret keeps its position but is pulled back to Length, because the new
                    // item's text may be shorter.
                    int pos = Math.Min(this.SelectionEnd, this.Length);
                    this.Select(pos, pos);
                    ValidateValue();
                }
            }
        }

        /// <summary>
        /// Gets the minimum length of the segment.
        /// </summary>
        /// <value>The minimum length.</value>
        public override int MinimumLength
        {
            // Without FixLength the segment may stay empty, so the minimum is 0; with it, the
            // minimum is the shortest item text.
            get
            {
                if (FixLength)
                {
                    return _minimumLength;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Gets the maximum length of the segment.
        /// </summary>
        /// <value>The maximum length.</value>
        public override int MaximumLength
        {
            get
            {
                return _maximumLength;
            }
        }

        /// <summary>
        /// Gets the current length of the segment.
        /// </summary>
        /// <value>The length of the current.</value>
        public override int CurrentLength
        {
            get
            {
                // The length follows the selected item's text, and is 0 when nothing is selected.
                if (this._selectedItem != null)
                {
                    return _selectedItem.Text.Length;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Gets the status of the segment.
        /// </summary>
        /// <value>The status.</value>
        public override SegmentStatus Status
        {
            // Any selected item counts as full; this segment has no partially filled state.
            get
            {
                if (_selectedItem != null)
                {
                    return SegmentStatus.Full;
                }
                else
                {
                    return SegmentStatus.Empty;
                }
            }
        }

        public override bool IsOver
        {
            get
            {
                // In right-to-left mode a selected item is not yet over while a keyword is half
                // typed, so further keys can still extend that keyword.
                if (this.RightToLeft)
                {
                    return (this.Status == SegmentStatus.Full) && (string.IsNullOrEmpty(this._keyBuffer));
                }
                else
                {
                    return this.Status == SegmentStatus.Full;
                }
            }
        }

        public override string Text
        {
            get
            {
                // When the segment is empty with prompt chars shown and FixLength on, it shows
                // PromptChar repeated MinimumLength times; for example, three prompt chars when
                // the shortest item text has 3 characters.
                if (ShowPromptChar && FixLength)
                {
                    if (_selectedItem != null)
                    {
                        return _selectedItem.Text;
                    }
                    else
                    {
                        return new string(PromptChar, MinimumLength);
                    }
                }
                else
                {
                    if (_selectedItem != null)
                    {
                        return _selectedItem.Text;
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
            }
        }

        public bool FixLength
        {
            get
            {
                return this._fixLength;
            }
            set
            {
                if (this._fixLength != value)
                {
                    this._fixLength = value;
                }
            }
        }

        public bool RightToLeft
        {
            get
            {
                // Reads true whenever FixLength is false, whatever was stored; the stored flag
                // applies again once FixLength is turned back on.
                if (!(this.FixLength))
                {
                    return true;
                }
                else
                {
                    return this._rightToLeft;
                }
            }
            set
            {
                if (this._rightToLeft != value)
                {
                    _rightToLeft = value;
                }
            }
        }

        public override int DefaultSelection
        {
            get
            {
                // In right-to-left mode the default caret goes to the end (Length).
                if (RightToLeft)
                {
                    return Length;
                }
                else
                {
                    return base.DefaultSelection;
                }
            }
        }

        /// <summary>
        /// Always true, so keyword comparison ignores case and text matching uses ConvertedCharSet
        /// equivalence; assigning a value has no effect.
        /// </summary>
        public override bool AutoConvert
        {
            get
            {
                return true;
            }
            set
            {
                //do nothing.
            }
        }

        /// <summary>
        /// Consumes text one character at a time and tries four things in order: extend _keyBuffer
        /// as a keyword, start a new keyword with the character, extend the text typed so far
        /// before the caret, then start an item text with the character alone. A character that
        /// matches nothing sets isMismatch and is dropped. The loop stops once one item is
        /// unambiguous and hands the unconsumed rest back in text. The result is Fail if no
        /// character matched, HasInvalid if some did not, and Success otherwise.
        /// </summary>
        public override OperationResult Insert(ref string text)
        {
            int pos = this.SelectionEnd;
            // Left-to-right with the caret at the end of a full segment: nothing is taken, and
            // text is left for the caller.
            if (RightToLeft == false && pos >= this.Length && IsOver == true)
            {
                return OperationResult.Success;
            }

            if (string.IsNullOrEmpty(text))
            {
                return OperationResult.Success;
            }

            // Count of characters after the caret, used to place the caret when no item is
            // completed.
            int tailLength = Text.Length - pos;
            bool isMatch = false;
            bool isMismatch = false;
            bool isKeywordCompleted = false;
            bool isTextCompleted = false;

            string currentString = text;
            while (currentString.Length > 0)
            {
                char inputChar = currentString[0];
                currentString = currentString.Remove(0, 1);
                int matchCount;
                int partCount;
                KeyEnumItem matchedItem;
                KeyEnumItem partialMatchedItem;

                // A keyword is pending, so try it with this character appended.
                if (_keyBuffer.Length > 0)
                {
                    this._keyBuffer += inputChar;
                    if (MatchKeywords(_keyBuffer, out matchCount, out matchedItem, out partCount, out partialMatchedItem))
                    {
                        isMatch = true;
                        // An exactly typed keyword selects its item. The loop stops only if no
                        // item has a longer keyword with this prefix; otherwise the buffer is kept
                        // for more keys.
                        if (matchCount > 0)
                        {
                            this._selectedItem = matchedItem;
                            if (partCount == 0)
                            {
                                isKeywordCompleted = true;
                                break;
                            }
                            continue;
                        }
                        else
                        {
                            // No exact keyword yet: if exactly one item has a longer keyword that
                            // matches, it is selected and completed at once; with several, the
                            // code waits for more keys.
                            if (partCount == 1)
                            {
                                this._selectedItem = partialMatchedItem;
                                isKeywordCompleted = true;
                                break;
                            }
                            continue;
                        }
                    }
                }

                // Either the appended key broke the pending keyword or there was none, so the
                // keyword restarts from this character alone.
                this._keyBuffer = inputChar.ToString();
                if (MatchKeywords(_keyBuffer, out matchCount, out matchedItem, out partCount, out partialMatchedItem))
                {
                    isMatch = true;
                    if (matchCount > 0)
                    {
                        this._selectedItem = matchedItem;
                        if (partCount == 0)
                        {
                            isKeywordCompleted = true;
                            break;
                        }
                        continue;
                    }
                    else
                    {
                        if (partCount == 1)
                        {
                            this._selectedItem = partialMatchedItem;
                            isKeywordCompleted = true;
                            break;
                        }
                        continue;
                    }
                }

                // The character does not start any keyword, so matching falls back to item text.
                this._keyBuffer = string.Empty;
                pos = Math.Min(pos, this.Text.Length);
                // The text before the caret, with prompt chars trimmed, is what has been typed of
                // the current item's text so far.
                string tempInputText = this.Text.Substring(0, pos).Trim(this.PromptChar);
                if (tempInputText.Length > 0)
                {
                    // Example: with items January, June and July and the caret at 0, typing J
                    // selects January because three items match partly, and matching continues.
                    // Typing a then gives Ja, which only January matches partly, so January is
                    // completed with pos at 2.
                    if (MatchText(tempInputText + inputChar, out matchCount, out matchedItem, out partCount, out partialMatchedItem))
                    {
                        isMatch = true;
                        // pos tracks the end of the matched text prefix and moves one further per
                        // accepted character.
                        pos++;
                        if (matchCount > 0)
                        {
                            this._selectedItem = matchedItem;
                            if (partCount == 0)
                            {
                                isTextCompleted = true;
                                break;
                            }
                            continue;
                        }
                        else
                        {
                            // Unlike keywords, text matching selects the first of several partial
                            // matches at once, so the shown text follows typing; it completes only
                            // when one match remains.
                            if (partCount > 0)
                            {
                                this._selectedItem = partialMatchedItem;
                                if (partCount == 1)
                                {
                                    isTextCompleted = true;
                                    break;
                                }
                            }
                            continue;
                        }
                    }
                    // Prefix plus character failed, so the character is tried as the start of a
                    // new item text.
                    pos = 0;
                }

                if (MatchText(inputChar.ToString(), out matchCount, out matchedItem, out partCount, out partialMatchedItem))
                {
                    isMatch = true;
                    // The match is now one character long.
                    pos = 1;
                    if (matchCount > 0)
                    {
                        this._selectedItem = matchedItem;
                        if (partCount == 0)
                        {
                            isTextCompleted = true;
                            break;
                        }
                        continue;
                    }
                    else
                    {
                        if (partCount > 0)
                        {
                            this._selectedItem = partialMatchedItem;
                            if (partCount == 1)
                            {
                                isTextCompleted = true;
                                break;
                            }
                        }
                        continue;
                    }
                }
                // This character matched nothing; it is dropped and the next one is tried.
                isMismatch = true;
            }

            if (isMatch == false)
            {
                return OperationResult.Fail;
            }
            else if (isKeywordCompleted || isTextCompleted)
            {
                // After a text completion, further input characters that repeat the rest of the
                // item text are consumed, compared case-insensitively from pos onward. The index
                // also advances on a mismatch. Example: January completed at pos 2 with remaining
                // input nuary1 consumes nuary, and 1 is handed back.
                if (isTextCompleted)
                {
                    string currentText = this.Text;
                    for (int index = pos; index < currentText.Length && currentString.Length > 0; index++)
                    {
                        if (string.Compare(currentText, index, currentString[0].ToString(), 0, 1, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                        {
                            currentString = currentString.Remove(0, 1);
                        }
                    }
                }

                // A completed item puts the caret at its end and resets the keyword buffer.
                this.Select(this.Text.Length, this.Text.Length);
                text = currentString;
                this._keyBuffer = string.Empty;
                ValidateValue();
                if (isMismatch)
                {
                    return OperationResult.HasInvalid;
                }
                else
                {
                    return OperationResult.Success;
                }
            }
            else
            {
                // If the caret would sit past the new, shorter text, it keeps the same number of
                // characters after it as before, but never goes below 0.
                if (pos > this.Text.Length)
                {
                    pos = this.Text.Length - tailLength;
                    if (pos < 0)
                    {
                        pos = 0;
                    }
                }

                this.Select(pos, pos);
                // _keyBuffer is not reset on this path, so a pending keyword continues in the next
                // call.
                text = currentString;
                ValidateValue();
                if (isMismatch)
                {
                    return OperationResult.HasInvalid;
                }
                else
                {
                    return OperationResult.Success;
                }
            }
        }

        /// <summary>
        /// Empty replacement text means removal; otherwise the selection collapses to its left end
        /// and Insert decides what the text selects.
        /// </summary>
        public override OperationResult Replace(ref string text)
        {
            if (text == null || text.Length <= 0)
            {
                return this.Remove();
            }
            int pos = (this.SelectionStart <= this.SelectionEnd) ? this.SelectionStart : this.SelectionEnd;
            this.Select(pos, pos);
            return this.Insert(ref text);
        }

        /// <summary>
        /// Removes this instance.
        /// </summary>
        public override OperationResult Remove()
        {
            // Only a range selection clears the item; with a plain caret the segment is unchanged,
            // yet Success is still reported.
            if (SelectionStart != SelectionEnd)//range selection
            {
                _keyBuffer = string.Empty;
                _selectedItem = null;
                this.Select(this.DefaultSelection, this.DefaultSelection);
                ValidateValue();
            }
            return OperationResult.Success;
        }

        /// <summary>
        /// Clears this instance.
        /// </summary>
        public override void Clear()
        {
            // Unlike Remove, this clears whatever the selection is and puts the caret at 0.
            _keyBuffer = string.Empty;
            _selectedItem = null;
            this.Select(0, 0);
            ValidateValue();
        }

        /// <summary>
        /// Parses a leading item text out of text by exact GetItem lookup, trying the longest
        /// candidate prefix first, and removes what it used so the rest can go to the following
        /// segments. Example: with items Jun and June, MaximumLength 4 and text June5, the prefix
        /// June matches first and text becomes 5.
        /// </summary>
        public override OperationResult SetText(ref string text)
        {
            if (text == null)
            {
                return OperationResult.Fail;
            }

            // Text shorter than the shortest item cannot contain one.
            if (text.Length < this.MinimumLength)
            {
                return OperationResult.Fail;
            }

            // The old selection is dropped before parsing, and stays dropped if parsing fails.
            _selectedItem = null;
            int maxTryLength = text.Length > this.MaximumLength ? this.MaximumLength : text.Length;
            string tempInputText;
            KeyEnumItem item;
            for (int index = maxTryLength; index >= this.MinimumLength; index--)
            {
                tempInputText = text.Substring(0, index);
                item = this.GetItem(tempInputText);
                if (item != null)
                {
                    _selectedItem = item;
                    text = text.Remove(0, index);
                    break;
                }
            }

            // With no item found, a run of MinimumLength prompt chars or FilterSegment.Placeholder
            // chars counts as an empty segment and is consumed. With FixLength off, MinimumLength
            // is 0, so the empty prefix always matches and the segment is cleared without
            // consuming anything.
            if (_selectedItem == null)
            {
                if (text.StartsWith(new string(PromptChar, MinimumLength)) ||
                    text.StartsWith(new string(FilterSegment.Placeholder, MinimumLength)))
                {
                    text = text.Remove(0, MinimumLength);
                    Clear();
                    return OperationResult.Success;
                }
                else
                {
                    return OperationResult.Fail;
                }
            }

            // On success the caret goes after the item text and the keyword buffer is emptied.
            this._keyBuffer = string.Empty;
            this.Select(this.Text.Length, this.Text.Length);
            ValidateValue();
            return OperationResult.Success;
        }

        /// <summary>
        /// Asks each candidate item how the input matches its keywords. An item with an exact
        /// keyword counts as full; an item with only longer keywords that start with the input
        /// counts as partial. The first item of each kind is returned, and the result is true if
        /// any item matched either way.
        /// </summary>
        private bool MatchKeywords(string matchKeyword, out int fullMatchedItemCount, out KeyEnumItem firstFullMatchedItem, out int partMatchedItemCount, out KeyEnumItem firstPartMatchedItem)
        {
            partMatchedItemCount = 0;
            fullMatchedItemCount = 0;
            firstFullMatchedItem = null;
            firstPartMatchedItem = null;
            foreach (KeyEnumItem item in this._items)
            {
                int matched = item.MatchKeywords(matchKeyword, this.AutoConvert);
                if (matched > 0)
                {
                    if (partMatchedItemCount == 0)
                    {
                        firstPartMatchedItem = item;
                    }
                    partMatchedItemCount++;
                }
                else
                {
                    if (matched == 0)
                    {
                        if (fullMatchedItemCount == 0)
                        {
                            firstFullMatchedItem = item;
                        }
                        fullMatchedItemCount++;
                    }
                }
            }
            return (partMatchedItemCount > 0 || fullMatchedItemCount > 0);
        }
        /// <summary>
        /// Same counting as MatchKeywords but against item text, where partial means the input is a
        /// proper prefix of the text.
        /// </summary>
        private bool MatchText(string matchText, out int fullMatchedItemCount, out KeyEnumItem firstFullMatchedItem, out int partMatchedItemCount, out KeyEnumItem firstPartMatchedItem)
        {
            partMatchedItemCount = 0;
            fullMatchedItemCount = 0;
            firstFullMatchedItem = null;
            firstPartMatchedItem = null;
            foreach (KeyEnumItem item in this._items)
            {
                int matched = item.MatchText(matchText, this.AutoConvert);
                if (matched > 0)
                {
                    if (partMatchedItemCount == 0)
                    {
                        firstPartMatchedItem = item;
                    }
                    partMatchedItemCount++;
                }
                else
                {
                    if (matched == 0)
                    {
                        if (fullMatchedItemCount == 0)
                        {
                            firstFullMatchedItem = item;
                        }
                        fullMatchedItemCount++;
                    }
                }
            }
            return (partMatchedItemCount > 0 || fullMatchedItemCount > 0);
        }

        /// <summary>
        /// Exact whole-text lookup with no conversion, so characters must be equal; null or empty
        /// text finds nothing, and the first of several equal texts wins.
        /// </summary>
        public KeyEnumItem GetItem(string itemText)
        {
            if (itemText == null || itemText.Length <= 0)
            {
                return null;
            }
            foreach (KeyEnumItem item in this._items)
            {
                int result = item.MatchText(itemText, false);
                if (result == 0)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// First candidate in _items with that Value, or null; items removed by Limit are not
        /// found.
        /// </summary>
        public KeyEnumItem GetItem(int value)
        {
            foreach (KeyEnumItem item in this._items)
            {
                if (item.Value == value)
                {
                    return item;
                }
            }
            return null;
        }

        public override object Snap()
        {
            return new KeyEnumSegmentSnapPackage(this);
        }

        /// <summary>
        /// The base state is restored first; a package of another type restores only that base
        /// state.
        /// </summary>
        public override void Revert(object snapPackage)
        {
            base.Revert(snapPackage);
            KeyEnumSegmentSnapPackage package = snapPackage as KeyEnumSegmentSnapPackage;
            if (package != null)
            {
                this._keyBuffer = package._keyBuffer;
                this._allItems = package._allItems;
                this._items = package._items;
                this._selectedItem = package._selectedItem;
                this._maximumLength = package._maximumLength;
                this._minimumLength = package._minimumLength;
                this._maxValue = package._maxValue;
                this._minValue = package._minValue;
                this._fixLength = package._fixLength;
                this._rightToLeft = package._rightToLeft;
            }
        }

        public int MinValue
        {
            get
            {
                return this._minValue;
            }
        }

        public int MaxValue
        {
            get
            {
                return this._maxValue;
            }
        }

        public int Value
        {
            get
            {
                if (this._selectedItem != null)
                {
                    return this._selectedItem.Value;
                }
                return EmptyValue;
            }
        }

        /// <summary>
        /// ValidateValue calls this with Value after edits; null turns it off.
        /// </summary>
        public Action<int> ValidateValueAction
        {
            get
            {
                return this._validateValueActon;
            }
            set
            {
                this._validateValueActon = value;
            }
        }

        /// <summary>
        /// Selects by value without calling ValidateValue or clearing _keyBuffer; a value that no
        /// item has clears the selection.
        /// </summary>
        public void Update(int value)
        {
            KeyEnumItem item = this.GetItem(value);
            if (item != this._selectedItem)
            {
                this._selectedItem = item;
                int pos = Math.Min(this.SelectionEnd, this.Length);
                this.Select(pos, pos);
            }
        }

        /// <summary>
        /// Restricts the candidates to items whose Value lies between minimum and maximum
        /// inclusive, and recomputes the length bounds from them. Example: with values 1 to 12,
        /// Limit(4, 6) keeps items 4, 5 and 6; a later Limit(1, 12) rebuilds from _allItems and
        /// restores all twelve.
        /// </summary>
        public void Limit(int minimum, int maximum)
        {
            if (minimum > maximum)
            {
                throw new ArgumentException(SR.GetString("IntegerSegment.Limit"));
            }

            // Passing the same bounds as before changes nothing, not even the key buffer.
            if (this._minValue != minimum || this._maxValue != maximum)
            {
                this._minValue = minimum;
                this._maxValue = maximum;
                this._items = new List<KeyEnumItem>();
                foreach (KeyEnumItem item in this._allItems)
                {
                    if (item.Value >= this._minValue && item.Value <= this._maxValue)
                    {
                        this._items.Add(item);
                    }
                }

                int max = 0, min = int.MaxValue;
                foreach (KeyEnumItem item in this._items)
                {
                    if (item.Text.Length > max)
                    {
                        max = item.Text.Length;
                    }
                    if (item.Text.Length < min)
                    {
                        min = item.Text.Length;
                    }
                }

                // If no item is in range, the bounds fall back to an unbounded maximum and a
                // minimum of 0.
                this._maximumLength = ((max == 0) ? int.MaxValue : max);
                this._minimumLength = ((min == int.MaxValue) ? 0 : min);
                _keyBuffer = string.Empty;

                if (this._selectedItem != null)
                {
                    this._selectedItem = this.GetItem(this._selectedItem.Value);
                }
            }
        }

        /// <summary>
        /// Clamps defaultValue into MinValue..MaxValue and then selects by it. Example: with range
        /// 1..12, 15 becomes 12; if no item has value 12, the selection becomes empty.
        /// </summary>
        public void Complete(int defaultValue)
        {
            if (defaultValue > this.MaxValue)
            {
                defaultValue = this.MaxValue;
            }
            if (defaultValue < this.MinValue)
            {
                defaultValue = this.MinValue;
            }
            this.Update(defaultValue);
        }

        private void ValidateValue()
        {
            if (this.ValidateValueAction != null)
            {
                this.ValidateValueAction(this.Value);
            }
        }

        /// <summary>
        /// proposedValue is used only while nothing is selected and only if an item has that value;
        /// otherwise the current Value is returned, which is EmptyValue when empty.
        /// </summary>
        public int GetRecommendedValue(int proposedValue)
        {
            if (this._selectedItem == null)
            {
                KeyEnumItem item = this.GetItem(proposedValue);
                if (item != null)
                {
                    return item.Value;
                }
            }
            return this.Value;
        }

        /// <summary>
        /// Same rule as GetRecommendedValue, applied to the text, but only while prompt chars are
        /// shown; otherwise the current Text is returned.
        /// </summary>
        public string GetRecommendedText(int proposedValue)
        {
            if (this._selectedItem == null && this.ShowPromptChar)
            {
                KeyEnumItem item = this.GetItem(proposedValue);
                if (item != null)
                {
                    return item.Text;
                }
            }
            return this.Text;
        }

        /// <summary>
        /// Item with a fixed text, value and keyword list, which reports how far an input matches
        /// its keywords or its text.
        /// </summary>
        internal class KeyEnumItem : ICloneable
        {
            private Int32 _value;
            private String _text;
            private String[] _keywords;

            public KeyEnumItem(String text, Int32 value, params String[] keywords)
            {
                if (text == null)
                {
                    throw new ArgumentNullException("text");
                }
                this._text = text;
                this._value = value;
                // A null params array becomes an empty array, so MatchKeywords can loop without a
                // null check.
                this._keywords = ((keywords == null) ? (new string[0]) : keywords);
            }

            public Int32 Value
            {
                get
                {
                    return this._value;
                }
            }

            public String Text
            {
                get
                {
                    return this._text;
                }
            }

            public String[] Keywords
            {
                get
                {
                    return this._keywords;
                }
            }
            /// <summary>
            /// Returns 0 as soon as a keyword equals the input; otherwise the number of longer
            /// keywords that start with the input, or -1 if there are none. With autoConvert the
            /// comparison ignores case. Example: keywords 10 and 11 with input 1 give 2; input 10
            /// gives 0.
            /// </summary>
            public virtual Int32 MatchKeywords(String inputKeyword, bool autoConvert)
            {
                int partMatchedCount = 0;
                foreach (string keyword in this._keywords)
                {
                    if (keyword.Length > inputKeyword.Length)
                    {
                        if (string.Compare(keyword, 0, inputKeyword, 0, inputKeyword.Length, autoConvert, System.Globalization.CultureInfo.InvariantCulture) == 0)
                        {
                            partMatchedCount++;
                        }
                    }
                    else if (keyword.Length == inputKeyword.Length)
                    {
                        if (string.Compare(keyword, 0, inputKeyword, 0, inputKeyword.Length, autoConvert, System.Globalization.CultureInfo.InvariantCulture) == 0)
                        {
                            return 0;
                        }
                    }
                }

                if (partMatchedCount != 0)
                {
                    return partMatchedCount;
                }
                return -1;
            }

            /// <summary>
            /// Walks both strings with JudgeIfValid until it stops. The result is 0 when both
            /// strings are fully consumed, 1 when only the input is used up (a prefix), and -1
            /// otherwise. Example with text Jan: Ja gives 1, Jan gives 0 and Jx gives -1.
            /// </summary>
            public virtual Int32 MatchText(String inputText, Boolean autoConvert)
            {
                // An input longer than the text is rejected before walking.
                if (inputText.Length > _text.Length)
                {
                    return -1;
                }

                // JudgeIfValid advances both indices; the empty-bodied loop runs until it returns
                // false.
                int targetIndex = 0;
                int inputIndex = 0;
                while (JudgeIfValid(_text, ref targetIndex, inputText, ref inputIndex, autoConvert)) ;
                if (targetIndex == _text.Length && inputIndex == inputText.Length)
                {
                    return 0;
                }
                else
                {
                    if (inputIndex == inputText.Length)
                    {
                        return 1;
                    }
                    else
                    {
                        return -1;
                    }
                }
            }

            /// <summary>
            /// Compares one position. Equal characters advance both indices by one. Otherwise, with
            /// autoConvert, the ConvertedCharSet built at each index is compared, and on equality
            /// each index advances by its own Seed length, so matched units may differ in length.
            /// Returns false at the end of either string or on a mismatch.
            /// </summary>
            protected virtual bool JudgeIfValid(string str1, ref int index1, string str2, ref int index2, bool autoConvert)
            {
                if (index1 >= str1.Length || index2 >= str2.Length)
                {
                    return false;
                }

                if (str1[index1] == str2[index2])
                {
                    index1++;
                    index2++;
                    return true;
                }
                else if (autoConvert)
                {
                    ConvertedCharSet set1 = ConvertedCharSet.CreateConvertedCharSet(str1, index1);
                    ConvertedCharSet set2 = ConvertedCharSet.CreateConvertedCharSet(str2, index2);
                    if (set1 == set2)
                    {
                        index1 += set1.Seed.Length;
                        index2 += set2.Seed.Length;
                        return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// MemberwiseClone is shallow, so the clone shares the keyword array.
            /// </summary>
            public object Clone()
            {
                return this.MemberwiseClone();
            }
        }
    }
}
