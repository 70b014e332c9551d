/*
 * Toolbar commands: clipboard, undo and redo, image, alignment, bullets, indentation, font styles
 * and file load or save. None is 19, so default(ToolStripButtonAction) is Copy.
 */
namespace GrapeCity.Win.Spread.InputMan.CellType
{
    internal enum ToolStripButtonAction
    {
        Copy,
        Paste,
        Cut,
        Delete,
        Undo,
        Redo,
        InsertImage,
        AlignmentLeft,
        AlignmentCenter,
        AlignmentRight,
        Bullet,
        IndentIncrease,
        IndentDecrease,
        Bold,
        Italic,
        Underline,
        Strikeout,
        LoadFile,
        SaveFile,
        None,
    }
}
