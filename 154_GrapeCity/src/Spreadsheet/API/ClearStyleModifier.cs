/*
 * Clears cell or differential styles, all formatting or only number formats, according to the
 * option flags given at construction. The two Intern overloads that take a style id load the
 * StyleData from the cell style storage and pass it to the core Intern. The core Intern returns
 * Int32.MinValue when nothing is left to keep. Otherwise it stores the reduced style in either the
 * cell style storage or the dxf storage and returns the new id. The table overrides reset dxf ids
 * to Int32.MinValue and drop named cell styles from table rows and columns. Named styles are not
 * touched.
 */
using System;

namespace GrapeCity.Spreadsheet.API
{
    internal sealed class ClearStyleModifier : StyleModifier
    {
        /// <summary>
        /// Flag set that picks the branch in Intern: Formatting, Formatting with
        /// ExcludeIndentNumFmt, or NumberFormats.
        /// </summary>
        private BaseManipulationOptions _formatOptions;

        /// <summary>
        /// Casts the public option flags to the base flag set and delegates to the main
        /// constructor.
        /// </summary>
        internal ClearStyleModifier(WorksheetStyleStorage worksheetStyleStorage, ManipulationOptions formatOptions) : this(worksheetStyleStorage, (BaseManipulationOptions)formatOptions)
        {

        }

        internal ClearStyleModifier(WorksheetStyleStorage worksheetStyleStorage, BaseManipulationOptions formatOptions) : base(worksheetStyleStorage)
        {
            _formatOptions = formatOptions;
        }

        internal override void ApplyTableHeaderRow(int tableColumnIndex, ref TableColumn tableColumn)
        {
            // The column is reached through its owning table's column list, so the change is made
            // on the table's stored entry.
            var table = tableColumn._table;
            var tableColumns = table._tableColumns;
            if (tableColumns[tableColumnIndex].HeaderRowDxfId != int.MinValue) tableColumns[tableColumnIndex].HeaderRowDxfId = int.MinValue;
            // The header style name is reset straight to an empty string here, unlike the
            // table-level methods, which go through a setter.
            tableColumns[tableColumnIndex]._headerRowCellStyle = "";
        }

        internal override void ApplyTableHeaderRow(Table table)
        { 
            int dxfId = table.HeaderRowDxfId;
            if (dxfId != int.MinValue) table.HeaderRowDxfId = int.MinValue;
            string cellStyle = table._headerRowCellStyle;
            // SetHeaderRowStyle is called only when a named style is present, so a table that has
            // no header style is left alone.
            if (!String.IsNullOrEmpty(cellStyle))
            { 
                table.SetHeaderRowStyle(null);
            }
        }

        internal override void ApplyTableDataRow(Table table)
        {
            int dxfId = table.DataRowDxfId;
            if (dxfId != int.MinValue) table.DataRowDxfId = int.MinValue;
            string cellStyle = table._dataRowCellStyle;
            if (!String.IsNullOrEmpty(cellStyle))
            {
                table.SetDataRowStyle(null);
            }
        }

        internal override void ApplyTableTotalsRow(Table table)
        {
            int dxfId = table.TotalsRowDxfId;
            if (dxfId != int.MinValue) table.TotalsRowDxfId = int.MinValue;
            string cellStyle = table._totalsRowCellStyle;
            if (!String.IsNullOrEmpty(cellStyle))
            {
                table.SetTotalsRowStyle(null);
            }
        }

        internal override void ApplyTableDataRow(int tableColumnIndex, ref TableColumn tableColumn)
        {
            // The base handling runs first. The column's named data-row style is then cleared
            // through the owning table.
            base.ApplyTableDataRow(tableColumnIndex, ref tableColumn);
            var style = tableColumn.DataRowStyle;
            if (!String.IsNullOrEmpty(style))
            { 
                tableColumn._table.SetDataRowStyle(tableColumnIndex, null);
            }
        }

        /// <summary>
        /// Returns Int32.MinValue when the whole style can go, or otherwise the id of the reduced
        /// style. It can overwrite cellStyleData, so callers receive the reduced StyleData as well.
        /// </summary>
        internal override int Intern(ref StyleData cellStyleData, bool updateApplyment)
        {
            if ((_formatOptions & BaseManipulationOptions.Formatting) != 0)
            {
                // Formatting without ExcludeIndentNumFmt removes everything, so no style is
                // interned.
                if ((_formatOptions & BaseManipulationOptions.ExcludeIndentNumFmt) == 0)
                {
                    return Int32.MinValue;
                }
                else
                {
                    bool indentFlag = (cellStyleData._alignment._flags & AlignmentAttributes.Indent) != 0;
                    bool hFlag = (cellStyleData._alignment._flags & AlignmentAttributes.HAlignment) != 0;
                    bool vFlag = (cellStyleData._alignment._flags & AlignmentAttributes.VAlignment) != 0;
                    bool numberFormatFlag = (cellStyleData._applyment & StyleFormatApplyment.NumberFormat) != 0;

                    // If none of the four kept attributes is present, nothing survives and the
                    // cell falls back to no style.
                    if (!indentFlag && !hFlag && !vFlag && !numberFormatFlag)
                        return Int32.MinValue;

                    // Values are copied out before cellStyleData is overwritten by the Normal
                    // style. An indent that is not flagged falls back to 0, and the alignments are
                    // read but only written back when their flag is set.
                    byte indent = indentFlag ? cellStyleData._alignment._indent : (byte)0;
                    var hAlign = cellStyleData._alignment._hAlignment;
                    var vAlign = cellStyleData._alignment._vAlignment;
                    var numberFormat = numberFormatFlag ? cellStyleData._numberFormatID : Int32.MinValue;

                    // The reduced style starts from the workbook Normal style. Only indent,
                    // horizontal alignment, vertical alignment and number format are copied back
                    // onto it.
                    cellStyleData = _workbookStyleStorage._normalStyleData;

                    if (indentFlag)
                        cellStyleData._alignment.Indent = indent;

                    if (hFlag)
                        cellStyleData._alignment.HAlignment = hAlign;

                    if (vFlag)
                        cellStyleData._alignment.VAlignment = vAlign;

                    if (numberFormatFlag)
                        cellStyleData._numberFormatID = numberFormat;

                    // A cell style storage takes precedence. The dxf storage is used only when no
                    // cell storage is set.
                    if (_styleDataStorage != null)
                        return _styleDataStorage.Intern(ref cellStyleData, 0L);
                    else
                        return _dxfStyleDataStorage.InternWithRefCount(ref cellStyleData, 0);
                }
            }
            else if ((_formatOptions & BaseManipulationOptions.NumberFormats) != 0)
            {
                // The number format is cleared first so that IsEmpty can tell whether anything
                // else remains. For example, a style holding only a number format becomes empty
                // and yields Int32.MinValue, while bold plus a number format keeps bold and gets
                // the Normal style's number format.
                cellStyleData._numberFormatID = Int32.MinValue;

                // The applyment bit is cleared only on request, so a style may keep its "applies
                // number format" mark with no format id.
                if (updateApplyment) cellStyleData._applyment &= ~StyleFormatApplyment.NumberFormat;

                if (cellStyleData.IsEmpty())
                    return Int32.MinValue;

                cellStyleData._numberFormatID = _workbookStyleStorage._normalStyleData._numberFormatID;

                if (_styleDataStorage != null)
                    return _styleDataStorage.Intern(ref cellStyleData, 0L);
                else
                    return _dxfStyleDataStorage.InternWithRefCount(ref cellStyleData, 0);
            }

            return Int32.MinValue;
        }

        /// <summary>
        /// Named styles are left unchanged by this modifier.
        /// </summary>
        internal override void Modify(ref NamedStyleData namedStyleData)
        {
        }

        /// <summary>
        /// Needs _styleDataStorage whenever any option flag is set, because the id is resolved
        /// there before the core Intern runs.
        /// </summary>
        internal override int Intern(int cellStyleDataId, bool updateApplyment, ref StyleData cellStyleData)
        {
            if (_formatOptions != 0)
            {
                cellStyleData = _styleDataStorage.Get(cellStyleDataId);
                return Intern(ref cellStyleData, updateApplyment);
            }
            return Int32.MinValue;
        }

        internal override int InternOut(int cellStyleDataId, bool updateApplyment, out StyleData cellStyleData)
        {
            if (_formatOptions != 0)
            {
                cellStyleData = _styleDataStorage.Get(cellStyleDataId);
                return Intern(ref cellStyleData, updateApplyment);
            }
            else
            {
                // The out parameter must be assigned on every path. When no options are set, the
                // result is an empty style together with Int32.MinValue.
                cellStyleData = StyleData.Empty;
                return Int32.MinValue;
            }
        }
    }
}
