/*
 * Keeps a single-step undo record for text editing. Undo holds one UndoAction as its history. Push
 * builds a new action and, when merging is on and the stored one is still valid, tries to fold it
 * into the stored action with Merge, so runs of typing or deleting become one entry; otherwise the
 * new action replaces it. Pop hands back the stored object and marks it invalid, so the next Push
 * starts fresh. MergeChangings separately combines a sequence of TextInputCommand.TextChanging
 * values into one span.
 */
using System;

namespace GrapeCity.Win.Views.Documents
{
    /// <summary>
    /// One recorded edit: Start and Length give the affected range and Text holds the text kept for
    /// it. A fresh or cleared action has Start and Length of -1.
    /// </summary>
    [Serializable]
    class UndoAction
    {
        public UndoActionType _action;

        internal UndoActionType Action { get { return _action; } set { _action = value; } }
        internal string Text { get { return _text; } set { _text = value; } }
        internal int Start { get { return _start; } set { _start = value; } }
        internal int Length { get { return _length; } set { _length = value; } }

        public string _text = string.Empty;
        public int _start = -1;
        public int _length = -1;

        public UndoAction()
        {
        }

        /// <summary>
        /// A negative length is normalized, so start 10 with length -3 becomes Start 7, Length 3.
        /// Length 0 takes the same branch and keeps Start with Length 0.
        /// </summary>
        public UndoAction(int start, int length, UndoActionType action, string text)
        {
            if( length > 0 )
            {
                Start = start;
                Length = length;
            }
            else
            {
                Start = start + length;
                Length = -length;
            }
            Action = action;
            Text = text;
        }

        public void Clear()
        {
            Action = UndoActionType.Empty;
            Start = -1;
            Length = -1;
            Text = string.Empty;
        }

        /// <summary>
        /// Text becomes the two strings joined in order.
        /// </summary>
        public void UpdateText( string text1, string text2 )
        {
            Text = text1 + text2;
        }
    }

    [Serializable]
    class Undo
    {
        /// <summary>
        /// Resets the stored action and marks it invalid, so CanUndo becomes false and the next
        /// Push cannot merge.
        /// </summary>
        public void ClearUndoInfo()
        {
            _undoActionHistory.Clear();
            _isValid = false;
        }

        /// <summary>
        /// _merge lets Push merge into the stored action, _enabled gates Push and Pop, and _isValid
        /// tells whether the stored action may be undone or merged.
        /// </summary>
        private bool _merge = true;
        private bool _enabled = true;
        private UndoAction _undoActionHistory = new UndoAction();
        private bool _isValid;

        public Undo()
        {
        }

        /// <summary>
        /// Folds the changings into one span, starting from the first. A later changing starting
        /// strictly inside the merged text is skipped. One that overlaps or touches the front is
        /// prepended, and one at exactly the start or end is appended.
        /// </summary>
        public static TextInputCommand.TextChanging MergeChangings( TextInputCommand.TextChanging[] changings )
        {
            // A single changing is returned as is, and none gives TextChanging.Empty.
            if( changings.Length == 1 )
            {
                return changings[0];
            }
            else if( changings.Length == 0 )
            {
                return TextInputCommand.TextChanging.Empty;
            }

            int resultStart = 0, resultLength = 0, i, n = changings.Length;
            string resultText = string.Empty;

            resultStart = changings[0].Start;
            resultLength = changings[0].Length;
            resultText = changings[0].Text;
            // resultEnd is the end of the merged text, recomputed before each changing is tested.
            int resultEnd;
            for( i = 1; i < n; i++ )
            {
                resultEnd = resultStart + ( resultText == null ? 0 : resultText.Length );
                int currentStart = changings[i].Start;
                // Changings with null Text are ignored.
                if( changings[i].Text != null )
                {
                    if( currentStart > resultStart && currentStart < resultEnd )
                    {
                        continue;
                    }

                    // A changing beyond the merged end, or ending before its start, stops the
                    // merge, and later ones are not examined.
                    if( currentStart > resultEnd )
                    {
                        break;
                    }
                    else if( currentStart < resultStart )
                    {
                        if( currentStart + changings[i].Length < resultStart )
                        {
                            break;
                        }
                        else
                        {
                            // diff is how far the new start lies before the merged start. The
                            // first Length - diff characters of the merged text give way to the
                            // new text: merged start 5 "xy" plus start 3, length 2, "ab" gives
                            // start 3 and text "abxy".
                            int diff = resultStart - changings[i].Start;
                            resultLength += diff;
                            resultStart = changings[i].Start;
                            resultText = changings[i].Text + resultText.Substring( changings[i].Length - diff );
                        }
                    }
                    else
                    {
                        // Merged (0, "ab") plus (2, "c") gives text "abc".
                        resultLength += changings[i].Length;
                        resultText += changings[i].Text;
                    }
                }
            }
            return new TextInputCommand.TextChanging( resultStart, resultLength, resultText );
        }

        public bool Enable
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        public bool IsMerged
        {
            get { return _merge; }
            set { _merge = value; }
        }

        public bool CanUndo { get { return _isValid; } }

        /// <summary>
        /// A disabled undo ignores the push. A new action that merges leaves the stored one in
        /// place; otherwise it replaces it and becomes undoable.
        /// </summary>
        public void Push( UndoActionType action, int start, int length, string text )
        {
            if( !_enabled )
            {
                return;
            }
            UndoAction newAction = new UndoAction( start, length, action, text );
            if( _merge )
            {
                if( Merge( _undoActionHistory, newAction ) )
                {
                    return;
                }
            }

            _isValid = true;
            _undoActionHistory = newAction;
        }

        /// <summary>
        /// Returns the stored object itself and marks it invalid, so CanUndo becomes false. When
        /// disabled, an empty action is returned and the state is unchanged.
        /// </summary>
        public UndoAction Pop()
        {
            if( _enabled )
            {
                _isValid = false;
                return this._undoActionHistory;
            }
            return new UndoAction();
        }

        /// <summary>
        /// Folds uaNew into uaLast in place and returns true on success, but only while the stored
        /// action is valid. The ranges must touch: either the same start, or one ending where the
        /// other begins.
        /// </summary>
        public bool Merge( UndoAction uaLast, UndoAction uaNew )
        {
            if( !_isValid )
            {
                return false;
            }

            switch( uaLast.Action )
            {
                case UndoActionType.Insert:
                    if( uaNew.Action == UndoActionType.Insert )
                    {
                        // An insert at the same start, or right after the last one, grows Length
                        // while Text is unchanged: Insert(4,1) then Insert(5,1) gives Insert(4,2).
                        if( uaLast.Start == uaNew.Start )
                        {
                            uaLast.Length += uaNew.Length;
                            return true;
                        }
                        if( uaLast.Start + uaLast.Length == uaNew.Start )
                        {
                            uaLast.Length += uaNew.Length;
                            return true;
                        }
                    }
                    break;
                case UndoActionType.Delete:
                    switch( uaNew.Action )
                    {
                        case UndoActionType.Insert:
                            // An insert at the start of a deletion turns it into a Replace whose
                            // Length is the inserted length, keeping the deleted text.
                            if( uaLast.Start == uaNew.Start )
                            {
                                uaLast.Action = UndoActionType.Replace;
                                uaLast.Length = uaNew.Length;
                                return true;
                            }
                            break;

                        case UndoActionType.Delete:
                            // Forward deletes at the same start append their text. A delete ending
                            // at the stored start prepends its text and moves Start back:
                            // Delete(5,1,"c") then Delete(4,1,"b") gives Delete(4,2,"bc").
                            if( uaLast.Start == uaNew.Start )
                            {
                                uaLast.Text = uaLast.Text + uaNew.Text;
                                uaLast.Length += uaNew.Length;
                                return true;
                            }
                            if( uaLast.Start == uaNew.Start + uaNew.Length )
                            {
                                uaLast.Text = uaNew.Text + uaLast.Text;
                                uaLast.Start = uaNew.Start;
                                uaLast.Length += uaNew.Length;
                                return true;
                            }
                            break;
                        case UndoActionType.Replace:
                        case UndoActionType.Overrite:
                            // A replace or overwrite next to a deletion makes it a Replace that
                            // joins both texts and takes the new Length.
                            if( uaLast.Start == uaNew.Start )
                            {
                                uaLast.Action = UndoActionType.Replace;
                                uaLast.Text = uaLast.Text + uaNew.Text;
                                uaLast.Length = uaNew.Length;
                                return true;
                            }
                            if( uaLast.Start == uaNew.Start + uaNew.Length )
                            {
                                uaLast.Action = UndoActionType.Replace;
                                uaLast.Text = uaNew.Text + uaLast.Text;
                                uaLast.Start = uaNew.Start;
                                uaLast.Length = uaNew.Length;
                                return true;
                            }
                            break;

                    }
                    break;
                case UndoActionType.Replace:
                case UndoActionType.Overrite:
                    switch( uaNew.Action )
                    {
                        case UndoActionType.Insert:
                            // Inserts at the end or start of a replace grow its Length.
                            if( uaLast.Start + uaLast.Length == uaNew.Start )
                            {
                                uaLast.Length += uaNew.Length;
                                return true;
                            }
                            if( uaLast.Start == uaNew.Start )
                            {
                                uaLast.Length += uaNew.Length;
                                return true;
                            }
                            break;

                        case UndoActionType.Delete:
                        case UndoActionType.Replace:
                        case UndoActionType.Overrite:
                            // Deletes, replaces or overwrites touching either end join their text
                            // and add their length.
                            if( uaLast.Start + uaLast.Length == uaNew.Start )
                            {
                                uaLast.Text = uaLast.Text + uaNew.Text;
                                uaLast.Length += uaNew.Length;
                                return true;
                            }
                            if( uaLast.Start == uaNew.Start + uaNew.Length )
                            {
                                uaLast.Text = uaNew.Text + uaLast.Text;
                                uaLast.Start = uaNew.Start;
                                uaLast.Length += uaNew.Length;
                                return true;
                            }
                            break;
                    }
                    break;
            }
            return false;
        }
    }
}
