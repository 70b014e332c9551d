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
    internal class NumberNullAlternateText : NullAlternateText
    {
        /// <summary>
        /// Initializes a new instance of the NumberNullAlternateText class for the specified owner.
        /// </summary>
        /// <param name="owner">The <see cref="FieldsEditor" /> object that owns this <see cref="NumberNullAlternateText" />.</param>
        public NumberNullAlternateText(NumberEditor owner)
            : base(owner)
        {

        }

        internal NumberEditor Owner
        {
            get { return base.Owner as NumberEditor; }
        }
        /// <summary>
        /// Gets the text shown in <see cref="AlternateText" />.
        /// </summary>
        /// <value>The text shown in <see cref="AlternateText" />.</value>
        public override string DisplayText
        {
            get
            {
                if (this.NullFiller != null)
                {
                    // The number's sign state is passed in, so the placeholder follows the current
                    // sign.
                    return this.NullFiller.GetFillingText(this.Owner, this.Owner.SignState, this.Owner.Fields);
                }
                return base.DisplayText;
            }
        }
        /// <summary>
        /// Check whether the condition to be satisfied to show <see cref="NumberNullAlternateText" />.
        /// </summary>
        /// <returns>When the condition is satisfied, returns true, otherwise false.</returns>
        public override bool CheckCondition()
        {
            // A non-null value suppresses the placeholder even before the input-text check runs.
            if (this.Owner.Value.HasValue)
            {
                return false;
            }
            return base.CheckCondition();
        }

        protected override NullFiller CreateNullFiller(string text)
        {
            return NumberNullFiller.CreateNumberNullFiller(text);
        }
    }
}
