using System.Linq;

namespace FarPoint.Win.Spread
{
    /// <summary>How a cell's note shows: when the pointer rests on the cell, or all the time.</summary>
    public enum NoteStyle { PopupNote, StickyNote, PopupStickyNote }

    public partial class SheetView
    {
        internal sealed partial class CellData
        {
            public NoteStyle NoteStyle;
        }

        public string GetNote(int row, int column)
        {
            CheckCell(row, column);
            return Find(row, column)?.Note;
        }

        public NoteStyle GetNoteStyle(int row, int column) => Find(row, column)?.NoteStyle ?? NoteStyle.PopupNote;

        /// <summary>The zoom the note's shape is drawn at: the sheet's.</summary>
        public float GetNoteZoomFactor(DrawingSpace.Internal.StickyNoteCommentBase note) => ZoomFactor;

        /// <summary>Shows every note of the sheet all the time (sticky), or only on pointing (popup).</summary>
        public void ShowNotes(bool show)
        {
            foreach (CellData data in cells.Values.Where(d => d.Note != null))
                data.NoteStyle = show ? NoteStyle.StickyNote : NoteStyle.PopupNote;
            Parent?.Invalidate();
        }
    }

    public partial class Cell
    {
        public NoteStyle NoteStyle
        {
            get { return sheet.Find(Row, Column)?.NoteStyle ?? NoteStyle.PopupNote; }
            set { sheet.Get(Row, Column).NoteStyle = value; sheet.Parent?.Invalidate(); }
        }
    }
}
