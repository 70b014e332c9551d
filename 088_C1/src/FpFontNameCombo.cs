namespace GrapeCity.Spreadsheet.Win.Controls
{
    /// <summary>
    /// The font name box of the theme fonts dialogs: the input library's font picker (its Text, SelectedFontFamily and
    /// SelectedFontFamilyChanged are what the dialogs use), under the name the dialogs give it.
    /// </summary>
    internal class FpFontNameCombo : global::FontPickerControl
    {
    }
}
