namespace FarPoint.Win.Spread.CellType
{
    /// <summary>The settings control of a plug-in cell type: it edits a cell type and hands it back.</summary>
    public interface IPluginCellTypeSettingControl
    {
        BaseCellType CellType { get; }
    }
}
