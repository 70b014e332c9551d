using System;
using System.Collections.Generic;
using GrapeCity.Spreadsheet;
using FarPoint.Win.Spread.UndoRedo;

namespace FarPoint.Win.Spread
{
    using CellRange = FarPoint.Win.Spread.Model.CellRange;
    using Font = System.Drawing.Font;
    using FontStyle = System.Drawing.FontStyle;

    public partial class SpreadView
    {
        /// <summary>The grid's ready-made commands that the ribbon's buttons run by name.</summary>
        public static class BuiltInAction
        {
            public enum Actions
            {
                InsertComment,
                CellNoteAdd,
                InsertHyperlink,
                DeleteSheet,
                HideSheet,
                AutoFitColumn,
                AutoFitRow,
                ZoomSelection
            }

            /// <summary>
            /// The grid's action for a command: deleting or hiding the active sheet, fitting the
            /// selected columns to their text (all undoable). The grid has no notes, hyperlink,
            /// row-fitting or zoom commands: null for those.
            /// </summary>
            public static Action CreateAction(Actions action, object parameter)
            {
                switch (action)
                {
                    case Actions.DeleteSheet:
                        return new DeleteSheetAction();
                    case Actions.HideSheet:
                        return new HideSheetAction();
                    case Actions.AutoFitColumn:
                        return new AutoFitColumnAction();
                    default:
                        return null;
                }
            }

            /// <summary>
            /// Formats the selected cells (the active cell without a selection) straight on the
            /// sheet, with no undo: with increase given, each cell's font grows (true) or shrinks
            /// (false) by the format's font size; else the font parts the format sets (name, size,
            /// bold, italic, underline, strikethrough) replace the cell's.
            /// </summary>
            public static void ApplyStyleFormatLegacy(SheetView sheet, ref StyleFormat styleFormat, bool? increase)
            {
                GrapeCity.Spreadsheet.Font format = styleFormat.Font;
                if (sheet == null || format.IsEmpty())
                    return;
                foreach (CellRange range in Targets(sheet))
                {
                    for (int r = range.Row; r < range.Row + range.RowCount; r++)
                    {
                        for (int c = range.Column; c < range.Column + range.ColumnCount; c++)
                        {
                            Cell cell = sheet.Cells[r, c];
                            Font old = cell.Font;
                            if (increase.HasValue)
                            {
                                float size = (float)Math.Max(1d, old.SizeInPoints + (increase.Value ? format.Size : -format.Size));
                                cell.Font = new Font(old.FontFamily, size, old.Style);
                                continue;
                            }
                            FontStyle style = old.Style;
                            style = Apply(style, FontStyle.Bold, format, FontAttributes.Bold, format.Bold);
                            style = Apply(style, FontStyle.Italic, format, FontAttributes.Italic, format.Italic);
                            style = Apply(style, FontStyle.Strikeout, format, FontAttributes.Strikethrough, format.Strikethrough);
                            style = Apply(style, FontStyle.Underline, format, FontAttributes.Underline, format.Underline != UnderlineStyle.None);
                            string name = format.IsSet(FontAttributes.Name) && !string.IsNullOrEmpty(format.Name) ? format.Name : old.Name;
                            float points = format.IsSet(FontAttributes.Size) && format.Size > 0 ? (float)format.Size : old.SizeInPoints;
                            cell.Font = new Font(name, points, style);
                        }
                    }
                }
            }

            private static FontStyle Apply(FontStyle style, FontStyle bit, GrapeCity.Spreadsheet.Font format, FontAttributes attribute, bool on)
            {
                if (!format.IsSet(attribute))
                    return style;
                return on ? style | bit : style & ~bit;
            }

            /// <summary>The selected blocks (whole rows and columns cut to the sheet), or the active cell.</summary>
            private static IEnumerable<CellRange> Targets(SheetView sheet)
            {
                CellRange[] selections = sheet.GetSelections();
                if (selections.Length == 0)
                {
                    yield return new CellRange(sheet.ActiveRowIndex, sheet.ActiveColumnIndex, 1, 1);
                    yield break;
                }
                foreach (CellRange s in selections)
                {
                    int row = Math.Max(0, s.Row), column = Math.Max(0, s.Column);
                    int rows = s.Row < 0 ? sheet.RowCount : Math.Min(s.RowCount, sheet.RowCount - row);
                    int columns = s.Column < 0 ? sheet.ColumnCount : Math.Min(s.ColumnCount, sheet.ColumnCount - column);
                    yield return new CellRange(row, column, rows, columns);
                }
            }

            /// <summary>Removes the active sheet (a grid keeps its last sheet); undo puts it back in its place.</summary>
            private sealed class DeleteSheetAction : UndoAction
            {
                private RalraNo owner;
                private SheetView sheet;
                private int index;

                public override void PerformAction(object sender)
                {
                    owner = (sender as SpreadView)?.Owner;
                    if (owner == null || owner.Sheets.Count < 2)
                        return;
                    owner.StopCellEditing();
                    index = owner.ActiveSheetIndex;
                    sheet = owner.Sheets[index];
                    owner.Sheets.RemoveAt(index);
                }

                public override bool Undo(object sender)
                {
                    if (sheet == null)
                        return false;
                    owner.Sheets.Insert(index, sheet);
                    owner.ActiveSheetIndex = index;
                    sheet = null;
                    return true;
                }
            }

            /// <summary>Hides the active sheet and shows the next visible one; a grid keeps one visible sheet.</summary>
            private sealed class HideSheetAction : UndoAction
            {
                private RalraNo owner;
                private SheetView sheet;

                public override void PerformAction(object sender)
                {
                    owner = (sender as SpreadView)?.Owner;
                    if (owner == null)
                        return;
                    int count = owner.Sheets.Count, active = owner.ActiveSheetIndex;
                    for (int i = 1; i < count; i++)
                    {
                        int next = (active + i) % count;
                        if (owner.Sheets[next].Visible)
                        {
                            sheet = owner.Sheets[active];
                            sheet.Visible = false;
                            owner.ActiveSheetIndex = next;
                            return;
                        }
                    }
                }

                public override bool Undo(object sender)
                {
                    if (sheet == null)
                        return false;
                    sheet.Visible = true;
                    owner.ActiveSheet = sheet;
                    sheet = null;
                    return true;
                }
            }

            /// <summary>Sets each selected column (the active one without a selection) to its preferred width.</summary>
            private sealed class AutoFitColumnAction : UndoAction
            {
                private SheetView sheet;
                private readonly Dictionary<int, float> widths = new Dictionary<int, float>();

                public override void PerformAction(object sender)
                {
                    sheet = (sender as SpreadView)?.Sheet;
                    if (sheet == null)
                        return;
                    foreach (CellRange range in Targets(sheet))
                    {
                        for (int c = range.Column; c < range.Column + range.ColumnCount; c++)
                        {
                            if (widths.ContainsKey(c))
                                continue;
                            widths[c] = sheet.Columns[c].Width;
                            sheet.Columns[c].Width = sheet.Columns[c].GetPreferredWidth();
                        }
                    }
                }

                public override bool Undo(object sender)
                {
                    if (widths.Count == 0)
                        return false;
                    foreach (KeyValuePair<int, float> width in widths)
                        sheet.Columns[width.Key].Width = width.Value;
                    widths.Clear();
                    return true;
                }
            }
        }
    }
}
