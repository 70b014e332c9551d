using GrapeCity.Win.Spread.InputMan.CellType;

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
    internal class MaskedComboNullAlternateText : NullAlternateText
    {
        /// <summary>
        /// Initializes a new instance of the MaskedComboBoxNullAlternateText class for the specified owner.
        /// </summary>
        /// <param name="owner">The <see cref="FieldsEditor" /> object that owns this <see cref="NullAlternateText" />.</param>
        public MaskedComboNullAlternateText(MaskedComboBoxEditor owner)
            : base(owner)
        {

        }

        internal MaskedComboBoxEditor Owner
        {
            get { return base.Owner as MaskedComboBoxEditor; }
        }

        public override bool CheckCondition()
        {
            // No placeholder is shown when the combo is not editable or shows only an image.
            if (!this.Owner.Editable || this.Owner.TextBoxStyle == TextBoxStyle.ImageOnly)
            {
                return false;
            }
            return base.CheckCondition();
        }
    }
}
