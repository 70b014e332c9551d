/*
 * Resolves the effective formatting of worksheet cells by stacking layers: table styles,
 * data-table styles, per-cell format indices looked up through Workbook2.GetSheetFormat, rule
 * results from Cells2.Rules, and the sheet format at index 0 as the fallback. MergeCellStyles,
 * GetNumberFormats and GetRangeValues apply these layers in the same order. Where a cell's own
 * format lies over a table, the two are first combined into one buffer. The border methods split a
 * range into runs from EnumerateVisibleRanges, collect line segments per tile, clear segments
 * inside array ranges, and merge tiles with PickHigherBorder. The private merge delegates decide
 * which value survives wherever two maps overlap.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Core.Table;
namespace GrapeCity.Documents.Excel
{
    partial class Worksheet3
    {
        #region BkdCells
        /// <summary>
        /// Builds a map from every cell of range to a resolved CellFormat3, and each include flag
        /// switches one layer off. The method returns bufByCond, not ret. ret only feeds into
        /// bufByCond in region 3. When includeOverwrite is set, condBufm is replaced with a clone
        /// of the table buffer; otherwise the caller's value is left as it was.
        /// </summary>
        public RangeMap3<CellFormat3> MergeCellStyles(IntervalList range, ref RangeMap3<CellFormat3> condBufm, bool includeOverwrite = true, bool includeDataTable = true, bool includeCondFmt = true, bool includeNames = true, bool includeDefaults = true, bool exprResolver = true) {
            // Default cell data
            var defaultCellData = Workbook2.GetSheetFormat(0);

            // Return value
            var ret = new RangeMap3<CellFormat3>();

            // 1) Overwrite 
            #region
            // All overwrites combined to a single mapping
            RangeMap3<CellFormat3> overwritesFullCoverageRanges = null;
            // Any ranges in the supplied 'range' overwritten by a full coverage overwrite
            IntervalList overwrittenFullCover = null;
            if (includeOverwrite) {
                // The clone goes to condBufm before AddSpan runs, so the caller receives the table
                // buffer as GetBuffer returned it.
                overwritesFullCoverageRanges = Tables.GetBuffer(range, true);
                condBufm = overwritesFullCoverageRanges.Clone();
                if (overwritesFullCoverageRanges != null && !overwritesFullCoverageRanges.IsEmpty) {
                    // The map is tested for emptiness again after AddSpan(range), because this
                    // step can leave it empty. Only a non-empty result sets the bounds and
                    // replaces ret.
                    overwritesFullCoverageRanges.AddSpan(range);
                    if (!overwritesFullCoverageRanges.IsEmpty) {
                        // These bounds are used in region 2 to pick out cells whose own format
                        // index lies over a table.
                        overwrittenFullCover = overwritesFullCoverageRanges.GetBounds();
                        ret = overwritesFullCoverageRanges;
                    }
                }
            }

            // Any ranges in the supplied 'range' which are overwritten by partial coverage 
            // overwrites:
            var overwriteRangesPartialCoverage = new RangeMap3<CellFormat3>();
            IntervalList overwrittenPartialCover = null;
            if (includeDataTable) {
                // Data-table formats follow the same pattern but are kept in a separate map. Their
                // overlap with cell formats is therefore built on the data-table map rather than
                // on ret.
                var overwritesPartialCoverageRanges = DataTables.GetTableCellFormats(range);
                if (overwritesPartialCoverageRanges != null && !overwritesPartialCoverageRanges.IsEmpty) {
                    overwritesPartialCoverageRanges.AddSpan(range);
                    if (!overwritesPartialCoverageRanges.IsEmpty) {
                        overwrittenPartialCover = overwritesPartialCoverageRanges.GetBounds();
                        overwriteRangesPartialCoverage = overwritesPartialCoverageRanges;
                    }
                }
            }

            #endregion

            #region 2) Conditional formatting (first overwrite overrides, using conditional
            // formatting overriding overwrite)

            var bufByIdx = new RangeMap3<CellFormat3>();

            if (includeCondFmt) {
                // CloneSpans gives the per-cell format indices that are later passed to
                // GetSheetFormat. The list is compacted and narrowed to range so that only cells
                // inside range are processed.
                var condFmt = CellValues.CloneSpans();
                if (condFmt != null && !condFmt.IsEmpty) {
                    condFmt.Compact();
                    condFmt.IntersectWithRanges(range);

                    if (!condFmt.IsEmpty) {
                        // condfmt over full cover
                        if (overwrittenFullCover != null && !overwrittenFullCover.IsEmpty) {
                            // These are the cells that have their own format index and lie within
                            // the table bounds. GroupByValue batches them by index, so each
                            // distinct format is resolved once for all of its cells.
                            var ixsFilter = condFmt.Clone();
                            ixsFilter.IntersectWithRanges(overwrittenFullCover);
                            if (!ixsFilter.IsEmpty) {
                                var filteredBufByIdx = new RangeMap3<CellFormat3>();
                                var restrangeCondFmt = ixsFilter.ToRanges();


                                foreach (var pair in ixsFilter.GroupByValue()) {
                                    // The cell's own format is cloned, and the clone is what later
                                    // goes into filteredBufByIdx.
                                    var overwriteCellBuf = CellValues.CloneFormat(Workbook2.GetSheetFormat(pair.Key));
                                    var condFmtBuf = defaultCellData.Clone();
                                    // add default font to the cond format to avoid baking in default formatting
                                    if (overwriteCellBuf.StyleId != 0) {
                                        var overwriteFont = Workbook2.RenderContext.Layout.StyleFormats[overwriteCellBuf.StyleId];
                                        condFmtBuf.Font = Workbook2.RenderContext.Layout.CellStyles[overwriteFont.FontId].Clone();
                                        condFmtBuf.Font.SetAllFeatures();
                                        condFmtBuf.FontId = overwriteFont.FontId;
                                        condFmtBuf.AppliedFlags |= StyleParts.Font;
                                    }

                                    // The table buffer is narrowed to this group's cells. Its
                                    // bounds are filled with the base buffer, and the table
                                    // formats are merged on top with MergeStyle (Merge with true).
                                    // Per cell, this gives the base plus the table format.
                                    var ranges = ret.Clone();
                                    ranges.AddSpan(pair.Value);
                                    var condFmtRanges = new RangeMap3<CellFormat3>();
                                    condFmtRanges.SetSpan(ranges.GetBounds(), condFmtBuf);
                                    condFmtRanges.MergeWith(ranges, MergeStyle);
                                    // The cell's own format becomes the first argument of
                                    // MergeStyleOverride, so it is the one cloned and merged into.
                                    // The table-plus-base buffer is passed with false, where
                                    // MergeStyle passes true.
                                    filteredBufByIdx.SetSpan(pair.Value, overwriteCellBuf);
                                    filteredBufByIdx.MergeWith(condFmtRanges, MergeStyleOverride);
                                }
                                // The handled cells are erased from ret and removed from condFmt.
                                // The data-table branch and the plain loop below therefore never
                                // handle them again, and the ret cells that remain are table-only.
                                bufByIdx = filteredBufByIdx;
                                ret.EraseSpan(restrangeCondFmt);
                                condFmt.SubtractRanges(restrangeCondFmt);
                            }
                        }

                        // condfmt over partial cover
                        if (overwrittenPartialCover != null && !overwrittenPartialCover.IsEmpty) {
                            // This mirrors the table branch above, using the data-table bounds and
                            // overwriteRangesPartialCoverage as the base. condFmt has already lost
                            // the table cells, so a cell is handled by at most one branch.
                            var ixsFilter = condFmt.Clone();
                            ixsFilter.IntersectWithRanges(overwrittenPartialCover);
                            if (!ixsFilter.IsEmpty) {
                                var filteredBufByIdx = new RangeMap3<CellFormat3>();
                                var restrangeCondFmt = ixsFilter.ToRanges();


                                foreach (var pair in ixsFilter.GroupByValue()) {
                                    var overwriteCellBuf = CellValues.CloneFormat(Workbook2.GetSheetFormat(pair.Key));
                                    var condFmtBuf = defaultCellData.Clone();
                                    // add default font to the cond format to avoid baking in default formatting
                                    if (overwriteCellBuf.StyleId != 0) {
                                        var overwriteFont = Workbook2.RenderContext.Layout.StyleFormats[overwriteCellBuf.StyleId];
                                        condFmtBuf.Font = Workbook2.RenderContext.Layout.CellStyles[overwriteFont.FontId].Clone();
                                        condFmtBuf.Font.SetAllFeatures();
                                        condFmtBuf.FontId = overwriteFont.FontId;
                                        condFmtBuf.AppliedFlags |= StyleParts.Font;
                                    }

                                    var ranges = overwriteRangesPartialCoverage.Clone();
                                    ranges.AddSpan(pair.Value);
                                    var condFmtRanges = new RangeMap3<CellFormat3>();
                                    condFmtRanges.SetSpan(ranges.GetBounds(), condFmtBuf);
                                    condFmtRanges.MergeWith(ranges, MergeStyle);
                                    filteredBufByIdx.SetSpan(pair.Value, overwriteCellBuf);
                                    filteredBufByIdx.MergeWith(condFmtRanges, MergeStyleOverride);
                                }
                                // Assign rather than replacement keeps the results of the table
                                // branch in bufByIdx for cells this branch does not touch.
                                bufByIdx.Assign(filteredBufByIdx);
                                overwriteRangesPartialCoverage.EraseSpan(restrangeCondFmt);
                                condFmt.SubtractRanges(restrangeCondFmt);
                            }
                        }

                        // ok so now we have a mapping to bufs of every range where there is a
                        // conditional formatting rule (which DOES do something), and also every 
                        // range that has an overwrite (all over full cover, and all over partial cover).

                        // At this point, we want to: loop over all ranges bucketed by a cond. fmt.
                        // rule WITH formatting (bufByIdx) and apply it to this range, 
                        // of course by overwriting default cell data.
                        foreach (var cond in condFmt.GroupByValue()) {
                            // These cells have a format index but no table or data-table under
                            // them. The sheet format is marked applied for every part. The font
                            // part is marked only if its font differs from the default font, and a
                            // missing alignment is created with all features first.
                            var condBuf = Workbook2.GetSheetFormat(cond.Key);
                            if (condBuf.Font != null && !condBuf.Font.Equals(defaultCellData.Font)) {
                                condBuf.AppliedFlags |= StyleParts.Font;
                            }
                            if (condBuf.Alignment == null) {
                                condBuf.Alignment = new CellAlignment2();
                                condBuf.Alignment.SetAllFeatures();
                            }
                            // Setting these flags makes a later Merge treat alignment, number
                            // format, fill and border as explicitly set by this format.
                            condBuf.AppliedFlags |= StyleParts.Alignment;
                            condBuf.AppliedFlags |= StyleParts.FormatCode;
                            condBuf.AppliedFlags |= StyleParts.Fill;
                            condBuf.AppliedFlags |= StyleParts.Border;
                            condBuf.Protection.SetAllFeatures();
                            condBuf.AppliedFlags |= StyleParts.Protection;

                            bufByIdx.SetSpan(cond.Value, condBuf);
                        }
                    }
                }
            }
            #endregion

            #region 3. default cell overrides
            // Now to merge ranges bucketed by a conditional format buf 
            // onto the default cell buf. Ie. we have some ranges with cond format
            //  but this brings in all the ranges that don't have a full cover condfmt override

            var bufByCond = new RangeMap3<CellFormat3>();
            // Table-only cells that remain in ret get a fully featured copy of the default merged
            // under their table format, so every part has a value.
            if (!ret.IsEmpty) {
                var rangeToBufCDefWithCondFmt = new RangeMap3<CellFormat3>();

                var defLessCondFmt = defaultCellData.Clone();
                defLessCondFmt.SetAllFeatures();

                rangeToBufCDefWithCondFmt.SetSpan(ret.GetBounds(), defLessCondFmt);
                rangeToBufCDefWithCondFmt.MergeWith(ret, MergeStyle);

                bufByCond.Assign(rangeToBufCDefWithCondFmt);
            }
            // Data-table-only cells get the same treatment.
            if (!overwriteRangesPartialCoverage.IsEmpty) {
                var overwriteAndCondFmt = new RangeMap3<CellFormat3>();

                var defLessCondFmt = defaultCellData.Clone();
                defLessCondFmt.SetAllFeatures();

                overwriteAndCondFmt.SetSpan(overwriteRangesPartialCoverage.GetBounds(), defLessCondFmt);
                overwriteAndCondFmt.MergeWith(overwriteRangesPartialCoverage, MergeStyle);

                // This is assigned after the table layer, so a data-table format replaces a table
                // format on any shared cell.
                bufByCond.Assign(overwriteAndCondFmt);
            }


            // Cell-format results are assigned last and so take precedence over both table layers.
            bufByCond.Assign(bufByIdx);


            // Cells of range that no layer has covered receive the default format with every
            // feature set. SetAllFeatures is called on the object returned by GetSheetFormat(0),
            // not on a clone.
            if (includeDefaults) {
                var restRanges = range.Clone();
                restRanges.ExceptWith(bufByCond.GetBounds());
                defaultCellData.SetAllFeatures();

                bufByCond.SetSpan(restRanges, defaultCellData);
            }
            #endregion

            // This records the cells whose rule style still has a font colour flag. The
            // date-colour pass below skips those cells.
            var tableBufCombined = new IntervalList();
            if (includeNames) {
                var tableBuf = new RangeMap3<CellFormat3>();
                // GetDiagonalBorders evaluates the rules per cell and strips diagonal edges.
                // ToDictionary pairs each rule result with the cells it covers.
                foreach (var set in GetDiagonalBorders(range).ToDictionary()) {
                    var tableBuf1 = set.Key.Style.Clone();
                    if (tableBuf1.Font != null) {
                        //turn off color (a theme colour is a Color of theme kind)
                        tableBuf1.Font.Flags &= ~FontParts.Color;
                    }
                    tableBuf1.ResetDefaults();
                    tableBuf.SetSpan(set.Value, tableBuf1);
                    if (tableBuf1.Font != null && (tableBuf1.Font.Flags & FontParts.Color) != 0) {
                        tableBufCombined.UnionWith(set.Value);
                    }
                }
                // Rule styles are merged onto the resolved formats with MergeStyle, which keeps
                // the resolved format as the base.
                bufByCond.MergeWith(tableBuf, MergeStyle);
            }

            #region
            // This pass collects a font colour for single cells whose number format is a date
            // format. The colour comes from the formatter's colour index for the cell value, or
            // from the cell's own font colour.
            var reMapIxsOfHyperlinkCells = new RunList<Color2>();
            if (exprResolver) {
                var combinedBufsTemp = bufByCond.Clone();
                // The working copy is narrowed with AddSpan to the spans from
                // CellData.GetFormulaIds, and it does not touch bufByCond.
                combinedBufsTemp.AddSpan(CellData.GetFormulaIds().ToRanges());

                if (!tableBufCombined.IsEmpty) {
                    combinedBufsTemp.EraseSpan(tableBufCombined);
                }

                // Each entry pairs one resolved format with its spans. Only formats whose
                // non-empty code yields a date formatter are examined.
                foreach (var expressedCell in combinedBufsTemp.ToDictionary()) {
                    var hyperlinkFormatCode = expressedCell.Key.FormatCode;
                    if (!string.IsNullOrEmpty(hyperlinkFormatCode)) {
                        var fmt = CellValues.Sheet.GetFormatter(hyperlinkFormatCode, Workbook2.Culture);

                        if (fmt.IsDateFormat) {
                            foreach (var ranges in expressedCell.Value) {
                                foreach (var range1 in ranges.Formats) {
                                    // Values are fetched as one block for each pair of runs and
                                    // indexed [r, c] relative to range1.Start and ranges.Start.
                                    // Null values are skipped.
                                    var cellValues = GetValues(range1.Start, ranges.Start, range1.Length, ranges.Length, false);

                                    for (int r = 0; r < range1.Length; r++) {
                                        for (int c = 0; c < ranges.Length; c++) {
                                            var cellValue = cellValues[r, c];
                                            if (cellValue != null) {
                                                // GetFormatColor returns a nullable colour index for
                                                // the value. When it has one, the index is resolved
                                                // through GetIndexedColor and recorded for that
                                                // single cell.
                                                var cellIx = fmt.GetFormatColor(cellValue);
                                                if (cellIx != null) {
                                                    var formatCode = Workbook2.RenderContext.Layout.GetIndexedColor((int)cellIx.Value, 0d);

                                                    reMapIxsOfHyperlinkCells.SetRegion(new CellRange4(range1.Start + r, ranges.Start + c, 1, 1), formatCode);
                                                }
                                                else {
                                                    // With no formatter colour, the cell's resolved
                                                    // format is read. Its font colour is used only under
                                                    // the condition in the comment below.
                                                    CellFormat3 buf = GetCellFormat(range1.Start + r, ranges.Start + c);
                                                    var defCellData = CellValues.CloneFormat(buf);
                                                    // The cell's own font colour is used only when the
                                                    // style applies no font and the cell has no font
                                                    // flags set. (mes chosen as HasFont: the font-colour
                                                    // test, five fields after men as mes is after men.)
                                                    if (!Workbook2.RenderContext.Layout.CellXfs[CellValues.GetColumnIndex(range1.Start + r, ranges.Start + c)].HasFont) {
                                                        if (defCellData.Font == null || defCellData.Font.Flags == 0) {
                                                            // The font colour of the resolved format is turned
                                                            // into a colour value by Workbook2.GetColor and
                                                            // stored for the cell.
                                                            var format = Workbook2.GetColor(buf.Font.Color);
                                                            reMapIxsOfHyperlinkCells.SetRegion(new CellRange4(range1.Start + r, ranges.Start + c, 1, 1), format);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Cells that share a colour are grouped. Each group gets a format whose only content
            // is an RGB font colour built from format.Key.fl, and this format is merged onto the
            // resolved formats.
            if (!reMapIxsOfHyperlinkCells.IsEmpty) {
                var buf = new RangeMap3<CellFormat3>();
                foreach (var format in reMapIxsOfHyperlinkCells.GroupByValue()) {
                    var buff = new CellFormat3();
                    buff.Font = new FontStyle2();
                    buff.Font.Color = new ExcelColor { Kind = ColorKind.RGB, Value = format.Key.fl };
                    buff.Font.Color.SetAllFeatures();
                    buff.ResetDefaults();
                    buf.SetSpan(format.Value, buff);
                }
                bufByCond.MergeWith(buf, MergeStyle);
            }
            #endregion
            // The result may cover less than range when includeDefaults is false.
            return bufByCond;
        }

        /// <summary>
        /// BkdCells
        /// </summary>
        internal RangeMap3<CellFormat3> GetRangeStyles(IEnumerable<CellRange4> ranges) {
            // Every region is added to one IntervalList. The union is passed to CalculateRanges
            // with all six flags set, and its result is returned unchanged.
            var range1s = new IntervalList();
            foreach (var n in ranges) {
                range1s.AddRegion(n);
            }
            return CalculateRanges(range1s, true, true, true, true, true, true);
        }
        #endregion BkdCells

        /// <summary>
        /// BkdCells
        /// </summary>
        public RunList<string> GetNumberFormats(CellRange4 range) {
            // This method applies the MergeCellStyles layering to format-code strings, with the
            // code of sheet format 0 as the fallback.
            string defaultFormat = Workbook2.GetSheetFormat(0).FormatCode;

            // Each layer is a RunList of strings over cells. The ToRanges copies give the cell
            // sets used for the intersection tests below.
            RunList<string> tableFormats = Tables.GetTableNames(range);
            IntervalList tableRanges = tableFormats.ToRanges();
            RunList<string> dataTableFormats = DataTables.GetTableRangeText(range);
            IntervalList dataTableRanges = dataTableFormats.ToRanges();

            RunList<string> condFormats = new RunList<string>();

            // conditional formatting
            var condFmt = CellValues.CloneSpans();
            if (condFmt != null && !condFmt.IsEmpty) {
                // RemoveRegion(range) is applied to the per-cell index list before the overlap
                // checks. If the list then turns out empty, no cell-format codes are produced.
                condFmt.RemoveRegion(range);


                if (!condFmt.IsEmpty) {
                    // condfmt over full cover
                    if (tableFormats != null && !tableFormats.IsEmpty) {
                        var ixsFilter = condFmt.Clone();
                        ixsFilter.IntersectWithRanges(tableRanges);
                        if (!ixsFilter.IsEmpty) {
                            var filteredBufByIdx = new RunList<string>();
                            var restrangeCondFmt = ixsFilter.ToRanges();

                            // For each format index over table cells, that format's code is laid
                            // over its cells. The table strings are then merged in with
                            // PickString, where the cell code is first. For example, "0.00" over a
                            // table "General" stays "0.00", while a null cell code takes the
                            // table's string.
                            foreach (var f in ixsFilter.GroupByValue()) {
                                var x = Workbook2.GetSheetFormat(f.Key).FormatCode;

                                var ranges = tableFormats.Clone();
                                ranges.IntersectWithRanges(f.Value);
                                filteredBufByIdx.SetFromRanges(f.Value, x);
                                filteredBufByIdx.MergeWith(ranges, PickString);
                            }
                            // Cells handled here are removed from the table layer and from
                            // condFmt. The data-table branch and the final loop therefore skip
                            // them.
                            condFormats = filteredBufByIdx;
                            tableFormats.SubtractRanges(restrangeCondFmt);
                            condFmt.SubtractRanges(restrangeCondFmt);
                        }
                    }

                    // condfmt over partial cover
                    if (dataTableRanges != null && !dataTableRanges.IsEmpty) {
                        var ixsFilter = condFmt.Clone();
                        ixsFilter.IntersectWithRanges(dataTableRanges);
                        if (!ixsFilter.IsEmpty) {
                            var filteredBufByIdx = new RunList<string>();
                            var restrangeCondFmt = ixsFilter.ToRanges();

                            foreach (var f in ixsFilter.GroupByValue()) {
                                var x = Workbook2.GetSheetFormat(f.Key).FormatCode;

                                var ranges = dataTableFormats.Clone();
                                ranges.IntersectWithRanges(f.Value);
                                filteredBufByIdx.SetFromRanges(f.Value, x);
                                filteredBufByIdx.MergeWith(ranges, PickString);
                            }
                            // Overlay adds the data-table results to condFormats without
                            // discarding the table results.
                            condFormats.Overlay(filteredBufByIdx);
                            dataTableFormats.SubtractRanges(restrangeCondFmt);
                            condFmt.SubtractRanges(restrangeCondFmt);
                        }
                    }

                    // ok so now we have a mapping to bufs of every range where there is a
                    // conditional formatting rule (which DOES do something), and also every 
                    // range that has an overwrite (all over full cover, and all over partial cover).
                    foreach (var cond in condFmt.GroupByValue()) {
                        var condBuf = Workbook2.GetSheetFormat(cond.Key);
                        // A format with a null code is recorded as "General", so every remaining
                        // indexed cell gets a string.
                        condFormats.SetFromRanges(cond.Value, condBuf.FormatCode == null ? "General" : condBuf.FormatCode);
                    }
                }
            }

            // The layers are stacked in a fixed order: table strings, then data-table strings,
            // then cell-format codes.
            var bufByCond = new RunList<string>();
            if (!tableFormats.IsEmpty) {
                bufByCond.Overlay(tableFormats);
            }
            if (!dataTableFormats.IsEmpty) {
                bufByCond.Overlay(dataTableFormats);
            }
            bufByCond.Overlay(condFormats);



            // Cells left uncovered receive the default code. This happens only when that code is
            // non-null; otherwise they are absent from the result.
            if (defaultFormat != null) {
                var restRanges = new IntervalList();
                restRanges.AddRegion(range);
                restRanges.ExceptWith(bufByCond.ToRanges());

                bufByCond.SetFromRanges(restRanges, defaultFormat);
            }



            // Rule-based codes from GetFormatCodes are overlaid last. Groups with null spans are
            // skipped.
            var tableBufCombined = new RunList<string>();
            foreach (var set in GetFormatCodes(range).GroupByValue()) {
                if (set.Value != null) {
                    tableBufCombined.SetFromRanges(set.Value, set.Key);
                }
            }
            bufByCond.Overlay(tableBufCombined);



            return bufByCond;
        }

        #region ResolveCell
        /// <summary>
        /// This explicit interface member forwards to GetCellFormat(int) and returns its result as
        /// object.
        /// </summary>
        object Worksheet4.GetTable(int index) {
            return GetCellFormat(index);
        }

        /// <summary>
        /// Reads the Extensions of the row format that CellValues holds for index.
        /// </summary>
        public CellAlignment2 GetCellFormat(int index) {
            return CellValues.GetRowFormat(index).Extensions;
        }

        /// <summary>
        /// Resolves one cell by stacking the table and data-table formats, then the cell's own
        /// format index, then the rule style, with sheet format 0 as the base. The result is a
        /// fresh buffer unless the shared default is returned, as described below.
        /// </summary>
        public object GetRangeValues(int row, int column, bool includeTables = true, bool includeCellFormat = true, bool includeRules = true) {
            var defCellData = Workbook2.GetSheetFormat(0);

            var cellbuf = new CellFormat3();
            CellFormat3 result = null;
            if (includeTables) {
                // If both a table format and a data-table format exist, the data-table format is
                // merged into the object returned by Tables.GetBuffer. If only one exists, that
                // one becomes result.
                result = Tables.GetBuffer(row, column);

                CellFormat3 buf = DataTables.GetTableCellFormat(row, column);

                if (result == null) {
                    result = buf;
                    
                } else if (buf != null) {
                    result.Merge(buf, true);
                }
                
            }
            CellFormat3 buf2 = null;
            if (includeCellFormat) {
                int ixsFormat = CellValues.GetColumnIndex(row, column);
                // Index 0 means the cell has no format of its own, so only positive indices are
                // looked up.
                if (ixsFormat > 0) {
                    buf2 = Workbook2.GetSheetFormat(ixsFormat);

                    // When a table layer exists, a base is built from the default, using the style
                    // font when the format names a style. The table layer is merged onto that
                    // base, and the base is folded into a clone of the cell format with
                    // Merge(false).
                    if (result != null) {
                        var format = CellValues.CloneFormat(buf2);
                        var buf = defCellData.Clone();

                        // add default font to the cond format to avoid baking in default formatting
                        if (format.StyleId != 0) {
                            var overwriteFont = Workbook2.RenderContext.Layout.StyleFormats[format.StyleId];
                            buf.Font = Workbook2.RenderContext.Layout.CellStyles[overwriteFont.FontId].Clone();
                            buf.Font.SetAllFeatures();
                            buf.FontId = overwriteFont.FontId;
                            buf.AppliedFlags |= StyleParts.Font;
                        }

                        buf.Merge(result, true);
                        format.Merge(buf, false);

                        buf2 = format;
                        // Clearing result stops the table layer from being merged a second time
                        // below, since it is already inside buf2.
                        result = null;

                    } else {
                        // Without a table layer, the cell format is marked with every feature so
                        // that it fully replaces the empty buffer.
                        buf2.SetAllFeatures();
                    }
                }
            }

            // result is still non-null only when includeCellFormat is false or the index is 0. In
            // that case the default goes under the table layer.
            if (result != null) {
                cellbuf.Merge(defCellData, true);
                cellbuf.Merge(result, true);
            }

            if (buf2 != null) {
                cellbuf.Merge(buf2, true);
            }

            if (result == null && buf2 == null) {
                // This returns the shared default format. With includeRules set, the rule style is
                // merged into a copy of that default object.
                cellbuf = includeRules ? defCellData.Clone() : defCellData;
            }
            if (includeRules) {
                // The rule style is cloned and reset before merging, so the rule object itself is
                // not changed by this merge.
                var exprCellbuf = Cells2.GetCellFormat(row, column).Style.Clone();
                exprCellbuf.ResetDefaults();
                cellbuf.Merge(exprCellbuf, true);
            }


            return cellbuf;
        }
        #endregion ResolveCell

        /// <summary>
        /// Returns a run list that covers every cell of range. Cells start at format index 0, and
        /// the indices from CloneSpans, after RemoveRegion(range), are overlaid on top. If
        /// CloneSpans returns null, the result is all zeros.
        /// </summary>
        private RunList<int> CreateIndexSet(CellRange4 range) {
            var cellIndexes = CellValues.CloneSpans();
            if (cellIndexes == null) {
                cellIndexes = new RunList<int>();
            }
            cellIndexes.RemoveRegion(range);
            var result = new RunList<int>();
            result.SetRegion(range, 0);
            result.Overlay(cellIndexes);
            return result;
        }
        /// <summary>
        /// Collects vertical border segments for range. The range is tiled by the runs from
        /// ColumnAxis2 and ColumnAxis, each tile is resolved by GetVerticalBorderSegments, and
        /// array ranges are trimmed out. The tiles are then merged so that the heavier line wins.
        /// </summary>
        private RangeMap3<BorderLine2> CollectBorderSegments(CellRange4 range, bool skipNeighbors = false) {
            var borders = new RangeMap3<BorderLine2>();

            var columnSpans = ColumnAxis2.EnumerateVisibleRanges(range.Column, range.ColumnCount, true);
            var rows = ColumnAxis.EnumerateVisibleRanges(range.Row, range.RowCount, true);

            var currY = 0;
            var currX = 0;
            foreach (var row in columnSpans) {
                currX = 0;
                foreach (var col in rows) {
                    // The local names are crossed: col is a ColumnAxis run and supplies the first
                    // coordinate, while row is a ColumnAxis2 run and supplies the second.
                    var restRange = new CellRange4(col.Start, row.Start, col.Length, row.Length);
                    var calced = GetVerticalBorderSegments(restRange, skipNeighbors);

                    TrimBorderSegments(calced, restRange, false);

                    // The arguments are each tile's running offset minus its start. For example, a
                    // first tile at (10, 3) gives (-10, -3), and a second ColumnAxis run that
                    // starts at 20 after a 5-long run gives 5 - 20 = -15.
                    calced.RemoveRange(currX - restRange.FirstRow, currY - restRange.FirstColumn);
                    // PickHigherBorder decides any position where tiles produce overlapping
                    // segments.
                    borders.MergeWith(calced, PickHigherBorder);
                    currX += col.Length;
                }
                currY += row.Length;
            }

            // The column count here is one larger than range.ColumnCount, matching the n + 1
            // vertical boundaries of n columns.
            borders.RemoveRegion(new CellRange4(0, 0, range.RowCount, range.ColumnCount + 1));

            return borders;
        }
        /// <summary>
        /// Fills each tile with the gridline produced by CreateGridLine and clears it inside array
        /// ranges. Tiles are combined with Assign instead of a comparison.
        /// </summary>
        private RangeMap3<BorderLine2> CollectGridLines(CellRange4 range, bool horizontal, bool flag = false) {
            var borderBuf = CreateGridLine(flag);
            var borders = new RangeMap3<BorderLine2>();

            var columnSpans = ColumnAxis2.EnumerateVisibleRanges(range.Column, range.ColumnCount, true);
            var rows = ColumnAxis.EnumerateVisibleRanges(range.Row, range.RowCount, true);

            int currY = 0;
            int currX = 0;
            foreach (var row in columnSpans) {
                currX = 0;
                foreach (var col in rows) {
                    // The tile is lengthened by one along the axis being drawn. For example, a
                    // 4-long ColumnAxis run gives 5 positions when horizontal is true, and the
                    // ColumnAxis2 run is lengthened instead when it is false.
                    int xtend = horizontal ? col.Length + 1 : col.Length;
                    var rdfj = horizontal ? row.Length : row.Length + 1;
                    var restRange = new CellRange4(col.Start, row.Start, xtend, rdfj);
                    var calced = new RangeMap3<BorderLine2>();
                    calced.SetRegion(restRange, borderBuf);
                    TrimBorderSegments(calced, restRange, horizontal);

                    calced.RemoveRange(currX - restRange.FirstRow, currY - restRange.FirstColumn);
                    borders.Assign(calced);

                    currX += col.Length;
                }
                currY += row.Length;
            }

            // Unlike the two border collectors, this final RemoveRegion adds no extra boundary.
            borders.RemoveRegion(new CellRange4(0, 0, range.RowCount, range.ColumnCount));

            return borders;
        }
        /// <summary>
        /// Clears the inner segments of every array range in CellData.ArrayRanges that is reached
        /// through ArrayRangeIndex after RemoveRegion(range). The map is changed in place through
        /// borders.Ranges. Negative starts are clamped to 0.
        /// </summary>
        private void TrimBorderSegments(RangeMap3<BorderLine2> borders, CellRange4 range, bool horizontal) {
            var mergeIndexes = CellData.ArrayRangeIndex.Clone();
            mergeIndexes.RemoveRegion(range);

            foreach (var q in mergeIndexes) {
                foreach (var t in q.Values) {
                    var rangee = CellData.ArrayRanges[t.Tag];
                    var tl_y = rangee.FirstColumn;
                    // Note the crossed names: the x values hold rows and the y values hold
                    // columns.
                    var tl_x = rangee.FirstRow;
                    var br_y = rangee.EndColumn;
                    var br_x = rangee.EndRow;

                    if (horizontal) {
                        // Only ranges with EndRow - FirstRow greater than 1 are cleared. For
                        // example, FirstRow 2, EndRow 5 and FirstColumn 1, EndColumn 4 clear from
                        // row 3 with count 2, and from column 1 with count 3.
                        if (br_x - tl_x > 1) {
                            var top = Math.Max(tl_y, 0);
                            var left = tl_x < 0 ? 0 : tl_x + 1;

                            borders.Ranges.ClearRegion(new CellRange4(left, top, br_x - left, br_y - top));
                        }
                    } else {
                        // This is the column counterpart. FirstColumn 1 and EndColumn 4 clear from
                        // column 2 with count 2, across the rows from FirstRow to EndRow.
                        if (br_y - tl_y > 1) {
                            var a1 = tl_y < 0 ? 0 : tl_y + 1;
                            var b1 = Math.Max(tl_x, 0);

                            borders.Ranges.ClearRegion(new CellRange4(b1, a1, br_x - b1, br_y - a1));
                        }
                    }
                }
            }
        }
        /// <summary>
        /// The line takes its visibility value from CellValues.GetVisibility(flag) and is marked
        /// with the gridline style.
        /// </summary>
        private BorderLine2 CreateGridLine(bool flag) {
            return new BorderLine2(CellValues.GetVisibility(flag), BorderLineStyle3.GridLine);
        }
        /// <summary>
        /// This is the horizontal counterpart of CollectBorderSegments: tiles use
        /// GetHorizontalBorderSegments and a horizontal trim, and the final region allows RowCount
        /// + 1 boundaries.
        /// </summary>
        private RangeMap3<BorderLine2> CollectRowBorders(CellRange4 range, bool skipNeighbors = false) {
            var borders = new RangeMap3<BorderLine2>();

            var columnSpans = ColumnAxis2.EnumerateVisibleRanges(range.Column, range.ColumnCount, true);
            var rows = ColumnAxis.EnumerateVisibleRanges(range.Row, range.RowCount, true);

            var currY = 0;
            var currX = 0;
            foreach (var row in columnSpans) {
                currX = 0;
                foreach (var col in rows) {
                    var restRange = new CellRange4(col.Start, row.Start, col.Length, row.Length);
                    var calced = GetHorizontalBorderSegments(restRange, skipNeighbors);
                    TrimBorderSegments(calced, restRange, true);

                    
                    calced.RemoveRange(currX - restRange.FirstRow, currY - restRange.FirstColumn);
                    borders.MergeWith(calced, PickHigherBorder);
                    currX += col.Length;
                }
                currY += row.Length;
            }


            borders.RemoveRegion(new CellRange4(0, 0, range.RowCount + 1, range.ColumnCount));

            return borders;
        }
        /// <summary>
        /// BkdBorders
        /// </summary>
        public RangeMap3<BorderLine2> GetVerticalBorderSegments(CellRange4 range, bool skipNeighbors = false) {
            // Find borders for touching cells - we have two sets, one between the first/last rows and another
            // between the first and last columns
            // Consider two adjacent preceding and following cells with borders - the signficant cells
            // are the inner border cells.
            //
            //cells:          x-1  x |y-1| y 
            //
            // The left cell of the second set of two adjacent cells wins if it has right border style >= the right hand border
            var resultBorders = new RangeMap3<BorderLine2>();

            // use borders from a range with a one cell overlap at the start and end
            // so that if an outside border exists on say the adjacent cell, it can be
            // compared against our touching cells
            var tchRange = range;
            // The range widens by one column unconditionally. A further column is added when the
            // column at EndColumn has a nonzero size, and one column is added before Column when
            // that column has a nonzero size. For example, Column 3 with count 3 becomes count 4,
            // then 5, then Column 2 with count 6.
            ++tchRange.ColumnCount;
            // columns for start row
            var tchRangeForStart = range;
            // columns for last row
            var tchRangeForEnd = range;
            if (!skipNeighbors && ColumnAxis2.GetSize(range.EndColumn, false) > 0) {
                // The set read for left edges grows to the right, and the set read for right edges
                // grows to the left. Each boundary therefore sees both cells that touch it.
                ++tchRangeForStart.ColumnCount;
                ++tchRange.ColumnCount;
            }

            // do we need to apply a one cell overlap at the start
            if (!skipNeighbors && tchRange.Column > 0 && ColumnAxis2.GetSize(range.Column - 1, false) > 0) {
                --tchRange.Column;
                ++tchRange.ColumnCount;

                --tchRangeForEnd.Column;
                ++tchRangeForEnd.ColumnCount;
            }
            // On each table's first and last column, the table's items are assigned to the result
            // and then erased from xs. The remaining items are assigned after the default line is
            // set.
            var xs = Tables.GetSpanItems(tchRange);
            if (!xs.IsEmpty) {
                var tableEdges = new IntervalList();
                foreach (TableModel t in Tables.Tables) {
                    tableEdges.AddRegion(new CellRange4(t.Range.FirstRow, t.Range.FirstColumn, t.Range.RowCount, 1));
                    tableEdges.AddRegion(new CellRange4(t.Range.FirstRow, t.Range.EndColumn, t.Range.RowCount, 1));
                }
                var tableEdgeBorders = xs.Clone();
                tableEdgeBorders.AddSpan(tableEdges);
                if (!tableEdgeBorders.IsEmpty) {
                    resultBorders.Assign(tableEdgeBorders);
                    xs.EraseSpan(tableEdges);
                }
            }

            // The heavier of the default style's left and right lines is set over the whole
            // widened range. Any line with LineStyle 0 is ignored.
            var defaultBorder = CellValues.GetCellStyleAt(0).Border;
            if(defaultBorder != null) {
                BorderLine2 defaultLine = null;
                if (defaultBorder.LeftBorder.LineStyle != 0) {
                    defaultLine = CellValues.GetRangeDescriptor(defaultBorder.LeftBorder, true);
                }
                if (defaultBorder.RightBorder.LineStyle != 0) {
                    BorderLine2 rightLine = CellValues.GetRangeDescriptor(defaultBorder.RightBorder, true);
                    if (rightLine > defaultLine) {
                        defaultLine = rightLine;
                    }
                }
                if (defaultLine != null) {
                    resultBorders.SetRegion(tchRange, defaultLine);
                }
            }
            // Later Assign calls take precedence in this order: table items, data-table values,
            // cell edges, and finally array-range exclusions.
            resultBorders.Assign(xs);

            var dataTableBorders = DataTables.GetTableValues(tchRange);
            resultBorders.Assign(dataTableBorders);

            var ixsToChkForTchBorders = new RangeMap3<BorderLine2>();
            // This reads the left border of every format index in the start set, and index 0
            // stands for cells with no format of their own.
            var startIndexes = CreateIndexSet(tchRangeForStart);
            startIndexes.Compact();
            foreach (var pair in startIndexes.GroupByValue()) {
                var bufToChk = CellValues.GetCellStyleAt(pair.Key);
                if (bufToChk.Border != null) {
                    var edge = bufToChk.Border.LeftBorder;
                    if (edge.LineStyle != 0) {
                        var border = CellValues.GetRangeDescriptor(edge, true);
                        ixsToChkForTchBorders.SetSpan(pair.Value, border);
                    }
                }
            }

            var ixsToChkForTchBorders1 = new RangeMap3<BorderLine2>();
            var endIndexes = CreateIndexSet(tchRangeForEnd);
            endIndexes.Compact();
            foreach (var pair in endIndexes.GroupByValue()) {
                var bufToChk = CellValues.GetCellStyleAt(pair.Key);
                if (bufToChk.Border != null) {
                    var edge = bufToChk.Border.RightBorder;
                    if (edge.LineStyle != 0) {
                        var border = CellValues.GetRangeDescriptor(edge, true);
                        ixsToChkForTchBorders1.SetSpan(pair.Value, border);
                    }
                }
            }
            // The offset (0, 1) is applied only to the right-edge map before merging; the
            // horizontal method uses (1, 0).
            ixsToChkForTchBorders1.RemoveRange(0, 1);
            // At each boundary the heavier line wins. Left edges are the first argument, so when
            // two distinct lines are equal, the right edge from the second map is kept.
            ixsToChkForTchBorders.MergeWith(ixsToChkForTchBorders1, PickHigherBorder);
            resultBorders.Assign(ixsToChkForTchBorders);

            // include excluded ranges
            var mergeIndexes = CellData.ArrayRangeIndex.Clone();
            mergeIndexes.RemoveRegion(range);

            // Exclusions come from the array ranges reached through ArrayRangeIndex after
            // RemoveRegion(range). Their primary borders are assigned last and take precedence
            // over every earlier layer.
            var exclusions = Cells2.GetBorderRules(range, mergeIndexes, CellData.ArrayRanges);
            if (exclusions.PrimaryBorders != null) {
                resultBorders.Assign(exclusions.PrimaryBorders);
            }

            // The result is reduced with RemoveRegion on the widened range before it is returned.
            resultBorders.RemoveRegion(tchRange);

            return resultBorders;
        }
        private BorderLine2 PickHigherBorder(BorderLine2 first, BorderLine2 second) {
            // first is kept when it is strictly greater or is the same instance. Any other case,
            // including two distinct but equal lines, returns second.
            if (first > second || ReferenceEquals(first, second)) {
                return first;
            }
            return second;
        }
        /// <summary>
        /// Horizontal counterpart of GetVerticalBorderSegments. It widens rows using ColumnAxis,
        /// treats each table's top and bottom row as the table edges, and reads data-table lines
        /// through GetTableFormulas. It compares top edges against bottom edges and applies
        /// SecondaryBorders last.
        /// </summary>
        public RangeMap3<BorderLine2> GetHorizontalBorderSegments(CellRange4 range, bool skipNeighbors = false) {
            var resultBorders = new RangeMap3<BorderLine2>();

            // columns are overlapped at start and end
            var tchRange = range;
            ++tchRange.RowCount;
            // rows for start col
            var tchRangeForStart = range;
            // rows for end col
            var tchRangeForEnd = range;
            // As in the vertical method, the set read for top edges grows downward and the set
            // read for bottom edges grows upward.
            if (!skipNeighbors && ColumnAxis.GetSize(range.EndRow, false) > 0) {
                ++tchRangeForStart.RowCount;
                ++tchRange.RowCount;
            }

            // do we need to apply a one cell overlap at the start
            if (!skipNeighbors && tchRange.Row > 0 && ColumnAxis.GetSize(range.Row - 1, false) > 0) {
                --tchRange.Row;
                ++tchRange.RowCount;

                --tchRangeForEnd.Row;
                ++tchRangeForEnd.RowCount;
            }
            var xs = Tables.GetSpanInfo(tchRange);
            
            if (!xs.IsEmpty) {
                var tableEdges = new IntervalList();
                foreach (TableModel t in Tables.Tables) {
                    tableEdges.AddRegion(new CellRange4(t.Range.FirstRow, t.Range.FirstColumn, 1, t.Range.ColumnCount));
                    tableEdges.AddRegion(new CellRange4(t.Range.EndRow, t.Range.FirstColumn, 1, t.Range.ColumnCount));
                }
                var tableEdgeBorders = xs.Clone();
                tableEdgeBorders.AddSpan(tableEdges);
                if (!tableEdgeBorders.IsEmpty) {
                    resultBorders.Assign(tableEdgeBorders);
                    xs.EraseSpan(tableEdges);
                }
            }

            var defaultBorder = CellValues.GetCellStyleAt(0).Border;
            if (defaultBorder != null) {
                BorderLine2 defaultLine = null;
                if (defaultBorder.TopBorder.LineStyle != 0) {
                    defaultLine = CellValues.GetRangeDescriptor(defaultBorder.TopBorder, true);
                }
                if (defaultBorder.BottomBorder.LineStyle != 0) {
                    BorderLine2 bottomLine = CellValues.GetRangeDescriptor(defaultBorder.BottomBorder, true);
                    if (bottomLine > defaultLine) {
                        defaultLine = bottomLine;
                    }
                }
                if (defaultLine != null) {
                    resultBorders.SetRegion(tchRange, defaultLine);
                }
            }
            resultBorders.Assign(xs);

            var dataTableBorders = DataTables.GetTableFormulas(tchRange);
            resultBorders.Assign(dataTableBorders);

            var ixsToChkForTchBorders = new RangeMap3<BorderLine2>();
            var startIndexes = CreateIndexSet(tchRangeForStart);
            startIndexes.Compact();
            foreach (var pair in startIndexes.GroupByValue()) {
                var bufToChk = CellValues.GetCellStyleAt(pair.Key);
                if (bufToChk.Border != null) {
                    var edge = bufToChk.Border.TopBorder;
                    if (edge.LineStyle != 0) {
                        var border = CellValues.GetRangeDescriptor(edge, true);
                        ixsToChkForTchBorders.SetSpan(pair.Value, border);
                    }
                }
            }

            var ixsToChkForTchBorders1 = new RangeMap3<BorderLine2>();
            var endIndexes = CreateIndexSet(tchRangeForEnd);
            endIndexes.Compact();
            foreach (var pair in endIndexes.GroupByValue()) {
                var bufToChk = CellValues.GetCellStyleAt(pair.Key);
                if (bufToChk.Border != null) {
                    var edge = bufToChk.Border.BottomBorder;
                    if (edge.LineStyle != 0) {
                        var border = CellValues.GetRangeDescriptor(edge, true);
                        ixsToChkForTchBorders1.SetSpan(pair.Value, border);
                    }
                }
            }
            // The offset (1, 0) is applied only to the bottom-edge map before the merge.
            ixsToChkForTchBorders1.RemoveRange(1, 0);
            ixsToChkForTchBorders.MergeWith(ixsToChkForTchBorders1, PickHigherBorder);
            resultBorders.Assign(ixsToChkForTchBorders);

            // include excluded ranges
            var mergeIndexes = CellData.ArrayRangeIndex.Clone();
            mergeIndexes.RemoveRegion(range);

            var exclusions = Cells2.GetBorderRules(range, mergeIndexes, CellData.ArrayRanges);
            if (exclusions.SecondaryBorders != null) {
                resultBorders.Assign(exclusions.SecondaryBorders);
            }

            resultBorders.RemoveRegion(tchRange);

            return resultBorders;
        }
        /// <summary>
        /// BkdCells
        /// </summary>
        private CellFormat3 MergeStyle(CellFormat3 first, CellFormat3 second) {
            // If both inputs are null the result is null, and if only first is null the result is
            // a clone of second. Otherwise second is merged into first.Clone() with true, so first
            // itself is not changed here.
            if (first == null) {
                if (second == null) {
                    return null;
                }
                return second.Clone();
            }
            var result = first.Clone();
            result.Merge(second, true);
            return result;
        }
        /// <summary>
        /// This follows the same null handling as MergeStyle but passes false to Merge.
        /// </summary>
        private CellFormat3 MergeStyleOverride(CellFormat3 first, CellFormat3 second) {
            if (first == null) {
                if (second == null) {
                    return null;
                }
                return second.Clone();
            }
            var result = first.Clone();
            result.Merge(second, false);
            return result;
        }
        /// <summary>
        /// Keeps first whenever it is non-null. For example, ("0.00", "General") gives "0.00", and
        /// (null, "General") gives "General".
        /// </summary>
        private string PickString(string first, string second) {
            if (first == null) {
                if (second == null) {
                    return null;
                }
                return second;
            }
            return first;
        }

        /// <summary>
        /// Maps each visible cell whose format has a non-zero border id to that id. Cells with 0
        /// are left out.
        /// </summary>
        public RunList<int> GetColorIndices(int row, int column, int rowCount, int columnCount) {
            // ColumnAxis2 runs are taken over the columns and ColumnAxis runs over the rows. When
            // GetSortedRanges returns an empty list, that same list is returned.
            var rows = ColumnAxis2.EnumerateVisibleRanges(column, columnCount, true).ToList();
            var cols = ColumnAxis.EnumerateVisibleRanges(row, rowCount, true).ToList();

            var sorted = GetSortedRanges(rows, cols, true);
            if (sorted.IsEmpty) {
                return sorted;
            }

            var result = new RunList<int>();
            for (var i = 0; i < sorted.Count; i++) {
                var calcExc = sorted[i];
                for (var j = 0; j < calcExc.Values.Count; j++) {
                    // Each inner value's Tag is used as an index into CellXfs. The region built
                    // from it takes its Column from the outer run and its Row from the inner
                    // value.
                    var xfIndex = calcExc.Values[j].Tag;
                    // men chosen as BorderId: an int of the key, declared five fields before HasFont (mes).
                    var exclusionIdx = Workbook2.RenderContext.Layout.CellXfs[xfIndex].BorderId;
                    if (exclusionIdx != 0) {
                        var excRange = new CellRange4 {Column = calcExc.Start, ColumnCount = calcExc.Length, Row = calcExc.Values[j].Start, RowCount = calcExc.Values[j].Length};
                        result.SetRegion(excRange, exclusionIdx);
                    }
                }
            }

            return result;
        }
        /// <summary>
        /// BkdTable
        /// </summary>
        public RangeMap3<ConditionalFormatRule> GetConditionalValues(int row, int column, int rowCount, int columnCount) {
            // An empty map is returned when cellStore2 is null or no rule segments fall in the
            // runs. Otherwise every cell in the segments is evaluated against its rule indices.
            var outer = new RangeMap3<ConditionalFormatRule>();
            if (cellStore2 == null) {
                return outer;
            }
            var rows = ColumnAxis2.EnumerateVisibleRanges(column, columnCount, true).ToList();
            var cols = ColumnAxis.EnumerateVisibleRanges(row, rowCount, true).ToList();

            var ruleSegments = cellStore2.GetRuleIndexes(rows, cols);
            if (ruleSegments == null || ruleSegments.IsEmpty) {
                return outer; // empty
            }

            for (int i = 0, ioi = ruleSegments.Segments.Count; i < ioi; ++i) {
                var overwrites = ruleSegments.Segments[i];
                for (int j = 0, joj = overwrites.Segments.Count; j < joj; ++j) {
                    var firstColInRow = overwrites.Segments[j].Start;
                    var nCols = overwrites.Segments[j].Length;
                    var rangeIxs = overwrites.Segments[j].Values.Items;
                    // Values are fetched as one block per segment and indexed [c, n]. c counts
                    // from firstColInRow and n counts from the outer segment's Start, matching the
                    // coordinate order of the CellRange4 below.
                    var values = GetValues(firstColInRow, overwrites.Start, nCols, overwrites.Length, false);
                    for (int n = 0, non = overwrites.Length; n < non; ++n) {
                        var i1 = overwrites.Start + n;
                        for (var c = 0; c < nCols; c++) {
                            var value = values[c, n];
                            var j1 = firstColInRow + c;
                            var rule = cellStore2.GetCellFormatFromRules(rangeIxs, j1, i1, value);
                            // Only rules that exist and have at least one part set are stored.
                            // Cells with no effect are left out of the map.
                            if (rule != null && rule.Parts != 0) {
                                outer.SetRegion(new CellRange4(j1, i1, 1, 1), rule);
                            }
                        }
                    }
                }
            }

            return outer;
        }
        public IList<Tuple<SparklineGroup2, SparklineItem>> GetIconSets(int row, int column, int rowCount, int columnCount) {
            // Returns null, not an empty list, when filters is null. Otherwise returns the
            // sparkline groups that filters reports for the range.
            if (filters == null) {
                return null;
            }
            return filters.GetSparklineGroups(new CellRange4(row, column, rowCount, columnCount));
        }
        public RangeMap3<ConditionalFormatRule> GetDiagonalBorders(IntervalList ranges) {
            // Each rule whose range meets ranges is recorded by index, and the cells it meets are
            // added to one cell set. The collected rules are then evaluated for each of those
            // cells together with the cell's value.
            var final = new RangeMap3<ConditionalFormatRule>();

            var calcExclus = new IntervalList();
            var ixs = new HashSet<int>();
            for (int i = 0, ioi = (Cells2.Rules.Count); i < ioi; ++i) {
                var range1 = Cells2.Rules[i].Range.Clone();
                var intersect = ranges.Clone();
                intersect.IntersectWith(range1);
                if (!intersect.IsEmpty) {
                    ixs.Add(i);
                    calcExclus.UnionWith(intersect);
                }
            }

            if (ixs.Count == 0) {
                return final;
            }

            // The inner loop coordinate is passed first to both GetValue and CellRange4. The index
            // set is converted to a list again for every cell.
            foreach (var r in calcExclus) {
                for (int row = r.Start; row < r.End; ++row) {
                    foreach (var c in r.Formats) {
                        for (int col = c.Start; col < c.End; ++col) {
                            var rule = Cells2.GetCellFormatFromRules(ixs.ToList(), col, row, GetValue(col, row, false, true));
                            if (rule.Parts != 0) {
                                final.SetRegion(new CellRange4(col, row, 1, 1), rule);
                            }
                        }
                    }
                }
            }

            // Every stored rule style loses its diagonal line, both diagonal flags and the three
            // diagonal edge bits. The style objects in final are changed in place.
            foreach (var v in final.Values) {
                var buf = v.Style;
                if (buf != null && buf.Border != null && (buf.Border.EdgeFlags & (BorderEdges.Diagonal | BorderEdges.DiagonalDown | BorderEdges.DiagonalUp)) != 0) {
                    buf.Border.DiagonalBorder = default(BorderEdge);
                    buf.Border.DiagonalUp = false;
                    buf.Border.DiagonalDown = false;
                    buf.Border.EdgeFlags &= ~(BorderEdges.Diagonal | BorderEdges.DiagonalDown | BorderEdges.DiagonalUp);
                }
            }

            return final;
        }
        /// <summary>
        /// Works like GetDiagonalBorders, but narrows each rule range with KeepOnly(range) and
        /// stores the rule style's format code for each cell. Cells whose rule has no parts get no
        /// entry.
        /// </summary>
        public RunList<string> GetFormatCodes(CellRange4 range) {
            var result = new RunList<string>();

            var calcExclus = new IntervalList();
            var ixs = new HashSet<int>();
            for (int i = 0, ioi = (Cells2.Rules.Count); i < ioi; ++i) {
                var range1 = Cells2.Rules[i].Range.Clone();
                range1.KeepOnly(range);
                if (!range1.IsEmpty) {
                    ixs.Add(i);
                    calcExclus.UnionWith(range1);
                }
            }

            if (ixs.Count == 0) {
                return result;
            }

            foreach (var r in calcExclus) {
                for (int row = r.Start; row < r.End; ++row) {
                    foreach (var c in r.Formats) {
                        for (int col = c.Start; col < c.End; ++col) {
                            var rule = Cells2.GetCellFormatFromRules(ixs.ToList(), col, row, GetValue(col, row, false, true));
                            if (rule.Parts != 0) {
                                result.SetRegion(new CellRange4(col, row, 1, 1), rule.Style.FormatCode);
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Forwards to CellValues.GetRowIndex with the same two coordinates.
        /// </summary>
        public int GetIndex(int row, int column) {
            return CellValues.GetRowIndex(row, column);
        }

        /// <summary>
        /// Sets value on every cell of the block through CellValues.SetBlockValue.
        /// </summary>
        public void UpdateCells(int row, int column, int rowCount, int columnCount, int value) {
            CellValues.SetBlockValue(row, column, rowCount, columnCount, value);
        }
    }
}
