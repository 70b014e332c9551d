/*
 * Defines the tokens that a TokenizedMask splits its mask into: prompt tokens, which hold one user
 * symbol checked by a match delegate from the owner mask, and literal tokens, which accept only
 * their own fixed text. Each token reads the culture and prompt presenter from its owner mask.
 * Prompt tokens support an edit transaction: BeginEdit copies the committed value into a proposed
 * value, writes during the edit go to the proposed value, EndEdit commits it and CancelEdit
 * discards it. TokenizedMask.ProcessTextChange wraps its changes to all tokens in this
 * transaction.
 */
using System;
using System.Globalization;

namespace C1.WPF.SpreadSheet
{
    internal abstract class MaskToken
    {
        private readonly string _originalSymbol;
        private readonly TokenizedMask _ownerMask;

        /// <summary>
        /// Edit depth. BeginEdit only raises it from 0 to 1, so it never exceeds 1 and a single
        /// EndEdit finishes the edit.
        /// </summary>
        int _editCounter = 0;

        public abstract bool IsLiteral { get; }

        public MaskToken(TokenizedMask ownerMask, string symbol)
        {
            _ownerMask = ownerMask;
            _originalSymbol = symbol;
        }

        public abstract bool MatchSymbol(string symbol);

        public TokenizedMask OwnerMask
        {
            get
            {
                return _ownerMask;
            }
        }

        public string OriginalSymbol
        {
            get
            {
                return _originalSymbol;
            }
        }

        public abstract string OutputSymbol
        {
            get;
        }

        protected CultureInfo Culture
        {
            get
            {
                return OwnerMask.Culture;
            }
        }

        internal void BeginEdit()
        {
            // A repeated BeginEdit during an edit is ignored, so it cannot overwrite the pending
            // proposed value with the committed one.
            if(_editCounter == 0)
            {
                ++_editCounter;
                BeginEditInternal();
            }
        }
        internal void EndEdit()
        {
            if(_editCounter > 0)
            {
                --_editCounter;
                if(_editCounter == 0)
                    EndEditInternal();
            }
        }
        internal void CancelEdit()
        {
            if(_editCounter > 0)
            {
                // Cancelling drops the whole edit at once and notifies the subclass only once.
                _editCounter = 0;
                CancelEditInternal();
            }
        }
        internal bool IsEdit
        {
            get
            {
                return _editCounter > 0;
            }
        }

        protected virtual void BeginEditInternal()
        {
        }
        protected virtual void EndEditInternal()
        {
        }
        protected virtual void CancelEditInternal()
        {
        }
    }


    internal class PromptToken : MaskToken
    {
        private bool? _isUppercase;
        private readonly Func<string, bool> _matchDelegate;
        /// <summary>
        /// Committed value; null means the prompt is empty.
        /// </summary>
        private string _value = null;
        /// <summary>
        /// Pending value, used only while IsEdit is true.
        /// </summary>
        private string _proposedValue = null;

        public PromptToken(TokenizedMask ownerMask, string symbol, bool? isUppercase) :
            base(ownerMask, symbol)
        {
            _isUppercase = isUppercase;
            _matchDelegate = ownerMask.GetMatchPromptDelegate(symbol);
        }

        public override bool IsLiteral
        {
            get
            {
                return false;
            }
        }

        public bool? IsUppercase
        {
            get
            {
                return _isUppercase;
            }
        }

        public string Value
        {
            get
            {
                string value = IsEdit ? _proposedValue : _value;
                // An empty prompt reads back as the owner's PromptPresenter (for example "_"), so
                // callers must use IsEmpty, not Value, to test for a blank.
                return string.IsNullOrEmpty(value) ? OwnerMask.PromptPresenter : value;
            }
            set
            {
                // Entering the presenter symbol or a space clears the prompt instead of storing
                // it.
                string newValue = OwnerMask.IsResetSymbol(value) ? null : value;

                bool? isUppercase = IsUppercase;
                // Case is forced only when a value exists and a case marker applied, e.g. after
                // ">" an entered "a" is stored as "A" using the mask culture.
                if(! ( newValue == null ||
                        isUppercase == null ))
                    newValue = isUppercase.Value ? newValue.ToUpper(Culture) :
                                                newValue.ToLower(Culture);

                // During an edit, writes only touch the proposed value, so CancelEdit can undo
                // them.
                if(IsEdit)
                    _proposedValue = newValue;
                else
                    _value = newValue;
            }
        }

        public override string OutputSymbol
        {
            get
            {
                return Value;
            }
        }

        public bool IsEmpty
        {
            get
            {
                return ( string.IsNullOrEmpty(IsEdit ? _proposedValue : _value) );
            }
        }

        protected Func<string, bool> MatchDelegate
        {
            get
            {
                return _matchDelegate;
            }
        }

        protected string ProposedValue
        {
            get
            {
                return _proposedValue;
            }
        }

        public void ClearValue()
        {
            Value = null;
        }

        public override bool MatchSymbol(string symbol)
        {
            // Reset symbols always match, so any prompt can be blanked even when its delegate
            // would reject the symbol.
            return this.OwnerMask.IsResetSymbol(symbol) || MatchDelegate(symbol);
        }

        protected override void BeginEditInternal()
        {
            base.BeginEditInternal();
            // The edit starts from the committed value, so untouched prompts keep their content on
            // EndEdit.
            _proposedValue = _value;
        }

        protected override void EndEditInternal()
        {
            base.EndEditInternal();
            _value = _proposedValue;
        }

        protected override void CancelEditInternal()
        {
            base.CancelEditInternal();
            // _value is left intact, so after cancelling, reads fall back to the committed
            // content.
            _proposedValue = null;
        }
    }

    internal class LiteralToken : MaskToken
    {
        public LiteralToken(TokenizedMask ownerMask, string symbol) :
            base(ownerMask, symbol)
        {
        }

        public override bool IsLiteral
        {
            get
            {
                return true;
            }
        }

        public override string OutputSymbol
        {
            get
            {
                return OriginalSymbol;
            }
        }

        public override bool MatchSymbol(string symbol)
        {
            // The symbol must equal the literal exactly; culture-specific text such as separators
            // was already substituted before the token was created.
            return (symbol == OutputSymbol);
        }
    }
}
