/*
 * Evaluates SUBTOTAL. The first argument selects one of eleven aggregates: codes 1-11, or 101-111,
 * which also request hidden-row handling. The remaining arguments are rewritten in two passes
 * before the aggregate runs. ExpandReferenceAreas removes the cells that GetFormulaCellsIn reports
 * and splits what is left into rectangular references. CollectFilteredAreas then splits each
 * reference into runs of rows, combining them with the sheet's GetDirtyRows set, and rejects any
 * argument that is not a reference. ResolveAreaBounds turns each cell reference into absolute
 * bounds plus its worksheet for both passes.
 */
namespace GrapeCity.Documents.Excel.Functions
{
    internal class SubtotalFunction : NumberFunction
    {
        public SubtotalFunction() : base(new string[]
        {
            "SUBTOTAL",
        })
        {
            this.FixedArguments = new OperandList(new ArgumentValueFlags[] { ArgumentValueFlags.Number });
            VariableArguments = new OperandList(new ArgumentValueFlags[] { ArgumentValueFlags.Value });
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader arguments)
        {
            double functionNumber = arguments.GetNumberAt(context, 0);
            // Evaluates every argument after the function number into references, keeping their
            // order.
            CalcReferenceBase[] src = arguments.EvaluateFrom(context, 1);
            // The order matters. Cell removal can split one reference into several pieces, and the
            // row pass then splits each piece further by row.
            src = ExpandReferenceAreas(context, src);
            src = CollectFilteredAreas(context, src, functionNumber > 100);
            // A null result means some argument was not a reference, for example a literal number,
            // and this becomes the Value error.
            if (src == null)
            {
                context.Error = CalcError.Value;
                return 0;
            }

            var err = CalcError.None;
            double result = 0;
            // The cast truncates, so 9.7 selects case 9. Codes 101-111 share the aggregates of
            // 1-11, because their only difference was applied in CollectFilteredAreas. Codes such
            // as 0 or 12 set the Value error.
            switch ((int) functionNumber)
            {
                case 1:
                case 101:
                    result = AverageFunction.AverageOf(ref err, src);
                    break;
                case 2:
                case 102:
                    result = Count2.CountValues(context, src);
                    break;
                case 3:
                case 103:
                    result = CountA.CountValues(context, src);
                    break;
                case 4:
                case 104:
                    result = MaxFunction.MaxOfNumbers(ref err, src);
                    break;
                case 5:
                case 105:
                    result = MinFunction.ComputeMin(ref err, src);
                    break;
                case 6:
                case 106:
                    result = ProductFunction.ComputeProduct(context, ref err, src);
                    break;
                case 7:
                case 107:
                    result = StdevFunction.ComputeStdev(ref err, src);
                    break;
                case 8:
                case 108:
                    result = StdevpFunction.ComputeStdevp(ref err, src);
                    break;
                case 9:
                case 109:
                    result = SumFunction.SumRanges(ref err, src, false);
                    break;
                case 10:
                case 110:
                    result = VarFunction.VarCore(ref err, src);
                    break;
                case 11:
                case 111:
                    result = StatisticalFunctions.PopulationVariance(ref err, src, true, true);
                    break;
                default:
                    err = CalcError.Value;
                    break;
            }

            // Aggregates report failures through err. Only an actual error overwrites
            // context.Error, and the partial result is still returned.
            if (err != CalcError.None)
            {
                context.Error = err;
            }

            return result;
        }

        /// <summary>
        /// Non-reference items and nulls pass through unchanged. A reference whose ranges lose no
        /// cells is kept whole. Otherwise it is replaced by one new single-range reference for each
        /// remaining rectangle, across every sheet it spans.
        /// </summary>
        public static CalcReferenceBase[] ExpandReferenceAreas(EvalContext context, CalcReferenceBase[] references)
        {
            var list = new System.Collections.Generic.List<CalcReferenceBase>();
            foreach (var item in references)
            {
                if (item == null || item.RefKind != ReferenceKind2.Reference)
                {
                    list.Add(item);
                    continue;
                }

                System.Collections.Generic.List<string> sheetNames = new System.Collections.Generic.List<string>();
                System.Collections.Generic.List<IntervalList> areas = new System.Collections.Generic.List<IntervalList>();
                // Set when any range of this item loses cells. If no range does, the original item
                // is reused instead of being rebuilt.
                bool excluded = false;
                foreach (CellReference reference in item.Ranges)
                {
                    ResolveAreaBounds(context, reference, out var sheet, out var row, out var column, out var lastRow, out var lastColumn);
                    // The counts are inclusive, so rows 2 to 5 give a row count of 4.
                    CellRange4 anyCellRange = new CellRange4(row, column, lastRow - row + 1, lastColumn - column + 1);
                    var area = new IntervalList();
                    area.AddRegion(anyCellRange);
                    IntervalList excludedArea = sheet.GetFormulaCellsIn(anyCellRange);
                    if (excludedArea != null && !excludedArea.IsEmpty)
                    {
                        area.ExceptWith(excludedArea);
                        excluded = true;
                    }

                    // An area that loses all its cells is dropped together with its sheet name,
                    // which keeps areas and sheetNames aligned by index.
                    if (!area.IsEmpty)
                    {
                        areas.Add(area);
                        sheetNames.Add(sheet.Name);
                    }
                }

                if (!excluded)
                {
                    list.Add(item);
                    continue;
                }

                // Each remaining area is walked as column spans whose Formats hold row spans, and
                // each pair forms one rectangle. The spans' End is one past the last index, hence
                // the -1 for the inclusive LastRow and LastColumn.
                for (int i = 0; i < areas.Count; i++)
                {
                    foreach (TextSpan columnSpan in areas[i])
                    {
                        foreach (IndexSpan rowSpan in columnSpan.Formats)
                        {
                            var areaReference = new CellReference
                            {
                                Flags = ReferenceFlags.Row | ReferenceFlags.Column | ReferenceFlags.Range,
                                SheetName = sheetNames[i],
                                Row = rowSpan.Start,
                                Column = columnSpan.Start,
                                LastRow = rowSpan.End - 1,
                                LastColumn = columnSpan.End - 1
                            };
                            // Each rectangle becomes an absolute reference created through the
                            // workbook and owned by the current evaluation context.
                            // Transpose(true) is applied to each one, just as in
                            // CollectFilteredAreas.
                            var data = context.Sheet.Workbook.CreateFormula(areaReference, false);
                            data.Owner = context.Context;
                            data.Transpose(true);
                            list.Add(data);
                        }
                    }
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// Null items are skipped, and the first item that is not a reference aborts the whole call
        /// with null. The GetDirtyRows set is applied when ignoreHiddenRows is true, or when the
        /// sheet reports pending cells even for codes 1-11. Each contiguous run of remaining rows
        /// becomes one reference covering the full column extent.
        /// </summary>
        public static CalcReferenceBase[] CollectFilteredAreas(EvalContext context, CalcReferenceBase[] references, bool ignoreHiddenRows)
        {
            var list = new System.Collections.Generic.List<CalcReferenceBase>();
            foreach (var lexicalData in references)
            {
                if (lexicalData == null)
                {
                    continue;
                }

                if (lexicalData.RefKind != ReferenceKind2.Reference)
                {
                    return null;
                }

                foreach (var key in lexicalData.Ranges)
                {
                    ResolveAreaBounds(context, key, out var sheet, out var firstRow, out var firstColumn, out var lastRow, out var lastColumn);
                    var rows = new RangeSet();
                    // One segment covers firstRow to lastRow inclusive; for example, rows 3 to 7
                    // give Start 3 and Length 5.
                    rows.AddSegment(new IndexSpan
                        {
                            Start = firstRow,
                            Length = lastRow - firstRow + 1
                        }, true
                        );
                    if (ignoreHiddenRows || sheet.HasPendingCells())
                    {
                        RangeSet hiddenRows = sheet.GetDirtyRows();
                        if (hiddenRows != null)
                        {
                            // SymmetricExceptWith replaces the row set with its symmetric
                            // difference against the GetDirtyRows set.
                            rows.SymmetricExceptWith(hiddenRows);
                        }
                    }

                    // When no rows remain, no reference is emitted for this range.
                    if (rows.Count <= 0)
                    {
                        continue;
                    }

                    foreach (IndexSpan rowSpan in rows)
                    {
                        // LastRow is End - 1, so End is treated as one past the run's last row;
                        // for example, Start 3 with End 5 covers rows 3 and 4.
                        var reference = new CellReference
                        {
                            Flags = ReferenceFlags.Row | ReferenceFlags.Column | ReferenceFlags.Range,
                            Row = rowSpan.Start,
                            Column = firstColumn,
                            LastRow = rowSpan.End - 1,
                            LastColumn = lastColumn,
                            SheetName = sheet.Name
                        };
                        var data2 = context.Sheet.Workbook.CreateFormula(reference, false);
                        data2.Owner = context.Context;
                        data2.Transpose(true);
                        list.Add(data2);
                    }
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// Relative rows add both RowOffset and ExtraRowOffset, while relative columns add only
        /// ColumnOffset, and absolute parts are used as stored. For example, relative row 2 with
        /// RowOffset 10 and ExtraRowOffset 0 resolves to 12. A reference that is not a range
        /// resolves to a single cell.
        /// </summary>
        public static void ResolveAreaBounds(EvalContext context, CellReference reference, out IWorksheet3 sheet, out int firstRow, out int firstColumn, out int lastRow, out int lastColumn)
        {
            if (reference.IsRowRelative)
            {
                firstRow = reference.Row + context.RowOffset + context.ExtraRowOffset;
            }
            else
            {
                firstRow = reference.Row;
            }

            if (reference.IsColumnRelative)
            {
                firstColumn = reference.Column + context.ColumnOffset;
            }
            else
            {
                firstColumn = reference.Column;
            }

            if (reference.IsRange)
            {
                if (reference.IsLastRowRelative)
                {
                    lastRow = reference.LastRow + context.RowOffset + context.ExtraRowOffset;
                }
                else
                {
                    lastRow = reference.LastRow;
                }

                if (reference.IsLastColumnRelative)
                {
                    lastColumn = reference.LastColumn + context.ColumnOffset;
                }
                else
                {
                    lastColumn = reference.LastColumn;
                }
            }
            else
            {
                lastRow = firstRow;
                lastColumn = firstColumn;
            }

            // A null sheet name resolves to the sheet being evaluated. Otherwise the sheet is
            // looked up by name in the workbook's Sheets collection.
            if (reference.SheetName != null)
            {
                sheet = context.Sheet.Workbook.Sheets[reference.SheetName];
            }
            else
            {
                sheet = context.Sheet;
            }
        }
    }
}
