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
    internal class TimeSpanNullAlternateText : NullAlternateText
    {
        /// <summary>
        /// Initializes a new instance of the TimeSpanNullAlternateText class for the specified owner.
        /// </summary>
        /// <param name="owner">The <see cref="FieldsEditor" /> object that owns this <see cref="TimeSpanNullAlternateText" />.</param>
        public TimeSpanNullAlternateText(TimeSpanEditor owner)
            : base(owner)
        {

        }

        internal TimeSpanEditor Owner
        {
            get { return base.Owner as TimeSpanEditor; }
        }

        public override string DisplayText
        {
            get
            {
                if (this.NullFiller != null)
                {
                    return this.NullFiller.GetFillingText(this.Owner, this.Owner.SignState, this.Owner.Fields);
                }
                return base.DisplayText;
            }
        }
        /// <summary>
        /// Check whether the condition to be satisfied to show <see cref="TimeSpanNullAlternateText" />.
        /// </summary>
        /// <returns>When the condition is satisfied, returns true, otherwise false.</returns>
        public override bool CheckCondition()
        {
            return base.CheckCondition();
        }

        public override bool TrySetText(string text)
        {
            if (string.IsNullOrEmpty(text))
                return false;
            if (this.NullFiller == null)
            {
                if (text == this.DisplayText)
                {
                    this.Owner.Segments.Clear();
                    return true;
                }
            }
            else
            {
                // With a filler, the placeholder text differs by sign. Matching either form clears
                // the value and applies that sign, positive first.
                if (text == this.NullFiller.GetFillingText(this.Owner, SignState.Positive, this.Owner.Fields))
                {
                    this.Owner.Segments.Clear();
                    this.Owner.Segments.AssignSignState(SignState.Positive);
                    return true;
                }
                if (text == this.NullFiller.GetFillingText(this.Owner, SignState.Negative, this.Owner.Fields))
                {
                    this.Owner.Segments.Clear();
                    this.Owner.Segments.AssignSignState(SignState.Negative);
                    return true;
                }
            }
            return false;
        }
    }
}
