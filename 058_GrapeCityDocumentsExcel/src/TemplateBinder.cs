/*
 * Finds the template cells of a worksheet, meaning cells whose text holds "{{...}}" expressions,
 * parses each into a TemplateCell, and links them into parent and dependent trees that drive later
 * expansion. BindTemplate fetches the used range, and CollectTemplates then walks it row by row,
 * adding placeholders for covered merge cells and sending template text through ParseTemplateCell
 * and ApplyProperties. Two caller-owned dictionaries are shared state: one keyed by cell address,
 * the other by lower-cased data path, so every reference to the same cell or field resolves to one
 * TemplateCell. After the scan, cells inside an expanding template's range are attached to it, and
 * a reference cycle raises InvalidTemplateException. A cell with two parents, one descending from
 * the other, then drops the redundant link.
 */
namespace GrapeCity.Documents.Excel
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Text;
    using System.Text.RegularExpressions;
    using GrapeCity.Documents.Excel.Template;

    internal static class TemplateBinder
    {
        /// <summary>
        /// Matches "=" followed by a run of characters that are not parentheses. At its use the
        /// input is "=" plus the template label, so "=Sum(A1)" matches "=Sum", which the caller
        /// trims and lower-cases to "sum".
        /// </summary>
        private static readonly string FunctionPattern = "=([^()]+)";

        /// <summary>
        /// Lower-case names checked against the parsed function name. An exact hit makes the
        /// template ExpressionKind.Function; anything else becomes ExpressionKind.Expression.
        /// </summary>
        private static readonly string[] AggregateFunctions = new string[]
        {
            "sum",
            "count",
            "average",
            "max",
            "min",
            "product",
            "stddev",
            "stddevp",
            "var",
            "varp"
        };

        /// <summary>
        /// A single parser instance shared by every call to ApplyForm.
        /// </summary>
        private static readonly FormFieldParser FormParser = new FormFieldParser();

        /// <summary>
        /// string.Equals with no comparer is ordinal and case-sensitive, so callers must lower-case
        /// the name first, as ParseTemplateCell does with ToLowerInvariant.
        /// </summary>
        private static bool IsAggregateFunction(string name)
        {
            foreach (string function in AggregateFunctions)
            {
                if (function.Equals(name))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true when "{{" occurs and the last "}}" lies at or past a fixed minimum
        /// position: 2 when the text starts with "{{", otherwise 3. The end position is compared
        /// only with these constants, not with where the opening braces sit. Null, empty or
        /// brace-free text gives false.
        /// </summary>
        public static bool ContainsTemplateTag(string text)
        {
            if (string.IsNullOrEmpty(text))
                return false;
            // Ordinal searches keep the current culture from affecting where the braces are found.
            int start = text.IndexOf("{{", StringComparison.Ordinal);
            int end = text.LastIndexOf("}}", StringComparison.Ordinal);
            if (start < 0)
                return false;
            // For "{{}}" the opening is at 0 and the last "}}" at 2, which just passes the end < 2
            // test, so an empty tag still counts.
            if (start == 0)
            {
                if (end < 2)
                    return false;
                return true;
            }
            if (end < 3)
                return false;
            return true;
        }

        /// <summary>
        /// Fills the caller's lists and dictionaries in place: expanding root templates go to the
        /// first list and non-expanding roots to the second. Regions covered by templates are added
        /// to templateArea, and every parsed or referenced cell is added to the two context
        /// dictionaries.
        /// </summary>
        public static void BindTemplate(List<TemplateCell> fixedExpansionTempaltes, List<TemplateCell> dynamicExpansionTemplates, IntervalList templateArea, TemplateOptions options, Dictionary<string, TemplateCell> fixedTemplateContext, Dictionary<string, TemplateCell> dynamicTemplateContext, Worksheet4 sheet)
        {
            // Data plus style means cells that only carry formatting are inside the scanned bounds
            // too, so their size and merge information is still collected.
            CellRange4 usedRange = sheet.GetUsedRange(UsedRangeType.Data | UsedRangeType.Style, null, UsedRangeOptions.Default);
            TemplateBinder.CollectTemplates(fixedExpansionTempaltes, dynamicExpansionTemplates, templateArea, options, fixedTemplateContext, dynamicTemplateContext, usedRange, sheet);
        }

        /// <summary>
        /// Runs in three phases. A row-major scan builds TemplateCells; two passes attach loose
        /// cells to enclosing expanding templates; a final pass rejects cycles and trims
        /// conflicting parents. The row-major order matters, because ParseTemplateCell looks up the
        /// left and upper neighbours in cellContext, and those are only present when already
        /// visited.
        /// </summary>
        private static void CollectTemplates(List<TemplateCell> fixedExpansionTempaltes, List<TemplateCell> dynamicExpansionTemplates, IntervalList templateArea, TemplateOptions options, Dictionary<string, TemplateCell> fixedTemplateContext, Dictionary<string, TemplateCell> dynamicTemplateContext, CellRange4 usedRange, Worksheet4 sheet)
        {
            // Expanding templates with a non-empty Extent are split by direction: V goes to
            // verticalTree and H to horizontalTree. Candidates are later looked up here with Find.
            RangeTree verticalTree = new RangeTree();
            RangeTree horizontalTree = new RangeTree();
            // leftCandidates holds cells with no left parent and HorizontalMode None;
            // rightCandidates holds cells with no right parent and VerticalMode None. These are
            // the cells the post-scan passes may attach to a template.
            List<TemplateCell> leftCandidates = new List<TemplateCell>();
            List<TemplateCell> rightCandidates = new List<TemplateCell>();
            // mergesByAddress lets a merge's top-left cell find its own span in one lookup, and
            // mergedArea answers whether any merge covers a cell before the merge list is scanned
            // linearly.
            Dictionary<string, CellRange4> mergesByAddress = new Dictionary<string, CellRange4>();
            IEnumerable<CellRange4> merges = sheet.GetAllMerges();
            IntervalList mergedArea = new IntervalList();
            foreach (CellRange4 merge in merges)
            {
                mergedArea.AddRegion(merge);
                string cacheKey = AddressHelper.ToAddress(merge.Row, merge.Column);
                mergesByAddress.Add(cacheKey, merge);
            }
            bool keepLineSize = options.KeepLineSize;
            // Both loops stop before EndRow and EndColumn, so these end values are treated as
            // exclusive bounds.
            for (int row = usedRange.Row; row < usedRange.EndRow; row++)
            {
                for (int column = usedRange.Column; column < usedRange.EndColumn; column++)
                {
                    bool rowHidden = false;
                    bool columnHidden = false;
                    bool rowCustomHeight = false;
                    bool columnCustomWidth = false;
                    // A value of -1 stands for "no explicit size". It is also what stays in place
                    // when KeepLineSize is off, in which case none of these locals are used.
                    double rowHeight = -1.0;
                    double columnWidth = -1.0;
                    bool rowCollapsed = false;
                    bool columnCollapsed = false;
                    // Row and column sizing state is read per cell only when the option asks for
                    // line sizes to be kept; otherwise no LayoutOptions are built at all.
                    if (keepLineSize)
                    {
                        rowHidden = sheet.IsRowHidden(row, true);
                        columnHidden = sheet.IsRowHidden(column, false);
                        rowCustomHeight = sheet.HasRowHeight(row);
                        columnCustomWidth = sheet.HasColumnSize(column);
                        rowCollapsed = sheet.IsRowCollapsed(row);
                        columnCollapsed = sheet.IsColumnCollapsed(column);
                        bool isDefault;
                        rowHeight = sheet.GetRowHeight(row, out isDefault);
                        if (isDefault)
                        {
                            rowHeight = -1.0;
                        }
                        // The same isDefault variable is reused; it is overwritten by
                        // GetColumnSize before being tested again.
                        columnWidth = sheet.GetColumnSize(column, out isDefault);
                        if (isDefault)
                        {
                            columnWidth = -1.0;
                        }
                    }
                    bool insideMerge = false;
                    // The interval check avoids scanning every merge for cells that no merge
                    // covers.
                    if (mergedArea.ContainsAt(row, column))
                    {
                        foreach (CellRange4 mergeRange in merges)
                        {
                            if (mergeRange.ContainsCell(column, row))
                            {
                                // Only cells covered by a merge, and not its top-left owner, get a
                                // placeholder here. The owner itself falls through to the normal
                                // path below, where insideMerge is still false.
                                if (row != mergeRange.Row || column != mergeRange.Column)
                                {
                                    insideMerge = true;
                                    int mergedIndex = sheet.GetIndex(row, column);
                                    // A non-positive index breaks out with insideMerge already
                                    // true, so the covered cell is skipped entirely and gets no
                                    // placeholder.
                                    if (mergedIndex <= 0)
                                        break;
                                    string ownerKey = AddressHelper.ToAddress(mergeRange.Row, mergeRange.Column);
                                    // Relies on the top-left cell, which row-major order visits
                                    // earlier, already being in fixedTemplateContext; otherwise
                                    // the indexer throws KeyNotFoundException.
                                    TemplateCell owner = fixedTemplateContext[ownerKey];
                                    owner.ShouldSkipMerge = true;
                                    // The placeholder is a 1x1 text cell whose ItemIndex and
                                    // SeriesIndex carry its row and column and whose alignment
                                    // copies the owner's. It is linked to the owner with
                                    // FormulaContext.Merge and is not put in any list or
                                    // dictionary here.
                                    TemplateCell mergedCell = new TemplateCell();
                                    mergedCell.IsMergedCell = true;
                                    mergedCell.Row = row;
                                    mergedCell.Column = column;
                                    mergedCell.Width = 1;
                                    mergedCell.Height = 1;
                                    mergedCell.ItemIndex = row;
                                    mergedCell.SeriesIndex = column;
                                    mergedCell.Direction = Direction2.None;
                                    mergedCell.TemplateKind = ExpressionKind.Text;
                                    mergedCell.ParentIndex = mergedIndex;
                                    mergedCell.Alignment = owner.Alignment;
                                    mergedCell.SetLeft(owner, FormulaContext.Merge);
                                    mergedCell.KeepOnClone = true;
                                    // Without KeepLineSize the placeholder carries no Formatting.
                                    if (!keepLineSize)
                                        break;
                                    // The sizing state maps onto LayoutOptions in the same field
                                    // pattern as for ordinary cells below: row hidden to IsAuto,
                                    // column hidden to IsBlank, row height to Padding, column
                                    // width to Spacing, custom height and width to HasMinimum and
                                    // HasMaximum, and collapsed states to IsHidden and IsReadOnly.
                                    LayoutOptions layout = new LayoutOptions();
                                    layout.IsEnabled = keepLineSize;
                                    layout.IsAuto = rowHidden;
                                    layout.IsBlank = columnHidden;
                                    layout.Padding = rowHeight;
                                    layout.Spacing = columnWidth;
                                    layout.HasMinimum = rowCustomHeight;
                                    layout.HasMaximum = columnCustomWidth;
                                    layout.IsHidden = rowCollapsed;
                                    layout.IsReadOnly = columnCollapsed;
                                    mergedCell.Formatting = layout;
                                    break;
                                }
                            }
                        }
                    }
                    if (!insideMerge)
                    {
                        // rawValue is fetched only when GetDisplayText returns null. Since
                        // templateText below comes from rawValue, only such cells can ever be
                        // parsed as templates; cells with display text always take the plain-text
                        // branch.
                        object rawValue = null;
                        string displayText = sheet.GetDisplayText(row, column, new bool?(true), false, false);
                        if (displayText == null)
                        {
                            rawValue = sheet.GetValue(row, column, false, true);
                        }
                        int index = sheet.GetIndex(row, column);
                        // Cells with no display text, no raw value and a non-positive index are
                        // skipped and never enter fixedTemplateContext.
                        if (displayText != null || rawValue != null || index > 0)
                        {
                            string cellKey = AddressHelper.ToAddress(row, column);
                            TemplateCell cell;
                            // A cell may already be in the dictionary as a placeholder created
                            // earlier by a formula, function argument or context reference;
                            // reusing it means those earlier references now point at the filled-in
                            // cell.
                            if (!fixedTemplateContext.TryGetValue(cellKey, out cell))
                            {
                                cell = new TemplateCell
                                {
                                    Row = row,
                                    Column = column
                                };
                                fixedTemplateContext.Add(cellKey, cell);
                            }
                            // Position and index fields are set again, because a reused
                            // placeholder may have been created with only an address.
                            cell.Row = row;
                            cell.Column = column;
                            cell.ItemIndex = row;
                            cell.SeriesIndex = column;
                            cell.ParentIndex = index;
                            // Same LayoutOptions mapping as for merge placeholders, applied to the
                            // real cell.
                            if (keepLineSize)
                            {
                                cell.Formatting = new LayoutOptions();
	                            cell.Formatting.IsEnabled = keepLineSize;
                                cell.Formatting.IsAuto = rowHidden;
                                cell.Formatting.IsBlank = columnHidden;
                                cell.Formatting.HasMinimum = rowCustomHeight;
                                cell.Formatting.HasMaximum = columnCustomWidth;
                                cell.Formatting.IsHidden = rowCollapsed;
                                cell.Formatting.IsReadOnly = columnCollapsed;
                                cell.Formatting.Padding = rowHeight;
                                cell.Formatting.Spacing = columnWidth;
                            }
                            // A volatile Binding marks cells that had display text, so the text
                            // branch below stores displayText rather than rawValue as the value.
                            if (displayText != null)
                            {
                                cell.Binding = new FormulaContext2();
                                cell.Binding.IsVolatile = true;
                            }
                            CellRange4 ownMerge;
                            // Only a merge's top-left cell has an entry here. Width takes the
                            // merge's RowCount and Height its ColumnCount, and RowSpan and
                            // ColumnSpan copy those two values.
                            if (mergesByAddress.TryGetValue(cellKey, out ownMerge))
                            {
                                cell.Width = ownMerge.RowCount;
                                cell.Height = ownMerge.ColumnCount;
                                cell.RowSpan = cell.Width;
                                cell.ColumnSpan = cell.Height;
                            }
                            string templateText = rawValue as string;
                            // Template path: parse the text, record the cell's region and, for
                            // expanding cells, index it by direction.
                            if (TemplateBinder.ContainsTemplateTag(templateText))
                            {
                                TemplateBinder.ParseTemplateCell(templateText, cell, fixedTemplateContext, dynamicTemplateContext, sheet);
                                // When the option is off, the form field parsed from the cell's
                                // properties is marked as not embedding its font.
                                if (!options.EmbedFontForFormFields && cell.Layer != null)
                                {
                                    cell.Layer.Fill.IsEmbedded = false;
                                }
                                // The template's own footprint is added to the template area
                                // whether or not it expands.
                                templateArea.AddRegion(new CellRange4(cell.Row, cell.Column, cell.Width, cell.Height));
                                // Only expanding cells that also carry a Range property enter a
                                // tree. Their whole Range joins the template area.
                                if (!cell.Extent.IsEmpty && cell.Direction != Direction2.None)
                                {
                                    if (cell.Direction == Direction2.V)
                                    {
                                        verticalTree.Add(cell);
                                    }
                                    else
                                    {
                                        horizontalTree.Add(cell);
                                    }
                                    templateArea.AddRegion(cell.Extent);
                                    // A parent found through neighbours or Context that lies
                                    // inside this cell's own Range is unlinked. The cell is
                                    // removed from that parent's Dependents and its left link
                                    // reset with FormulaContext.Default.
                                    if (cell.LeftParent != null && cell.Extent.ContainsCell(cell.LeftParent.Column, cell.LeftParent.Row))
                                    {
                                        if (cell.LeftParent.Dependents != null)
                                        {
                                            cell.LeftParent.Dependents.Remove(cell);
                                        }
                                        cell.SetLeft(null, FormulaContext.Default);
                                    }
                                    // Same unlinking for the right parent when it falls inside the
                                    // cell's own Range.
                                    if (cell.RightParent != null && cell.Extent.ContainsCell(cell.RightParent.Column, cell.RightParent.Row))
                                    {
                                        if (cell.RightParent.Dependents != null)
                                        {
                                            cell.RightParent.Dependents.Remove(cell);
                                        }
                                        cell.SetRight(null, FormulaContext.Default);
                                    }
                                }
                                // Cells without a left parent whose horizontal context was not set
                                // explicitly may still be attached to an enclosing vertical
                                // template after the scan.
                                if (cell.LeftParent == null && cell.HorizontalMode == CustomizeMode.None)
                                {
                                    leftCandidates.Add(cell);
                                }
                                if (cell.RightParent == null && cell.VerticalMode == CustomizeMode.None)
                                {
                                    rightCandidates.Add(cell);
                                }
                                // Only root cells, with neither parent, are listed. An expanding
                                // root goes to the fixed list; Function, Expression, DataField and
                                // Image roots go to the dynamic list; a Text-kind root template
                                // goes into neither.
                                if (cell.LeftParent == null && cell.RightParent == null)
                                {
                                    if (cell.Direction != Direction2.None)
                                    {
                                        fixedExpansionTempaltes.Add(cell);
                                    }
                                    else if (cell.TemplateKind == ExpressionKind.Function || cell.TemplateKind == ExpressionKind.Expression || cell.TemplateKind == ExpressionKind.DataField || cell.TemplateKind == ExpressionKind.Image)
                                    {
                                        dynamicExpansionTemplates.Add(cell);
                                    }
                                }
                            }
                            else
                            {
                                // Plain cells become non-expanding Text. The value is the display
                                // text when the volatile binding was set above, otherwise the raw
                                // value. They always join the dynamic list, and join each
                                // candidate list only when the matching context mode is None.
                                cell.Direction = Direction2.None;
                                cell.TemplateKind = ExpressionKind.Text;
                                cell.Value = ((cell.Binding != null && cell.Binding.IsVolatile) ? displayText : rawValue);
                                dynamicExpansionTemplates.Add(cell);
                                if (cell.HorizontalMode == CustomizeMode.None)
                                {
                                    leftCandidates.Add(cell);
                                }
                                if (cell.VerticalMode == CustomizeMode.None)
                                {
                                    rightCandidates.Add(cell);
                                }
                            }
                        }
                    }
                }
            }
            // Iterating backwards lets RemoveAt drop the current entry without shifting entries
            // not yet visited.
            for (int position = leftCandidates.Count - 1; position >= 0; position--)
            {
                TemplateCell candidate = leftCandidates[position];
                TemplateCell toTemplate = verticalTree.Find(candidate);
                // A template returned for itself is ignored, so an expanding cell never becomes
                // its own parent.
                if (toTemplate != null && toTemplate != candidate)
                {
                    // The left link is skipped when the candidate's right parent already lies
                    // inside that template's Range. Either way the candidate has been claimed by
                    // the template, so it leaves both root lists and the candidate list.
                    if (candidate.RightParent == null || !toTemplate.Extent.ContainsCell(candidate.RightParent.Column, candidate.RightParent.Row))
                    {
                        candidate.SetLeft(toTemplate, FormulaContext.RangeOfParent);
                    }
                    fixedExpansionTempaltes.Remove(candidate);
                    dynamicExpansionTemplates.Remove(candidate);
                    leftCandidates.RemoveAt(position);
                }
            }
            // Mirror of the pass above: horizontal templates claim candidates and become their
            // right parent.
            for (int position = rightCandidates.Count - 1; position >= 0; position--)
            {
                TemplateCell candidate = rightCandidates[position];
                TemplateCell toTemplate2 = horizontalTree.Find(candidate);
                if (toTemplate2 != null && toTemplate2 != candidate)
                {
                    if (candidate.LeftParent == null || !toTemplate2.Extent.ContainsCell(candidate.LeftParent.Column, candidate.LeftParent.Row))
                    {
                        candidate.SetRight(toTemplate2, FormulaContext.RangeOfParent);
                    }
                    fixedExpansionTempaltes.Remove(candidate);
                    dynamicExpansionTemplates.Remove(candidate);
                    rightCandidates.RemoveAt(position);
                }
            }
            // A depth-first walk from each fixed root. On a cycle the stack top is the repeated
            // cell. Popping builds the chain until that cell reappears, so the path A1, B1, C1, A1
            // yields the message "A1->C1->B1->A1", in reverse order of the walk.
            foreach (TemplateCell template in fixedExpansionTempaltes)
            {
                Stack<TemplateCell> stack = new Stack<TemplateCell>();
                if (TemplateBinder.HasCircularReference(template, stack))
                {
                    StringBuilder stringBuilder = new StringBuilder();
                    TemplateCell first = stack.Pop();
                    stringBuilder.Append(AddressHelper.ToAddress(first.Row, first.Column));
                    while (stack.Count > 0)
                    {
                        TemplateCell next = stack.Pop();
                        stringBuilder.Append("->");
                        stringBuilder.Append(AddressHelper.ToAddress(next.Row, next.Column));
                        if (next == first)
                            break;
                    }
                    throw new InvalidTemplateException("There is a circle reference in the template \"" + sheet.Name + "\": " + stringBuilder.ToString());
                }
            }
            // The cycle check above guarantees the recursive walks here terminate. Every cell
            // reachable from a fixed root, including the root, gets its two-parent conflict
            // resolved; roots in the dynamic list are not walked.
            foreach (TemplateCell template in fixedExpansionTempaltes)
            {
                List<TemplateCell> descendants = new List<TemplateCell>();
                TemplateBinder.CollectDescendants(template, descendants);
                foreach (TemplateCell fromTemplate in descendants)
                {
                    TemplateBinder.ResolveParentConflict(fromTemplate);
                }
            }
        }

        /// <summary>
        /// The path stack holds the current chain from the root. A cell already on it is pushed a
        /// second time and true is returned without popping, so the caller can read the whole loop.
        /// A cell whose Dependents is null is never pushed. Because the chain is popped on the way
        /// back, two paths reaching the same cell are not reported as a cycle.
        /// </summary>
        private static bool HasCircularReference(TemplateCell cell, Stack<TemplateCell> path)
        {
            if (path.Contains(cell))
            {
                path.Push(cell);
                return true;
            }
            if (cell.Dependents != null)
            {
                path.Push(cell);
                foreach (TemplateCell dependent in cell.Dependents)
                {
                    if (TemplateBinder.HasCircularReference(dependent, path))
                    {
                        return true;
                    }
                }
                path.Pop();
            }
            return false;
        }

        /// <summary>
        /// When a cell has both parents and one parent is reachable through the other's Dependents,
        /// the link to the ancestor is dropped. For example, if RightParent is a dependent of
        /// LeftParent, the left link is cleared and the right check is not made.
        /// </summary>
        private static void ResolveParentConflict(TemplateCell cell)
        {
            if (cell.LeftParent != null && cell.RightParent != null)
            {
                if (TemplateBinder.HasDescendant(cell.LeftParent, cell.RightParent))
                {
                    cell.SetLeft(null, FormulaContext.Default);
                    return;
                }
                if (TemplateBinder.HasDescendant(cell.RightParent, cell.LeftParent))
                {
                    cell.SetRight(null, FormulaContext.Default);
                }
            }
        }

        /// <summary>
        /// Pre-order walk that includes the starting cell. A cell reachable along two paths is
        /// added once per path.
        /// </summary>
        private static void CollectDescendants(TemplateCell cell, List<TemplateCell> result)
        {
            if (cell == null)
                return;
            result.Add(cell);
            if (cell.Dependents != null)
            {
                using (List<TemplateCell>.Enumerator enumerator = cell.Dependents.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        TemplateBinder.CollectDescendants(enumerator.Current, result);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only when target is found among the transitive Dependents; the cell itself
        /// does not count, so HasDescendant(x, x) is false unless x lies on a cycle.
        /// </summary>
        private static bool HasDescendant(TemplateCell cell, TemplateCell target)
        {
            if (cell.Dependents == null)
                return false;
            using (List<TemplateCell>.Enumerator enumerator = cell.Dependents.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    TemplateCell dependent = enumerator.Current;
                    if (dependent == target || TemplateBinder.HasDescendant(dependent, target))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The parser's Index picks the template kind: above 1 is a spreadsheet formula bound
        /// through the calculation engine, 1 is an aggregate function or an arithmetic expression,
        /// and anything else is a data field. Afterwards the cell may gain implicit parents from
        /// its left and upper neighbours, and expression cells copy the Tag of a single parent.
        /// </summary>
        private static void ParseTemplateCell(string text, TemplateCell cell, Dictionary<string, TemplateCell> cellContext, Dictionary<string, TemplateCell> dataContext, Worksheet4 sheet)
        {
            TemplateInfo info = new FormulaParser2().Parse(text);
            if (info.Style != null)
            {
                // SyntaxNode2's one flag: the expression holds PAGENUMBER/PAGECOUNT (set by the
                // parsers), so the cell gets no value before pagination.
                cell.IsEmpty = info.Style.IsFlagged;
            }
            if (info == null)
            {
                return;
            }
            // The full template text is kept as the cell's Name, which every property error
            // message quotes.
            cell.Name = text;
            // A name or path from the parser marks the cell as an inline template and copies both
            // values onto it.
            if (!string.IsNullOrEmpty(info.Name) || !string.IsNullOrEmpty(info.Path))
            {
                cell.IsInlineTemplate = true;
            }
            if (cell.IsInlineTemplate)
            {
                cell.Label = info.Name;
                cell.Source = info.Path;
            }
            if (info.Index > 0)
            {
                cell.Direction = Direction2.None;
                if (info.Index > 1)
                {
                    cell.TemplateKind = ExpressionKind.Function;
                    cell.ValueKind = CellContentKind.Formula;
                    if (info.Tag != null)
                    {
                        string properties = info.Tag;
                        // Drops the first and last character of Tag, so a tag of length n becomes
                        // its n-2 inner characters. A tag shorter than 2 characters makes
                        // Substring throw ArgumentOutOfRangeException.
                        properties = properties.Substring(1, properties.Length - 2);
                        TemplateBinder.ApplyProperties(cell, properties, cellContext, dataContext);
                    }
                    // The formula is parsed at an origin made of ItemIndex and SeriesIndex, which
                    // CollectTemplates has already set to the cell's row and column.
                    string formula = "=" + info.Label;
                    IntPair origin = default(IntPair);
                    origin.First = cell.ItemIndex;
                    origin.Second = cell.SeriesIndex;
                    ISheetViewState calc = sheet.Workbook.CalculationEngine;
                    cell.Binding = new FormulaContext2();
                    cell.Binding.Name = calc.ParseFormula(formula, origin, false, false, false, false);
                    // The parsed result's first character is removed and the rest is resolved to a
                    // name id; that id's record becomes the binding's evaluator, whose references
                    // are read next.
                    string name = cell.Binding.Name.Substring(1);
                    int nameId = calc.GetNameId(name, FormulaContext3.General);
                    ITableSpec record = calc.GetCellRecord(nameId);
                    cell.Binding.Evaluator = record;
                    foreach (CellReference reference in record.RefNodes)
                    {
                        // Only single-cell references are tracked. Each reference's Row and Column
                        // are added to the cell's own position, so a reference with Row -1 and
                        // Column 0 from a cell at row 5, column 2 points to row 4, column 2.
                        if (reference.RowCount == 1 && reference.ColumnCount == 1)
                        {
                            int refRow = reference.Row + cell.Row;
                            int refColumn = reference.Column + cell.Column;
                            string cacheKey = AddressHelper.ToAddress(refRow, refColumn);
                            // CellsByName is created lazily and removes duplicates within this one
                            // formula. Each address resolves through cellContext so that every
                            // template shares one TemplateCell per address, creating an
                            // address-only placeholder when none exists yet.
                            if (cell.Binding.CellsByName == null)
                            {
                                cell.Binding.CellsByName = new Dictionary<string, TemplateCell>();
                            }
                            TemplateCell referenced = null;
                            if (!cell.Binding.CellsByName.TryGetValue(cacheKey, out referenced))
                            {
                                if (!cellContext.TryGetValue(cacheKey, out referenced))
                                {
                                    referenced = new TemplateCell	 { Row = refRow, Column = refColumn };
                                    cellContext.Add(cacheKey, referenced);
                                }
                                cell.Binding.CellsByName.Add(cacheKey, referenced);
                            }
                        }
                    }
                }
                else
                {
                    // Index 1 path. For example, label "Sum(A1)" becomes "=Sum(A1)" and is
                    // classified as an aggregate, while "A1+B1" matches as "a1+b1", which is not
                    // in the list, and becomes an Expression.
                    string formula = "=" + info.Label;
                    string functionName = null;
                    var match = Regex.Match(formula, FunctionPattern, RegexOptions.CultureInvariant);
                    if (match.Success)
                    {
                        functionName = match.Value;
                        functionName = functionName.Substring(1, functionName.Length - 1);
                        functionName = functionName.Trim().ToLowerInvariant();
                        bool isAggregate = TemplateBinder.IsAggregateFunction(functionName);
                        cell.TemplateKind = (isAggregate ? ExpressionKind.Function : ExpressionKind.Expression);
                    }
                    else
                    {
                        // No match happens when "=" is directly followed by "(", for example
                        // "=(A1+B1)*2", which is then parsed as an expression.
                        cell.TemplateKind = ExpressionKind.Expression;
                    }
                    if (cell.TemplateKind == ExpressionKind.Function)
                    {
                        cell.Caption = functionName;
                        // The argument is the text between the first "(" and the first ")". For
                        // "=sum(A1)" the positions are 4 and 7, giving Substring(5, 2), which is
                        // "A1". A missing ")" leaves close at -1, which the close <= open test
                        // rejects.
                        int open = formula.IndexOf("(", StringComparison.Ordinal);
                        if (open < 0)
                        {
                            throw new ArgumentException("Miss '(' at the start of template: " + formula);
                        }
                        int close = formula.IndexOf(")", StringComparison.Ordinal);
                        if (close <= open)
                        {
                            throw new ArgumentException("Wrong template format of function: " + formula);
                        }
                        string argument = formula.Substring(open + 1, close - open - 1);
                        // Properties are applied before the argument check below, so a template
                        // rejected for its argument may already have had properties applied.
                        if (info.Tag != null)
                        {
                            string properties = info.Tag;
                            properties = properties.Substring(1, properties.Length - 2);
                            TemplateBinder.ApplyProperties(cell, properties, cellContext, dataContext);
                        }
                        // A function template takes exactly one bare operand; a comma or space
                        // anywhere in the argument is rejected.
                        if (argument.Contains(",") || argument.Contains(" "))
                        {
                            throw new ArgumentException("Invalid function template: " + formula);
                        }
                        TemplateCell argumentCell;
                        // Lookup order: the exact text in cellContext, then the lower-cased text
                        // in dataContext. An unknown argument becomes an address placeholder keyed
                        // by the text as written if it parses as an address, otherwise a
                        // data-field cell keyed by its lower-cased path.
                        if (!cellContext.TryGetValue(argument, out argumentCell) && !dataContext.TryGetValue(argument.ToLowerInvariant(), out argumentCell))
                        {
                            argumentCell = new TemplateCell();
                            if (AddressHelper.TryParseAddress(argument, out int argumentRow, out int argumentColumn))
                            {
                                cellContext.Add(argument, argumentCell);
                                argumentCell.Row = argumentRow;
                                argumentCell.Column = argumentColumn;
                            }
                            else
                            {
                                TemplateBinder.SetDataField(argumentCell, argument);
                                dataContext.Add(argument.ToLowerInvariant(), argumentCell);
                            }
                        }
                        cell.Template = argumentCell;
                    }
                    else
                    {
                        // Removes the "=" added above and trims the expression before tokenising.
                        string expression = formula.Substring(1, formula.Length - 1).Trim();
                        if (info.Tag != null)
                        {
                            string properties = info.Tag;
                            properties = properties.Substring(1, properties.Length - 2);
                            TemplateBinder.ApplyProperties(cell, properties, cellContext, dataContext);
                        }
                        List<string> tokens = TemplateExpressionParser.ToPostfix(expression);
                        // Operands ends up in postfix order and mixes three types: a char for each
                        // single-character operator, a double for numeric tokens, and a
                        // TemplateCell for every other token.
                        cell.Operands = new List<object>();
                        foreach (string token in tokens)
                        {
                            if (token.Length == 1 && TemplateExpressionParser.IsOperator(token[0]))
                            {
                                cell.Operands.Add(token[0]);
                            }
                            else
                            {
                                double number;
                                // double.TryParse without a culture uses the current culture, so
                                // decimal separators in numeric tokens follow it.
                                if (double.TryParse(token, out number))
                                {
                                    cell.Operands.Add((object)number);
                                }
                                else
                                {
                                    TemplateCell operand;
                                    // Non-numeric operands resolve through the same
                                    // lookup-or-create steps as function arguments.
                                    if (!cellContext.TryGetValue(token, out operand) && !dataContext.TryGetValue(token.ToLowerInvariant(), out operand))
                                    {
                                        operand = new TemplateCell();
                                        if (AddressHelper.TryParseAddress(token, out int tokenRow, out int tokenColumn))
                                        {
                                            cellContext.Add(token, operand);
                                            operand.Row = tokenRow;
                                            operand.Column = tokenColumn;
                                        }
                                        else
                                        {
                                            TemplateBinder.SetDataField(operand, token);
                                            dataContext.Add(token.ToLowerInvariant(), operand);
                                        }
                                    }
                                    cell.Operands.Add(operand);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Data field path. Properties run first, so an Image property is set before
                // SetDataField decides the final kind.
                cell.TemplateKind = ExpressionKind.DataField;
                if (info.Tag != null)
                {
                    string properties = info.Tag;
                    properties = properties.Substring(1, properties.Length - 2);
                    TemplateBinder.ApplyProperties(cell, properties, cellContext, dataContext);
                }
                // A dotless path such as "name" turns the kind into Text, unless the Image
                // property was set. A dotted path such as "orders.amount" keeps DataField.
                if (info.Label != null)
                {
                    string path = info.Label;
                    TemplateBinder.SetDataField(cell, path);
                    string pathKey = path.ToLowerInvariant();
                    TemplateCell existing;
                    // A later template with the same path, compared case-insensitively, replaces
                    // the dictionary entry. Cells that already hold the earlier object keep
                    // pointing at it.
                    if (dataContext.TryGetValue(pathKey, out existing))
                    {
                        dataContext[pathKey] = cell;
                    }
                    else
                    {
                        dataContext.Add(pathKey, cell);
                    }
                }
            }
            // Implicit left parent: when no Context property set the horizontal mode, the cell
            // immediately to the left becomes the left parent if it is a vertical template. It is
            // looked up by its merge's top-left address. For example, a template in C5 next to a
            // vertical template in B5 gets B5 as its left parent. Column > 0 avoids reading column
            // -1.
            if (cell.HorizontalMode == CustomizeMode.None && cell.Column > 0)
            {
                CellRange4 leftRange = sheet.GetMergeRange(new CellRange4(cell.Row, cell.Column - 1, 1	, 1));
                string leftKey = AddressHelper.ToAddress(leftRange.Row, leftRange.Column);
                TemplateCell leftCell = null;
                if (cellContext.TryGetValue(leftKey, out leftCell) && leftCell.Direction == Direction2.V)
                {
                    cell.SetLeft(leftCell, FormulaContext.Default);
                }
            }
            // Implicit parent from the row above: a horizontal template there becomes this cell's
            // right parent, again through its merge's top-left address.
            if (cell.VerticalMode == CustomizeMode.None && cell.Row > 0)
            {
                CellRange4 topRange = sheet.GetMergeRange(new CellRange4(cell.Row - 1, cell.Column, 1, 1));
                string topKey = AddressHelper.ToAddress(topRange.Row, topRange.Column);
                TemplateCell topCell = null;
                if (cellContext.TryGetValue(topKey, out topCell) && topCell.Direction == Direction2.H)
                {
                    cell.SetRight(topCell, FormulaContext.Default);
                }
            }
            // An expression with exactly one parent takes that parent's Tag. With both parents, or
            // none, its Tag is left unchanged.
            if (cell.TemplateKind == ExpressionKind.Expression)
            {
                if (cell.LeftParent != null)
                {
                    if (cell.RightParent == null)
                    {
                        cell.Tag = cell.LeftParent.Tag;
                        return;
                    }
                }
                else if (cell.RightParent != null)
                {
                    cell.Tag = cell.RightParent.Tag;
                }
            }
        }

        /// <summary>
        /// Text from "}}" onward is cut off. Key holds the whole path and Tag the part before the
        /// first dot, so "orders.amount" gives Tag "orders" and leaves the kind alone, while
        /// "customer" gives Tag "customer" and kind Text unless the cell is already Image.
        /// </summary>
        private static void SetDataField(TemplateCell cell, string path)
        {
            int end = path.IndexOf("}}", StringComparison.Ordinal);
            if (end >= 0)
            {
                path = path.Substring(0, end);
            }
            cell.Key = path;
            int dot = path.IndexOf('.');
            if (dot >= 0)
            {
                cell.Tag = path.Substring(0, dot);
                return;
            }
            cell.Tag = path;
            if (cell.TemplateKind == ExpressionKind.Image)
                return;
            cell.TemplateKind = ExpressionKind.Text;
        }

        /// <summary>
        /// Keys and values are upper-cased invariantly before dispatch, so aliases match in any
        /// case and handlers compare against upper-case words. Form, FillRange and DefaultValue
        /// receive the original pair to keep the value's case. Unknown keys are ignored, and
        /// properties are applied in list order.
        /// </summary>
        private static void ApplyProperties(TemplateCell cell, string properties, Dictionary<string, TemplateCell> cellContext, Dictionary<string, TemplateCell> dataContext)
        {
            List<StringPair> list;
            if ((list = TemplateBinder.ParseProperties(properties)) == null)
            {
                return;
            }
            // Set once a Sort property has been seen, so Group=List resets sorting only when no
            // Sort came before it in the list.
            bool sortSpecified = false;
            using (List<StringPair>.Enumerator enumerator = list.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    StringPair property = enumerator.Current;
                    string key = property.First.ToUpperInvariant();
                    string value = property.Second.ToUpperInvariant();
                    if (!(key == "CONTEXT" || key == "C"))
                    {
                        if (!(key == "EXPANSION" || key == "E"))
                        {
                            if (!(key == "RANGE" || key == "R"))
                            {
                                if (!(key == "GROUP" || key == "G"))
                                {
                                    if (!(key == "SORT" || key == "S"))
                                    {
                                        if (!(key == "PAGEBREAK" || key == "PB"))
                                        {
                                            if (!(key == "IMAGE" || key == "IMG"))
                                            {
                                                if (!(key == "IMAGE.W" || key == "IMG.WIDTH" || key == "IMG.W" || key == "IMAGE.WIDTH"))
                                                {
                                                    if (!(key == "IMAGE.H" || key == "IMG.H" || key == "IMG.HEIGHT" || key == "IMAGE.HEIGHT"))
                                                    {
                                                        if (!(key == "IMG.KEEPASPECT" || key == "IMG.KA" || key == "IMAGE.KEEPASPECT" || key == "IMAGE.KA"))
                                                        {
                                                            if (!(key == "FORM" || key == "FRM"))
                                                            {
                                                                if (!(key == "FM" || key == "FILLMODE"))
                                                                {
                                                                    if (!(key == "FILLRANGE" || key == "FR"))
                                                                    {
                                                                        if (key == "DV" || key == "DEF" || key == "DEFAULTVALUE")
                                                                        {
                                                                            TemplateBinder.ApplyDefaultValue(cell, property);
                                                                        }
                                                                    }
                                                                    else
                                                                    {
                                                                        TemplateBinder.ApplyFillRange(cell, property);
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    TemplateBinder.ApplyFillMode(cell, value);
                                                                }
                                                            }
                                                            else
                                                            {
                                                                TemplateBinder.ApplyForm(cell, property);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            TemplateBinder.ApplyKeepAspect(cell, value);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        TemplateBinder.ApplyImageHeight(cell, value);
                                                    }
                                                }
                                                else
                                                {
                                                    TemplateBinder.ApplyImageWidth(cell, value);
                                                }
                                            }
                                            else
                                            {
                                                TemplateBinder.ApplyImage(cell, value);
                                            }
                                        }
                                        else
                                        {
                                            TemplateBinder.ApplyPageBreak(cell, value);
                                        }
                                    }
                                    else
                                    {
                                        sortSpecified = true;
                                        TemplateBinder.ApplySort(cell, value);
                                    }
                                }
                                else
                                {
                                    TemplateBinder.ApplyGroup(cell, sortSpecified, value);
                                }
                            }
                            else
                            {
                                TemplateBinder.ApplyRange(cell, value);
                            }
                        }
                        else
                        {
                            TemplateBinder.ApplyExpansion(cell, value);
                        }
                    }
                    else
                    {
                        TemplateBinder.ApplyContext(cell, cellContext, dataContext, value);
                    }
                }
            }
        }

        /// <summary>
        /// "NONE" sets both modes back to None without touching existing parents. A value with "*"
        /// names two context cells; any other value names one. Because the value arrives
        /// upper-cased, address lookups in cellContext use upper-case text and data paths are
        /// lower-cased for dataContext.
        /// </summary>
        private static void ApplyContext(TemplateCell cell, Dictionary<string, TemplateCell> cellContext, Dictionary<string, TemplateCell> dataContext, string value)
        {
            if ("NONE".Equals(value))
            {
                cell.HorizontalMode = CustomizeMode.None;
                cell.VerticalMode = CustomizeMode.None;
                return;
            }
            if (value.Contains("*"))
            {
                string[] parts = value.Split(new char[]
                {
                    '*'
                });
                // Exactly one "*" is allowed. "A1*B1*C1" splits into three parts and throws.
                if (parts.Length != 2)
                {
                    throw new ArgumentException("Invalid value of context property: '" + value + "' in template " + cell.Name);
                }
                string firstKey = parts[0].Trim();
                string secondKey = parts[1].Trim();
                TemplateCell first;
                // The role records how the context was found: CellLocationContext for an address,
                // DataPathContext for a data path. It is passed on to SetLeft and SetRight.
                FormulaContext firstRole = FormulaContext.CellLocationContext;
                if (!cellContext.TryGetValue(firstKey, out first))
                {
                    firstRole = FormulaContext.DataPathContext;
                    if (!dataContext.TryGetValue(firstKey.ToLowerInvariant(), out first))
                    {
                        first = new TemplateCell();
                        if (AddressHelper.TryParseAddress(firstKey, out int firstRow, out int firstColumn))
                        {
                            firstRole = FormulaContext.CellLocationContext;
                            cellContext.Add(firstKey, first);
                            first.Row = firstRow;
                            first.Column = firstColumn;
                        }
                        else
                        {
                            firstRole = FormulaContext.DataPathContext;
                            TemplateBinder.SetDataField(first, firstKey);
                            dataContext.Add(firstKey.ToLowerInvariant(), first);
                        }
                    }
                }
                TemplateCell second;
                FormulaContext secondRole = FormulaContext.CellLocationContext;
                if (!cellContext.TryGetValue(secondKey, out second))
                {
                    secondRole = FormulaContext.DataPathContext;
                    if (!dataContext.TryGetValue(secondKey.ToLowerInvariant(), out second))
                    {
                        // A newly created second context cell starts with Direction V; the first
                        // gets the TemplateCell default.
                        second = new TemplateCell
                        {
                            Direction = Direction2.V
                        };
                        if (AddressHelper.TryParseAddress(secondKey, out int secondRow, out int secondColumn))
                        {
                            secondRole = FormulaContext.CellLocationContext;
                            cellContext.Add(secondKey, second);
                            second.Row = secondRow;
                            second.Column = secondColumn;
                        }
                        else
                        {
                            secondRole = FormulaContext.DataPathContext;
                            TemplateBinder.SetDataField(second, secondKey);
                            dataContext.Add(secondKey.ToLowerInvariant(), second);
                        }
                    }
                }
                // Both modes become Custom, which stops ParseTemplateCell from adding neighbour
                // parents and keeps the cell out of both candidate lists.
                cell.HorizontalMode = CustomizeMode.Custom;
                cell.VerticalMode = CustomizeMode.Custom;
                // Whichever order the two are written in, the vertical context becomes the left
                // parent and the horizontal one the right parent. Any other pair of directions
                // throws.
                if (first.Direction == Direction2.V && second.Direction == Direction2.H)
                {
                    cell.SetLeft(first, firstRole);
                    cell.SetRight(second, secondRole);
                    return;
                }
                if (first.Direction == Direction2.H && second.Direction == Direction2.V)
                {
                    cell.SetRight(first, firstRole);
                    cell.SetLeft(second, secondRole);
                    return;
                }
                throw new ArgumentException("Invalid expansion type of context: '" + value + "' in template " + cell.Name);
            }
            else
            {
                TemplateCell context;
                FormulaContext contextRole = FormulaContext.CellLocationContext;
                if (!cellContext.TryGetValue(value, out context))
                {
                    contextRole = FormulaContext.DataPathContext;
                    if (!dataContext.TryGetValue(value.ToLowerInvariant(), out context))
                    {
                        context = new TemplateCell();
                        if (AddressHelper.TryParseAddress(value, out int contextRow, out int contextColumn))
                        {
                            contextRole = FormulaContext.CellLocationContext;
                            cellContext.Add(value, context);
                            context.Row = contextRow;
                            context.Column = contextColumn;
                        }
                        else
                        {
                            contextRole = FormulaContext.DataPathContext;
                            TemplateBinder.SetDataField(context, value);
                            dataContext.Add(value.ToLowerInvariant(), context);
                        }
                    }
                }
                // A single horizontal context becomes the right parent and only the vertical mode
                // becomes Custom, so the left neighbour and left candidate rules still apply. A
                // vertical context mirrors this, and a non-expanding context leaves the cell
                // unchanged.
                if (context.Direction == Direction2.H)
                {
                    cell.SetRight(context, contextRole);
                    cell.VerticalMode = CustomizeMode.Custom;
                    cell.HorizontalMode = CustomizeMode.None;
                    return;
                }
                if (context.Direction == Direction2.V)
                {
                    cell.SetLeft(context, contextRole);
                    cell.HorizontalMode = CustomizeMode.Custom;
                    cell.VerticalMode = CustomizeMode.None;
                }
                return;
            }
        }

        /// <summary>
        /// V or VERTICAL and H or HORIZONTAL set the direction; any other value sets None.
        /// </summary>
        private static void ApplyExpansion(TemplateCell cell, string value)
        {
            if ("V".Equals(value) || "VERTICAL".Equals(value))
            {
                cell.Direction = Direction2.V;
                return;
            }
            if ("H".Equals(value) || "HORIZONTAL".Equals(value))
            {
                cell.Direction = Direction2.H;
                // Dependents already linked to this cell as their left parent are flipped so the
                // now horizontal cell becomes their right parent. For example, a dependent with
                // left parent this cell (role Default) and no right parent ends with no left
                // parent and this cell as right parent with role Default.
                if (cell.Dependents != null)
                {
                    using (List<TemplateCell>.Enumerator enumerator = cell.Dependents.GetEnumerator())
                    {
                        while (enumerator.MoveNext())
                        {
                            TemplateCell dependent = enumerator.Current;
                            if (dependent.LeftParent == cell)
                            {
                                FormulaContext leftRole = dependent.LeftRole;
                                dependent.SetLeft(dependent.RightParent, dependent.RightRole);
                                dependent.SetRight(cell, leftRole);
                            }
                        }
                        return;
                    }
                }
                return;
            }
            cell.Direction = Direction2.None;
        }

        /// <summary>
        /// The parsed range is stored both as Extent and as ExtentOverride. An empty range, or one
        /// with a negative row or column, throws.
        /// </summary>
        private static void ApplyRange(TemplateCell cell, string value)
        {
            cell.Extent = CellRange4.Parse(value);
            cell.ExtentOverride = cell.Extent;
            if (cell.Extent.IsEmpty || cell.Extent.Row < 0 || cell.Extent.Column < 0)
            {
                throw new ArgumentException("Invalid value of Range property: '" + value + "' in template " + cell.Name);
            }
        }

        /// <summary>
        /// N or NORMAL, R or REPEAT, and L or LIST map directly; any other value selects Merge.
        /// List clears the sort order only when no Sort property came earlier.
        /// </summary>
        private static void ApplyGroup(TemplateCell cell, bool sortSpecified, string value)
        {
            if ("N".Equals(value) || "NORMAL".Equals(value))
            {
                cell.Alignment = DataRegionType.Normal;
                return;
            }
            if ("R".Equals(value) || "REPEAT".Equals(value))
            {
                cell.Alignment = DataRegionType.Repeat;
                return;
            }
            if ("L".Equals(value) || "LIST".Equals(value))
            {
                cell.Alignment = DataRegionType.List;
                if (!sortSpecified)
                {
                    cell.Wrapping = SortOrder3.None;
                    return;
                }
            }
            else
            {
                cell.Alignment = DataRegionType.Merge;
            }
        }

        /// <summary>
        /// ASC or ASCENDING and DESC or DESCENDING set the order; any other value sets None.
        /// </summary>
        private static void ApplySort(TemplateCell cell, string value)
        {
            if ("ASC".Equals(value) || "ASCENDING".Equals(value))
            {
                cell.Wrapping = SortOrder3.Asc;
                return;
            }
            if ("DESC".Equals(value) || "DESCENDING".Equals(value))
            {
                cell.Wrapping = SortOrder3.Desc;
                return;
            }
            cell.Wrapping = SortOrder3.None;
        }

        /// <summary>
        /// Only "TRUE" sets the flag; any other value leaves it as it was.
        /// </summary>
        private static void ApplyPageBreak(TemplateCell cell, string value)
        {
            if ("TRUE".Equals(value))
            {
                cell.IsPagebreak = true;
            }
        }

        /// <summary>
        /// "TRUE" switches the cell to Image kind and clears its sort order; other values change
        /// nothing.
        /// </summary>
        private static void ApplyImage(TemplateCell cell, string value)
        {
            if ("TRUE".Equals(value))
            {
                cell.TemplateKind = ExpressionKind.Image;
                cell.Wrapping = SortOrder3.None;
            }
        }

        /// <summary>
        /// A parsed width is stored in the ViewState's ScrollX with ShowGrid cleared; the ViewState
        /// is created on first use. An unparseable size changes nothing.
        /// </summary>
        private static void ApplyImageWidth(TemplateCell cell, string value)
        {
            double? size = TemplateBinder.ParseSize(value);
            if (size != null)
            {
                if (cell.Borders == null)
                {
                    cell.Borders = new ViewState();
                }
                cell.Borders.ShowGrid = false;
                cell.Borders.ScrollX = size.Value;
            }
        }

        /// <summary>
        /// A parsed height is stored in ScrollY with ShowHeaders cleared, using the same lazily
        /// created ViewState as the width.
        /// </summary>
        private static void ApplyImageHeight(TemplateCell cell, string value)
        {
            double? size = TemplateBinder.ParseSize(value);
            if (size != null)
            {
                if (cell.Borders == null)
                {
                    cell.Borders = new ViewState();
                }
                cell.Borders.ShowHeaders = false;
                cell.Borders.ScrollY = size.Value;
            }
        }

        /// <summary>
        /// "TRUE" sets IsDirty on the shared ViewState; other values change nothing.
        /// </summary>
        private static void ApplyKeepAspect(TemplateCell cell, string value)
        {
            if ("TRUE".Equals(value))
            {
                if (cell.Borders == null)
                {
                    cell.Borders = new ViewState();
                }
                cell.Borders.IsDirty = true;
            }
        }

        /// <summary>
        /// The original-case value goes to the shared form-field parser, and the result replaces
        /// any earlier Layer.
        /// </summary>
        private static void ApplyForm(TemplateCell cell, StringPair property)
        {
            cell.Layer = TemplateBinder.FormParser.ParseFormField(property.Second);
        }

        /// <summary>
        /// OVERWRITE or O selects Overwrite; any other value selects Insert. The BindingState is
        /// created on first use and shared with FillRange.
        /// </summary>
        private static void ApplyFillMode(TemplateCell cell, string value)
        {
            if (cell.Derivation == null)
            {
                cell.Derivation = new BindingState(cell);
            }
            if ("OVERWRITE".Equals(value) || "O".Equals(value))
            {
                cell.Derivation.Mode = PasteMode.Overwrite;
                return;
            }
            cell.Derivation.Mode = PasteMode.Insert;
        }

        /// <summary>
        /// The range is parsed from the original-case value. An empty range, or one with a negative
        /// row or column, throws with the original text in the message.
        /// </summary>
        private static void ApplyFillRange(TemplateCell cell, StringPair property)
        {
            if (cell.Derivation == null)
            {
                cell.Derivation = new BindingState(cell);
            }
            cell.Derivation.Bounds = CellRange4.Parse(property.Second);
            if (cell.Derivation.Bounds.IsEmpty || cell.Derivation.Bounds.Row < 0 || cell.Derivation.Bounds.Column < 0)
            {
                throw new ArgumentException("Invalid value of FillRange property: '" + property.Second + "' in template " + cell.Name);
            }
        }

        /// <summary>
        /// A double-quoted value keeps its inner text as a string, a numeric value becomes a
        /// double, and anything else is stored as written. "\"N/A\"" gives N/A, while "12.5" gives
        /// the number 12.5 under the current culture.
        /// </summary>
        private static void ApplyDefaultValue(TemplateCell cell, StringPair property)
        {
            if (property.Second.StartsWith("\"", StringComparison.Ordinal) && property.Second.EndsWith("\"", StringComparison.Ordinal))
            {
                cell.Payload = property.Second.Substring(1, property.Second.Length - 2);
                return;
            }
            double number;
            if (double.TryParse(property.Second, out number))
            {
                cell.Payload = Convert.ToDouble(property.Second);
                return;
            }
            cell.Payload = property.Second;
        }

        /// <summary>
        /// Splits "key=value,key=value" at commas outside braces. A braced value such as "{x,y}"
        /// keeps its commas, any "=" inside it and the braces themselves, with nesting tracked by
        /// depth. Null or white space returns null. A trailing part with no "=" is dropped, and
        /// with several "=" outside braces the last one separates key and value.
        /// </summary>
        private static List<StringPair> ParseProperties(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return null;
            }
            text = text.Trim();
            List<StringPair> list = new List<StringPair>();
            string key = null;
            string value = null;
            StringBuilder stringBuilder = new StringBuilder();
            bool inBraces = false;
            int depth = 0;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                switch (c)
                {
                    case ',':
                        if (!inBraces)
                        {
                            value = stringBuilder.ToString().Trim();
                            list.Add(new StringPair(key, value));
                            key = null;
                            value = null;
                            stringBuilder.Clear();
                            continue;
                        }
                        break;
                    // An opening brace is accepted only at the start of a value. Text already
                    // collected after "=" makes it throw, and nested braces just raise the depth.
                    case '{':
                        if (inBraces)
                        {
                            depth++;
                        }
                        else
                        {
                            inBraces = true;
                            if (stringBuilder.ToString().Trim().Length > 0)
                            {
                                throw new ArgumentException("Invalid value of template property [" + key + "] in: " + text);
                            }
                            depth = 1;
                        }
                        break;
                    // A closing brace outside any braced value throws, with its position in the
                    // message.
                    case '}':
                        if (!inBraces)
                        {
                            throw new ArgumentException("Unexpected char '}' at " + i.ToString() + " of template property: " + text);
                        }
                        depth--;
                        if (depth == 0)
                        {
                            inBraces = false;
                        }
                        break;
                    default:
                        // Only "=" outside braces ends the key; the builder is cleared so the
                        // value starts fresh.
                        if (c == '=' && !inBraces)
                        {
                            key = stringBuilder.ToString().Trim();
                            stringBuilder.Clear();
                            continue;
                        }
                        break;
                }
                stringBuilder.Append(c);
            }
            // A final part that set a key is added here, because no comma follows it.
            if (key != null)
            {
                value = stringBuilder.ToString().Trim();
                list.Add(new StringPair(key, value));
            }
            return list;
        }

		/// <summary>
		/// Values arrive upper-cased, so the suffixes are "PX" and "PT", and each needs at least
		/// one character before it. A PX number goes through FormulaUtil.PointsToPixels with -1; a
		/// PT number is used as is, so "20PT" gives 20. Text after the suffix is ignored, and a
		/// value with neither suffix or an unparseable number gives null.
		/// </summary>
		private static double? ParseSize(string text)
        {
            double? result = null;
            int pixelIndex = text.IndexOf("PX", StringComparison.Ordinal);
            if (pixelIndex > 0)
            {
                if (double.TryParse(text.Substring(0, pixelIndex), NumberStyles.Float, InvariantFormats.NumberFormat, out double pixels))
                {
                    result = FormulaUtil.PointsToPixels(pixels, -1);
                }
                return result;
            }
            int pointIndex = text.IndexOf("PT", StringComparison.Ordinal);
            if (pointIndex > 0 && double.TryParse(text.Substring(0, pointIndex), NumberStyles.Float, InvariantFormats.NumberFormat, out double points))
            {
                result = points;
            }
            return result;
        }

        /// <summary>
        /// Returns the span strictly between the first "{{" and the last "}}". For "a{{b}}c" the
        /// opening is 1 and the closing 4, so the start is 3 and the length 1, which covers "b".
        /// Because the two markers use different characters, a closing at or after the opening lies
        /// at least two characters later, so the length is never negative.
        /// </summary>
        public static FunctionCallSpan CreateSpan(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }
            int open = text.IndexOf("{{", StringComparison.Ordinal);
            if (open < 0)
            {
                return null;
            }
            int close = text.LastIndexOf("}}", StringComparison.Ordinal);
            if (close < open)
            {
                return null;
            }
            int start = open + 2;
            int length = close - start;
            return new FunctionCallSpan(text, start, length);
        }
    }
}
