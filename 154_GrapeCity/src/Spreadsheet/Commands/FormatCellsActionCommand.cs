/*
 * Applies a formatting request to one or more cell references on a worksheet. The request can be a
 * full style format (number format, alignment, protection, font, border, fill), a merge or
 * unmerge, an indent, a decimal-place step, a font-size step, or an extension object. Factories
 * and constructors set one or more of the nullable option fields and the inherited
 * `_manipulationOptions` flags. `BeforeExecute` checks merge requests first. `ExecuteCoreInternal`
 * then runs every requested step in a fixed order, gathering `ActionCategory` flags that drive the
 * calc-engine and UI notifications, row auto-fit and one final state-changed event. `ApplyBorder`
 * splits a border into blocks so matching sides can be written in a single call.
 */
using GrapeCity.Spreadsheet.API;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Localization;
using GrapeCity.Spreadsheet.UI;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>
    /// One formatting request per instance. Which option fields are non-null decides which blocks
    /// of `ExecuteCoreInternal` run.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class FormatCellsActionCommand : StyleActionsCommand
    {
        /// <summary>
        /// Style format to apply. The factories set it to `EmptyInternal` so the style-format block
        /// is skipped, and `ToString` reads it to pick the action description.
        /// </summary>
        private StyleFormat _newStyleFormat;
        /// <summary>
        /// Null means no font-size step; true steps the size up, false steps it down.
        /// </summary>
        private bool? _increaseFontSize;
        /// <summary>
        /// Size computed on the first execution and stored so a redo sets exactly this value
        /// instead of stepping again.
        /// </summary>
        private double _fontSize;
        /// <summary>
        /// Indent amount passed unchanged to `InsertIndent`; null skips the indent step.
        /// </summary>
        private int? _indentAmount;
        /// <summary>
        /// Null skips the decimal step; true adds a decimal place, false removes one.
        /// </summary>
        private bool? _increaseDecimal;
        /// <summary>
        /// Null leaves merging alone, true merges each multi-cell reference, false unmerges the
        /// whole range. Any non-null value also selects `ManipulationOptions.All`.
        /// </summary>
        private bool? _isMergedCell;
        /// <summary>
        /// Turned into style and number-format modifiers by the factory when `_applyExtend` is set.
        /// When non-null it also clears the number format of `_newStyleFormat` before the style is
        /// applied.
        /// </summary>
        private object _extendObject;
        /// <summary>
        /// Set only by the selection-based extend constructor. The reference-based extend
        /// constructor leaves it false, so there the extend object only clears the number format.
        /// </summary>
        private bool _applyExtend;
        /// <summary>
        /// When merging, also centres each merged block horizontally and resets its indent to zero.
        /// </summary>
        private bool _center;
        /// <summary>
        /// Passed to `Range.MergeInternal` in both `BeforeExecute` and `ExecuteCoreInternal`.
        /// </summary>
        private bool _across;

        /// <summary>
        /// Normalises the references with `GetAppliedRange` and builds a font-size step command
        /// with an empty style format. The options start at `Formats` and widen to `Contents |
        /// Formats` when any reference holds text.
        /// </summary>
        public static FormatCellsActionCommand IncreaseFontSize(IWorksheet worksheet, Reference[] references, bool increase)
        {
            Worksheet sheet = (Worksheet)worksheet;
            references = sheet.GetAppliedRange(references);
            var command = new FormatCellsActionCommand(sheet, references);
            command._increaseFontSize = increase;
            command._newStyleFormat = StyleFormat.EmptyInternal;
            command._manipulationOptions = ManipulationOptions.Formats;
            for (int i = 0; i < references.Length; ++i)
            {
                var reference = references[i];
                // Only the local copy is refined, for the text check; the command keeps the
                // references returned by `GetAppliedRange`.
                sheet.RefineAccessibleRangeReference(ref reference);
                // There is no break, but once the options are widened, later references cannot
                // narrow them again.
                if (sheet.ContainsText(reference.Row, reference.Column, reference.Row2, reference.Column2, true))
                {
                    command._manipulationOptions = ManipulationOptions.Contents | ManipulationOptions.Formats;
                }
            }
            return command;
        }

        /// <summary>
        /// Indent-only command: the style format is empty and only `Formats` is marked for
        /// manipulation.
        /// </summary>
        public static FormatCellsActionCommand InsertIndent(IWorksheet worksheet, Reference[] references, int insertAmount)
        {
            Worksheet sheet = (Worksheet)worksheet;
            references = sheet.GetAppliedRange(references);
            var command = new FormatCellsActionCommand(sheet, references);
            command._indentAmount = insertAmount;
            command._newStyleFormat = StyleFormat.EmptyInternal;
            command._manipulationOptions = ManipulationOptions.Formats;
            return command;
        }

        /// <summary>
        /// Decimal-step command marking only `NumberFormats`. Execution reports failure when
        /// `IncreaseDecimal` returns false.
        /// </summary>
        public static FormatCellsActionCommand IncreaseDecimal(IWorksheet worksheet, Reference[] references, bool increase)
        {
            Worksheet sheet = (Worksheet)worksheet;
            references = sheet.GetAppliedRange(references);
            var command = new FormatCellsActionCommand(sheet, references);
            command._increaseDecimal = increase;
            command._newStyleFormat = StyleFormat.EmptyInternal;
            command._manipulationOptions = ManipulationOptions.NumberFormats;
            return command;
        }

        /// <summary>
        /// Wraps the single reference in a one-element array and turns off centring and
        /// across-merging.
        /// </summary>
        public FormatCellsActionCommand(IWorksheet worksheet, StyleFormat newStyleFormat, Reference reference, bool? isMergedCell)
            : this(worksheet, newStyleFormat, new Reference[] { reference }, isMergedCell, false, false)
        {
        }

        /// <summary>
        /// Base constructor that every other constructor and factory reaches. It stores the
        /// references and leaves every option field at its default.
        /// </summary>
        private FormatCellsActionCommand(Worksheet sheet, Reference[] references)
            : base(sheet)
        {
            _references = references;
        }


        /// <summary>
        /// Main constructor. A merge request (true or false) needs `ManipulationOptions.All`.
        /// Otherwise the `RichText` compatible feature chooses `StyleNumberFormats` over
        /// `NumberFormats`.
        /// </summary>
        public FormatCellsActionCommand(IWorksheet worksheet, StyleFormat newStyleFormat, Reference[] references, bool? isMergedCell, bool center = false, bool across = false)
            : this((Worksheet)worksheet, references)
        {
            _newStyleFormat = newStyleFormat;
            _isMergedCell = isMergedCell;
            _center = center;
            _across = across;
            if (isMergedCell != null)
            {
                _manipulationOptions = ManipulationOptions.All;
            }
            else
            {
                _manipulationOptions = ((Worksheet)worksheet)._workbook.CompatibleFeatures.RichText ? ManipulationOptions.StyleNumberFormats : ManipulationOptions.NumberFormats;
            }
        }

        /// <summary>
        /// Reference-based variant with an extend object. It does not set `_applyExtend`, so the
        /// modifiers are not applied through this path.
        /// </summary>
        public FormatCellsActionCommand(IWorksheet worksheet, StyleFormat newStyleFormat, Reference reference, bool? isMergedCell, object extendObject)
            : this(worksheet, newStyleFormat, reference, isMergedCell)
        {
            _extendObject = extendObject;
        }

        /// <summary>
        /// Targets the view's current selections, read once at construction through
        /// `GetSelections(false)`.
        /// </summary>
        public FormatCellsActionCommand(StyleFormat newStyleFormat, IWorksheet worksheet, bool? isMergedCell)
            : this(worksheet, newStyleFormat, ((Worksheet)worksheet).View.GetSelections(false), isMergedCell, false, false)
        {
        }

        /// <summary>
        /// Selection-based variant that turns on the extend step, so `ExecuteCoreInternal` asks the
        /// factory for modifiers built from `extendObject`.
        /// </summary>
        public FormatCellsActionCommand(StyleFormat newStyleFormat, IWorksheet worksheet, bool? isMergedCell, object extendObject)
            : this(newStyleFormat, worksheet, isMergedCell)
        {
            _applyExtend = true;
            _extendObject = extendObject;
        }

        /// <summary>
        /// Cell-type command built on the selection-based extend constructor, with `isMergedCell`
        /// null and an empty style format. Only the extend step does work, with options narrowed to
        /// `NumberFormats`.
        /// </summary>
        public static FormatCellsActionCommand CellType(IWorksheet worksheet, object cellType)
        {
            var command = new FormatCellsActionCommand(StyleFormat.EmptyInternal, worksheet, default, cellType);
            command._manipulationOptions = ManipulationOptions.NumberFormats;
            return command;
        }

        /// <summary>
        /// Exposes the references as set at construction.
        /// </summary>
        protected Reference[] References => _references;

        /// <summary>
        /// Picks the description from the first non-empty part, in the order number format,
        /// alignment, font, border, fill. For example, a format setting both font and fill reads as
        /// Font. Empty formats, which include every factory command, and protection-only formats
        /// fall back to the generic Format Cells text.
        /// </summary>
        public override string ToString()
        {
            if (!_newStyleFormat.IsEmpty())
            {
                if (!_newStyleFormat.NumberFormat.IsEmpty())
                {
                    return Localizer.ResourceStrings.GetLocalizedText("Action.Description.Home.Number", null);
                }
                else if (!_newStyleFormat.Alignment.IsEmpty())
                {
                    return Localizer.ResourceStrings.GetLocalizedText("Action.Description.Home.Alignment", null);
                }
                else if (!_newStyleFormat.Font.IsEmpty())
                {
                    return Localizer.ResourceStrings.GetLocalizedText("Action.Description.Home.Font", null);
                }
                else if (!_newStyleFormat.Border.IsEmpty())
                {
                    return Localizer.ResourceStrings.GetLocalizedText("Action.Description.Home.Borders", null);
                }
                else if (!_newStyleFormat.Fill.IsEmpty())
                {
                    return Localizer.ResourceStrings.GetLocalizedText("Action.Description.Home.Fill", null);
                }
            }
            return Localizer.ResourceStrings.GetLocalizedText("Action.Description.Home.FormatCells", null);
        }

        /// <summary>
        /// Runs the steps in order: merge, indent, decimal, font size, extend, style format. Each
        /// step ORs its category into `sheetActionCategory`. Afterwards it notifies the calc engine
        /// and UI, auto-fits rows when `Layout` was set, fills `commandResult` on redo, and raises
        /// the state event.
        /// </summary>
        internal override void ExecuteCoreInternal(ref CommandResult commandResult, bool redo)
        {
            ActionCategory sheetActionCategory = ActionCategory.General;
            Worksheet sheet = targetWorksheet;
            IRange range = sheet.Range(_references);
            Range range2 = (Range)range;

            // A ref local, so clearing the number format below changes the `_newStyleFormat` field
            // itself. The cleared value stays for later redos and for `ToString`.
            ref StyleFormat styleFormat = ref _newStyleFormat;

            UIManager uiManager = sheet._workbookSet._uiManager;
            // Event args exist only when a UI manager is present and wants state events. Every
            // later write to them is guarded by `shouldNotify`.
            bool shouldNotify = uiManager?.ShouldFireStateChanged() == true;
            CellStateEventArgs cellStateEventArgs = shouldNotify ? new CellStateEventArgs() : null;

            if (_isMergedCell != null)
            {
                if (_isMergedCell.Value)
                {
                    foreach (Reference reference in _references)
                    {
                        // Single-cell references are skipped, since there is nothing to merge.
                        if (!reference.IsOneCell())
                        {
                            // `BeforeExecute` has already called this for each reference with the
                            // same sheet and across value, differing only in the last two
                            // arguments.
                            Range.MergeInternal(sheet, reference, _across, true, false, true, false, false, false);
                            if (_center)
                            {
                                IRange cells = sheet.Cells[reference.Row, reference.Column, reference.Row2, reference.Column2];
                                cells.HorizontalAlignment = HorizontalAlignment.Center;
                                cells.IndentLevel = 0;
                            }
                        }
                    }
                }
                else
                {
                    // Unmerging acts on the whole range at once rather than per reference.
                    range2.UnMerge(false);
                }
                // Plain assignment is enough here because no other category has been added yet at
                // this point.
                sheetActionCategory = ActionCategory.MergedCells;
                if (shouldNotify)
                {
                    cellStateEventArgs.MergedCells = true;
                    cellStateEventArgs.Alignment = AlignmentAttributes.All;
                }
            }

            // Indent is applied to the whole range, which may span several areas.
            if (_indentAmount != null)
            {
                range.InsertIndent(_indentAmount.Value);
                sheetActionCategory |= ActionCategory.Layout;
            }

            // If the decimal step cannot be applied, the method returns at once. Every later step,
            // including notifications and the state event, is skipped.
            if (_increaseDecimal != null)
            {
                sheetActionCategory |= ActionCategory.Layout;
                var filter = CellStyleImpl.FromRange(range);
                if (!filter.IncreaseDecimal(_increaseDecimal.Value))
                {
                    commandResult.Success = false;
                    return;
                }
            }

            // On redo the stored size is set directly on the whole range. Otherwise a new size is
            // computed and saved into `_fontSize`.
            if (_increaseFontSize != null)
            {
                if (redo)
                {
                    range2.Font.Size = _fontSize;
                }
                else
                {
                    var rangeArray = _references;
                    int count = rangeArray.Length;
                    bool containsWholeWorksheet = false;
                    for (int i = 0; i < count; ++i)
                    {
                        var r = rangeArray[i];
                        // A reference with both row and column at -1 marks the whole worksheet.
                        // The loop stops at the first one found.
                        if (r.Row == -1 && r.Column == -1)
                        {
                            containsWholeWorksheet = true;
                            break;
                        }
                    }

                    if (containsWholeWorksheet)
                    {
                        // For the whole sheet, the active cell's size is the base and is stepped
                        // along the rich-text size list. For example, a step up moves to the next
                        // listed size above the active cell's size, and that size is then set on
                        // every cell.
                        var fontSizes = UIHelper.GetRichTextFontSizes();
                        sheet.View.GetActiveCell(out int row, out int column);
                        double size = new Range(sheet, row, column, true).Font.Size;
                        _fontSize = _increaseFontSize.Value ? UIHelper.IncreaseFontSize(size, fontSizes, false) : UIHelper.DecreaseFontSize(size, fontSizes);
                        sheet._cells.Font.Size = _fontSize;
                    }
                    else
                    {
                        // For ordinary ranges the range computes and applies its own step, and the
                        // returned size is kept for redo.
                        _fontSize = range2.IncreaseFontSize(_increaseFontSize.Value);
                    }
                }
                sheetActionCategory |= ActionCategory.Layout;
                if (shouldNotify)
                {
                    cellStateEventArgs.Font = FontAttributes.Size;
                }
            }

            var workbook = sheet._workbook;
            var workbookSet = workbook.WorkbookSet;
            // The area count bounds the loops that index `_references`, so the areas and
            // references are expected to line up one to one.
            int len = range.Areas.Count;

            if (_applyExtend)
            {
                sheetActionCategory |= ActionCategory.Layout;
                // The factory can return either modifier as null; each null one is skipped for
                // every reference.
                workbookSet._factory.GetStyleExtendModiflers(_extendObject, out StyleExtendDataModifier styleExtendModifier, out NumberFormatExtendDataModifier numberFormatExtendModifier);
                for (int i = 0; i < len; ++i)
                {
                    var reference = _references[i];
                    if (styleExtendModifier != null)
                    {
                        sheet.ApplyStyleExtend(reference.Row, reference.Column, reference.Row2, reference.Column2, styleExtendModifier);
                    }

                    if (numberFormatExtendModifier != null)
                    {
                        sheet.ApplyStyleFormatter(reference.Row, reference.Column, reference.Row2, reference.Column2, numberFormatExtendModifier);
                    }
                }

                // Only the number-format modifier is reported to the UI; the style modifier sets
                // no flag.
                if (shouldNotify)
                {
                    if (numberFormatExtendModifier != null)
                    {
                        cellStateEventArgs.NumberFormat = true;
                    }
                }
            }

            if (!styleFormat.IsEmpty())
            {
                if (shouldNotify)
                {
                    // Any non-empty style format flags a number-format change up front. The flag
                    // is overwritten below when alignment, protection or number format are
                    // applied.
                    cellStateEventArgs.NumberFormat = true;
                }

                if (_extendObject != null)
                {
                    // The extend object takes charge of number formatting, so the style's own
                    // number format is dropped before anything is applied.
                    styleFormat.NumberFormat = NumberFormat.Empty;
                }

                // The font is applied with only its set attributes, and those attributes are what
                // the UI is told changed.
                bool fontSet = !styleFormat._font.IsEmpty();
                if (fontSet)
                {
                    ((FontImpl)range.Font).Apply(ref styleFormat._font, false);
                    if (shouldNotify)
                    {
                        cellStateEventArgs.Font = styleFormat._font._attributes;
                    }
                }

                bool borderSet = !styleFormat._border.IsEmpty();
                if (borderSet)
                {
                    // Borders take the multi-step path in `ApplyBorder`, which may split the range
                    // into blocks.
                    ApplyBorder(range, ref styleFormat);
                }

                if (!styleFormat._fill.IsEmpty())
                {
                    ((FillImpl)range.Interior).Apply(ref styleFormat._fill, false);
                    if (shouldNotify)
                    {
                        cellStateEventArgs.Fill = true;
                    }
                }

                // Internally, for NumberFormat, use the same mechanism as Font to reduce the set range step by step.
                CellStyleImpl filter = range2.CellStyle;
                // Number format, alignment and protection are merged into one `StyleData` and
                // applied in a single call. `int.MinValue` marks "no number format"; otherwise the
                // format is interned and its ID stored.
                StyleData styleData = StyleData.Empty;
                styleData._numberFormatID = styleFormat._numFmt.IsEmpty() ? int.MinValue : filter.InternNumberFormat(ref styleFormat._numFmt);
                styleData._protection = styleFormat._protection;
                styleData._alignment = styleFormat._alignment;

                // Skipped when all three parts are empty, for example a format that only sets
                // fill.
                if (!styleData.IsEmpty())
                {
                    filter.ApplyNumFmtAlignmentProtection(ref styleData);
                    if (shouldNotify)
                    {
                        cellStateEventArgs.Alignment = styleData._alignment._flags;
                        cellStateEventArgs.NumberFormat = styleData._numberFormatID != int.MinValue;
                    }
                }

                // `StyleFormat` is always added. `Layout` is added only for font, border, number
                // format or alignment, so a fill-only or protection-only change triggers no row
                // auto-fit.
                sheetActionCategory |= ActionCategory.StyleFormat;
                if (fontSet || borderSet || styleData._numberFormatID != int.MinValue || !styleData._alignment.IsEmpty())
                {
                    sheetActionCategory |= ActionCategory.Layout;
                }
            }

            // Notify after the editing is finished in order to avoid unecessary evaluations because evaluations are executed immediately.
            range2.NotifyPaintingChange2CalcEngine((sheetActionCategory & ActionCategory.Layout) != 0);
            // Receives the full accumulated category, including `MergedCells` when a merge step
            // ran.
            range2.NotifyStyleUIChanged(sheetActionCategory);

            // For some reason, the change of the row height is prior to the change of the font size 
            // so AutoRowHeight by the change of the font size occurs early deeply.
            // If compatibleFeatures.AutoRowHeight is true, skip AutoRowHeight because it occurs because of the change of the font size.
            if ((sheetActionCategory & ActionCategory.Layout) != 0 && !workbook.CompatibleFeatures.AutoRowHeight)
            {
                // Refits the rows of each reference. This runs only when `Layout` was set and the
                // `AutoRowHeight` compatible feature is off.
                for (int i = 0; i < len; ++i)
                {
                    var reference = _references[i];
                    sheet.AutoFitRow(reference.Row, reference.Column, reference.Row2, reference.Column2, false, false);
                }
            }

            if (redo)
            {
                // On redo the result restores the saved selections and active cell, and asks for
                // select-and-scroll.
                commandResult = new CommandResult(true, CommandActions.SelectScroll, targetWorksheet, _selections, new CellReference(_activeRow, _activeColumn));
            }
            else if (_isMergedCell != null)
            {
                // Merge changes invalidate the selection display outside redo; redo instead relies
                // on the selection restore above.
                targetWorksheet.InvalidateSelections();
            }

            if (shouldNotify)
            {
                // Raised once, after all steps, with every flag gathered along the way.
                uiManager.OnStateChanged(cellStateEventArgs);
            }
        }

        /// <summary>
        /// Only merge requests are checked here. The command fails when any two references
        /// intersect, or when `MergeInternal`, run with its last two arguments true, returns false
        /// for any multi-cell reference. Otherwise the base class decides.
        /// </summary>
        protected internal override CommandResult BeforeExecute(bool redo)
        {
            if (_isMergedCell != null && _isMergedCell.Value)
            {
                if (Reference.IsIntersected(_references))
                {
                    return CommandResult.Failed;
                }

                Worksheet sheet = targetWorksheet;
                bool across = _across;
                foreach (Reference reference in _references)
                {
                    if (!reference.IsOneCell() && !Range.MergeInternal(sheet, reference, across, true, false, true, false, true, true))
                    {
                        return CommandResult.Failed;
                    }
                }
            }
            return base.BeforeExecute(redo);
        }

        /// <summary>
        /// Writes each non-empty side on its own. The diagonal is written through the combined
        /// down-and-up index using the whole border. Inside lines are written only where the range
        /// has more than one row or column; for example, a 1×5 range ignores the horizontal line.
        /// </summary>
        private void ApplyDiagonalBorder(IRange range, ref Border border)
        {
            if (!border._top.IsEmpty())
            {
                ((BordersImpl)range.Borders[BordersIndex.Top]).ApplyChanged(ref border._top, false);
            }
            if (!border._bottom.IsEmpty())
            {
                ((BordersImpl)range.Borders[BordersIndex.Bottom]).ApplyChanged(ref border._bottom, false);
            }
            if (!border._left.IsEmpty())
            {
                ((BordersImpl)range.Borders[BordersIndex.Left]).ApplyChanged(ref border._left, false);
            }
            if (!border._right.IsEmpty())
            {
                ((BordersImpl)range.Borders[BordersIndex.Right]).ApplyChanged(ref border._right, false);
            }
            if (!border._diagonal.IsEmpty())
            {
                ((BordersImpl)range.Borders[BordersIndex.DiagonalDown | BordersIndex.DiagonalUp]).ApplyBorder(border);
            }
            if (!border._horizontal.IsEmpty() && (range.RowCount > 1))
            {
                ((BordersImpl)range.Borders[BordersIndex.InsideHorizontal]).ApplyChanged(ref border._horizontal, false);
            }
            if (!border._vertical.IsEmpty() && (range.ColumnCount > 1))
            {
                ((BordersImpl)range.Borders[BordersIndex.InsideVertical]).ApplyChanged(ref border._vertical, false);
            }
        }

        /// <summary>
        /// Legacy workbooks take the per-area path at the bottom. Otherwise multi-area ranges
        /// recurse per area, and a single range is split so blocks whose outer and inside lines
        /// match are written with one `All` border.
        /// </summary>
        private void ApplyBorder(IRange range, ref StyleFormat styleFormat)
        {
            Border border = styleFormat.Border;
            if (border.IsEmpty())
                return;

            int len = range.Areas.Count;
            Worksheet sheet = (Worksheet)range.Worksheet;
            if (!sheet._workbook.IsLegacyBorder())
            {
                //// 1. For multi ranges
                if (len > 1)
                {
                    // Each sub-range goes back through this method, so every area reaches the
                    // single-range logic.
                    var multiRange = (MultiRange)range;
                    var ranges = multiRange._ranges;
                    for (int i = 0; i < ranges.Length; ++i)
                    {
                        ApplyBorder(ranges[i], ref styleFormat);
                    }
                }
                else
                {
                    //// 2. For single range

                    // Only variable "border" is under the change.
                    // Give up optimizing when there are multi ranges.

                    var rg = (Range)range;
                    // Sizes and coordinates come from the accessible part of the range, not its
                    // raw bounds.
                    var reference = rg.GetAccessibleRangeRef();

                    bool top = !border._top.IsEmpty();
                    bool left = !border._left.IsEmpty();
                    bool right = !border._right.IsEmpty();
                    bool bottom = !border._bottom.IsEmpty();
                    bool diagonal = !border._diagonal.IsEmpty();
                    bool horizontal = !border._horizontal.IsEmpty();
                    bool vertical = !border._vertical.IsEmpty();

                    // Fast path: all four sides and the diagonal are set, and the inside lines
                    // match the outer ones (or there is a single row or column). For example, a
                    // 3×3 range with top, bottom and horizontal equal and left, right and vertical
                    // equal gets one call.
                    if (top && left && right && bottom && diagonal)
                    {
                        if ((reference.RowCount == 1 || (horizontal && border._top.Equals(ref border._bottom) && border._top.Equals(ref border._horizontal)))
                            && (reference.ColumnCount == 1 || (vertical && border._left.Equals(ref border._right) && border._left.Equals(ref border._vertical))))
                        {
                            rg.CreateBorders(BordersIndex.All).ApplyBorder(border);
                            return;
                        }
                    }

                    // Optimize inside of the range.
                    if (reference.RowCount > 2)
                    {
                        // With more than two rows and matching top, bottom and horizontal lines,
                        // the middle rows can share one border.
                        if (horizontal && border._top.Equals(ref border._bottom) && border._top.Equals(ref border._horizontal))
                        {
                            if (reference.ColumnCount > 2)
                            {
                                // The inner block excludes the first and last row and column, with
                                // its outer sides replaced by the inside lines. For example, rows
                                // 0–4 and columns 0–4 give an inner block of 1–3 by 1–3, then four
                                // edge strips.
                                if (diagonal && vertical)
                                {
                                    var inner = border;
                                    inner._right = inner._left = inner._vertical;
                                    inner._bottom = inner._top = inner._horizontal;
                                    sheet.Range(reference.Row + 1, reference.Column + 1, reference.Row2 - 1, reference.Column2 - 1, true).CreateBorders(BordersIndex.All).ApplyBorder(inner);

                                    // Each edge strip keeps every line except the side facing the
                                    // interior, which the inner block already set. Corner cells
                                    // belong to two strips.
                                    var b = border;
                                    b._right = BorderLine.Empty;
                                    ApplyDiagonalBorder(sheet.Range(reference.Row, reference.Column, reference.Row2, reference.Column, true), ref b);
                                    b = border;
                                    b._left = BorderLine.Empty;
                                    ApplyDiagonalBorder(sheet.Range(reference.Row, reference.Column2, reference.Row2, reference.Column2, true), ref b);

                                    b = border;
                                    b._bottom = BorderLine.Empty;
                                    ApplyDiagonalBorder(sheet.Range(reference.Row, reference.Column, reference.Row, reference.Column2, true), ref b);
                                    b = border;
                                    b._top = BorderLine.Empty;
                                    ApplyDiagonalBorder(sheet.Range(reference.Row2, reference.Column, reference.Row2, reference.Column2, true), ref b);
                                    return;
                                }
                                else
                                {
                                    // odd shape
                                    ApplyDiagonalBorder(rg, ref border);
                                    // Diagonal or vertical missing: the whole range is written
                                    // side by side and the method ends.
                                    return;
                                }
                            }
                            else
                            {
                                // Here the range has one or two columns. With a diagonal and
                                // matching left, right and vertical lines, the middle rows get a
                                // full border and the first and last rows are written without
                                // their inward side.
                                if (diagonal)
                                {
                                    if ((reference.ColumnCount == 1 || (vertical && border._left.Equals(ref border._right) && border._left.Equals(ref border._vertical))))
                                    {
                                        sheet.Range(reference.Row + 1, reference.Column, reference.Row2 - 1, reference.Column2, true).CreateBorders(BordersIndex.All).ApplyBorder(border);

                                        var b = border;
                                        b._bottom = BorderLine.Empty;
                                        ApplyDiagonalBorder(sheet.Range(reference.Row, reference.Column, reference.Row, reference.Column2, true), ref b);
                                        b = border;
                                        b._top = BorderLine.Empty;
                                        ApplyDiagonalBorder(sheet.Range(reference.Row2, reference.Column, reference.Row2, reference.Column2, true), ref b);
                                        return;
                                    }
                                }
                                else
                                {
                                    // odd shape
                                    ApplyDiagonalBorder(rg, ref border);
                                    return;
                                }
                            }
                        }
                        else
                        {
                            // The outer and inside horizontal lines differ, so no block can share
                            // a border.
                            ApplyDiagonalBorder(rg, ref border);
                            return;
                        }
                    }
                    else if (diagonal && reference.ColumnCount > 2)
                    {
                        // Mirror of the row case for ranges with at most two rows. The middle
                        // columns get one border, and the first and last columns are written
                        // without their inward side.
                        if (vertical && border._left.Equals(ref border._right) && border._left.Equals(ref border._vertical))
                        {
                            if ((reference.RowCount == 1 || (horizontal && border._top.Equals(ref border._bottom) && border._top.Equals(ref border._horizontal))))
                            {
                                sheet.Range(reference.Row, reference.Column + 1, reference.Row2, reference.Column2 - 1, true).CreateBorders(BordersIndex.All).ApplyBorder(border);
                                var b = border;
                                b._right = BorderLine.Empty;
                                ApplyDiagonalBorder(sheet.Range(reference.Row, reference.Column, reference.Row2, reference.Column, true), ref b);
                                b = border;
                                b._left = BorderLine.Empty;
                                ApplyDiagonalBorder(sheet.Range(reference.Row, reference.Column2, reference.Row2, reference.Column2, true), ref b);
                                return;
                            }
                        }
                    }

                    // Every case not returned above ends here with a plain side-by-side write.
                    ApplyDiagonalBorder(rg, ref border);
                }
            }
            else
            {
                // Collects the areas whose top-left cell lies in a merged cell that overlaps the
                // area. Areas are scanned from last to first, so the list is in reverse order.
                List<IRange> lockedRanges = null;
                for (int i = len - 1; i >= 0; --i)
                {
                    var rg = range.Areas[i];
                    bool changedBorder = false;

                    if (sheet.LayoutManager.FindMergedCell(rg.Row, rg.Column, out Reference mergedCell))
                    {
                        var r = new Reference(rg.Row, rg.Column, rg.Row2, rg.Column2);
                        changedBorder = r.IsOverlapped(ref mergedCell);
                    }

                    if (changedBorder)
                    {
                        if (lockedRanges == null)
                        {
                            lockedRanges = new List<IRange>();
                        }
                        lockedRanges.Add(rg);
                    }
                }

                // When both the all-sides line and the diagonal are set, the whole border is
                // applied in one call. Otherwise each side is written only if its style is not
                // `Unset`.
                var currentBorder = border.All;
                if (currentBorder.Style != BorderLineStyle.Unset)
                {
                    currentBorder = border.Diagonal;
                    if (currentBorder.Style != BorderLineStyle.Unset)
                    {
                        range.Borders.ApplyBorder(border);
                        return;
                    }
                }

                currentBorder = border.Top;
                if (currentBorder.Style != BorderLineStyle.Unset)
                {
                    ((BordersImpl)range.Borders[BordersIndex.Top]).ApplyChanged(ref border._top, false);
                }

                currentBorder = border.Bottom;
                if (currentBorder.Style != BorderLineStyle.Unset)
                {
                    ((BordersImpl)range.Borders[BordersIndex.Bottom]).ApplyChanged(ref border._bottom, false);
                    // For locked areas taller than one row, the bottom line is also written on the
                    // area's top-left cell alone.
                    if (lockedRanges != null)
                    {
                        len = lockedRanges.Count;
                        for (int i = 0; i < len; ++i)
                        {
                            var rg = lockedRanges[i];
                            if (rg.RowCount > 1)
                            {
                                // NOTE: Upper right cell of the merged cells can be specified accidentally when it is specified from Statrt of Row to End of Row.
                                ((BordersImpl)sheet.Cells[rg.Row, rg.Column].Borders[BordersIndex.Bottom]).ApplyChanged(ref border._bottom, false);
                            }
                        }
                    }
                }

                currentBorder = border.Left;
                if (currentBorder.Style != BorderLineStyle.Unset)
                {
                    ((BordersImpl)range.Borders[BordersIndex.Left]).ApplyChanged(ref border._left, false);
                }

                currentBorder = border.Right;
                if (currentBorder.Style != BorderLineStyle.Unset)
                {
                    ((BordersImpl)range.Borders[BordersIndex.Right]).ApplyChanged(ref border._right, false);
                    // For locked areas wider than one column, the right line is also written on
                    // the area's top-left cell.
                    if (lockedRanges != null)
                    {
                        len = lockedRanges.Count;
                        for (int i = 0; i < len; ++i)
                        {
                            var rg = lockedRanges[i];
                            if (rg.ColumnCount > 1)
                            {
                                ((BordersImpl)sheet.Cells[rg.Row, rg.Column].Borders[BordersIndex.Right]).ApplyChanged(ref border._right, false);
                            }
                        }
                    }
                }

                currentBorder = border.Horizontal;
                if (currentBorder.Style != BorderLineStyle.Unset)
                {
                    ((BordersImpl)range.Borders[BordersIndex.InsideHorizontal]).ApplyChanged(ref border._horizontal, false);
                }

                currentBorder = border.Vertical;
                if (currentBorder.Style != BorderLineStyle.Unset)
                {
                    ((BordersImpl)range.Borders[BordersIndex.InsideVertical]).ApplyChanged(ref border._vertical, false);
                }

                // The diagonal style and colour are shared by both directions. Each direction is
                // written only if its flag is not the 0xFF marker; a cleared flag sets that
                // direction's style to `None`.
                currentBorder = border.Diagonal;
                if (currentBorder.Style != BorderLineStyle.Unset)
                {
                    if (border._diagonalDown != 0xFF)   // unset
                    {
                        if (border.DiagonalDown)
                        {
                            // The colour is copied only when the resulting style is not `None`.
                            BorderLineStyle diagonalStyle = border.DiagonalDown ? border.Diagonal.Style : BorderLineStyle.None;
                            range.Borders[BordersIndex.DiagonalDown].LineStyle = diagonalStyle;
                            if (diagonalStyle != BorderLineStyle.None)
                            {
                                range.Borders[BordersIndex.DiagonalDown].Color = border.DiagonalDown ? border.Diagonal.Color : Color.Auto;
                            }
                        }
                        else
                        {
                            range.Borders[BordersIndex.DiagonalDown].LineStyle = BorderLineStyle.None;
                        }
                    }
                    if (border._diagonalUp != 0xFF)   // unset
                    {
                        if (border.DiagonalUp)
                        {
                            // The assignment sets the up-diagonal style, and its value is then
                            // compared with `None` as a byte to decide whether to copy the colour.
                            if ((byte)(range.Borders[BordersIndex.DiagonalUp].LineStyle = border.Diagonal.Style) != (byte)BorderLineStyle.None)
                            {
                                range.Borders[BordersIndex.DiagonalUp].Color = border.Diagonal.Color;
                            }
                        }
                        else
                        {
                            range.Borders[BordersIndex.DiagonalUp].LineStyle = BorderLineStyle.None;
                        }
                    }
                }
            }

        }
    }
}
