/*
 * Builds a per-row array of style entries (fill, font colour, icon) for one column over a fixed
 * row span, which callers read through StyleEntries. The constructor sizes the array and caches
 * the column's style-data id. The overriding hooks then write into that shared array, each
 * indexing slots by absolute row minus Row. ProcessColumnStyle and ProcessRange stamp one entry
 * across a run of rows. ProcessCfStyle layers conditional-format and colour-filter results onto
 * the entries already present, and in flatten mode it first reads the fill already stored for the
 * row.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.CalcEngine;
using GrapeCity.Spreadsheet.Conditional;

#nullable disable

namespace GrapeCity.Spreadsheet
{
    internal abstract class ColumnStyleCollector : ColumnStyleProcessor
    {
        /// <summary>
        /// One entry per row of the constructor's span. Slot 0 corresponds to Row, so a hook
        /// writing rows a..b touches slots a-Row..b-Row.
        /// </summary>
        protected StyleEntry[] _styleEntries;
        /// <summary>
        /// Style-data id of the column, read from the worksheet's column interval array, or
        /// int.MinValue when the column has no entry; ProcessColumnStyle tests this sentinel.
        /// </summary>
        protected int _columnStyleDataId;

        public ColumnStyleCollector(Worksheet worksheet, int column, int row, int row2, StyleType type)
            : base(worksheet, column, row, row2, type)
        {
            // Example: row 5 and row2 9 give five slots, indexes 0..4.
            _styleEntries = new StyleEntry[row2 - row + 1];

            var intervalArray = worksheet._styleStorage._columnStyles;
            int quickAccessKey = intervalArray.GetQuickAccessKey(column);
            // A negative quick-access key means the column has no stored style, and int.MinValue
            // then marks "no column style".
            _columnStyleDataId = quickAccessKey >= 0 ? intervalArray.GetValueFromQuickAccessKey(quickAccessKey) : int.MinValue;
        }

        protected override void ProcessColumnStyle(int row, int row2)
        {
            int r = Row;
            var styleEntries = _styleEntries;
            if (_columnStyleDataId != int.MinValue)
            {
                WorkbookStyleStorage workbookStyleStorage = _worksheet._workbook._styles._workbookStyleStorage;
                StyleData styleData = workbookStyleStorage._styleDatas._valueLookup[_columnStyleDataId];
                int fillId, fontId;
                // Fill comes from the column style itself when its applyment flags include Fill.
                // Otherwise it comes from the named style referenced by _xfId, if that style
                // applies Fill. Failing both, int.MinValue marks "no fill".
                if ((styleData._applyment & StyleFormatApplyment.Fill) != 0)
                {
                    fillId = styleData._fillID;
                }
                else if (styleData._xfId > 0)
                {
                    StyleData namedStyleData = workbookStyleStorage._namedStyleDatas._valueLookup[styleData._xfId]._styleData;
                    if ((namedStyleData._applyment & StyleFormatApplyment.Fill) != 0)
                    {
                        fillId = namedStyleData._fillID;
                    }
                    else
                    {
                        fillId = int.MinValue;
                    }
                }
                else
                {
                    fillId = int.MinValue;
                }
                // The font id is resolved in the same three steps as the fill id.
                if ((styleData._applyment & StyleFormatApplyment.Font) != 0)
                {
                    fontId = styleData._fontID;
                }
                else if (styleData._xfId > 0)
                {
                    StyleData namedStyleData = workbookStyleStorage._namedStyleDatas._valueLookup[styleData._xfId]._styleData;
                    if ((namedStyleData._applyment & StyleFormatApplyment.Font) != 0)
                    {
                        fontId = namedStyleData._fontID;
                    }
                    else
                    {
                        fontId = int.MinValue;
                    }
                }
                else
                {
                    fontId = int.MinValue;
                }
                // One entry is built once and assigned to every row in row..row2.
                var entry = new StyleEntry(fillId, fontId, _type, _worksheet._workbook);
                for (int i = row; i <= row2; i++)
                {
                    styleEntries[i - r] = entry;
                }
            }
            else
            {
                // Without a column style the rows get StyleEntry.EmptyStyleEntry, and this loop
                // runs directly on slot indexes. For example, Row 5 with rows 7..8 gives slots
                // 2..3.
                for (int i = row - r, end = row2 - r; i <= end; i++)
                {
                    styleEntries[i] = StyleEntry.EmptyStyleEntry;
                }
            }
        }
        /// <summary>
        /// Overlays conditional-format and colour-filter results on rows row..row2 of this column.
        /// It evaluates only rows that fall inside the next region reported by the format-condition
        /// R-tree or by the colour-filter boundary.
        /// </summary>
        protected override void ProcessCfStyle(int row, int row2)
        {
            var worksheet = _worksheet;
            var wb = worksheet._workbook;
            var context = wb._workbookSet._calcEngine._evaluationContext;
            FormatConditions formatConditions = worksheet._formatConditions;
            int column = Column;

            RTree<long> rt;
            int left, right = left = column;
            int top, bottom;
            // Availability is asked over the single-column rectangle row..row2 at this column.
            bool hasCF = formatConditions != null && formatConditions.IsAvailable(row, left, row2, left);
            bool hasFilter = worksheet.IsColorFilterPluginsAvailable();

            var styles = wb._styles;
            bool bFlattenMode = styles.IsFlattenStyles;
            ColumnData data;
            GrapeCity.CalcEngine.PrimitiveValue evalResult;
            // In flatten mode rules run through ExecuteInternal with the cell value preloaded, so
            // the column's data source is fetched once here. That source is the binding column
            // when the sheet is data-bound and the stored column otherwise. evalResult is a
            // reusable holder, or EMPTY when there is no column data.
            if (bFlattenMode)
            {
                var dataStorage = worksheet._dataStorage;
                if (dataStorage.IsBindingData())
                {
                    data = dataStorage.GetDataBindingColumnData(left, row, row2, false, null, false);
                }
                else
                {
                    data = dataStorage[left];
                }
                evalResult = (data != null) ? new GrapeCity.CalcEngine.PrimitiveValue() : GrapeCity.CalcEngine.PrimitiveValue.EMPTY;
            }
            else
            {
                data = null;
                evalResult = null;
            }


            int r = Row;
            int col = left;

            if (hasCF || hasFilter)
            {
                var styleEntries = _styleEntries;

                int fRow, fRow2;
                // fRow..fRow2 is narrowed to the first filtered stretch. Without a filter both are
                // int.MaxValue, so the test fRow <= vRow never passes.
                if (hasFilter)
                {
                    fRow = row;
                    fRow2 = row2;
                    worksheet.ShrinkColorFilterBoundary(col, ref fRow, ref fRow2);
                }
                else
                {
                    fRow = fRow2 = int.MaxValue;
                }
                // Conditional formats are handled the same way: ShrinkBoundary narrows
                // left/top/right/bottom to the R-tree's content within the column, and
                // int.MaxValue disables the CF test.
                if (hasCF)
                {
                    rt = formatConditions._rTree;
                    top = row;
                    bottom = row2;
                    rt.ShrinkBoundary(ref left, ref top, ref right, ref bottom);
                }
                else
                {
                    top = bottom = int.MaxValue;
                    rt = null;
                }

                // When the R-tree shrink leaves left > right, no row is evaluated.
                if (left <= right)
                {
                    for (int vRow = row; vRow <= row2; vRow++)
                    {
                        bool updated = false;
                        // When the scan reaches the next filtered row, fRow moves one past it and
                        // is shrunk again to find the following one. A false return means no
                        // filtered rows remain, and filter checks stop.
                        if (hasFilter && fRow <= vRow)
                        {
                            updated = true;
                            fRow++;
                            if (!worksheet.ShrinkColorFilterBoundary(col, ref fRow, ref fRow2))
                            {
                                hasFilter = false;
                            }
                        }
                        // The R-tree region steps the same way: top moves past vRow, and an empty
                        // column span clears hasCF.
                        if (hasCF && top <= vRow)
                        {
                            updated = true;
                            top++;
                            rt.ShrinkBoundary(ref left, ref top, ref right, ref bottom);
                            if (left > right)
                            {
                                hasCF = false;
                            }
                        }

                        // Only rows hit by either region are evaluated; all other rows keep their
                        // current entries.
                        if (updated)
                        {
                            CfExecutedResult result;
                            if (bFlattenMode)
                            {
                                // The cell value is loaded into evalResult and the result is
                                // seeded with the row's current fill. The internal execute then
                                // runs with that value and the match context.
                                data?.GetValue(context, vRow, evalResult, false);
                                var matchData = MatchData.Create();
                                matchData.SetContextCell(worksheet, vRow, col);
                                result = CfExecutedResult.EmptyInternal;
                                result.Format.Fill = styleEntries[vRow - r].Fill;
                                formatConditions?.ExecuteInternal(vRow, col, ref matchData, ref result, evalResult);
                            }
                            else
                            {
                                result = formatConditions != null ? formatConditions.Execute(vRow, col, null) : CfExecutedResult.EmptyInternal;
                            }
                            // Bit 4 of the format attributes carries a fill and bit 2 a font. The
                            // fill is completed with auto colours and converted to ARGB for the
                            // workbook, and the font colour is converted to ARGB through the
                            // colour manager.
                            if (result.Success)
                            {
                                int i = vRow - r;
                                if (result._isMatchedStylishRule)
                                {
                                    if ((result.Format._attributes & 4) != 0)
                                    {
                                        styleEntries[i].Fill = result.Format._fill;
                                        styleEntries[i].Fill.GenerateAutoColors();
                                        styleEntries[i].Fill.ConvertToArgb(wb);
                                    }
                                    if ((result.Format._attributes & 2) != 0)
                                    {
                                        Color color = wb._workbookSet._colorManager.ToArgbColor(wb, result.Format._font._color);
                                        styleEntries[i].FontColor = color;
                                    }
                                }
                                // An icon is recorded whenever the result has one, whether or not
                                // a stylish rule matched.
                                if (!result.Icon.IsNoIcon())
                                {
                                    styleEntries[i].Icon = result.Icon;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds one entry from an already executed conditional-format result and writes it to
        /// each row of row..row2.
        /// </summary>
        protected override void ProcessRange(int row, int row2, ref CfExecutedResult result)
        {
            StyleEntry entry = new StyleEntry(ref result, _type, _worksheet._workbook);
            int r = Row;
            StyleEntry[] styleEntries = _styleEntries;
            for (int i = row; i <= row2; i++)
            {
                styleEntries[i - r] = entry;
            }
        }

        /// <summary>
        /// Returns the array itself, so later hook calls change what a caller already holds.
        /// </summary>
        public StyleEntry[] StyleEntries
        {
            get { return _styleEntries; }
        }
    }
}
