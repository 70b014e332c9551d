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
    internal class DateNullAlternateText : NullAlternateText
    {
        /// <summary>
        /// Initializes a new instance of the DateNullAlternateText class for the specified owner.
        /// </summary>
        /// <param name="owner">The <see cref="FieldsEditor" /> object that owns this <see cref="DateNullAlternateText" />.</param>
        public DateNullAlternateText(DateEditor owner)
            : base(owner)
        {

        }

        public override bool CheckCondition()
        {
            // A date value that is set suppresses the placeholder.
            if (((DateEditor)this.Owner).Value.HasValue)
            {
                return false;
            }
            return base.CheckCondition();
        }
    }
}
