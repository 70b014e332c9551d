/*
 * Reconstructs one edit from a series of text snapshots, each holding full text plus selection.
 * The constructor stores the starting snapshot. Each Update compares the newest text against that
 * original, trimming a common prefix and suffix bounded by the selections, so consecutive edits
 * merge into one changed range. The remaining properties then describe that range, matching the
 * shape TextSourceChangedEventArgs carries.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Win.Views
{
    /// <summary>
    /// アプリケーションが直接処理できるのは TextChanged イベントだけで、
    /// 直前の状態を取得することはできません。
    /// このクラスでは TextChanged イベントを追跡して、
    /// OldText（変更前の文字列）、NewText（変更後の文字列）を取得するのに
    /// 必要な情報だけを取り出します。
    /// </summary>
    internal class TextChangedTracker
    {
        /// <summary>
        /// Stays -1 until an Update sees different text. After that it holds the start of the
        /// changed range in the original text.
        /// </summary>
        private int _changedPosition = -1;
        /// <summary>
        /// Length of the replaced range, measured in the original text.
        /// </summary>
        private int _changedOffset;
        private List<TextChangedInfo> _trackList = new List<TextChangedInfo>();

        /// <summary>
        /// Never reassigned, so OldText is always the text given at construction, however many
        /// updates follow.
        /// </summary>
        private TextChangedInfo _originalTextChangedInfo;

        private TextChangedInfo _lastTextChangedInfo;

        public bool IsChanged { get { return _changedPosition != -1; } }

        public int ChangedPosition { get { return _changedPosition; } }

        public int ChangedOffset { get { return _changedOffset; } }

        public string OldText { get { return _originalTextChangedInfo.Text; } }

        public string NewText { get { return IsChanged ? _lastTextChangedInfo.Text : string.Empty; } }

        public string ChangedOldText
        {
            get
            {
                string oldText = this.OldText;
                return
                    IsChanged ?
                    oldText.Substring(ChangedPosition, ChangedOffset) :
                    string.Empty;
            }
        }

        /// <summary>
        /// The new range starts at the same position and its length grows by the length difference.
        /// For "abc" becoming "aXbc" with position 1 and offset 0, this is Substring(1, 0 + 1),
        /// which gives "X".
        /// </summary>
        public string ChangedNewText
        {
            get
            {
                string oldText = this.OldText;
                string newText = this.NewText;
                return
                    IsChanged ?
                    newText.Substring(ChangedPosition, ChangedOffset + (newText.Length - oldText.Length)) :
                    string.Empty;
            }
        }

        public TextChangedTracker(string text, int selectionStart, int selectionLength)
        {
            _originalTextChangedInfo = new TextChangedInfo(text, selectionStart, selectionLength);
            _lastTextChangedInfo = _originalTextChangedInfo;

            _trackList.Add(_lastTextChangedInfo);
        }

        /// <summary>
        /// テキストの変更内容によらず TextChanged イベント情報を更新します。（現在は前方一致と後方一致を求めるアルゴリズム）
        /// </summary>
        private void Update(TextChangedInfo textChangedInfo)
        {
            if (textChangedInfo == null || _lastTextChangedInfo == textChangedInfo)
            {
                return;
            }
            // When only the selection moved, the range is left unchanged and only the latest
            // snapshot is recorded.
            if (textChangedInfo.Text != _lastTextChangedInfo.Text)
            {
                string oldText = _originalTextChangedInfo.Text;
                string neinText = _lastTextChangedInfo.Text;
                string newText = textChangedInfo.Text;
                int sameCount = 0;
                // 前方位置
                int boundary = Math.Min(_lastTextChangedInfo.SelectionStart, textChangedInfo.SelectionStart);

                // The prefix scan is limited to the earlier of the previous and current selection
                // starts. It never goes past a change start that was already recorded.
                int left = _changedPosition == -1 ? boundary : Math.Min(_changedPosition, boundary);
                for (int i = 0; i < left; ++i)
                {
                    // Matches are counted up to the first mismatch, which ends the prefix.
                    if (oldText[i] == newText[i])
                    {
                        ++sameCount;
                    }
                    else
                    {
                        break;
                    }
                }
                // 後方位置
                boundary = Math.Min(neinText.Length - _lastTextChangedInfo.SelectionEnd, newText.Length - textChangedInfo.SelectionEnd);
                int sameCount2 = 0;
                // The suffix scan is limited to the text after the selection end in both
                // snapshots. After a recorded change, it is also limited to the original text that
                // follows that range.
                int right = _changedPosition == -1 ? boundary : Math.Min(oldText.Length - (_changedOffset + _changedPosition), boundary);

                for (int i = 0; i < right; ++i)
                {
                    if (oldText[oldText.Length - 1 - i] == newText[newText.Length - 1 - i])
                    {
                        ++sameCount2;
                    }
                    else
                    {
                        break;
                    }
                }
                // Example: "abc" with the caret at 1 becomes "aXbc" with the caret at 2. The
                // prefix limit of 1 matches 'a' and the suffix limit of 2 matches "bc", giving
                // position 1 and offset 3 - 2 - 1 = 0, an insertion.
                _changedPosition = sameCount;
                _changedOffset = oldText.Length - sameCount2 - sameCount;

            }
            _lastTextChangedInfo = textChangedInfo;
            _trackList.Add(_lastTextChangedInfo);
        }

        public void Update(string text, int selectionStart, int selectionLength)
        {
            Update(new TextChangedInfo(text, selectionStart, selectionLength));
        }

        private class TextChangedInfo
        {
            public string Text;

            public int SelectionStart;

            public int SelectionLength;

            public TextChangedInfo(string text, int selectionStart, int selectionLength)
            {
                // A null text is stored as empty, so Update can take lengths and index into it.
                this.Text = text ?? string.Empty;
                this.SelectionStart = selectionStart;
                this.SelectionLength = selectionLength;
            }

            public int SelectionEnd
            {
                get
                {
                    return SelectionStart + SelectionLength;
                }
            }

            /// <summary>
            /// Two snapshots are equal when the text and both selection values match.
            /// </summary>
            public override bool Equals(object obj)
            {
                var ti = obj as TextChangedInfo;

                return
                    ti != null &&
                    ti.Text == this.Text &&
                    ti.SelectionStart == this.SelectionStart &&
                    ti.SelectionLength == this.SelectionLength;
            }

            public override int GetHashCode()
            {
                return base.GetHashCode();
            }

        }
    }
}
