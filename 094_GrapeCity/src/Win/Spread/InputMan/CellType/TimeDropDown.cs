/*
 * Pins DropDownType to Picker: the getter always returns Picker and assignments are ignored. The
 * property is hidden from browsing and serialization.
 */
using System.ComponentModel;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    internal class TimeDropDown : DateTimeDropDown
    {
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DefaultValue(DateDropDownType.Picker)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new DateDropDownType DropDownType { get => DateDropDownType.Picker; set { } }
        /// <summary>
        /// Returning false keeps designers from writing a DropDownType value.
        /// </summary>
        internal override bool ShouldSerializeDropDownType()
        {
            return false;
        }
        internal override void ResetDropDownType()
        {
        }
    }
}
