namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>An editing control whose shortcut keys the cell type sets.</summary>
    internal interface IShortcutControl
    {
        GcShortcut Shortcut { get; }
    }
}
