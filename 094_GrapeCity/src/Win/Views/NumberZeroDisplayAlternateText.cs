/*
 * Alternate text a number editor shows when its value is exactly zero. It draws through a number
 * filler rebuilt from the text on each change, and both its condition and its text processing are
 * sealed.
 */
namespace GrapeCity.Win.Views
{
    using GrapeCity.Win.Spread.InputMan.CellType;

    internal class NumberZeroDisplayAlternateText : DisplayAlternateText
    {
        #region Fields

        /// <summary>
        /// Null when the text is empty, which makes DisplayText fall back to the base text.
        /// </summary>
        private NumberNullFiller _nullFiller;

        #endregion Fields

        #region Constructors

        public NumberZeroDisplayAlternateText(NumberEditor owner)
            : base(owner)
        {
        }

        #endregion Constructors

        #region Properties

        internal new NumberEditor Owner
        {
            get { return base.Owner as NumberEditor; }
        }

        public override string DisplayText
        {
            get
            {
                if (_nullFiller != null)
                {
                    return _nullFiller.GetFillingText(this.Owner, this.Owner.SignState, this.Owner.DisplayFields);
                }
                else
                {
                    return base.DisplayText;
                }
            }
        }

        #endregion Properties

        #region Public Methods

        public sealed override bool CheckCondition()
        {
            if (string.IsNullOrEmpty(this.Text) == true)
            {
                return false;
            }

            // A null value does not count as zero: Value 0 shows the text, while Value 3 or null
            // does not.
            if (this.Owner.Value != null)
                return this.Owner.Value.Value == 0;

            return false;
        }
        #endregion Public Methods

        #region Protected Methods

        protected sealed override void ProcessTextChanged(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                _nullFiller = null;
            }
            else
            {
                _nullFiller = NumberNullFiller.CreateNumberNullFiller(text);
            }

            base.ProcessTextChanged(text);
        }
        #endregion Protected Methods
    }
}
