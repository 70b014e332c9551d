/*
 * A date view whose drop-down picker is a date picker created for this view.
 */
namespace GrapeCity.Win.Views {
    using GrapeCity.Win.Spread.InputMan.CellType;

    internal class DateOnlyView : DateView {
        protected override DropDownPicker CreateDropDownPicker() {
            return new DateDropDownPicker(this);
        }
    }
}
