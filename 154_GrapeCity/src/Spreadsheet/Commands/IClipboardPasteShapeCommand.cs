using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>
    /// The shape part of a paste: the commands that paste cells and shapes keep the pasted shapes (and
    /// their names, within a named container) for undo.
    /// </summary>
    internal interface IClipboardPasteShapeCommand
    {
        string ShapeContainerName { get; set; }
        string[] PastedShapeNames { get; set; }
        DrawingObject[] PastedShapes { get; set; }
        void SaveUndoState(int row, int column);
        void ResetUndoState(bool fireEvent);
    }
}
