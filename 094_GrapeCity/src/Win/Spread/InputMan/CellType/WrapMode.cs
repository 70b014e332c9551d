namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// Specifies the behavior of which the text in the cell wraps when Multiline property is <see langword="true"/>.
    /// </summary>
    public enum WrapMode
    {
        /// <summary>The text is scrolled horizontally in editing. When the editing is completed, the text is displayed at the top left corner. This property corresponds to wordWrap=false of Spread4.</summary>
        NoWrap,
        /// <summary>Editing is done where the text are displayed at the top left corner of the editor and is scrolled vertically. When the editing is completed, the text is wrapped at whitespace and is displayed ignoring the size of the cell. This property corresponds to wordWrap=true, isIgnoreSpace=false of Spread4.</summary>
        WordWrap,
        /// <summary>Editing is done where the text are displayed at the top left corner of the editor and is scrolled vertically. When the editing is completed, the text is wrapped and is displayed ignoring the size of the cell. This property corresponds to wordWrap=true, isIgnoreSpace=true of Spread4.</summary>
        CharWrap
    }
}
