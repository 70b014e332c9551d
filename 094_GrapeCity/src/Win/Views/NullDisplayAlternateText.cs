/*
 * Alternate text for an editor with no input. Its condition holds when its own text is set and the
 * owner has no input text, and it draws through a NullFiller rebuilt from the text on each change.
 * The number, time span and date subclasses also require a null Value, and they fill against
 * DisplayFields with the editor's sign state (none for dates). Only the number variant swaps in a
 * number-specific filler.
 */
namespace GrapeCity.Win.Views
{
    using GrapeCity.Win.Spread.InputMan.CellType;

    internal class NullDisplayAlternateText : DisplayAlternateText
    {
        #region Fields

        /// <summary>
        /// Null whenever the text is null or empty; DisplayText then falls back to the base text.
        /// </summary>
        private NullFiller _nullFiller;

        #endregion Fields

        #region Constructors

        public NullDisplayAlternateText(FieldsEditor owner)
            : base(owner)
        {
        }

        #endregion Constructors

        #region Properties

        public override string DisplayText
        {
            get
            {
                if (this.NullFiller != null)
                {
                    // The base variant fills against Fields with no sign, while the subclasses use
                    // DisplayFields.
                    return this.NullFiller.GetFillingText(this.Owner, SignState.None, this.Owner.Fields);
                }
                else
                {
                    return base.DisplayText;
                }
            }
        }

        protected NullFiller NullFiller
        {
            get { return _nullFiller; }
        }

        #endregion Properties

        #region Public Methods

        public override bool CheckCondition()
        {
            // An empty alternate text never shows, whatever the editor holds.
            if (string.IsNullOrEmpty(this.Text) == true)
            {
                return false;
            }
            return !this.Owner.HasInputText;
        }

        #endregion Public Methods

        #region Protected Methods

        protected override void ProcessTextChanged(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                // The filler is replaced before base processing, so the manager's re-evaluation
                // and the later repaint already see the new filler.
                _nullFiller = null;
            }
            else
            {
                _nullFiller = CreateNullFiller(text);
            }

            base.ProcessTextChanged(text);
        }

        /// <summary>
        /// Overridable factory: the number variant replaces it with a number filler, and the time
        /// span and date variants keep this one.
        /// </summary>
        protected virtual NullFiller CreateNullFiller(string text)
        {
            return NullFiller.CreateNullFiller(text);
        }

        #endregion Protected Methods
    }

    internal class NumberNullDisplayAlternateText : NullDisplayAlternateText
    {
        public NumberNullDisplayAlternateText(NumberEditor owner)
            : base(owner)
        {
        }

        internal new NumberEditor Owner
        {
            get { return base.Owner as NumberEditor; }
        }

        public override string DisplayText
        {
            get
            {
                if (this.NullFiller != null)
                {
                    // Passes the editor's current sign state, unlike the base variant, which
                    // passes SignState.None.
                    return this.NullFiller.GetFillingText(this.Owner, this.Owner.SignState, this.Owner.DisplayFields);
                }
                else
                {
                    return base.DisplayText;
                }
            }
        }

        public override bool CheckCondition()
        {
            // A non-null Value rules the null text out before the base input-text check runs.
            if (Owner.Value != null)
                return false;

            return base.CheckCondition();
        }

        protected override NullFiller CreateNullFiller(string text)
        {
            return NumberNullFiller.CreateNumberNullFiller(text);
        }
    }

    internal class TimeSpanNullDisplayAlternateText : NullDisplayAlternateText
    {
        public TimeSpanNullDisplayAlternateText(TimeSpanEditor owner)
            : base(owner)
        {
        }

        internal new TimeSpanEditor Owner
        {
            get { return base.Owner as TimeSpanEditor; }
        }

        public override string DisplayText
        {
            get
            {
                if (this.NullFiller != null)
                {
                    return this.NullFiller.GetFillingText(this.Owner, Owner.SignState, this.Owner.DisplayFields);
                }
                else
                {
                    return base.DisplayText;
                }
            }
        }

        public override bool CheckCondition()
        {
            // Same rule as the number variant: any held value rules out the null text.
            if (Owner.Value != null)
                return false;

            return base.CheckCondition();
        }
    }

    internal class DateNullDisplayAlternateText : NullDisplayAlternateText
    {
        public DateNullDisplayAlternateText(DateEditor owner)
            : base(owner)
        {
        }

        internal new DateEditor Owner
        {
            get { return base.Owner as DateEditor; }
        }

        public override string DisplayText
        {
            get
            {
                if (this.NullFiller != null)
                {
                    return this.NullFiller.GetFillingText(this.Owner, Win.Spread.InputMan.CellType.SignState.None, this.Owner.DisplayFields);
                }
                else
                {
                    return base.DisplayText;
                }
            }
        }

        public override bool CheckCondition()
        {
            // Any held date value rules out the null text before the base check.
            if (Owner.Value != null)
                return false;

            return base.CheckCondition();
        }
    }
}
