/*
 * Two alternate texts for special values: one a time span editor shows when its fetched value is
 * exactly zero, and one a date editor shows when its display fields panel reports an empty era.
 * Each rebuilds its filler from the text whenever the text changes and draws through that filler.
 * Each falls back to the base text when its text is empty.
 */
namespace GrapeCity.Win.Views
{
    using System;
    using GrapeCity.Win.Spread.InputMan.CellType;

    internal class TimeSpanZeroDisplayAlternateText : DisplayAlternateText
    {
        #region Fields

        /// <summary>
        /// Null while the text is empty, which makes DisplayText use the base text.
        /// </summary>
        private NullFiller _nullFiller;

        #endregion Fields

        #region Constructors

        public TimeSpanZeroDisplayAlternateText(TimeSpanEditor owner)
            : base(owner)
        {
        }

        #endregion Constructors

        #region Properties

        internal new TimeSpanEditor Owner
        {
            get { return base.Owner as TimeSpanEditor; }
        }

        public override string DisplayText
        {
            get
            {
                if (_nullFiller != null)
                {
                    // The time span editor's sign state and DisplayFields drive the filling text.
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

            // The value is fetched from the editor on each check; null does not count as zero. A
            // fetched 00:00:00 shows the text, while null or 00:00:01 does not.
            TimeSpan? value = Owner.FetchValue();
            return value != null && value.Value == TimeSpan.Zero;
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
                _nullFiller = NullFiller.CreateNullFiller(text);
            }

            base.ProcessTextChanged(text);
        }
        #endregion Protected Methods
    }

    internal class DateEmptyEraDisplayAlternateText : DisplayAlternateText
    {
        #region Fields

        /// <summary>
        /// Era filler built from the text; null when the text is empty.
        /// </summary>
        private EmptyEraFiller _emptyEraFiller;

        #endregion Fields

        #region Constructors

        public DateEmptyEraDisplayAlternateText(DateEditor owner)
            : base(owner)
        {
        }

        #endregion Constructors

        #region Properties

        internal new DateEditor Owner
        {
            get { return base.Owner as DateEditor; }
        }

        public override string DisplayText
        {
            get
            {
                if (_emptyEraFiller != null)
                {
                    // Unlike the zero and null fillers, no sign state is passed here.
                    return _emptyEraFiller.GetFillingText(this.Owner, this.Owner.DisplayFields);
                }
                else
                {
                    return base.DisplayText;
                }
            }
        }

        #endregion Properties

        #region Protected Methods

        protected override void ProcessTextChanged(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                _emptyEraFiller = null;
            }
            else
            {
                _emptyEraFiller = EmptyEraFiller.CreateEmptyEraFiller(text);
            }

            base.ProcessTextChanged(text);
        }
        #endregion Protected Methods

        #region Public Methods

        public sealed override bool CheckCondition()
        {
            if (string.IsNullOrEmpty(this.Text) == true)
            {
                return false;
            }

            // Once the text is set, visibility follows the display fields panel's empty-era flag
            // alone.
            return Owner.DisplayFieldsPanel.IsEmptyEra;
        }

        #endregion Public Methods
    }
}
