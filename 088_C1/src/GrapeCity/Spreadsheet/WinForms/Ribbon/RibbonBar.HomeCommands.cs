/*
 * Runs the Home-tab ribbon commands: clipboard, font, fill and font colors, underline, borders,
 * alignment, number formats and cell styles. Most Apply handlers build a Font or StyleFormat with
 * only the requested attribute set and pass it to ApplyFont or ApplyStyleFormat. Those route it to
 * the rich-text editor while a cell is being edited, to the legacy style action when
 * LegacyBehaviors.Style is set, to shape formatting when HasChartSwitchIcon is true, or otherwise
 * to a FormatCellsActionCommand run through the undo manager. ColorPickerClick and UnderlineClick
 * do the reverse: they read the current formatting back into the ribbon controls. Each command
 * handler takes a BuiltInCommands value and a parameter, and returns true when it acted.
 */
using C1.Win.Ribbon;
using System;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Dialogs;
using static FarPoint.Win.Spread.FormatCells;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Extensions.Gdi;
using GrapeCity.Spreadsheet.UI;
using System.IO;
using System.Windows.Forms;
using Action = FarPoint.Win.Spread.Action;
using GrapeCity.Spreadsheet.WinForms.Ribbon.Controls;
using ChildChangeUndoAction = FarPoint.Win.Spread.UndoRedo.ChildChangeUndoAction;
using Font = GrapeCity.Spreadsheet.Font;
using Keystroke = FarPoint.Win.Spread.Keystroke;
using Shape = GrapeCity.Spreadsheet.Drawing.Shape;
using SpreadActions = FarPoint.Win.Spread.SpreadActions;
using BorderLineStyle = GrapeCity.Spreadsheet.BorderLineStyle;
using PSShape = FarPoint.Win.Spread.DrawingSpace.PSShape;
using IRichTextEditor = FarPoint.Win.Spread.CellType.IRichTextEditor;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
    public partial class RibbonBar : Control, IC1RibbonHolder
    {
        #region event handlers

        /// <summary>
        /// Sets the picker's SelectedColor from the current selection, so the picker opens on the
        /// color in use. The picker is taken from the Tag of the SplitButton2 that raised the
        /// event, and the picker's Name decides whether the fill color or the font color is read.
        /// </summary>
        private void ColorPickerClick(object sender, EventArgs e)
        {
            RibbonColorPicker picker = (RibbonColorPicker)((SplitButton2)sender).Tag;
            IFillFormat fillFormat;
            // Shape path: the "FontColor" picker reads the fill of the shape text's font, and any
            // other picker reads the shape fill. The ForeColor is then mapped back to a theme
            // color through GetThemeColorFromTransforms.
            if (HasChartSwitchIcon)
            {
                if (picker.Name == "FontColor")
                {
                    fillFormat = ((IShapeBase)SelectedShapes).TextFrame.TextRange.Font.Fill;
                }
                else
                {
                    fillFormat = ((IShapeBase)SelectedShapes).Fill;
                }
                picker.SelectedColor = GetThemeColorFromTransforms(Workbook, fillFormat.ForeColor.Color);
            }
            else
            {
                Worksheet worksheet = ActiveWorksheet;
                StyleFormat styleFormat;
                bool? mixed;
                // With flattened styles, the style common to the whole selection is read.
                // Otherwise only the active cell's style is used, so in that mode a mixed
                // selection shows the active cell's color.
                if (worksheet.Workbook.Styles.IsFlattenStyles)
                {
                    // A sheet with no rows or no columns has no cells to query, so an empty
                    // StyleFormat stands in. That empty format then flows into the fill or font
                    // checks below.
                    if (worksheet.RowCount == 0 || worksheet.ColumnCount == 0)
                    {
                        styleFormat = StyleFormat.Empty;
                    }
                    else
                    {
                        styleFormat = Styles.GetCommonStyle(worksheet.Selection, out mixed);
                    }
                }
                else
                {
                    worksheet.View.GetActiveCell(out var row, out var column);
                    styleFormat = worksheet.GetStyleFormat(row, column, true);
                }
                // Maps the fill to a picker color. An empty fill, an Automatic pattern or either
                // gradient shows Color.Auto, and PatternType.None shows Color.Empty. A Solid
                // pattern shows its PatternColor, and any other pattern shows its BackgroundColor.
                if (picker.Name == "FillColor")
                {
                    Fill fill = styleFormat.Fill;
                    if (fill.IsEmpty())
                    {
                        picker.SelectedColor = Color.Auto;
                        return;
                    }
                    switch (fill.PatternType)
                    {
                        case PatternType.None:
                            picker.SelectedColor = Color.Empty;
                            break;
                        case PatternType.Automatic:
                        case PatternType.LinearGradient:
                        case PatternType.RectangularGradient:
                            picker.SelectedColor = Color.Auto;
                            break;
                        case PatternType.Solid:
                            picker.SelectedColor = fill.PatternColor;
                            break;
                        default:
                            picker.SelectedColor = fill.BackgroundColor;
                            break;
                    }
                }
                else
                {
                    Font font = styleFormat.Font;
                    // The font color is shown only when the Color attribute is explicitly set; an
                    // inherited or unset color shows Color.Empty.
                    picker.SelectedColor = (font.IsSet(FontAttributes.Color) ? font.Color : Color.Empty);
                }
            }
        }
        /// <summary>
        /// Sets the Pressed state of the single and double underline toggles to match the current
        /// selection. IsUpdatingState is raised before the toggles are changed and cleared after
        /// them.
        /// </summary>
        private void UnderlineClick(object sender, EventArgs e)
        {
            IsUpdatingState = true;
            SplitButton2 button = (SplitButton2)sender;
            UnderlineStyle? underline = default;
            if (HasChartSwitchIcon)
            {
                Shape[] selectedObjects = ActiveWorksheet.Drawing.SelectedDrawingObjects;
                // The first readable font fixes the underline style, and the first font that
                // differs resets it to null and ends the loop. Shapes whose font cannot be read
                // are skipped. For example, a Single shape followed by a Double shape gives null,
                // so neither toggle is pressed; two Single shapes press only UnderlineSingle.
                foreach (IShape shape in ShapeActionsCommand.GetShapesForStyleFormat(selectedObjects, true))
                {
                    if (!Shape.GetFont((Shape)shape, out Font font))
                    {
                        continue;
                    }
                    if (!underline.HasValue)
                    {
                        underline = font.Underline;
                    }
                    else if (underline != font.Underline)
                    {
                        underline = default;
                        break;
                    }
                }
            }
            else
            {
                // For cells, only the active cell's style decides the toggles, even when the
                // selection covers more cells.
                underline = GetActiveCellStyle().Font.Underline;
            }

            // Only items named UnderlineSingle and UnderlineDouble are touched; any other
            // drop-down item keeps its state.
            foreach (RibbonItem2 item in button.Items)
            {
                switch (item.Name)
                {
                    case "UnderlineSingle":
                        ((RibbonToggleButton2)item).Pressed = underline == UnderlineStyle.Single;
                        break;

                    case "UnderlineDouble":
                        ((RibbonToggleButton2)item).Pressed = underline == UnderlineStyle.Double;
                        break;
                }
            }
            IsUpdatingState = false;
        }
        /// <summary>
        /// Applies a background color; the parameter must be a Color. There are three paths in
        /// order: an active windowless PSShape gets its BackColor set directly; with non-legacy
        /// styles and HasChartSwitchIcon, the processed drawing objects get a solid brush;
        /// otherwise the cells get a fill through ApplyStyleFormat.
        /// </summary>
        private bool ApplyBackColor(BuiltInCommands command, object parameter)
        {
            RalraNo spread = spreadControl;
            SheetView sheet = spread.ActiveSheet;
            Color color = (Color)parameter;
            PSShape shape = spread.ActiveWindowlessObject as PSShape;
            if (shape != null)
            {
                // When undo is allowed, the ChildChangeUndoAction is built before BackColor
                // changes and handed to PerformUndoAction after the change. Without undo, the
                // color is simply assigned.
                if (spread != null && spread.AllowUndo)
                {
                    ChildChangeUndoAction undoAction = new ChildChangeUndoAction(sheet, shape);
                    shape.BackColor = color.ToGdiColor(spread.AsWorkbook());
                    spread.UndoManager.PerformUndoAction(undoAction);
                }
                else
                {
                    shape.BackColor = color.ToGdiColor(spread.AsWorkbook());
                }
                return true;
            }
            Worksheet worksheet = ActiveWorksheet;
            // Shape formatting is used only when the legacy style flag is clear and
            // HasChartSwitchIcon is true. The color is converted to a scheme color of the workbook
            // before it is wrapped in a SolidColorBrush.
            bool formatShapes = (spread.LegacyBehaviors & LegacyBehaviors.Style) == 0 && HasChartSwitchIcon;
            if (formatShapes)
            {
                return spread.UndoManager.Execute(ShapeActionsCommand.Format(worksheet.Drawing.GetProcessingDrawingObjects(), StyleFormat.Empty, new GrapeCity.Drawing.SolidColorBrush(worksheet.WorkbookSet.ColorManager.ToSchemeColor(worksheet.Workbook, color)), null)).Success;
            }
            StyleFormat styleFormat = StyleFormat.Empty;
            // An empty color maps to PatternType.None, which clears the fill. Any other color
            // yields a Solid pattern carrying that color, together with the fixed indexed color
            // built here.
            styleFormat.Fill = new Fill(color.IsEmpty() ? PatternType.None : PatternType.Solid, Color.FromIndexedColor(56, 0d), color);
            ApplyStyleFormat(ref styleFormat);
            return true;
        }
        /// <summary>
        /// Applies a font color; the parameter must be a Color. An active windowless PSShape gets
        /// its ForeColor set, and with undo the result of PerformUndoAction is returned. Otherwise
        /// a Font holding only the color goes through ApplyFont, so it reaches either the in-cell
        /// editor or the selected cells.
        /// </summary>
        private bool ApplyForeColor(BuiltInCommands command, object parameter)
        {
            RalraNo spread = spreadControl;
            Color color = (Color)parameter;
            SheetView sheet = spread.ActiveSheet;
            PSShape shape = spread.ActiveWindowlessObject as PSShape;
            if (shape != null)
            {
                if (spread != null && spread.AllowUndo)
                {
                    ChildChangeUndoAction undoAction = new ChildChangeUndoAction(sheet, shape);
                    shape.ForeColor = color.ToGdiColor(spread.AsWorkbook());
                    return spread.UndoManager.PerformUndoAction(undoAction);
                }
                shape.ForeColor = color.ToGdiColor(spread.AsWorkbook());
                return true;
            }
            Font font = new Font(color);
            ApplyFont(ref font);
            return true;
        }

        /// <summary>
        /// Looks up the fill or font color item of fontToolBar by name. The cast fails if that item
        /// is not a RibbonSplitButton.
        /// </summary>
        private RibbonSplitButton GetFillColorButton(bool fill = true)
        {
            return (RibbonSplitButton)fontToolBar.Items[fill ? "FillColor" : "FontColor"];
        }

        /// <summary>
        /// Picks the copy target in priority order: the focused formula bar, then a text box inside
        /// the in-cell editing control, then the workbook. It returns false when a cell is being
        /// edited but no editable text box is found, so nothing is copied. Otherwise a Ctrl+C
        /// keystroke is run on the root workbook, so its own keystroke handling performs the copy.
        /// </summary>
        private bool CopySelection(BuiltInCommands command, object parameter)
        {
            if (formulaBar != null && formulaBar.ContainsFocus)
            {
                formulaBar.CopyText();
                return true;
            }
            Control editingControl = spreadControl.EditingControl2;
            if (editingControl != null)
            {
                TextBoxBase textBox = FindEditableTextBox(editingControl);
                if (textBox != null)
                {
                    textBox.Copy();
                    return true;
                }
                return false;
            }
            spreadControl.GetRootWorkbook().Execute(new Keystroke(Keys.C, Keys.Control));
            return true;
        }
        /// <summary>
        /// Same target order as CopySelection, but cuts. The workbook path runs a Ctrl+X keystroke.
        /// </summary>
        private bool CutSelection(BuiltInCommands command, object parameter)
        {
            if (formulaBar != null && formulaBar.ContainsFocus)
            {
                formulaBar.CutText();
                return true;
            }
            Control editingControl = spreadControl.EditingControl2;
            if (editingControl != null)
            {
                TextBoxBase textBox = FindEditableTextBox(editingControl);
                if (textBox != null)
                {
                    textBox.Cut();
                    return true;
                }
                return false;
            }
            spreadControl.GetRootWorkbook().Execute(new Keystroke(Keys.X, Keys.Control));
            return true;
        }
        /// <summary>
        /// Paste follows the same formula-bar and editor order as copy and cut. After those it
        /// checks for an active windowless shape, then looks the parameter up in the action map,
        /// and finally falls back to PasteSpecialByName for names that are not actions.
        /// </summary>
        private bool PasteSelection(BuiltInCommands command, object parameter)
        {
            if (formulaBar != null && formulaBar.ContainsFocus)
            {
                formulaBar.PasteText();
                return true;
            }
            Control editingControl = spreadControl.EditingControl2;
            if (editingControl != null)
            {
                TextBoxBase textBox = FindEditableTextBox(editingControl);
                if (textBox != null)
                {
                    // The editor's text box is focused before Paste is called when it does not
                    // already hold the focus.
                    if (!textBox.ContainsFocus)
                    {
                        textBox.Focus();
                    }

                    textBox.Paste();
                    return true;
                }
                return false;
            }
            // When a windowless shape is active, the shape is pasted on the active sheet instead
            // of the cell contents.
            PSShape shape = Spread.ActiveWindowlessObject as PSShape;
            if (shape != null)
            {
                ActiveSheetView.ClipboardPasteShape();
                return true;
            }
            // A null parameter means a plain paste and becomes SpreadActions.ClipboardPasteAll
            // before the action-map lookup.
            if (parameter == null)
            {
                parameter = SpreadActions.ClipboardPasteAll;
            }

            Action action = spreadControl.GetActionMap().Get(parameter);
            if (action == null)
            {
                // A parameter with no entry in the action map is treated as a paste-special name,
                // so it must then be a string.
                return PasteSpecialByName((string)parameter);
            }

            return spreadControl.UndoManager.Perform(action);
        }

        /// <summary>
        /// Maps a ribbon paste name to an undoable command. Names that only choose what to paste
        /// set a PasteType and go through ClipboardPasteCommand.PasteSpecial with no operation and
        /// skipBlanks false. Other names build a dedicated command directly. An unknown name leaves
        /// both unset and returns false.
        /// </summary>
        private bool PasteSpecialByName(string name)
        {
            GrapeCity.Spreadsheet.Commands.Command command = null;
            Worksheet worksheet = ActiveWorksheet;
            bool skipBlanks = false;
            bool transpose = false;
            PasteType? pasteType = null;
            switch (name)
            {
                case "Paste":
                    pasteType = PasteType.All;
                    break;

                case "MergeConditionalFormatting":
                    pasteType = PasteType.AllMergingConditionalFormats;
                    break;

                case "Formulas":
                    pasteType = PasteType.Formulas;
                    break;

                case "FormulasNumberFormatting":
                    pasteType = PasteType.FormulasAndNumberFormats;
                    break;

                case "KeepSourceFormatting":
                    pasteType = PasteType.AllUsingSourceTheme;
                    break;

                case "NoBorders":
                    pasteType = PasteType.AllExceptBorders;
                    break;

                case "KeepSourceColumnWidths":
                    command = ClipboardPasteCommand.KeepSourceColumnWidths(worksheet);
                    break;

                // Transpose is the only case that sets the transpose flag, and it pastes
                // everything.
                case "Transpose":
                    pasteType = PasteType.All;
                    transpose = true;
                    break;

                case "Values":
                    pasteType = PasteType.Values;
                    break;

                case "ValuesNumberFormatting":
                    pasteType = PasteType.ValuesAndNumberFormats;
                    break;

                case "ValuesSourceFormatting":
                    pasteType = PasteType.ValuesAndSourceFormats;
                    break;

                case "Formatting":
                    pasteType = PasteType.Formats;
                    break;

                case "Link":
                    command = ClipboardPasteCommand.PasteLink(worksheet);
                    break;

                case "LinkedPicture":
                    command = ClipboardPasteCommand.PastePicture(worksheet, true);
                    break;

                case "Picture":
                    command = ClipboardPasteCommand.PastePicture(worksheet, false);
                    break;

                case "KeepTextOnly":
                    command = ClipboardPasteCommand.PasteText(worksheet);
                    break;

                // Inserts the clipboard bitmap as a cell picture. With no bitmap on the clipboard,
                // no command is built and the method returns false.
                case "PictureInCell":
                    {
                        Stream bitmap = GrapeCity.Spreadsheet.Clipboard.GetBitmap(ActiveWorksheet);
                        if (bitmap != null)
                        {
                            command = CellEditCommand.InsertPicture(ActiveWorksheet, bitmap);
                        }
                        break;
                    }
            }
            // No case sets both a PasteType and a command, so a set PasteType always decides the
            // command here.
            if (pasteType.HasValue)
            {
                command = ClipboardPasteCommand.PasteSpecial(worksheet, pasteType.Value, PasteSpecialOperation.None, skipBlanks, transpose);
            }
            // Returns true once a command has been handed to the undo manager; the result of
            // Execute is not checked.
            if (command != null)
            {
                spreadControl.UndoManager.Execute(command);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Opens the Paste Special dialog for the spread and returns true whatever the user
        /// chooses.
        /// </summary>
        private bool ShowPasteSpecialDialog(BuiltInCommands command, object parameter)
        {
            BuiltInDialogs.PasteSpecial(Spread);
            return true;
        }

        /// <summary>
        /// Starts from Font.Empty and sets only Name, so the font passed on carries no other
        /// attribute. The parameter must be a string.
        /// </summary>
        private bool ApplyFontName(BuiltInCommands command, object parameter)
        {
            Font font = GrapeCity.Spreadsheet.Font.Empty;
            font.Name = (string)parameter;
            ApplyFont(ref font);
            return true;
        }

        /// <summary>
        /// The parameter goes through ToString and double.TryParse, so "11" or the number 11 both
        /// give size 11. Null or text that does not parse, such as "abc", returns false and changes
        /// nothing.
        /// </summary>
        private bool ApplyFontSize(BuiltInCommands command, object parameter)
        {
            if (parameter != null && double.TryParse(parameter.ToString(), out var size))
            {
                Font font = GrapeCity.Spreadsheet.Font.Empty;
                font.Size = size;
                ApplyFont(ref font);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Steps the font size up or down according to the command. In the rich-text editor, the
        /// next size comes from UIHelper, and NaN means there is no further step, which returns
        /// false. The legacy style flag or edit mode uses the ChangeFontSize(bool) overload.
        /// Otherwise shapes or cells get an undoable increase or decrease command.
        /// </summary>
        private bool ChangeFontSize(BuiltInCommands command, object parameter)
        {
            if (spreadControl.EditingControl2 is IRichTextEditor editor)
            {
                Font font = editor.SelectionFont;
                double size;
                if (command == BuiltInCommands.IncreaseFontSize)
                {
                    size = UIHelper.IncreaseFontSize(font);
                }
                else
                {
                    size = UIHelper.DecreaseFontSize(font);
                }

                if (!double.IsNaN(size))
                {
                    // The selection font is replaced by an empty Font holding only the new size,
                    // so the editor receives the size alone.
                    font = GrapeCity.Spreadsheet.Font.Empty;
                    font.Size = size;
                    editor.ApplyFont(font, -1, -1);
                    return true;
                }
                return false;
            }
            if ((spreadControl.LegacyBehaviors & LegacyBehaviors.Style) != 0 || spreadControl.EditMode)
            {
                ChangeFontSize(command == BuiltInCommands.IncreaseFontSize);
                return true;
            }
            IWorksheet worksheet = ActiveWorksheet;
            GrapeCity.Spreadsheet.Commands.Command formatCommand = null;
            if (HasChartSwitchIcon)
            {
                Shape[] shapes = ((WorksheetDrawing)worksheet.Shapes).GetProcessingDrawingObjects();
                // When GetProcessingDrawingObjects returns null, no command is built and the
                // method returns false.
                if (shapes != null)
                {
                    formatCommand = ShapeActionsCommand.Format(shapes, StyleFormat.Empty, null, command == BuiltInCommands.IncreaseFontSize);
                }
            }
            else
            {
                formatCommand = FormatCellsActionCommand.IncreaseFontSize(worksheet, UIHelper.GetExecutionSelections(worksheet), command == BuiltInCommands.IncreaseFontSize);
            }
            if (formatCommand != null)
            {
                return spreadControl.UndoManager.Execute(formatCommand).Success;
            }
            return false;
        }

        /// <summary>
        /// Routes a partial font either to the active rich-text editor, applied with -1, -1, or
        /// wrapped alone in a StyleFormat for ApplyStyleFormat. The font passed by ref is not
        /// modified here.
        /// </summary>
        private void ApplyFont(ref Font font)
        {
            if (spreadControl.EditingControl2 is IRichTextEditor editor)
            {
                editor.ApplyFont(font, -1, -1);
            }
            else
            {
                StyleFormat styleFormat = StyleFormat.Empty;
                styleFormat.Font = font;
                ApplyStyleFormat(ref styleFormat);
            }
        }

        /// <summary>
        /// The parameter must be a bool; true turns bold on and false turns it off. Only Bold is
        /// set on the font passed on.
        /// </summary>
        private bool ApplyBold(BuiltInCommands command, object parameter)
        {
            Font font = GrapeCity.Spreadsheet.Font.Empty;
            font.Bold = (bool)parameter;
            ApplyFont(ref font);
            return true;
        }

        /// <summary>
        /// Same as ApplyBold, for Italic.
        /// </summary>
        private bool ApplyItalic(BuiltInCommands command, object parameter)
        {
            Font font = GrapeCity.Spreadsheet.Font.Empty;
            font.Italic = (bool)parameter;
            ApplyFont(ref font);
            return true;
        }

        /// <summary>
        /// A null parameter means UnderlineStyle.None. After the font is applied, the Home tab's
        /// Underline button is updated; for None that update returns before changing anything.
        /// </summary>
        private bool ApplyUnderline(BuiltInCommands command, object parameter)
        {
            Font font = GrapeCity.Spreadsheet.Font.Empty;
            font.Underline = ((parameter == null) ? UnderlineStyle.None : ((UnderlineStyle)parameter));
            ApplyFont(ref font);
            UpdateUnderlineButton(Tabs["Home"], font.Underline);
            return true;
        }

        /// <summary>
        /// Copies the icons of the chosen drop-down item onto the Underline split button and uses
        /// that item's tooltip. Styles other than Single and Double leave the button unchanged.
        /// </summary>
        private void UpdateUnderlineButton(RibbonTab tab, UnderlineStyle style)
        {
            RibbonSplitButton underlineButton = (RibbonSplitButton)tab.Groups["Font"].Items["Underline"];
            RibbonButton selectedButton;
            switch (style)
            {
                case UnderlineStyle.Single:
                    selectedButton = (RibbonButton)underlineButton.Items["UnderlineSingle"];
                    break;

                case UnderlineStyle.Double:
                    selectedButton = (RibbonButton)underlineButton.Items["UnderlineDouble"];
                    break;

                default:
                    return;
            }
            underlineButton.IconSet.Clear();
            underlineButton.IconSet.AddAll(selectedButton.IconSet);
            // The first call stores the item's ToolTip in its TagData; later calls read the stored
            // text from TagData.
            string toolTip = (string)((RibbonItem)selectedButton).TagData;
            if (toolTip == null)
            {
                ((RibbonItem)selectedButton).TagData = toolTip = selectedButton.ToolTip;
            }
            underlineButton.ToolTip = toolTip;
        }

        /// <summary>
        /// Applies a named border preset. With the legacy style flag, the ApplyBorder(object)
        /// overload handles the name. "More" opens Format Cells on its Border tab, and whether that
        /// dialog is accepted becomes the result. All other names build a Border whose lines share
        /// one fixed indexed color.
        /// </summary>
        private bool ApplyBorder(BuiltInCommands command, object parameter)
        {
            string borderName = (string)parameter;
            bool applied;
            if ((spreadControl.LegacyBehaviors & LegacyBehaviors.Style) != 0)
            {
                applied = ApplyBorder(parameter);
            }
            else if (borderName == "More")
            {
                applied = ShowFormatCellsDialog(BuiltInCommands.FormatCells, FormatCellsTab.Border);
            }
            else
            {
                Border border = Border.Empty;
                Color lineColor = Color.FromIndexedColor(56, 0d);
                switch (borderName)
                {
                    case "Bottom":
                        border.Bottom = new BorderLine(BorderLineStyle.Thin, lineColor);
                        break;

                    case "Top":
                        border.Top = new BorderLine(BorderLineStyle.Thin, lineColor);
                        break;

                    case "Left":
                        border.Left = new BorderLine(BorderLineStyle.Thin, lineColor);
                        break;

                    case "Right":
                        border.Right = new BorderLine(BorderLineStyle.Thin, lineColor);
                        break;

                    // "No" starts from Border.NoBorder and also sets the inner vertical, inner
                    // horizontal and diagonal lines to NoLine, with both diagonals and the outline
                    // turned off.
                    case "No":
                        {
                            border = Border.NoBorder;
                            BorderLine noLine = (border.Vertical = BorderLine.NoLine);
                            border.Horizontal = noLine;
                            border.Diagonal = BorderLine.NoLine;
                            border.DiagonalDown = false;
                            border.DiagonalUp = false;
                            border.Outline = false;
                            break;
                        }

                    // "All" puts the same thin line on the four outer edges and on the inner
                    // vertical and horizontal lines. "Outside" and "ThickOutside" below set only
                    // the four outer edges, thin or thick.
                    case "All":
                        {
                            BorderLine line = new BorderLine(BorderLineStyle.Thin, lineColor);
                            border.Vertical = line;
                            border.Horizontal = line;
                            border.Bottom = line;
                            border.Right = line;
                            border.Left = line;
                            border.Top = line;
                            break;
                        }

                    case "Outside":
                    case "ThickOutside":
                        {
                            BorderLine line = new BorderLine((borderName == "Outside") ? BorderLineStyle.Thin : BorderLineStyle.Thick, lineColor);
                            border.Bottom = line;
                            border.Right = line;
                            border.Left = line;
                            border.Top = line;
                            break;
                        }

                    case "BottomDouble":
                    case "ThickBottom":
                        // "BottomDouble" gives a double bottom line and "ThickBottom" a thick one;
                        // the other edges stay unset.
                        border.Bottom = new BorderLine((borderName == "BottomDouble") ? BorderLineStyle.Double : BorderLineStyle.Thick, lineColor);
                        break;

                    case "TopBottom":
                        {
                            BorderLine line = new BorderLine(BorderLineStyle.Thin, lineColor);
                            border.Bottom = line;
                            border.Top = line;
                            break;
                        }

                    case "TopThickBottom":
                        border.Top = new BorderLine(BorderLineStyle.Thin, lineColor);
                        border.Bottom = new BorderLine(BorderLineStyle.Thick, lineColor);
                        break;

                    case "TopDoubleBottom":
                        border.Top = new BorderLine(BorderLineStyle.Thin, lineColor);
                        border.Bottom = new BorderLine(BorderLineStyle.Double, lineColor);
                        break;
                }
                // A name that matches no case leaves the border as Border.Empty, which is still
                // applied, and the method reports success.
                StyleFormat styleFormat = StyleFormat.Empty;
                styleFormat.Border = border;
                ApplyStyleFormat(ref styleFormat);
                applied = true;
            }
            // Whenever a border was applied, including by the legacy path or the dialog, the
            // Borders split button takes on the look of the chosen item.
            if (applied)
            {
                UpdateBorderButton(Tabs["Home"], borderName);
            }
            return applied;
        }

        /// <summary>
        /// Copies the chosen item's icons onto the Borders split button. The item must exist in the
        /// button's Items under borderName.
        /// </summary>
        private void UpdateBorderButton(RibbonTab tab, string borderName)
        {
            RibbonSplitButton bordersButton = (RibbonSplitButton)tab.Groups["Font"].Items["Borders"];
            bordersButton.IconSet.Clear();
            RibbonButton selectedButton = (RibbonButton)bordersButton.Items[borderName];
            bordersButton.IconSet.AddAll(selectedButton.IconSet);
            // The button's first ToolTip is stored in its own TagData and reused as a format
            // string. Its {0} placeholder is filled with the chosen item's text after
            // StripAccessKeys, so repeated calls always start from the stored format.
            string toolTipFormat = (string)((RibbonItem)bordersButton).TagData;
            if (toolTipFormat == null)
            {
                ((RibbonItem)bordersButton).TagData = toolTipFormat = bordersButton.ToolTip;
            }
            bordersButton.ToolTip = string.Format(toolTipFormat, (object)StripAccessKeys(selectedButton.Text));
        }

        /// <summary>
        /// Applies a partial style format. With the legacy style flag, the legacy action on the
        /// active sheet handles it. Otherwise, when HasChartSwitchIcon is true, the processed
        /// drawing objects are formatted, or else a FormatCellsActionCommand is built over the
        /// execution selections. Either command is executed through the undo manager, and its
        /// result is not returned.
        /// </summary>
        private void ApplyStyleFormat(ref StyleFormat styleFormat)
        {
            if ((spreadControl.LegacyBehaviors & LegacyBehaviors.Style) != 0)
            {
                SpreadView.BuiltInAction.ApplyStyleFormatLegacy(spreadControl.ActiveSheet, ref styleFormat, null);
            }
            else
            {
                Worksheet worksheet = ActiveWorksheet;
                GrapeCity.Spreadsheet.Commands.Command command;
                if (HasChartSwitchIcon)
                {
                    Shape[] shapes = worksheet.Drawing.GetProcessingDrawingObjects();
                    command = ShapeActionsCommand.Format(shapes, styleFormat, null, null);
                }
                else
                {
                    command = new FormatCellsActionCommand(worksheet, styleFormat, UIHelper.GetExecutionSelections(worksheet), null, false, false);
                }
                spreadControl.UndoManager.Execute(command);
            }
        }

        /// <summary>
        /// A null parameter gives a text rotation of 0; otherwise the parameter must be an int, so
        /// 45 sets TextRotation to 45. Only the alignment's rotation is set.
        /// </summary>
        private bool ApplyTextRotation(BuiltInCommands command, object parameter)
        {
            StyleFormat styleFormat = StyleFormat.Empty;
            Alignment alignment = Alignment.Empty;
            alignment.TextRotation = (parameter == null) ? 0 : ((int)parameter);
            styleFormat.Alignment = alignment;
            ApplyStyleFormat(ref styleFormat);
            return true;
        }

        /// <summary>
        /// The parameter must be a bool. Only WrapText is set in an otherwise empty alignment.
        /// </summary>
        private bool ApplyWrapText(BuiltInCommands command, object parameter)
        {
            StyleFormat styleFormat = StyleFormat.Empty;
            Alignment alignment = Alignment.Empty;
            alignment.WrapText = (bool)parameter;
            styleFormat.Alignment = alignment;
            ApplyStyleFormat(ref styleFormat);
            return true;
        }

        /// <summary>
        /// The tab comes from the parameter or, when the parameter is null, from the tab last used
        /// in Format Cells. While a rich-text editor is active, the editor's own Format Cells
        /// dialog opens instead, the tab is not used, and the method returns true. Otherwise the
        /// method returns true only when the modal dialog, owned by the top-level control, closes
        /// with OK.
        /// </summary>
        private bool ShowFormatCellsDialog(BuiltInCommands command, object parameter)
        {
            FormatCellsTab tab = ((parameter != null) ? ((FormatCellsTab)parameter) : spreadControl.LastFormatCellsTab);
            if (spreadControl.EditingControl2 is IRichTextEditor editor)
            {
                BuiltInDialogs.FormatCells(editor);
                return true;
            }
            return BuiltInDialogs.FormatCells(ActiveWorksheet.Selection, tab).ShowDialog(base.TopLevelControl) == DialogResult.OK;
        }

        /// <summary>
        /// Acts only when an active comment exists, and returns false otherwise. While a rich-text
        /// editor is active, that editor is formatted instead. The parameter is cast to a nullable
        /// tab, so null is accepted here.
        /// </summary>
        private bool ShowFormatCommentDialog(BuiltInCommands command, object parameter)
        {
            if (ActiveComment is IComment comment)
            {
                if (spreadControl.EditingControl2 is IRichTextEditor editor)
                {
                    BuiltInDialogs.FormatComment(editor);
                    return true;
                }
                return BuiltInDialogs.FormatComment(comment, (FormatCellsTab?)parameter).ShowDialog(base.TopLevelControl) == DialogResult.OK;
            }
            return false;
        }

        /// <summary>
        /// Opens Format Control only when AreAllShapesOfKind is true and exactly one shape is
        /// selected. Any other selection returns false.
        /// </summary>
        private bool ShowFormatControlDialog(BuiltInCommands command, object parameter)
        {
            if (AreAllShapesOfKind && SelectedShapes.Count == 1)
            {
                BuiltInDialogs.FormatControl(spreadControl, SelectedShapes[0]);
                return true;
            }
            return false;
        }

        private bool ResetCellFormatting(BuiltInCommands command, object parameter)
        {
            Worksheet worksheet = ActiveWorksheet;
            // Runs a FormatCellsActionCommand with an empty StyleFormat and all three flags false
            // over the execution selections. The method returns the command's Success.
            GrapeCity.Spreadsheet.Commands.FormatCellsActionCommand formatCommand = new GrapeCity.Spreadsheet.Commands.FormatCellsActionCommand(worksheet, StyleFormat.Empty, UIHelper.GetExecutionSelections(worksheet), false, false, false);
            return spreadControl.UndoManager.Execute(formatCommand).Success;
        }

        /// <summary>
        /// A string parameter chooses the alignment command: "Center" sets center, "Across" sets
        /// across, and an empty string sets neither but still runs the command. Any other string
        /// returns false. A bool parameter toggles merged cells instead, and any other parameter
        /// type returns false.
        /// </summary>
        private bool ApplyHorizontalAlignment(BuiltInCommands command, object parameter)
        {
            bool center = false;
            bool across = false;
            Worksheet worksheet = ActiveWorksheet;
            if (parameter is string alignmentName)
            {
                switch (alignmentName)
                {
                    case "Center":
                        center = true;
                        break;

                    case "Across":
                        across = true;
                        break;

                    case "":
                        break;

                    default:
                        return false;
                }
                // Unlike ApplyStyleFormat, this uses the view's selections from
                // GetSelections(true) rather than UIHelper's execution selections, and passes true
                // as the fourth argument.
                GrapeCity.Spreadsheet.Commands.FormatCellsActionCommand formatCommand = new GrapeCity.Spreadsheet.Commands.FormatCellsActionCommand(worksheet, StyleFormat.Empty, worksheet.View.GetSelections(true), true, center, across);
                return spreadControl.UndoManager.Execute(formatCommand).Success;
            }
            if (parameter is bool)
            {
                bool merge = (bool)parameter;
                ToggleMergeCells(merge);
                return true;
            }
            return false;
        }

        /// <summary>
        /// A PredefinedNumberFormats value is turned into a format for the current Culture. Any
        /// other parameter is taken as a format code and must be a string.
        /// </summary>
        private bool ApplyNumberFormat(BuiltInCommands command, object parameter)
        {
            StyleFormat styleFormat = StyleFormat.Empty;
            if (parameter is PredefinedNumberFormats)
            {
                PredefinedNumberFormats predefinedFormat = (PredefinedNumberFormats)parameter;
                styleFormat.NumberFormat = BuiltInNumberFormats.GetPredefinedNumberFormat(predefinedFormat, Culture, 2);
            }
            else
            {
                styleFormat.NumberFormatCode = (string)parameter;
            }
            ApplyStyleFormat(ref styleFormat);
            return true;
        }

        /// <summary>
        /// Opens the new-style dialog centered on and owned by the top-level control. Focus goes
        /// back to the spread whether the dialog is accepted or not, and the method returns true
        /// only on OK.
        /// </summary>
        private bool ShowNewCellStyleDialog(BuiltInCommands command, object parameter)
        {
            NamedStyleCreateForm dialog = new NamedStyleCreateForm(spreadControl, null, false);
            dialog.StartPosition = FormStartPosition.CenterParent;
            bool accepted = dialog.ShowDialog(spreadControl.TopLevelControl) == DialogResult.OK;
            spreadControl.Focus();
            return accepted;
        }

        /// <summary>
        /// Deletes the named style through an undoable command and returns false if it fails. On
        /// success, the Styles gallery of the Home tab is rebuilt and marks the active cell's
        /// style. When that group is missing, the refresh is skipped but the method still returns
        /// true.
        /// </summary>
        private bool DeleteCellStyle(BuiltInCommands command, object parameter)
        {
            if (!spreadControl.UndoManager.Execute(CellStyleCommand.Delete(spreadControl.AsWorkbook(), (string)parameter)).Success)
            {
                return false;
            }
            RibbonTabItem homeTab = FindTabContainer(RibbonTabType.Home, true);
            int stylesIndex = homeTab.Groups.IndexOf("Styles");
            if (stylesIndex >= 0)
            {
                RibbonGallery2 gallery = (RibbonGallery2)homeTab.Groups[stylesIndex].Items["CellStyles"];
                CellStylesUIViewControl stylesView = (CellStylesUIViewControl)gallery.ItemsPanel.Control;
                stylesView.GenerateCollection(spreadControl, true);
                stylesView.ShowActiveCellStyle(true);
            }
            return true;
        }
        /// <summary>
        /// Opens the style dialog for the style named by the parameter, to modify it.
        /// </summary>
        private bool ModifyCellStyle(BuiltInCommands command, object parameter)
        {
            return ShowCellStyleDialog(command, parameter, false);
        }
        /// <summary>
        /// Opens the style dialog in new-style mode, with the parameter as the style name.
        /// </summary>
        private bool AddCellStyle(BuiltInCommands command, object parameter)
        {
            return ShowCellStyleDialog(command, parameter, true);
        }
        /// <summary>
        /// Opens the style dialog owned by the spread's form and returns true only on OK. After a
        /// successful change, the Styles gallery is updated if the Home tab has a Styles group.
        /// </summary>
        private bool ShowCellStyleDialog(BuiltInCommands command, object parameter, bool newStyle)
        {
            RalraNo spread = spreadControl;
            string styleName = (string)parameter;
            NamedStyleCreateForm dialog = new NamedStyleCreateForm(spread, (string)parameter, newStyle);
            dialog.StartPosition = FormStartPosition.CenterParent;
            if (dialog.ShowDialog(spread.FindForm()) == DialogResult.OK)
            {
                RibbonTabItem homeTab = FindTabContainer(RibbonTabType.Home, true);
                int stylesIndex = homeTab.Groups.IndexOf("Styles");
                if (stylesIndex >= 0)
                {
                    RibbonGallery2 gallery = (RibbonGallery2)homeTab.Groups[stylesIndex].Items["CellStyles"];
                    CellStylesUIViewControl stylesView = (CellStylesUIViewControl)gallery.ItemsPanel.Control;
                    // When modifying, the dialog may have renamed the style, so the old name is
                    // kept. The new name is passed through GetFakeStyleName, and SyncStyle
                    // receives both names before only that gallery entry is redrawn. A new style
                    // instead rebuilds the whole collection.
                    if (!newStyle)
                    {
                        string oldName = styleName;
                        styleName = dialog.StyleName;
                        styleName = stylesView.GetFakeStyleName(styleName);
                        stylesView.SyncStyle(spread, styleName, oldName);
                        stylesView.InvalidateNamedStyleCell(styleName);
                    }
                    else
                    {
                        stylesView.GenerateCollection(spread, true);
                        stylesView.ShowActiveCellStyle(true);
                    }
                }
                return true;
            }
            return false;
        }

        #endregion
    }
}
