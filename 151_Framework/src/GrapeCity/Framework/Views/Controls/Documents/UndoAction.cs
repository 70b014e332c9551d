/*
 * Stores one undoable edit: its kind, the span it covers as a start and a non-negative length, and
 * the text kept for undoing or redoing it. The fields are public and mirrored by internal
 * properties. Clear resets them to ChangeKind.None, -1, -1 and an empty string, the same start and
 * length the parameterless constructor leaves.
 */
using System;
using GrapeCity.Framework.Views.Controls;

namespace GrapeCity.Framework.Views.Controls.Documents
{
    /// <summary>
    /// 用于打包在RichTextBox中增删文本后的UndoAction
    /// </summary>
    [Serializable]
    class UndoAction
    {
        #region 字段
        /// <summary>
        /// Text字段
        /// </summary>
        public string _text = string.Empty;

        /// <summary>
        /// Start字段
        /// </summary>
        public int _start = -1;

        /// <summary>
        /// Length字段
        /// </summary>
        public int _length = -1;

        /// <summary>
        /// 操作类型
        /// </summary>
        public ChangeKind _action;
        #endregion

        #region 属性
        /// <summary>
        /// 操作类型
        /// </summary>
        internal ChangeKind Action
        {
            get { return _action; }
            set { _action = value; }
        }

        // undo buffer
        /// <summary>
        /// 信息
        /// </summary>
        internal string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        /// <summary>
        /// Start属性
        /// </summary>
        internal int Start
        {
            get { return _start; }
            set { _start = value; }
        }

        // length of undo/redo buffer
        /// <summary>
        /// Length属性
        /// </summary>
        internal int Length
        {
            get { return _length; }
            set { _length = value; }
        }
        #endregion

        #region 方法
        public UndoAction()
        {
        }

        public UndoAction(int start, int direction, ChangeKind action, string text)
        {
            // A negative direction means the span runs backwards from start and is flipped: start
            // 10 with direction -3 gives Start 7, Length 3. A zero direction keeps start and gives
            // Length 0.
            if (direction > 0)//Direction：(start的位置) + (范围大小)
            {
                Start = start;
                Length = direction;
            }
            else
            {
                Start = start + direction;
                Length = -direction;
            }
            Action = action;
            Text = text;
        }

        /// <summary>
        /// 清除UndoAction的属性信息
        /// </summary>
        public void Clear()
        {
            Action = ChangeKind.None;
            Start = -1;
            Length = -1;
            Text = string.Empty;
        }

        /// <summary>
        /// 合并连续的操作信息
        /// </summary>
        /// <param name="newText">新的信息</param>
        /// <param name="originalText">原始信息</param>
        public void UpdateText(string newText, string originalText)
        {
            // The result is newText followed by originalText and replaces the stored Text, so
            // UpdateText("b", "a") stores "ba".
            Text = newText + originalText;
        }
        #endregion
    }
}
