/*
 * Base class for alternate texts that a fields editor shows in place of its normal display while a
 * condition holds. Setting Text calls ProcessTextChanged. Subclasses use it to rebuild their
 * fillers, and it then asks the owner's manager to re-pick the shown text and update the holder's
 * visibility. The owner is refreshed after each change, and an unset ForeColor falls back to the
 * owner's.
 */
namespace GrapeCity.Win.Views
{
	using System;
    using System.Text;
    using System.Drawing;

    internal abstract class DisplayAlternateText : AbstractAlternateText
    {
        #region Fields

        private FieldsEditor _owner;

        #endregion Fields

        #region Constructors

        public DisplayAlternateText(FieldsEditor owner)
        {
            if (owner == null)
            {
                throw new ArgumentNullException("owner");
            }

            _owner = owner;
        }

        #endregion Constructors

        #region Properties

        internal FieldsEditor Owner
        {
            get { return _owner; }
        }

        public DisplayAlternateTextManager Manager
        {
            get { return _owner.DisplayAlternateTextManager; }
        }

        #endregion Properties

        #region Public Methods

        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                // Null is stored as an empty string, so setting null and then empty counts as no
                // change.
                if (value == null)
                {
                    value = string.Empty;
                }
                if (base.Text != value)
                {
                    string oldValue = base.Text;
                    // An exception from storing or processing the new text restores the old text
                    // and reprocesses it so fillers and the holder match it again. It then
                    // surfaces as a FormatException naming the rejected value, without the inner
                    // exception. The finally block refreshes the owner in both cases.
                    try
                    {
                        base.Text = value;
                        this.ProcessTextChanged(value);
                    }
                    catch
                    {
                        base.Text = oldValue;
                        this.ProcessTextChanged(oldValue);
                        throw new FormatException(SR.GetString("FormatException.ValueIsNotValid", "Text", value));
                    }
                    finally
                    {
                        this.Owner.Refresh();
                    }
                }
            }
        }

        public override Color ForeColor
        {
            get
            {
                // Color.Empty marks an unset colour, so the owner's ForeColor is used until one is
                // assigned here.
                if (base.ForeColor == Color.Empty)
                {
                    return this.Owner.ForeColor;
                }
                else
                {
                    return base.ForeColor;
                }
            }
            set
            {
                if (base.ForeColor != value)
                {
                    base.ForeColor = value;

                    // Repaint only when this instance is the alternate text currently shown; a
                    // colour change on one that is not displayed has no visible effect.
                    if (this.Manager.AlternateTextHolder.IsShowAlternateText && this.Manager.CurrentAlternateText == this)
                    {
                        this.Owner.Refresh();
                    }
                }
            }
        }

        protected virtual void ProcessTextChanged(string text)
        {
            this.Manager.CheckConditionToShowAlternateText();

            if (this.Owner.IsEditing == false)
            {
                if (this.Manager.AlternateTextHolder.IsEmpty == false)
                {
                    this.Manager.AlternateTextHolder.Show();
                }
                else
                {
                    this.Manager.AlternateTextHolder.Hide();
                }
            }
        }

        #endregion Public Methods
    }
}
