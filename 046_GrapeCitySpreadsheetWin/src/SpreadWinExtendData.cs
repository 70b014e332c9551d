namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// The grid's own data of a style (its editor and renderer cell types), made by the factory's
    /// CreateExtendData. The grid keeps its cells' types itself, so no kind of it is made here.
    /// </summary>
    internal abstract class SpreadWinExtendData
    {
        /// <summary>Sets the editor and the renderer.</summary>
        internal abstract void UpdateEditorRenderer(object editor, object renderer);

        /// <summary>Sets the editor and the renderer from a number format's cell type.</summary>
        internal abstract void UpdateFromFormatter(object cellType);
    }
}
