/*
 * Base class for one editable segment of a text box. Subclasses supply the text and its length
 * limits through the abstract properties, and this class keeps the prompt character settings,
 * visibility and a selection range. The selection readers and Select work against that subclass
 * text and clamp indices to its length. Snap copies this class's own state into a package object
 * and Revert writes it back, so a caller can snapshot before an edit and restore afterwards. The
 * edit methods throw NotSupportedException here and work only where a subclass overrides them.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace GrapeCity.Win.Text
{
	/// <summary>
	/// 封闭AbstractSegment的摘要说明。
	/// </summary>
    [Serializable()]
	internal abstract class AbstractSegment : ISegment, IText, ISnapable
    {
        #region Constants
        /// <summary>
        /// 文本框默认提示符
        /// </summary>
        public const char DEFAULT_PROMPT_CHAR = '_'; 
        #endregion

        #region Constructors
        protected AbstractSegment()
        {}
        #endregion 

        #region Public Properties
        public abstract int MinimumLength { get; }
        public abstract int MaximumLength { get; }
        public abstract int CurrentLength { get; }
        public abstract SegmentStatus Status { get; }
        public abstract string Text { get; }

        /// <summary>
        /// Marked optional, so a serialized segment that lacks this field still deserializes.
        /// </summary>
        [System.Runtime.Serialization.OptionalField(VersionAdded=2)]
        private bool _visible = true;

        public virtual bool Visible
        {
            get { return _visible; }
            set 
            {
                if (_visible == value) return;

                _visible = value;
                OnPropertyChanged("Visible");
            }
        }

        /// <summary>
        /// True once the current length reaches the maximum, e.g. CurrentLength 5 with
        /// MaximumLength 5; any length above the maximum also counts.
        /// </summary>
        public virtual bool IsOver
        {
            get { return this.CurrentLength >= this.MaximumLength; }
        }
        #endregion

        #region PromptChar Property

        private char _promptChar = DEFAULT_PROMPT_CHAR;
        private bool _inheritPromptChar = true;
        /// <summary>
        /// 控件默认的提示符
        /// </summary>
        public virtual char PromptChar
        {
            get
            {
                return _promptChar;
            }
            // A null character is turned into a space, and the value is stored only while
            // InheritPromptChar is true; otherwise the assignment is ignored and the old character
            // stays.
            set
            {
                if (value == (char)0)
                    value = ' ';    // 不再限制提示字符为空

                if (this._inheritPromptChar)
                {
                    _promptChar = value;
                }
            }
        }

        /// <summary>
        /// 获取一个值 指示是否继承整个控件对象的提示符
        /// </summary>
        public bool InheritPromptChar
        {
            get
            {
                return _inheritPromptChar;
            }
            set
            {
                _inheritPromptChar = value;
            }
        }

        private bool _showPromptChar = true;

        /// <summary>
        /// Unlike Visible, a change here raises no PropertyChanged.
        /// </summary>
        public virtual bool ShowPromptChar
        {
            get
            {
                return this._showPromptChar;
            }
            set
            {
                if (value != this._showPromptChar)
                {
                    this._showPromptChar = value;
                }
            }
        }

        /// <summary>
        /// 将符合编辑模式的文本转换成“内部存储格式”
        /// </summary>
        public virtual bool AutoConvert
        {
            // Always false here and the setter discards its value, so auto conversion stays off
            // unless a subclass overrides both accessors.
            get
            {
                return false;
            }

            set
            {}
        }
        #endregion

        #region Select Method
        /// <summary>
        /// Takes the selection in either direction from its lower end but caps the slice at
        /// CurrentLength, not the text length, so characters past CurrentLength are left out; e.g.
        /// CurrentLength 2 with selection 1..4 gives length 3, capped to 1, so one character is
        /// returned.
        /// </summary>
        public virtual string GetSelectedTextExcludePromptChar()
        {
            string text = this.Text;

            if (!string.IsNullOrEmpty(text))
            {
                int index = Math.Min(this.SelectionStart, this.SelectionEnd);
                int length = Math.Abs(this.SelectionStart - this.SelectionEnd);
                int maxLength = Math.Min(length, (this.CurrentLength - index));

                if (maxLength > 0)
                {
                    return text.Substring(index, maxLength);
                }
            }

            return string.Empty;
        }

        public virtual int DefaultSelection
        {
            get
            {
                return 0;
            }
        }

        private int _selectionStart;
        public virtual int SelectionStart
        {
            get { return _selectionStart; }
        }

        private int _selectionEnd;
        public virtual int SelectionEnd
        {
            get { return _selectionEnd; }
        }

        /// <summary>
        /// 返回所选定的段的文本
        /// </summary>
        public string SelectedText
        {
            // Same as GetSelectedTextExcludePromptChar, except the cap is the full text length, so
            // characters past CurrentLength can be included.
            get
            {
                string text = this.Text;

                if (!string.IsNullOrEmpty(text))
                {
                    int index = Math.Min(this.SelectionStart, this.SelectionEnd);
                    int length = Math.Abs(this.SelectionStart - this.SelectionEnd);
                    int maxLength = Math.Min(length, (text.Length - index));

                    if (maxLength > 0)
                    {
                        return text.Substring(index, maxLength);
                    }
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// 获取当前所有文本的长度
        /// </summary>
        public int Length
        {
            get
            {
                string text = this.Text;
                return text != null ? text.Length : 0;
            }
        }

        /// <summary>
        /// 选择文本（选择区间从0 到 CurrentLength）
        /// </summary>
        /// <param name="selectionStart">选择起始</param>
        /// <param name="selectionEnd">选择结束</param>
        public virtual void Select(int selectionStart, int selectionEnd)
        {
            // Each end is clamped into 0..Length on its own and their order is kept, so Select(4,
            // -3) on a five-character text stores start 4 and end 0.
            int length = this.Length;

            if (selectionStart < 0)
            {
                selectionStart = 0;
            }
            if (selectionStart > length)
            {
                selectionStart = length;
            }

            if (selectionEnd < 0)
            {
                selectionEnd = 0;
            }
            if (selectionEnd > length)
            {
                selectionEnd = length;
            }

            // 如果选择没有变化就不设置，比如：设置选择（SelectionStar == SelectionEnd == 文本长度）
            if ((selectionStart != _selectionStart) || (selectionEnd != _selectionEnd))
            {
                _selectionStart = selectionStart;
                _selectionEnd = selectionEnd;
            }
        }
        #endregion

        #region Edit
        /// <summary>
        /// Each edit method here only throws NotSupportedException; a segment that allows editing
        /// must override it.
        /// </summary>
        public virtual OperationResult SetText(ref string text)
        {
            throw new NotSupportedException();
        }

        public virtual OperationResult Insert(ref string text)
        {
            throw new NotSupportedException();
        }

        public virtual OperationResult Replace(ref string text)
        {
            throw new NotSupportedException();
        }

        public virtual OperationResult Remove()
        {
            throw new NotSupportedException();
        }

        public virtual void Clear()
        {
            throw new NotSupportedException();
        }
        #endregion

        #region ISnapable Members

        /// <summary>
        /// The package holds only the state kept in this class; the text comes from subclass
        /// members and is not captured.
        /// </summary>
        public virtual object Snap()
        {
            return new AbstractSegmentSnapPackage(this);
        }

        public virtual void Revert(object snapPackage)
        {
            // A null package, or a package of another type, leaves the segment unchanged.
            if (snapPackage == null)
            {
                return;
            }

            AbstractSegmentSnapPackage package = snapPackage as AbstractSegmentSnapPackage;
            if (package != null)
            {
                this._promptChar = package._promptChar;
                this._selectionEnd = package._selectionEnd;
                this._selectionStart = package._selectionStart;
                this._showPromptChar = package._showPromptChar;
                this._inheritPromptChar = package._inheritPromptChar;
                // Visible goes through its property, so PropertyChanged fires if visibility
                // changes, while the other fields are written directly and raise nothing. The
                // prompt character is restored even when InheritPromptChar is false.
                this.Visible = package._visible;
            }
        }

        protected internal class AbstractSegmentSnapPackage
        {
            public char _promptChar;
            public bool _showPromptChar;
            public int _selectionStart;
            public int _selectionEnd;
            public bool _inheritPromptChar;
            public bool _visible;

            public AbstractSegmentSnapPackage(AbstractSegment segment)
            {
                this._promptChar = segment._promptChar;
                this._showPromptChar = segment._showPromptChar;
                this._selectionStart = segment._selectionStart;
                this._selectionEnd = segment._selectionEnd;
                this._inheritPromptChar = segment._inheritPromptChar;
                this._visible = segment.Visible;
            }
        }

        #endregion

        #region PropertyChanged
        public event EventHandler<PropertyChangedEventArgs> PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with this segment as sender; in this class only the Visible
        /// setter, including its call from Revert, reaches it.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
