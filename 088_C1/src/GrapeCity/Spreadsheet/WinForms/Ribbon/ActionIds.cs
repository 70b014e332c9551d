namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
    /// <summary>
    /// Names of the ribbon's sort and filter items (the items are named after them). 154's internal
    /// GrapeCity.Spreadsheet.Actions enum takes the name of the namespace RibbonBar.13 once used for them.
    /// </summary>
    internal enum ActionIds { SortFilter, SortAtoZ, SortZtoA, CustomSort }
}
