namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// The data manager of a worksheet bound to a data source of the grid. The grid binds its own
    /// sheets (SheetView.DataSource), so no kind of it is made here: each kind copies its binding.
    /// </summary>
    internal abstract class SpreadDataManagerBase : GrapeCity.Spreadsheet.Data.DataManager
    {
        protected SpreadDataManagerBase(Worksheet worksheet)
            : base(worksheet)
        {
        }

        /// <summary>Gives the target (the data manager of a copy of the sheet) this one's binding.</summary>
        internal abstract void CopyTo(SpreadDataManagerBase target);
    }
}
