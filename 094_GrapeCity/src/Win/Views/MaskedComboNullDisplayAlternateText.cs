namespace GrapeCity.Win.Views
{
    using GrapeCity.Win.Spread.InputMan.CellType;

    internal class MaskedComboNullDisplayAlternateText : NullDisplayAlternateText
    {
        public MaskedComboNullDisplayAlternateText(MaskedComboBoxEditor owner)
            : base(owner)
        {
        }

        internal new MaskedComboBoxEditor Owner
        {
            get { return base.Owner as MaskedComboBoxEditor; }
        }

        public override bool CheckCondition()
        {
            // Never shown in a combo that is not editable or that shows only an image.
            if (this.Owner.Editable == false || this.Owner.TextBoxStyle == Win.Spread.InputMan.CellType.TextBoxStyle.ImageOnly)
                return false;

            return base.CheckCondition();
        }
    }
}
