/*
 * Adds data validation, auto fill, comment, hyperlink, camera, selection and tag members to the
 * Range class. Each validation member first checks the range bounds, then reads or writes the
 * built-in validation, and falls back to a default value or does nothing when none exists.
 * AutoFillInternal works out a fill direction, clears the new destination cells, tiles copies of
 * the source across them, and then writes series values produced by DataIncrementAnalyzer.
 * Activate and Select rebuild the active pane's selection and invalidate both the old and the new
 * areas through the workbook set's UI manager when it is attached.
 */
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.UI;
using System;
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet.API
{
    internal partial class Range : IRange, IValidation, IAreas
    {
        /// <summary>
        /// When the range has no built-in validation, the getter reports true and the setter does
        /// nothing; ShowError and ShowInput behave the same way.
        /// </summary>
        bool IValidation.InCellDropdown
        {
            get
            {
                // Throws for a range with a negative start or inverted bounds, before any
                // validation lookup; every validation member below does this first.
                this.CheckIfDataValidationAvailable();
                BuiltInDataValidation dataValidation = this.GetBuiltInDataValidation();
                return dataValidation == null || dataValidation.InCellDropdown;
            }
            set
            {
                this.CheckIfDataValidationAvailable();
                BuiltInDataValidation dataValidation = this.GetBuiltInDataValidation();
                if (dataValidation != null)
                {
                    dataValidation.InCellDropdown = value;
                }
            }
        }

        bool IValidation.ShowError
        {
            get
            {
                this.CheckIfDataValidationAvailable();
                BuiltInDataValidation dataValidation = this.GetBuiltInDataValidation();
                return dataValidation == null || dataValidation.ShowError;
            }
            set
            {
                this.CheckIfDataValidationAvailable();
                BuiltInDataValidation dataValidation = this.GetBuiltInDataValidation();
                if (dataValidation != null && dataValidation.ShowError != value)
                {
                    dataValidation.ShowError = value;
                }
            }
        }

        bool IValidation.ShowInput
        {
            get
            {
                this.CheckIfDataValidationAvailable();
                BuiltInDataValidation dataValidation = this.GetBuiltInDataValidation();
                return dataValidation == null || dataValidation.ShowInput;
            }
            set
            {
                this.CheckIfDataValidationAvailable();
                BuiltInDataValidation dataValidation = this.GetBuiltInDataValidation();
                if (dataValidation != null && dataValidation.ShowInput != value)
                {
                    dataValidation.ShowInput = value;
                    // Changing ShowInput refreshes the UI for the validation so that the input
                    // prompt appears or disappears.
                    this.RefreshUI(ActionCategory.DataValidation, dataValidation);
                }
            }
        }

        string IValidation.ErrorMessage
        {
            get
            {
                this.CheckIfDataValidationAvailable();
                BuiltInDataValidation dataValidation = this.GetBuiltInDataValidation();
                if (dataValidation != null)
                {
                    return dataValidation.ErrorMessage;
                }
                // With no validation, the string properties return an empty string instead of
                // null.
                return "";
            }
            set
            {
                this.CheckIfDataValidationAvailable();
                BuiltInDataValidation dataValidation = this.GetBuiltInDataValidation();
                if (dataValidation != null && dataValidation.ErrorMessage != value)
                {
                    dataValidation.ErrorMessage = value;
                }
            }
        }

        DataValidationErrorStyle IValidation.AlertStyle
        {
            get
            {
                this.CheckIfDataValidationAvailable();
                BuiltInDataValidation dataValidation = this.GetBuiltInDataValidation();
                if (dataValidation != null)
                {
                    return dataValidation.AlertStyle;
                }
                // With no validation, Stop is reported as the alert style.
                return DataValidationErrorStyle.Stop;
            }
        }

        string IValidation.ErrorTitle
        {
            get
            {
                this.CheckIfDataValidationAvailable();
                BuiltInDataValidation dataValidation = this.GetBuiltInDataValidation();
                if (dataValidation != null)
                {
                    return dataValidation.ErrorTitle;
                }
                return "";
            }
            set
            {
                this.CheckIfDataValidationAvailable();
                BuiltInDataValidation dataValidation = this.GetBuiltInDataValidation();
                if (dataValidation != null && dataValidation.ErrorTitle != value)
                {
                    dataValidation.ErrorTitle = value;
                }
            }
        }

        string IValidation.InputMessage
        {
            get
            {
                this.CheckIfDataValidationAvailable();
                BuiltInDataValidation dataValidation = this.GetBuiltInDataValidation();
                if (dataValidation != null)
                {
                    return dataValidation.InputMessage;
                }
                return "";
            }
            set
            {
                this.CheckIfDataValidationAvailable();
                BuiltInDataValidation dataValidation = this.GetBuiltInDataValidation();
                if (dataValidation != null && dataValidation.InputMessage != value)
                {
                    dataValidation.InputMessage = value;
                    // The UI is refreshed only while the input prompt is shown, because a hidden
                    // prompt has no visible text to update; InputTitle works the same way.
                    if (dataValidation.ShowInput)
                    {
                        this.RefreshUI(ActionCategory.DataValidation, dataValidation);
                    }
                }
            }
        }

        string IValidation.InputTitle
        {
            get
            {
                this.CheckIfDataValidationAvailable();
                BuiltInDataValidation dataValidation = this.GetBuiltInDataValidation();
                if (dataValidation != null)
                {
                    return dataValidation.InputTitle;
                }
                return "";
            }
            set
            {
                this.CheckIfDataValidationAvailable();
                BuiltInDataValidation dataValidation = this.GetBuiltInDataValidation();
                if (dataValidation != null && dataValidation.InputTitle != value)
                {
                    dataValidation.InputTitle = value;
                    if (dataValidation.ShowInput)
                    {
                        this.RefreshUI(ActionCategory.DataValidation, dataValidation);
                    }
                }
            }
        }

        string IValidation.Formula1
        {
            get
            {
                this.CheckIfDataValidationAvailable();
                BuiltInDataValidation dataValidation = this.GetBuiltInDataValidation();
                if (dataValidation != null)
                {
                    // The formula text is produced for this range's top-left cell, so relative
                    // references in it come out relative to _row and _column; Formula2 passes
                    // false to get the second formula.
                    return dataValidation.GetFormula(true, _row, _column);
                }
                return "";
            }
        }

        string IValidation.Formula2
        {
            get
            {
                this.CheckIfDataValidationAvailable();
                BuiltInDataValidation dataValidation = this.GetBuiltInDataValidation();
                if (dataValidation != null)
                {
                    return dataValidation.GetFormula(false, _row, _column);
                }
                return "";
            }
        }

        ImeMode IValidation.ImeMode
        {
            get
            {
                this.CheckIfDataValidationAvailable();
                BuiltInDataValidation dataValidation = this.GetBuiltInDataValidation();
                if (dataValidation != null)
                {
                    return dataValidation.IMEMode;
                }
                // NoControl is the IME mode reported when no validation exists.
                return ImeMode.NoControl;
            }
            set
            {
                this.CheckIfDataValidationAvailable();
                BuiltInDataValidation dataValidation = this.GetBuiltInDataValidation();
                if (dataValidation != null)
                {
                    dataValidation.IMEMode = value;
                }
            }
        }

        bool IValidation.Value
        {
            get
            {
                this.CheckIfDataValidationAvailable();
                DataValidations dataValidations = _worksheet._dataValidations;
                // A sheet with no validation collection counts as valid; otherwise the whole
                // rectangle from _row,_column to _row2,_column2 is checked.
                return dataValidations == null || dataValidations.IsValid(_row, _column, _row2, _column2);
            }
        }

        private void CheckIfDataValidationAvailable()
        {
            // Rejects ranges with a negative start or a start past the end, such as row 5 to row
            // 3, with InvalidOperationException.
            if (_row < 0 || _column < 0 || _row > _row2 || _column > _column2)
                throw new InvalidOperationException();
        }

        ISparklineGroups IRange.SparklineGroups
        {
            get
            {
                Reference rangeRef = this.GetAccessibleRangeRef();
                // A new wrapper is built on every read, covering only the accessible part of this
                // range.
                return new SparklineGroupsImpl(this._worksheet, new Reference[] { rangeRef });
            }
        }

        public void AutoFill(string destination, AutoFillType type)
        {
            // The destination text is parsed relative to cell 0,0 of this sheet; text that does
            // not parse, or a reference to another sheet, makes the call do nothing without
            // reporting an error.
            if (UIHelper.ParseRangeReference(this._worksheet, 0, 0, destination, true, false, out var range, out var referenceTable)
                    && (referenceTable == null || referenceTable == this._worksheet))
            {
                AutoFill(range.Row, range.Column, range.Row2, range.Column2, type);
            }
        }

        public void AutoFill(int row, int column, int row2, int column2, AutoFillType type)
        {
            List<DrawingObject> addedDrawingObjects;
            // The list of copied drawing objects is discarded by this public overload.
            AutoFillInternal(row, column, row2, column2, type, out addedDrawingObjects);
        }

        /// <summary>
        /// Auto-fills from this range into the destination rectangle, which must contain the source
        /// and extend it in exactly one direction. addedDrawingObjects stays null unless the copy
        /// step copies drawing objects.
        /// </summary>
        internal void AutoFillInternal(int row, int column, int row2, int column2, AutoFillType type, out List<DrawingObject> addedDrawingObjects)
        {
            Reference sourceRange = this.GetAccessibleRangeRef();
            Worksheet worksheet = this._worksheet;
            // Destination bounds are adjusted in place by the worksheet before any checks, so all
            // later comparisons use the refined values.
            worksheet.RefineAccessibleRangeReference(ref row, ref column, ref row2, ref column2);
            addedDrawingObjects = null;
            // A destination that does not overlap the source does nothing at all, not even the
            // recalculation at the end.
            if (sourceRange.IsOverlapped(row, column, row2, column2))
            {
                // Fill Direction
                const byte directionDown = 0, directionUp = 1, directionLeft = 2, directionRight = 3;
                // 0xff marks that no direction matched; each direction needs the destination to
                // share the source's full span on one axis and one edge on the other.
                byte fillDirection = 0xff;     //Undefined
                // Example: source rows 2-3, column 1, destination rows 2-10, column 1: columns
                // match, first rows match and 3 < 10, so the direction is down. A destination
                // equal to the source matches no direction.
                if (sourceRange.Column == column && sourceRange.Column2 == column2)
                {
                    if (sourceRange.Row == row)
                    {
                        if (sourceRange.Row2 < row2)
                        {
                            fillDirection = directionDown;
                        }
                    }
                    else
                    {
                        if (sourceRange.Row2 == row2 && sourceRange.Row > row)
                        {
                            fillDirection = directionUp;
                        }
                    }
                }
                else
                {
                    if (sourceRange.Row == row && sourceRange.Row2 == row2)
                    {
                        if (sourceRange.Column == column)
                        {
                            if (sourceRange.Column2 < column2)
                            {
                                fillDirection = directionRight;
                            }
                        }
                        else
                        {
                            if (sourceRange.Column2 == column2 && sourceRange.Column > column)
                            {
                                fillDirection = directionLeft;
                            }
                        }
                    }
                }
                // Destinations that grow on both axes, shrink, or extend both edges end the fill
                // here.
                if (fillDirection == 0xff)
                    return;

                // Manipulation Options
                GrapeCity.CalcEngine.AdjustExpressionData adjustData = new GrapeCity.CalcEngine.AdjustExpressionData();
                // options is the flag set later passed to SetFillItem for series values;
                // optionsWithSharedOptions is the set used for the tile copies. For date and trend
                // types the copies take only formats and the series step writes the rest.
                ManipulationOptions options, optionsWithSharedOptions;
                switch (type)
                {
                    default:
                        // Fill types not listed here end the fill without changing anything.
                        return;
                    case AutoFillType.FillCopy:
                        optionsWithSharedOptions = options = (ManipulationOptions)(BaseManipulationOptions.AsValue | BaseManipulationOptions.Contents | BaseManipulationOptions.Formats | BaseManipulationOptions.Hyperlinks | BaseManipulationOptions.Merge | BaseManipulationOptions.References | BaseManipulationOptions.Tables | BaseManipulationOptions.MsoDrawingWithCell);
                        break;
                    case AutoFillType.FillFormats:
                        optionsWithSharedOptions = options = (ManipulationOptions)(BaseManipulationOptions.Formats | BaseManipulationOptions.Merge | BaseManipulationOptions.MsoDrawingWithCell);
                        break;
                    case AutoFillType.FillDays:
                    case AutoFillType.FillWeekdays:
                    case AutoFillType.FillMonths:
                    case AutoFillType.FillYears:
                    case AutoFillType.LinearTrend:
                    case AutoFillType.GrowthTrend:
                        optionsWithSharedOptions = ManipulationOptions.Formats;
                        options = (ManipulationOptions)(BaseManipulationOptions.AsValue | BaseManipulationOptions.Contents | BaseManipulationOptions.Formats | BaseManipulationOptions.Hyperlinks | BaseManipulationOptions.Merge | BaseManipulationOptions.References | BaseManipulationOptions.Tables | BaseManipulationOptions.MsoDrawingWithCell);
                        break;
                    case AutoFillType.FillSeries:
                        optionsWithSharedOptions = (ManipulationOptions)(BaseManipulationOptions.Contents | BaseManipulationOptions.Formats | BaseManipulationOptions.Hyperlinks | BaseManipulationOptions.Merge | BaseManipulationOptions.References | BaseManipulationOptions.Tables | BaseManipulationOptions.MsoDrawingWithCell);
                        options = (ManipulationOptions)(BaseManipulationOptions.Merge | BaseManipulationOptions.MsoDrawingWithCell | BaseManipulationOptions.AsValue | BaseManipulationOptions.Contents);
                        break;
                    case AutoFillType.FillValues:
                    case AutoFillType.FillValueSeries:
                        optionsWithSharedOptions = options = (ManipulationOptions)(BaseManipulationOptions.Merge | BaseManipulationOptions.MsoDrawingWithCell | BaseManipulationOptions.AsValue | BaseManipulationOptions.Formats | BaseManipulationOptions.Hyperlinks);
                        break;
                }

                // Formulas is added to both sets whatever the fill type.
                optionsWithSharedOptions |= (ManipulationOptions)BaseManipulationOptions.Formulas;
                options |= (ManipulationOptions)BaseManipulationOptions.Formulas;

                // Delete area
                int rowCount = row2 - row + 1, colCount = column2 - column + 1;
                int rowOffset = 0, colOffset = 0;
                // Clearing uses the union of both flag sets so that anything either step will
                // write is removed first.
                BaseManipulationOptions mergedOptions = (BaseManipulationOptions)((long)optionsWithSharedOptions | (long)options);
                ActionCategory category;
                switch (fillDirection)
                {
                    default: return;
                    case directionLeft:
                        // FillFormats skips clearing, so only formats are laid over the existing
                        // cells; the offset is still set.
                        if (type != AutoFillType.FillFormats)
                        {
                            // A failed clear ends the whole fill before anything is copied.
                            if (!worksheet.ClearInternal(row, column, rowCount, colCount - sourceRange.ColumnCount, mergedOptions, ref adjustData, true, false, out category))
                                return;
                        }
                        // The offset is the step between tiles and equals the source size along
                        // the fill axis, negative for left and up.
                        colOffset = -sourceRange.ColumnCount;
                        break;
                    case directionRight:
                        if (type != AutoFillType.FillFormats)
                        {
                            if (!worksheet.ClearInternal(row, sourceRange.Column2 + 1, rowCount, colCount - sourceRange.ColumnCount, mergedOptions, ref adjustData, true, false, out category))
                                return;
                        }
                        colOffset = sourceRange.ColumnCount;
                        break;
                    case directionUp:
                        if (type != AutoFillType.FillFormats)
                        {
                            if (!worksheet.ClearInternal(row, column, rowCount - sourceRange.RowCount, colCount, mergedOptions, ref adjustData, true, false, out category))
                                return;
                        }
                        rowOffset = -sourceRange.RowCount;
                        break;
                    case directionDown:
                        if (type != AutoFillType.FillFormats)
                        {
                            if (!worksheet.ClearInternal(sourceRange.Row2 + 1, column, rowCount - sourceRange.RowCount, colCount, mergedOptions, ref adjustData, true, false, out category))
                                return;
                        }
                        rowOffset = sourceRange.RowCount;
                        break;
                }

                // Copy & Paste
                if ((int)optionsWithSharedOptions != 0)
                {
                    // Each pass moves the destination one tile further from the source. Only the
                    // last tile is trimmed: on the far side for down or right, and by moving the
                    // source start for up or left.
                    int sourceRow = sourceRange.Row, destRow = sourceRow, sourceCol = sourceRange.Column, destCol = sourceCol;
                    int sourceRowCount = sourceRange.RowCount, sourceColCount = sourceRange.ColumnCount;
                    ActionCategory actionCategory = ActionCategory.General;
                    while (true)
                    {
                        if (rowOffset != 0)
                        {
                            // Down example: source rows 2-3, destination rows 2-8. Tiles land at
                            // rows 4 and 6; at row 8 the end would be 9, so one row is copied; the
                            // next pass gives a count of -1 and stops.
                            destRow = destRow + rowOffset;
                            if (rowOffset < 0)
                            {
                                if (destRow < row)
                                {
                                    // Up example: source rows 8-9, destination rows 3-9. Tiles
                                    // land at rows 6 and 4; at row 2 the start is clipped by 1, so
                                    // source row 9 is copied to row 3; the next pass gives a count
                                    // of -1 and stops.
                                    int offset = row - destRow;
                                    sourceRow += offset;
                                    destRow = row;
                                    sourceRowCount -= offset;
                                }
                            }
                            else
                            {
                                int count = destRow + sourceRowCount - 1;
                                if (count > row2)
                                {
                                    int offset = count - row2;
                                    sourceRowCount -= offset;
                                }
                            }
                        }
                        else
                        {
                            destCol = destCol + colOffset;
                            if (colOffset < 0)
                            {
                                if (destCol < column)
                                {
                                    int offset = column - destCol;
                                    sourceCol += offset;
                                    destCol = column;
                                    sourceColCount -= offset;
                                }
                            }
                            else
                            {
                                int count = destCol + sourceColCount - 1;
                                if (count > column2)
                                {
                                    int offset = count - column2;
                                    sourceColCount -= offset;
                                }
                            }
                        }
                        // A count of zero or less means the destination is full, which is the only
                        // way this loop ends.
                        if (sourceRowCount <= 0 || sourceColCount <= 0)
                        {
                            break;
                        }
                        // NoAdjust is added to every tile copy, and one shared adjustData is
                        // passed to every clear and copy call.
                        ActionData action = worksheet.CopyInternal(sourceRow, sourceCol, destRow, destCol, sourceRowCount, sourceColCount,
                            optionsWithSharedOptions | (ManipulationOptions)BaseManipulationOptions.NoAdjust, ref adjustData, this._worksheet, false, true);
                        // The categories of all copies are combined so that one notification
                        // covers the whole fill.
                        actionCategory |= action.Result.Category;

                        // Drawing objects copied by every tile are gathered into the out list,
                        // which is created only when the first one appears.
                        if (action._moveOrCopyDrawingObjects != null && action._moveOrCopyDrawingObjects.Count > 0)
                        {
                            if (addedDrawingObjects == null)
                                addedDrawingObjects = new List<DrawingObject>();
                            addedDrawingObjects.AddRange(action._moveOrCopyDrawingObjects);
                        }
                    }
                    // The new area is the destination without the source; for right, Column +
                    // colOffset is the column just past the source.
                    Reference newDataSourceRange;
                    switch (fillDirection)
                    {
                        case directionLeft:
                            newDataSourceRange = new Reference(row, column, row2, sourceRange.Column - 1);
                            break;
                        case directionRight:
                            newDataSourceRange = new Reference(row, sourceRange.Column + colOffset, row2, column2);
                            break;
                        case directionUp:
                            newDataSourceRange = new Reference(row, column, sourceRange.Row - 1, column2);
                            break;
                        default: // Down
                            newDataSourceRange = new Reference(sourceRange.Row + rowOffset, column, row2, column2);
                            break;
                    }
                    // If any copy changed data, the whole destination is reported as data changed;
                    // otherwise the UI manager is told only about the new area.
                    if ((actionCategory & ActionCategory.Data) != 0)
                    {
                        worksheet.NotifyDataChanged(row, column, row2, column2, false, actionCategory, true, true);
                    }
                    else
                    {
                        worksheet.NotifyUIManager(newDataSourceRange.Row, newDataSourceRange.Column, newDataSourceRange.Row2, newDataSourceRange.Column2, actionCategory, true, true);
                    }
                }


                // Fill Series
                switch (type)
                {
                    case AutoFillType.FillSeries:
                    case AutoFillType.FillValueSeries:
                    case AutoFillType.FillDays:
                    case AutoFillType.FillWeekdays:
                    case AutoFillType.FillMonths:
                    case AutoFillType.FillYears:
                    case AutoFillType.LinearTrend:
                    case AutoFillType.GrowthTrend:
                        // Series types then overwrite the copied cells with generated values. The
                        // analyzer gives one series collection per destination line, indexed from
                        // 0 at the destination's first row (horizontal) or first column
                        // (vertical).
                        DataIncrementAnalyzer analyzer = new DataIncrementAnalyzer(worksheet, sourceRange, fillDirection, type);
                        int dataIndex;
                        switch (fillDirection)
                        {
                            case directionLeft:
                                dataIndex = sourceRange.Column - 1;
                                // Left and up walk away from the source, from the adjacent cell
                                // outward, and visit series from last to first so that values
                                // progress backwards from the source.
                                for (int r = row, rows = 0; r <= row2; r++, rows++)
                                {
                                    DICollectionSeries seriesCollection = analyzer.GetCollectionSeries(rows);
                                    int c = dataIndex, cols = 0;
                                    for (; c >= column; cols++)
                                    {
                                        for (int i = seriesCollection.Count - 1; i > -1 && c >= column; i--)
                                        {
                                            IDataIncrementSeries sourceSerie = seriesCollection.GetSeriesAtIndex(i);
                                            CellReference referenceBase = sourceSerie.GetBaseLocation(i);
                                            for (int i2 = 0; i2 < sourceSerie.BaseCount && c >= column; i2++, c--)
                                            {
                                                // The fill index is the position inside one series
                                                // repetition plus BaseCount times the number of full
                                                // passes; for a one-series collection with BaseCount
                                                // 2, successive cells get indexes 0,1,2,3,...
                                                sourceSerie.SetFillItem(r, c, i2 + sourceSerie.BaseCount * cols, options);
                                            }
                                        }
                                    }
                                }
                                break;
                            case directionRight:
                                dataIndex = sourceRange.Column + sourceRange.ColumnCount;
                                for (int r = row, rows = 0; r <= row2; r++, rows++)
                                {
                                    DICollectionSeries seriesCollection = analyzer.GetCollectionSeries(rows);
                                    int c = dataIndex, cols = 0;
                                    for (; c <= column2; cols++)
                                    {
                                        for (int i = 0; i < seriesCollection.Count && c <= column2; i++)
                                        {
                                            IDataIncrementSeries sourceSerie = seriesCollection.GetSeriesAtIndex(i);
                                            CellReference referenceBase = sourceSerie.GetBaseLocation(i);
                                            for (int i2 = 0; i2 < sourceSerie.BaseCount && c <= column2; i2++, c++)
                                            {
                                                sourceSerie.SetFillItem(r, c, i2 + sourceSerie.BaseCount * cols, options);
                                            }
                                        }
                                    }
                                }
                                break;
                            case directionUp:
                                dataIndex = sourceRange.Row - 1;
                                for (int c = column, cols = 0; c <= column2; c++, cols++)
                                {
                                    DICollectionSeries seriesCollection = analyzer.GetCollectionSeries(cols);
                                    int r = dataIndex, rows = 0;
                                    for (; r >= row;rows++)
                                    {
                                        for (int i = seriesCollection.Count - 1; i > -1 && r >= row; i--)
                                        {
                                            IDataIncrementSeries sourceSerie = seriesCollection.GetSeriesAtIndex(i);
                                            CellReference referenceBase = sourceSerie.GetBaseLocation(i);
                                            for (int i2 = 0; i2 < sourceSerie.BaseCount && r >= row; i2++, r--)
                                            {
                                                sourceSerie.SetFillItem(r, c, i2 + sourceSerie.BaseCount * rows, options);
                                            }
                                        }
                                    }
                                }
                                break;
                            default: //Down
                                // The first filled row is the one just below the source; right
                                // uses the column just past it in the same way.
                                dataIndex = sourceRange.Row + sourceRange.RowCount;
                                for (int c = column, cols = 0; c <= column2; c++, cols++)
                                {
                                    DICollectionSeries seriesCollection = analyzer.GetCollectionSeries(cols);
                                    int r = dataIndex, rows = 0;
                                    for (; r <= row2; rows++)
                                    {
                                        for (int i = 0; i < seriesCollection.Count && r <= row2; i++)
                                        {
                                            IDataIncrementSeries sourceSerie = seriesCollection.GetSeriesAtIndex(i);
                                            for (int i2 = 0; i2 < sourceSerie.BaseCount && r <= row2; i2++, r++)
                                            {
                                                sourceSerie.SetFillItem(r, c, i2 + sourceSerie.BaseCount * rows, options);
                                            }
                                        }
                                    }
                                }
                                break;
                        }
                        break;
                }

                // Volatile cells are recalculated and data-change notifications resumed only when
                // the fill ran to this point; every early return above skips both.
                worksheet.TriggerVolatileCells();
                worksheet._workbookSet._uiManager?.ResumeDataChanged(false, true, false);
            }
        }


        /// <summary>
        /// Returns only a plain Comment stored at the single cell; a threaded comment there, a
        /// multi-cell range, or a sheet without comment storage gives null.
        /// </summary>
        public IComment Comment
        {
            get
            {
                int row, column;
                if (_worksheet.IsCommentStorageAvailable() && GetOneCell(out row, out column))
                {
                    Comment comment = _worksheet.CommentStorage[row, column] as Comment;
                    if (comment != null)
                        return comment;
                }
                return null;
            }
        }

        /// <summary>Inserts a new comment.</summary>
        /// <param name="text"> The text of the comment. </param>
        /// <returns>An <see cref="IComment"/> instance together with a new comment note.</returns>
        public IComment AddComment(string text)
        {
            // Null or empty text becomes a comment with no rich text, not an empty rich text.
            return AddComment(string.IsNullOrEmpty(text) ? null : new RichText(text));
        }

        /// <summary>Inserts a new comment.</summary>
        /// <param name="text"> The rich text of the comment. </param>
        /// <returns>An <see cref="IComment"/> instance together with a new comment note.</returns>
        public IComment AddComment(RichText text)
        {
            Worksheet worksheet = this._worksheet;

            int row;
            int column;
            // Returns null when the ShapeEngine compatible feature is on or GetOneCell gives no
            // cell, and below when the cell already holds any comment.
            if (worksheet._workbook.CompatibleFeatures.ShapeEngine || !GetOneCell(out row, out column))
                return null;

            CommentStorage cs = worksheet.CommentStorage;
            if (cs[row, column] != null)
                return null;

            // A default note is created for the cell and wrapped by the new comment, which keeps
            // the given rich text as is.
            CellNote cellNote = WorksheetDrawing.CreateDefaultCellNote(worksheet, row, column);

            Comment comment = new Comment(cellNote);
            comment._richText = text;

            // The comment is stored before FetchUserName runs, and the note is then set free
            // floating before the UI is notified for that one cell.
            cs[row, column] = comment;
            comment.FetchUserName();

            cellNote.Placement = Placement.FreeFloating;
            worksheet.NotifyUIManager(row, column, row, column, ActionCategory.General, true, false);
            return comment;
        }

        /// <summary>
        /// Returns the stored entry as is, with no type check, unlike Comment.
        /// </summary>
        public ICommentThreaded CommentThreaded
        {
            get
            {
                int row, column;
                if (this._worksheet.IsCommentStorageAvailable() && GetOneCell(out row, out column))
                {
                    return this._worksheet.CommentStorage[row, column];
                }
                return null;
            }
        }

        /// <summary>Inserts a new threaded comment.</summary>
        /// <param name="text"> The text of the comment. </param>
        /// <returns>An <see cref="ICommentThreaded"/> instance.</returns>
        public ICommentThreaded AddCommentThreaded(string text)
        {
            int row;
            int column;
            if (this._worksheet._workbook.CompatibleFeatures.ShapeEngine || !GetOneCell(out row, out column))
                return null;

            // The new threaded comment is stamped with the current local time and a new Guid
            // before its text is set.
            ThreadedComment comment = new ThreadedComment();
            comment._dateTime = DateTime.Now;
            comment._id = Guid.NewGuid();
            comment.Text(text, 0, true);

            Worksheet worksheet = this._worksheet;

            // The entry is stored at the cell, replacing any existing entry, and the calc engine
            // is told of a painting change before the UI is notified.
            worksheet.CommentStorage[row, column] = comment;
            comment.FetchUserName();
            worksheet.NotifyPaintingChange2CalcEngine(row, column, row, column, false);
            worksheet.NotifyUIManager(row, column, row, column, ActionCategory.General, true, false);

            return comment;
        }

        public ICamera CreateCamera()
        {
            Worksheet worksheet = this._worksheet;
            // The camera is created from this range's A1-style address text on this worksheet.
            Camera camera = Camera.Create(worksheet._workbook, worksheet, Address(true, true, ReferenceStyle.A1, false, CellReference.Empty, true), null, false, true);
            return camera;
        }

        public void ClearHyperlinks()
        {
            Reference accessibleRange = this.GetAccessibleRangeRef();
            // Only hyperlinks inside the accessible part of the range are removed.
            this._worksheet.RemoveHyperlinks(accessibleRange.Row, accessibleRange.Column, accessibleRange.Row2, accessibleRange.Column2, false, true);
        }

        public IHyperlinks Hyperlinks
        {
            get { return new HyperlinksImpl(this._worksheet, GetAccessibleRangeRef(), 0); }
        }

        /// <summary>
        /// If the range's accessible top-left cell is already inside a selection, only the active
        /// cell moves; otherwise the selection is replaced by this range, or by the merged cell
        /// found for it.
        /// </summary>
        void IRange.Activate()
        {
            Worksheet sheet = this._worksheet;
            WorksheetView view = sheet.View;
            int selectionCount = view.SelectionCount;
            bool hasThisRangeSelected = false;
            int row = AccessibleRow;
            int column = AccessibleColumn;
            if (selectionCount > 0)
            {
                for (int index = 0; index < selectionCount; index++)
                {
                    if (view.GetSelection(index).Contains(row, column))
                    {
                        hasThisRangeSelected = true;
                        break;
                    }
                }
            }

            int activeRow, activeColumn;
            view.GetActiveCell(out activeRow, out activeColumn);

            WorksheetDrawing sheetDrawing = sheet.Drawing;
            ActionCategory category = ActionCategory.Selection;
            // Selected drawing objects are deselected, and the DrawingObject category is added so
            // the refresh also repaints them.
            if (sheetDrawing != null && sheetDrawing.ContainsSelectedDrawingObjects)
            {
                sheetDrawing.Deselect(null, false, true, true);
                category |= ActionCategory.DrawingObject;
            }

            WorkbookSet workbookSet = sheet.WorkbookSet;
            if (hasThisRangeSelected)
            {
                if (workbookSet._isUIManagerAttached)
                {
                    // The previous active cell is invalidated so its highlight is removed once the
                    // active cell moves.
                    workbookSet._uiManager.Invalidate(sheet, activeRow, activeColumn, activeRow, activeColumn, category, null);
                }
                view.SetActiveCell(row, column, false, false);
                Reference rangeRef = new Reference(row, column, row, column);
                RefreshUI(ref rangeRef, category);
            }
            else
            {
                // When nothing was selected, the active cell stands in as the previous selection
                // so that it still gets invalidated.
                Reference[] selections = GetAllSelections();
                if (selections == null || selections.Length == 0)
                    selections = new Reference[] { new Reference(activeRow, activeColumn, activeRow, activeColumn) };

                view.ClearSelections(false);
                int row1 = Row, column1 = Column, row2 = Row2, column2 = Column2;
                Reference mergedCellRef;
                if (sheet._layoutManager.FindMergedCell(row1, column1, row2, column2, out mergedCellRef))
                {
                    view.AddSelection(ref mergedCellRef, false, true);
                }
                else
                    view.AddSelection(row1, column1, row2, column2, false, true);

                Reference newSelectionRange = new Reference(row1, column1, row2, column2);

                if (workbookSet._isUIManagerAttached)
                {
                    for (int i = 0; i < selections.Length; i++)
                    {
                        // Previous selections overlapping the new one are skipped because the
                        // refresh of the new range repaints them.
                        if (!newSelectionRange.Overlaps(ref selections[i]))
                        {
                            Reference prevSelectRef = selections[i];
                            workbookSet._uiManager.Invalidate(this._worksheet, prevSelectRef.Row, prevSelectRef.Column, prevSelectRef.Row2, prevSelectRef.Column2, category, null);
                        }
                    }
                }

                view.SetActiveCell(AccessibleRow, AccessibleColumn, false, false);
                this.RefreshUI(ref newSelectionRange, category);
            }

            if (this._worksheet._workbookSet._isUIManagerAttached)
            {
                // With a UI attached, the sheet is activated if needed and Show is called last,
                // after the selection is final.
                if (!sheet.IsActive)
                {
                    ((ISheet)sheet).Activate();
                }
                Show();
            }
        }

        /// <summary>
        /// Refreshes each reference in turn with the same category and context data.
        /// </summary>
        internal void RefreshUI(ref Reference[] rangeRef, ActionCategory category, object contextData = null)
        {
            for (int i = 0; i < rangeRef.Length; i++)
            {
                RefreshUI(ref rangeRef[i], category, contextData);
            }
        }

        /// <summary>
        /// Always replaces the selection, expanding it to any merged cells overlapping the range,
        /// unlike Activate, which may only move the active cell.
        /// </summary>
        public void Select()
        {
            Worksheet sheet = this._worksheet;
            WorksheetView view = sheet.View;
            Reference mergedCellRef = sheet._layoutManager.FindOverlapMergedCell(_row, _column, _row2, _column2);
            if (mergedCellRef.IsEmpty()) mergedCellRef = new Reference(_row, _column, _row2, _column2);

            WorksheetDrawing drawing = sheet.Drawing;
            if (drawing != null && drawing.ContainsSelectedDrawingObjects)
            {
                drawing.StopProcessingAction();
                drawing.Deselect(null, false, false, true);
            }

            Reference[] prevSelections = this.GetAllSelections();


            WorkbookSet workbookSet = sheet.WorkbookSet;
            // Old selections, or the active cell when there are none, are invalidated before being
            // cleared, because afterwards they can no longer be read.
            if (workbookSet._isUIManagerAttached)
            {
                Reference[] prevSelections2 = prevSelections;
                if (prevSelections2.Length == 0)
                {
                    int activeRow, activeColumn;
                    view.GetActiveCell(out activeRow, out activeColumn);
                    prevSelections2 = new Reference[] { new Reference(activeRow, activeColumn) };
                }
                for (int i = 0; i < prevSelections2.Length; i++)
                {
                    Reference prevSelectRef = prevSelections2[i];
                    workbookSet._uiManager.Invalidate(this._worksheet, prevSelectRef.Row, prevSelectRef.Column, prevSelectRef.Row2, prevSelectRef.Column2, ActionCategory.Selection, null);
                }
            }
            view.ClearSelections(false);

            view.AddSelection(ref mergedCellRef, false, true);
            view.SetActiveCell(AccessibleRow, AccessibleColumn, false, true);

            // After the new selection is set, old selections not overlapping it are refreshed, and
            // then the new area.
            for (int i = 0; i < prevSelections.Length; i++)
            {
                if (!mergedCellRef.Overlaps(ref prevSelections[i]))
                {
                    this.RefreshUI(ref prevSelections[i], ActionCategory.Selection);
                }
            }
            this.RefreshUI(ref mergedCellRef, ActionCategory.Selection);
        }

        /// <summary>
        /// Copies the active pane's selection references, up to the selection length, into a new
        /// array; returns an empty array, never null, when nothing is selected.
        /// </summary>
        internal Reference[] GetAllSelections()
        {
            WorksheetView view = this._worksheet._view;
            int selectionLength = view._selections[view._activePane]._selectionLength;
            if (selectionLength > 0)
            {
                Reference[] selections = new Reference[selectionLength];
                System.Array.Copy(view._selections[view._activePane]._sqref, selections, selectionLength);
                return selections;
            }
            return new Reference[0];
        }

        object IRange.Tag
        {
            get
            {
                // Reading uses only the top-left cell, while writing sets the tag on the whole
                // rectangle.
                return this._worksheet.GetTag(_row, _column);
            }
            set
            {
                this._worksheet.SetTag(_row, _column, _row2, _column2, value);
            }
        }
    }
}
