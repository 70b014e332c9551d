using GrapeCity.Framework.Resources;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Win.Text;

namespace GrapeCity.Win.Views
{
    /// <summary>
    /// AlternateText provides the feature to show diversified contents, with different condition.
    /// For example, show the content "Time of UTC" when offset is blank, and "Time of UTC +8Hr" when offset is 8Hr.
    /// </summary>
    /// <remarks>
    /// <para>The main content will be shown when there is value in <see cref="Field" />s, and AlternateText will be showed when value is null.</para>
    /// <para>AlternateText can be customized, you can modify its text and places to show.</para>
    /// </remarks>
    internal class NullAlternateText : AlternateText
    {
        private NullFiller _nullFiller;
        /// <summary>
        /// Initializes a new instance of the NullAlternateText class for the specified owner.
        /// </summary>
        /// <param name="owner">The <see cref="FieldsEditor" /> object that owns this <see cref="NullAlternateText" />.</param>
        public NullAlternateText(FieldsEditor owner)
            : base(owner)
        {

        }

        /// <summary>
        /// Gets the <see cref="NullFiller" /> object.
        /// </summary>
        protected NullFiller NullFiller
        {
            get { return this._nullFiller; }
        }

        /// <summary>
        /// Gets the text shown in <see cref="AlternateText" />.
        /// </summary>
        /// <value>The text shown in <see cref="AlternateText" />.</value>
        public override string DisplayText
        {
            get
            {
                // With a filler, the display text is built from the owner's fields, so it can
                // differ from Text.
                if (this.NullFiller != null)
                {
                    return this.NullFiller.GetFillingText(this.Owner, SignState.None, this.Owner.Fields);
                }
                return base.DisplayText;
            }
        }
        /// <summary>
        /// Check whether the condition to be satisfied to show <see cref="NullAlternateText" />.
        /// </summary>
        /// <returns>When the condition is satisfied, returns true, otherwise false.</returns>
        public override bool CheckCondition()
        {
            // Nothing is shown when Text is empty, even if the editor holds no input.
            if (string.IsNullOrEmpty(this.Text))
                return false;
            return this.Owner.HasInputText == false;
        }
        /// <summary>
        /// Try to set text value for alternate text.
        /// </summary>
        /// <param name="text">The text to set for <see cref="AlternateText" />.</param>
        /// <returns>If the <see cref="AlternateText" /> will provide tip with that text value, returns true, otherwise false.</returns>
        public override bool TrySetText(string text)
        {
            if (string.IsNullOrEmpty(text))
                return false;
            // Setting text equal to the placeholder clears the value instead of storing the
            // placeholder as input.
            if (text == this.DisplayText)
            {
                this.Owner.Segments.Clear();
                return true;
            }
            return false;
        }

        protected override void ProcessTextChanged(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                // The filler is rebuilt each time the text changes, and dropped when the text is
                // empty.
                this._nullFiller = null;
            }
            else
            {
                this._nullFiller = this.CreateNullFiller(text);
            }
            base.ProcessTextChanged(text);
        }

        protected virtual NullFiller CreateNullFiller(string text)
        {
            return NullFiller.CreateNullFiller(text);
        }
    }
}
