/*
 * Keeps a single undo record for a text document and folds consecutive edits into that record.
 * Push builds an UndoAction from a start, a signed length, a type and text. If merging is on and a
 * record is already valid, Merge tries to extend the stored record in place; otherwise the new
 * action replaces it. Pop hands back the stored record and marks it invalid, so the next Push
 * cannot merge into it. MergeChangings is a separate static helper that combines a run of
 * TextChanging values into one.
 */
namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Documents
{
    using System;

    /// <summary>
    /// One recorded edit: its kind, its start position, its length and the text involved. Empty
    /// with -1 start and length means nothing has been recorded.
    /// </summary>
    [Serializable()]
    internal class UndoAction
    {

        #region Fields

        /// <summary>
        /// 对文本框对应字段修改的类型
        /// </summary>
        public UndoActionType _action = UndoActionType.Empty;

        /// <summary>
        /// 对文本框进行修改后的文本
        /// </summary>
        public string _text = string.Empty;

        /// <summary>
        /// 对文本框进行修改后的插入点
        /// </summary>
        public int _start = -1;

        /// <summary>
        /// 对某种文本框字段修改的长度
        /// </summary>
        public int _length = -1;

        #endregion

        #region Functions 方法

        public UndoAction()
        {
        }


        /// <summary>
        /// A negative length is normalised so that Start is the lower bound. Example: start 10,
        /// length -3 gives Start 7, Length 3. A length of 0 takes the else branch but is left
        /// unchanged.
        /// </summary>
        public UndoAction(int start, int length, UndoActionType action, string text)
        {
            if (length > 0)
            {
                this.Start = start;
                this.Length = length;
            }
            else
            {
                this.Start = start + length;
                this.Length = -length;
            }
            this.Action = action;
            this._text = text;
        }

        /// <summary>
        /// Resets the record in place to the same values a new UndoAction starts with.
        /// </summary>
        public void Clear()
        {
            this.Action = UndoActionType.Empty;
            this.Start = -1;
            this.Length = -1;
            this._text = string.Empty;
        }

        /// <summary>
        /// Replaces the stored text with the two parts joined in order.
        /// </summary>
        public void UpdateText(string text1, string text2)
        {
            this._text = text1 + text2;
        }

        #endregion


        #region Properties

        internal UndoActionType Action
        {
            get { return this._action; }
            set { this._action = value; }
        }

        internal string Text
        {
            get { return this._text; }
            set { this._text = value; }
        }

        internal int Start
        {
            get { return this._start; }
            set { this._start = value; }
        }

        internal int Length
        {
            get { return this._length; }
            set { this._length = value; }
        }
        #endregion

    }



    /// <summary>
    /// Holds only one history record, so a single level of undo is available; merging is what lets
    /// that one level cover a run of typing.
    /// </summary>
    [Serializable()]
    internal class Undo
    {
        /// <summary>
        /// True only between a successful non-merged Push and the next Pop or ClearUndoInfo. Merge
        /// refuses to run while it is false.
        /// </summary>
        private bool _isValid = false;

        public void ClearUndoInfo()
        {
            // 只有最后的修改之前编辑记录才被保存，以前的记录都被抛弃
            this._undoActionHistory.Clear();
            // The record object is cleared rather than replaced, and marking it invalid stops the
            // next Push from merging into the cleared values.
            this._isValid = false;
        }

        /// <summary>
        /// When false, every Push replaces the stored record instead of trying Merge.
        /// </summary>
        private bool _merge = true;

        public Undo()
        {
        }

        private bool _enabled = true;

        /// <summary>
        /// Merge mutates this object directly, so any caller still holding it from an earlier Pop
        /// would see the change only if it were still the stored record.
        /// </summary>
        private UndoAction _undoActionHistory = new UndoAction();

        /// <summary>
        /// Folds a sequence of changes into one. It stops at the first change that starts past the
        /// end of the merged text, or that ends before the merged start.
        /// </summary>
        public static TextChanging MergeChangings(params TextChanging[] changings)
        {
            // A single change is returned as it is, and an empty array gives TextChanging.Empty.
            if (changings.Length == 1)
                return changings[0];
            if (changings.Length == 0)
                return TextChanging.Empty;

            int start = 0;
            int length = 0;
            string text = string.Empty;
            start = changings[0].Start;
            length = changings[0].Length;
            text = changings[0].Text;

            int correspondEnd;
            for (int i = 1, end = changings.Length; i < end; i++)
            {
                // Where the accumulated inserted text ends. A later change has to start at or
                // before this point to be merged.
                correspondEnd = start + (text == null ? 0 : text.Length);
                int currentStart = changings[i].Start;
                // A default-initialised TextChanging has a null Text, since only its constructors
                // and setter turn null into an empty string. Such entries are skipped.
                if (changings[i].Text == null)
                    continue;
                if (currentStart > correspondEnd)
                    break;
                if (currentStart < start)
                {
                    // The change starts before the merged start. If its deleted span also ends
                    // before that start, the two cannot be folded together and merging stops.
                    if (currentStart + changings[i].Length < start)
                        break;
                    // 删除的，然后输入文字，产生的结构不同
                    int insertLength = start - changings[i].Start;
                    length += insertLength;
                    start = changings[i].Start;
                    text = changings[i].Text + text.Substring(changings[i].Length - insertLength);
                    continue;
                }

                // Example: (3, 0, "a") followed by (4, 0, "b"): 4 is not past correspondEnd 4, so
                // the result is (3, 0, "ab").
                length += changings[i].Length;
                text += changings[i].Text;
            }
            return new TextChanging(start, length, text);
        }

        public bool Enable
        {
            get
            {
                return _enabled;
            }
            set
            {
                _enabled = value;
            }
        }

        /// <summary>
        /// gets the property IsMerged.
        /// property IsMerged Gets or sets a value indicating merging the document when performing an Undo or Redo operation.
        /// </summary>
        public bool IsMerged
        {
            get { return this._merge; }
            set { this._merge = value; }
        }

        /// <summary>
        /// gets the property CanUndo.
        /// property CanUndo Gets a value indicating whether the text document editing can be undone.
        /// </summary>
        public bool CanUndo
        {
            get { return this._isValid; }
        }

        public void Push(UndoActionType action, int start, int length, string text)
        {
            // While disabled, pushes are dropped and nothing already stored changes.
            if (!this._enabled)
                return;

            UndoAction ea = new UndoAction(start, length, action, text);

            // A successful merge has already updated the stored record, so there is nothing left
            // to store.
            if (this._merge && this.Merge(this._undoActionHistory, ea))
            {
                // 合并成功,non reentrant.和前一个状态合并
                return;
            }

            this._isValid = true;
            this._undoActionHistory = ea;

        }

        /// <summary>
        /// When enabled, the stored record itself is returned, not a copy, and _isValid is cleared.
        /// When disabled, a new empty record is returned and the state is left as it was.
        /// </summary>
        public UndoAction Pop()
        {
            if (this._enabled == true)
            {
                this._isValid = false;
                return this._undoActionHistory;
            }
            return new UndoAction();
        }


        /// <summary>
        /// Returns true after changing uaLast in place to cover uaNew; false means the caller
        /// should store uaNew as a new record.
        /// </summary>
        public bool Merge(UndoAction uaLast, UndoAction uaNew)
        {
            if (!this._isValid)
                return false;


            switch (uaLast.Action)
            {
                #region  case type of uaLast.Action:

                case UndoActionType.Insert:
                    #region Input Last

                    if (uaNew.Action == UndoActionType.Insert)
                    {
                        // Two inserts merge if the new one starts at the same point or right at
                        // the end of the last one. Example: insert (5, 2) then insert (7, 1) gives
                        // (5, 3).
                        if (uaLast.Start == uaNew.Start)
                        {
                            uaLast.Length += uaNew.Length;
                            return true;
                        }
                        else if (uaLast.Start + uaLast.Length == uaNew.Start)
                        {
                            uaLast.Length += uaNew.Length;
                            return true;
                        }
                    }
                    #endregion

                    break;


                case UndoActionType.Delete:
                    #region  case UndoActionType.Delete:

                    switch (uaNew.Action)
                    {
                        #region  case type of uaNew.Action of Delete

                        case UndoActionType.Insert:
                            // Deleting and then typing at the same spot turns the record into a
                            // Replace. The deleted text is kept and the length becomes the
                            // inserted length.
                            if (uaLast.Start == uaNew.Start)
                            {
                                uaLast.Action = UndoActionType.Replace;
                                uaLast.Length = uaNew.Length;
                                return true;
                            }
                            break;
                        case UndoActionType.Delete:
                            // Example: Delete at 5 with text "c", then Delete at 5 with text "d"
                            // gives text "cd" and length 2, start unchanged.
                            if (uaLast.Start == uaNew.Start)    // DELETE key
                            {
                                uaLast.Text += uaNew.Text;
                                uaLast.Length += uaNew.Length;
                                return true;
                            }
                            else if (uaLast.Start == uaNew.Start + uaNew.Length)    // Back space
                            {
                                uaLast.Text = uaNew.Text + uaLast.Text;
                                uaLast.Start = uaNew.Start;
                                uaLast.Length += uaNew.Length;
                                return true;
                            }
                            break;
                        case UndoActionType.Replace:
                        case UndoActionType.Overrite:
                            // A replace after a delete becomes a Replace whose length is the new
                            // replacement's length, with the texts joined in position order.
                            if (uaLast.Start == uaNew.Start)
                            {
                                uaLast.Action = UndoActionType.Replace;
                                uaLast.Text += uaNew.Text;
                                uaLast.Length = uaNew.Length;
                                return true;
                            }
                            else if (uaLast.Start == uaNew.Start + uaNew.Length)
                            {
                                uaLast.Action = UndoActionType.Replace;
                                uaLast.Text = uaNew.Text + uaLast.Text;
                                uaLast.Start = uaNew.Start;
                                uaLast.Length = uaNew.Length;
                                return true;
                            }
                            break;

                        #endregion
                    }
                    break;

                #endregion
                case UndoActionType.Replace:
                case UndoActionType.Overrite:
                    #region  case UndoActionType.Replace:case UndoActionType.Overrite:

                    switch (uaNew.Action)
                    {
                        #region  case type of uaNew.Action of Replace and Overrite

                        case UndoActionType.Insert:
                            // Typing right after, or at the start of, a replace or overwrite
                            // extends its length but leaves its stored text unchanged.
                            if (uaLast.Start + uaLast.Length == uaNew.Start)
                            {
                                uaLast.Length += uaNew.Length;
                                return true;
                            }
                            else if (uaLast.Start == uaNew.Start)
                            {
                                uaLast.Length += uaNew.Length;
                                return true;
                            }
                            break;
                        case UndoActionType.Replace:
                        case UndoActionType.Overrite:
                            // Adjacent replaces combine: appended when the new one follows,
                            // prepended with Start moved back when it comes before.
                            if (uaLast.Start + uaLast.Length == uaNew.Start)
                            {
                                uaLast.Text += uaNew.Text;
                                uaLast.Length += uaNew.Length;
                                return true;
                            }
                            else if (uaLast.Start == uaNew.Start + uaNew.Length)
                            {
                                uaLast.Text = uaNew.Text + uaLast.Text;
                                uaLast.Start = uaNew.Start;
                                uaLast.Length += uaNew.Length;
                                return true;
                            }
                            break;
                        #endregion
                    }
                    break;

                #endregion
                default:
                    break;

                #endregion
            }
            return false;
        }
    }
}
