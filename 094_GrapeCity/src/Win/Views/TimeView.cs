/*
 * Time-of-day view built on the date view: it supplies a TimeEditor as inner editor, plus a time
 * drop-down and a time drop-down picker.
 */
namespace GrapeCity.Win.Views {
    using GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls;
    using GrapeCity.Win.Spread.InputMan.CellType;

    internal class TimeView : DateView {
        protected override Control CreateInnerEditor() {
            return new TimeEditor();
        }

        internal override DropDown CreateDropDown() {
            return new TimeDropDown();
        }

        protected override DropDownPicker CreateDropDownPicker() {
            return new TimeDropDownPicker(this);
        }
    }
}
