/*
 * Holds the state of one edit operation: the text and selection from before it, the accumulated
 * OperationResult, and flags for transaction use, text-changing notification and whether the
 * operation may be canceled. The delete actions OR their results into OperationResult, so one
 * context gathers results across several steps. Clone gives a shallow member-wise copy.
 */
using System;
using System.Text;
using System.Security.Permissions;

namespace GrapeCity.Win.Text
{
    /// <summary>
    /// 操作上下文
    /// </summary>
    [Serializable]
    internal class OperationContext : ICloneable
    {
        /// <summary>
        /// Keeps the defaults: empty original text, CharPosition.Empty for both selection ends,
        /// transaction and notification off, and canceling allowed.
        /// </summary>
        internal OperationContext()
        {}

        internal OperationContext(string originalText, 
            CharPosition originalSelectionStart, CharPosition originalSelectionEnd,
            bool useTransaction, bool notifyTextChanging,
            bool canCancel)
        {
            _originalText = originalText;
            _originalSelectionStart = originalSelectionStart;
            _originalSelectionEnd = originalSelectionEnd;
            _useTransaction = useTransaction;
            _notifyTextChanging = notifyTextChanging;
            _canCanceled = canCancel;
        }

        private string _originalText = string.Empty;
        /// <summary>
        /// 操作之前的源文本
        /// </summary>
        public string OriginalText
        {
            get { return _originalText; }
            set { _originalText = value; }
        }

        private CharPosition _originalSelectionStart = CharPosition.Empty;
        /// <summary>
        /// 操作之前的选择起始
        /// </summary>
        public CharPosition OriginalSelectionStart
        {
            get { return _originalSelectionStart; }
            set { _originalSelectionStart = value; }
        }

        private CharPosition _originalSelectionEnd = CharPosition.Empty;
        /// <summary>
        /// 操作之前的选择结束
        /// </summary>
        public CharPosition OriginalSelectionEnd
        {
            get { return _originalSelectionEnd; }
            set { _originalSelectionEnd = value; }
        }

        private OperationResult _operationResult;
        /// <summary>
        /// 获取操作结果
        /// </summary>
        /// <value>操作结果</value>
        public OperationResult OperationResult
        {
            get { return _operationResult; }
            set { _operationResult = value; }
        }

        private bool _useTransaction;
        public bool UseTransaction
        {
            get { return _useTransaction; }
        }

        private bool _notifyTextChanging;
        public bool NotifyTextChanging
        {
            get { return _notifyTextChanging; }
        }

        private bool _canceled = false;
        /// <summary>
        /// Fixed at construction; when it is false, setting Canceled to true throws.
        /// </summary>
        private bool _canCanceled = true;

        public bool CanCanceled
        {
            get { return _canCanceled; }
        }

        public bool Canceled
        {
            get { return _canceled; }
            set 
            {
                // Only setting true is blocked when canceling is not allowed; setting false always
                // succeeds. The exception message comes from the SR resource key.
                if (!CanCanceled && value)
                    throw new ArgumentException(SR.GetString("OperationContext.Canceled"));

                _canceled = value;
            }
        }
        
        #region ICloneable 成员

        public object Clone()
        {
            // Fields are copied as they are, so any reference-typed members are shared with the
            // clone, not duplicated.
            return this.MemberwiseClone();
        }

        #endregion
    }
}
