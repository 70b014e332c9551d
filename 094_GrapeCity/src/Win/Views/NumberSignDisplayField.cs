/*
 * Shows the sign of the editor's value as configurable text: PositivePattern for positive values,
 * NegativePattern for negative values, and nothing when there is no editor or no value. By default
 * the positive text is empty and the negative text is the thread culture's NegativeSign.
 */
using System.Threading;
using GrapeCity.Win.Spread.InputMan.CellType;

namespace GrapeCity.Win.Views
{
    internal class NumberSignDisplayField : NumberDisplayField
    {
        /// <summary>
        /// The default positive text is empty, so only negative values show a sign.
        /// </summary>
        public NumberSignDisplayField()
            : this(string.Empty, System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NegativeSign)
        {
        }

        private string _negativePattern = string.Empty;
        private string _positivePattern = string.Empty;

        public NumberSignDisplayField(string positivePattern, string negativePattern)
        {
            if (positivePattern == null)
                throw new System.ArgumentNullException("positivePattern");
            if (negativePattern == null)
                throw new System.ArgumentNullException("negativePattern");
            _positivePattern = positivePattern;
            _negativePattern = negativePattern;
        }

        public SignState SignState
        {
            get
            {
                // With no editor or a null value, the state is None and Text is empty, whatever
                // the editor reports.
                if (this.NumberEditor != null)
                {
                    if (this.NumberEditor.Value.HasValue)
                    {
                        return this.NumberEditor.SignState;
                    }
                }
                return SignState.None;
            }
        }

        public string NegativePattern
        {
            get
            {
                return _negativePattern;
            }
            set
            {
                if (value != _negativePattern)
                {
                    // The setters turn null into an empty string, whereas the constructor throws
                    // on null.
                    _negativePattern = (value == null) ? string.Empty : value;
                    PerformLayout();
                }
            }
        }

        public string PositivePattern
        {
            get
            {
                return _positivePattern;
            }
            set
            {
                if (value != _positivePattern)
                {
                    _positivePattern = (value == null) ? string.Empty : value;
                    PerformLayout();
                }
            }
        }

        public override string Text
        {
            get
            {
                switch (SignState)
                {
                    case SignState.None:
                        return string.Empty;
                    case SignState.Positive:
                        return PositivePattern;
                    case SignState.Negative:
                        return NegativePattern;
                    default:
                        return string.Empty;
                }
            }
        }

        internal override bool IsInputable
        {
            get
            {
                return false;
            }
        }
    }
}
