/*
 * Collects, from report items, styles, actions and drillthroughs, the expressions that refer to
 * data, time or parameters, and builds extra toggle-total members for tablixes. The expression
 * collectors funnel into Exprs(ExpressionInfo), which keeps only referencing expressions, and
 * Concat drops null sets and null elements along the way. For totals, AddToggleTotal copies a
 * member subtree with CloneSubTree and inserts the copies beside the original. It returns the leaf
 * index range as a Range<int>, the same type CloneBodyForColumnTotal and CloneBodyForRowTotal take
 * to duplicate body columns or rows.
 */
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Rdl.Tools;
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Core.Rendering.Interactivity;
using Action = GrapeCity.QuaveRen.PageReportModel.Action;

namespace GrapeCity.QuaveRen.ReportsCore.DataBuilder
{
    public static partial class ReportBuilder
    {
        /// <summary>
        /// Picks the expression-bearing properties of each report item type by pattern match; any
        /// type not listed yields an empty sequence.
        /// </summary>
        private static IEnumerable<ExpressionInfo> ItemExprs(ReportItem item)
        {
            switch (item)
            {
                case TextBox textBox:
                    // Localized Value variants come first, then Value; MapOrDefault turns a
                    // missing ToggleImage or UserSort into a null array, which Concat skips.
                    return Concat(RomUtils.GetAllLocalizedValues<ExpressionInfo>(textBox, "Value", ExpressionInfo.FromString),
                        Exprs(textBox.Value),
                        textBox.ToggleImage.MapOrDefault(tbi => new[] { tbi.InitialState }),
                        textBox.UserSort.MapOrDefault(s => new[] { s.SortExpression }));
                // Container is matched ahead of ShapeBase so its PageName is added; the cast
                // selects the ShapeBase overload of Exprs.
                case Container container:
                    return Concat(Exprs((ShapeBase)container), new[] { container.PageName });
                case ShapeBase shape:
                    return Exprs(shape);
                case Chart chart:
                    return Exprs(chart.ChartCustomPaletteColors);
                case TableOfContents tableOfContents:
                    return Exprs(tableOfContents.Levels);
                case CheckBox checkBox:
                    // Returned as-is, so either entry can be null here, since this path does not
                    // go through Concat.
                    return new[] { checkBox.Text, checkBox.Checked };
                case Image image:
                    // Localized Value and MIMEType variants precede the plain properties; null
                    // entries are removed by Concat.
                    return Concat(RomUtils.GetAllLocalizedValues<ExpressionInfo>(image, "Value", ExpressionInfo.FromString),
                        RomUtils.GetAllLocalizedValues<ExpressionInfo>(image, "MIMEType", ExpressionInfo.FromString),
                        new[]
                            {
                                image.Value,
                                image.MIMEType,
                                image.VerticalAlignment,
                                image.HorizontalAlignment
                            });
                case Subreport subreport:
                    // Each subreport parameter contributes its Value and then its Omit expression,
                    // in parameter order, followed by NoRows and PageName.
                    return Concat(subreport.Parameters.SelectMany(p => new[] {p.Value, p.Omit}, (p, e) => e),
                        new[] {subreport.NoRows, subreport.PageName});
            }
            return Enumerable.Empty<ExpressionInfo>();
        }

        /// <summary>
        /// Returns nothing unless the expression refers to data/time or parameters; delayed-content
        /// and theme expressions are replaced by the referencing expressions found recursively
        /// among their children, otherwise the expression itself is returned.
        /// </summary>
        public static IEnumerable<ExpressionInfo> Exprs(ExpressionInfo expr)
        {
            if (!expr.HasDataTimeRefs() && !expr.HasParamsRefs())
                return Enumerable.Empty<ExpressionInfo>();
            if (expr.IsDelayedContentExpression() || expr.IsThemeExpression())
                return expr.Children().SelectMany(Exprs);
            return new[] { expr };
        }

        /// <summary>
        /// Gathers style expressions from every level in order; a level with a null Style adds
        /// nothing because Exprs(Style) returns empty for null.
        /// </summary>
        private static IEnumerable<ExpressionInfo> Exprs(IEnumerable<TableOfContentsLevel> levels)
        {
            var exprInfos = new List<ExpressionInfo>();
            foreach (var level in levels)
                exprInfos.AddRange(Exprs(level.Style));
            return exprInfos;
        }

        /// <summary>
        /// Lazily yields Tag plus the same style properties Exprs(Style) lists; IfNotNull is
        /// applied to each style property, and none of these yields are filtered for null here.
        /// </summary>
        private static IEnumerable<ExpressionInfo> Exprs(ShapeBase shape)
        {
            yield return shape.Tag;
            yield return shape.Style.IfNotNull(s => s.BackgroundColor);
            yield return shape.Style.IfNotNull(s => s.BackgroundGradientType);
            yield return shape.Style.IfNotNull(s => s.BackgroundGradientEndColor);
            yield return shape.Style.IfNotNull(s => s.FontStyle);
            yield return shape.Style.IfNotNull(s => s.FontFamily);
            yield return shape.Style.IfNotNull(s => s.FontSize);
            yield return shape.Style.IfNotNull(s => s.FontWeight);
            yield return shape.Style.IfNotNull(s => s.Format);
            yield return shape.Style.IfNotNull(s => s.TextDecoration);
            yield return shape.Style.IfNotNull(s => s.TextAlign);
            yield return shape.Style.IfNotNull(s => s.VerticalAlign);
            yield return shape.Style.IfNotNull(s => s.Color);
            yield return shape.Style.IfNotNull(s => s.PaddingLeft);
            yield return shape.Style.IfNotNull(s => s.PaddingRight);
            yield return shape.Style.IfNotNull(s => s.PaddingTop);
            yield return shape.Style.IfNotNull(s => s.PaddingBottom);
            yield return shape.Style.IfNotNull(s => s.LineHeight);
            yield return shape.Style.IfNotNull(s => s.Direction);
            yield return shape.Style.IfNotNull(s => s.WrapMode);
            yield return shape.Style.IfNotNull(s => s.WritingMode);
            yield return shape.Style.IfNotNull(s => s.Language);
            yield return shape.Style.IfNotNull(s => s.UnicodeBiDi);
            yield return shape.Style.IfNotNull(s => s.Calendar);
            yield return shape.Style.IfNotNull(s => s.NumeralLanguage);
            yield return shape.Style.IfNotNull(s => s.NumeralVariant);
            yield return shape.Style.IfNotNull(s => s.BorderStyle.Default);
            yield return shape.Style.IfNotNull(s => s.BorderStyle.Left);
            yield return shape.Style.IfNotNull(s => s.BorderStyle.Right);
            yield return shape.Style.IfNotNull(s => s.BorderStyle.Top);
            yield return shape.Style.IfNotNull(s => s.BorderStyle.Bottom);
            yield return shape.Style.IfNotNull(s => s.BorderColor.Default);
            yield return shape.Style.IfNotNull(s => s.BorderColor.Left);
            yield return shape.Style.IfNotNull(s => s.BorderColor.Right);
            yield return shape.Style.IfNotNull(s => s.BorderColor.Top);
            yield return shape.Style.IfNotNull(s => s.BorderColor.Bottom);
            yield return shape.Style.IfNotNull(s => s.BorderWidth.Default);
            yield return shape.Style.IfNotNull(s => s.BorderWidth.Left);
            yield return shape.Style.IfNotNull(s => s.BorderWidth.Right);
            yield return shape.Style.IfNotNull(s => s.BorderWidth.Top);
            yield return shape.Style.IfNotNull(s => s.BorderWidth.Bottom);
            yield return shape.Style.IfNotNull(s => s.BackgroundImage.Value);
            yield return shape.Style.IfNotNull(s => s.BackgroundImage.MIMEType);
            yield return shape.Style.IfNotNull(s => s.BackgroundImage.BackgroundRepeat);
            yield return shape.Style.IfNotNull(s => s.TextJustify);
            yield return shape.Style.IfNotNull(s => s.LineSpacing);
            yield return shape.Style.IfNotNull(s => s.CharacterSpacing);
            yield return shape.Style.IfNotNull(s => s.HeadingLevel);
            yield return shape.Style.IfNotNull(s => s.ShrinkToFit);
            yield return shape.Style.IfNotNull(s => s.MinCondenseRate);
            yield return shape.Style.IfNotNull(s => s.Angle);
            yield return shape.Style.IfNotNull(s => s.NumberingStyle);
            yield return shape.Style.IfNotNull(s => s.MaxLevel);
            yield return shape.Style.IfNotNull(s => s.LabelExpression);
            yield return shape.Style.IfNotNull(s => s.LeadingChar);
            yield return shape.Style.IfNotNull(s => s.TextIndent);
            yield return shape.Style.IfNotNull(s => s.BackgroundHatchType);
            yield return shape.Style.IfNotNull(s => s.ShadowOffset);
            yield return shape.Style.IfNotNull(s => s.StyleName);
        }

        /// <summary>
        /// A null visibility yields nothing; otherwise only the Hidden expression is reported.
        /// </summary>
        private static IEnumerable<ExpressionInfo> Exprs(Visibility v)
        {
            if (v == null)
                return Enumerable.Empty<ExpressionInfo>();
            return new[] { v.Hidden };
        }

        /// <summary>
        /// Hyperlink and BookmarkLink are listed first, then any drillthrough expressions; a null
        /// action yields nothing.
        /// </summary>
        private static IEnumerable<ExpressionInfo> Exprs(Action action)
        {
            if (action == null)
                return Enumerable.Empty<ExpressionInfo>();
            return new[] { action.Hyperlink, action.BookmarkLink }
                .Concat(Exprs(action.Drillthrough));
        }

        /// <summary>
        /// A drillthrough with no report name contributes nothing, not even its parameters;
        /// otherwise each parameter gives Value then Omit, and ReportName comes last.
        /// </summary>
        private static IEnumerable<ExpressionInfo> Exprs(Drillthrough d)
        {
            switch (d)
            {
                case null:
                    return Enumerable.Empty<ExpressionInfo>();
                default:
                    if (d.ReportName.IsNullOrEmpty())
                        return Enumerable.Empty<ExpressionInfo>();
                    return d.Parameters.SelectMany(p => new[] { p.Value, p.Omit }, (p, e) => e)
                        .Concat(new[] { d.ReportName });
            }
        }


        /// <summary>
        /// A null style yields nothing; otherwise the full fixed list of style properties is
        /// returned, nulls included, for callers to filter.
        /// </summary>
        private static IEnumerable<ExpressionInfo> Exprs(Style style)
        {
            if (style == null)
                return Enumerable.Empty<ExpressionInfo>();

            return new[]
            {
                style.BackgroundColor,
                style.BackgroundGradientType,
                style.BackgroundGradientEndColor,
                style.FontStyle,
                style.FontFamily,
                style.FontSize,
                style.FontWeight,
                style.Format,
                style.TextDecoration,
                style.TextAlign,
                style.VerticalAlign,
                style.Color,
                style.PaddingLeft,
                style.PaddingRight,
                style.PaddingTop,
                style.PaddingBottom,
                style.LineHeight,
                style.Direction,
                style.WrapMode,
                style.WritingMode,
                style.Language,
                style.UnicodeBiDi,
                style.Calendar,
                style.NumeralLanguage,
                style.NumeralVariant,
                style.BorderStyle.Default,
                style.BorderStyle.Left,
                style.BorderStyle.Right,
                style.BorderStyle.Top,
                style.BorderStyle.Bottom,
                style.BorderColor.Default,
                style.BorderColor.Left,
                style.BorderColor.Right,
                style.BorderColor.Top,
                style.BorderColor.Bottom,
                style.BorderWidth.Default,
                style.BorderWidth.Left,
                style.BorderWidth.Right,
                style.BorderWidth.Top,
                style.BorderWidth.Bottom,
                style.BackgroundImage.Value,
                style.BackgroundImage.MIMEType,
                style.BackgroundImage.BackgroundRepeat,
                style.TextJustify,
                style.LineSpacing,
                style.CharacterSpacing,
                style.HeadingLevel,
                style.ShrinkToFit,
                style.MinCondenseRate,
                style.Angle,
                style.NumberingStyle,
                style.MaxLevel,
                style.LabelExpression,
                style.LeadingChar,
                style.TextIndent,
                style.BackgroundHatchType,
                style.ShadowOffset,
                style.StyleName
            };
        }

        /// <summary>
        /// Maps a possibly null reference; for null it returns default(TR), e.g. null for an array
        /// result, which Concat then ignores.
        /// </summary>
        private static TR MapOrDefault<TI, TR>(this TI t, Func<TI, TR> map) where TI : class
        {
            return t == null ? default(TR) : map(t);
        }

        /// <summary>
        /// Flattens the sets in order, skipping null sets and null elements: Concat(null, [a,
        /// null], [b]) gives [a, b].
        /// </summary>
        private static IEnumerable<T> Concat<T>(params IEnumerable<T>[] sets) where T : class
            => sets.Where(s => s != null).SelectMany(s => s, (s, e) => new { Set = s, Element = e })
                .Where(a => a.Element != null).Select(a => a.Element);


        /// <summary>
        /// Recursively copies the member tree under parent for a total; level counts depth from the
        /// first call and isExtraTotal marks grouped branches.
        /// </summary>
        private static void CloneSubTree(this TablixMember member, TablixMember parent, Range<TablixMember> bounds,
            int level, bool isExtraTotal)
        {
            TablixMember clone = null;
            if (member.TablixHeader != null)
            {
                // With a header, a clone is always created; a grouped member below the first level
                // gets only ExtraTotalSize instead of a header.
                clone = new TablixMember
                {
                    IsExtraTotal = isExtraTotal
                };
                if (level != 0 && member.Grouping != null)
                {
                    clone.ExtraTotalSize = member.TablixHeader.Size;
                }
                else
                {
                    var contents = member.TablixHeader.CellContents;
                    // An ungrouped member shares its original cell contents; a grouped one gets an
                    // empty text box of the same span and style.
                    clone.TablixHeader = new TablixHeader
                    {
                        Size = member.TablixHeader.Size,
                        CellContents = member.Grouping == null
                            ? contents
                            : CreateEmptyCellContents(contents)
                    };
                }
            }
            else
            {
                // Without a header: ungrouped gives a plain member, grouped extra total gives a
                // zero-span member, and grouped otherwise gives no clone.
                clone = member.Grouping == null
                    ? new TablixMember
                    {
                        IsExtraTotal = isExtraTotal
                    } : isExtraTotal ? new TablixMember
                    {
                        IsExtraTotal = true,
                        IsZeroSpan = true
                    } : null;
            }

            // When no clone is made, the children attach directly to parent, so the copied tree
            // collapses that grouped level.
            if (clone != null)
                parent.TablixMembers.Add(clone);
            foreach (var c in member.TablixMembers)
                CloneSubTree(c, clone ?? parent, bounds, level + 1, c.Grouping != null);

            // Records original leaf members: the first leaf sets Start and every later leaf
            // overwrites End, so End stays null when the subtree has one leaf.
            if (!member.TablixMembers.Any())
            {
                if (bounds.Start != null)
                    bounds.End = member;
                else
                    bounds.Start = member;
            }
        }

        /// <summary>
        /// Keeps the spans so the layout still lines up; the new text box takes the template item's
        /// Style reference and has no value of its own.
        /// </summary>
        private static CellContents CreateEmptyCellContents(CellContents template)
        {
            return new CellContents
            {
                ColSpan = template.ColSpan,
                RowSpan = template.RowSpan,
                ReportItem = new TextBox
                {
                    Style = template.ReportItem.Style
                }
            };
        }

        /// <summary>
        /// Cells for columns Start..End are cloned in every row first, then matching column
        /// definitions are added after End.
        /// </summary>
        private static void CloneBodyForColumnTotal(this TablixBody body, Range<int> bounds, Report report)
        {
            foreach (var row in body.TablixRows)
            {
                row.CloneRowCells(bounds, report);
            }

            // New columns go after End, so indices Start..End still point at the source columns
            // while their widths are read: bounds 1..2 inserts copies of columns 1 and 2 at 3 and
            // 4.
            var insertIndex = bounds.End + 1;
            for (var column = bounds.Start; column <= bounds.End; column++)
            {
                body.TablixColumns.Insert(insertIndex, new TablixColumn
                {
                    Width = body.TablixColumns[column].Width
                });
                insertIndex++;
            }
        }

        /// <summary>
        /// Walks the cells, advancing the column position by each cell's ColSpan, and collects
        /// cells whose starting column lies in bounds.
        /// </summary>
        private static void CloneRowCells(this TablixRow row, Range<int> bounds, Report report)
        {
            var cellsToClone = new List<TablixCell>();
            var insertCellIdx = 0;
            // The loop ends when cells run out or the position passes End: spans [1,2,1] with
            // bounds 1..2 collect cell 1, stop at column 3, and insert after it at index 2.
            for (int colIdx = 0, cellIdx = 0; cellIdx != row.TablixCells.Count && colIdx <= bounds.End; cellIdx++)
            {
                var cell = row.TablixCells[cellIdx];
                if (colIdx >= bounds.Start && colIdx <= bounds.End)
                    cellsToClone.Add(cell);
                colIdx += cell.CellContents.ColSpan;
                insertCellIdx = cellIdx + 1;
            }

            foreach (var cellToClone in cellsToClone)
            {
                // Clones are inserted consecutively after the last visited cell, keeping their
                // original order.
                row.TablixCells.Insert(insertCellIdx, new TablixCell
                {
                    CellContents = MakeFakeCellContents(cellToClone.CellContents, report)
                });
                insertCellIdx++;
            }
        }

        /// <summary>
        /// Clones the cell's report item into the report and clears its Label; if the clone is not
        /// a ReportItem, an empty TextBox is used instead.
        /// </summary>
        private static CellContents MakeFakeCellContents(CellContents cellContents, Report report)
        {
            var reportItem = ReportComponentCloner.Clone(cellContents.ReportItem, report) as ReportItem;
            if (reportItem != null)
                reportItem.Label = (ExpressionInfo)string.Empty;
            else
                reportItem = new TextBox();
            return new CellContents
            {
                ColSpan = cellContents.ColSpan,
                RowSpan = cellContents.RowSpan,
                ReportItem = reportItem
            };
        }

        /// <summary>
        /// Inserts copies of rows Start..End after End, keeping each row's height and order.
        /// </summary>
        private static void CloneBodyForRowTotal(this TablixBody body, Range<int> bounds)
        {
            var insertIndex = bounds.End + 1;
            for (var curRow = bounds.Start; curRow <= bounds.End; curRow++)
            {
                var srcRow = body.TablixRows[curRow];
                var newRow = new TablixRow
                {
                    Height = srcRow.Height
                };
                newRow.TablixCells.AddRange(
                    srcRow.TablixCells.Select(cell => new TablixCell { CellContents = cell.CellContents }));
                body.TablixRows.Insert(insertIndex, newRow);
                insertIndex++;
            }
        }

        /// <summary>
        /// Flattens the hierarchy depth-first, each member before its descendants, so a member's
        /// position is its index in this sequence.
        /// </summary>
        private static IEnumerable<TablixMember> IndexMembers(this TablixHierarchy hierarchy)
                    => hierarchy.TablixMembers.SelectMany(IndexMember);

        /// <summary>
        /// Pre-order recursion: the member first, then each child's subtree in child order.
        /// </summary>
        private static IEnumerable<TablixMember> IndexMember(this TablixMember member)
        {
            yield return member;
            foreach (var childMember in member.TablixMembers.SelectMany(IndexMember))
                yield return childMember;
        }

        /// <summary>
        /// Builds a toggle total for member: the copy is hidden whenever the original is shown and
        /// vice versa, switched by the same toggle item.
        /// </summary>
        private static Range<int> AddToggleTotal(
                    this TablixMember member,
                    IList<TablixMember> parentMembers,
                    IList<TablixMember> indexedMembers, int level
        )
        {
            var memberRange = new Range<TablixMember>();
            // Temporary root; with isExtraTotal true the top-level call always creates a clone, so
            // this root ends up with exactly one child.
            var clone = new TablixMember();
            CloneSubTree(member, clone, memberRange, level, true);
            var at = parentMembers.IndexOf(member) + 1;
            foreach (var tablixMember in clone.TablixMembers)
            {
                // Requires member.Visibility to be non-null; Hidden is negated and ToggleItem
                // copied, so one toggle flips both.
                tablixMember.Visibility = new Visibility
                {
                    Hidden = member.Visibility.Hidden.Not(),
                    ToggleItem = member.Visibility.ToggleItem
                };
                // Inserted directly after the original member in its sibling list.
                parentMembers.Insert(at, tablixMember);
                at++;
            }

            // A single-leaf subtree sets only Start, so End is copied from it to make a
            // one-element range.
            if (memberRange.End == null)
                memberRange.End = memberRange.Start;

            // Converts the leaf members to positions in indexedMembers; IndexOf gives -1 for a
            // member not in that list.
            return new Range<int>
            {
                Start = indexedMembers.IndexOf(memberRange.Start),
                End = indexedMembers.IndexOf(memberRange.End)
            };
        }
    }
}
