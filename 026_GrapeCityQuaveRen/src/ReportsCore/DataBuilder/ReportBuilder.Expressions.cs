/*
 * Collects the expression properties of report items into flat sequences, with a per-type dispatch
 * adding type-specific properties to the style, action and visibility expressions. The public
 * ExpressionInfo overload filters a single expression by whether it has data-time references and
 * expands delayed-content and theme expressions into their children. A second group of extension
 * methods copies tablix structure for a column total. CloneSubTree rebuilds a member hierarchy
 * under a new parent and records its first and last leaf members. CloneBodyForColumnTotal copies a
 * range of body columns, cells and widths directly after that range.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using System.Collections.Generic;
using System.Linq;
using static GrapeCity.QuaveRen.PageReportModel.RomUtils;

namespace GrapeCity.QuaveRen.ReportsCore.DataBuilder
{
    public static partial class ReportBuilder
    {
        /// <summary>
        /// Builds a lazy sequence for one item, and a null item yields an empty one. The common
        /// part is not null-filtered here, while type-specific parts built with the Concat helper
        /// drop null sets and null expressions.
        /// </summary>
        private static IEnumerable<ExpressionInfo> Exprs(ReportItem item)
        {
            if (item == null)
                return Enumerable.Empty<ExpressionInfo>();

            var common = Exprs(item.Style)
                .Concat(Exprs(item.Action))
                .Concat(new[] { item.ToolTip, item.Label, item.Bookmark });

            // Item types that no When branch handles fall through to Otherwise and contribute an
            // empty sequence.
            var specific = item.Match<ReportItem, IEnumerable<ExpressionInfo>>()
                .When<TextBox>(t =>
                    Concat(t.GetAllLocalizedValues(nameof(TextBox.Value), ExpressionInfo.FromString),
                        Exprs(t.Value),
                        t.ToggleImage.MapOrDefault(i => new[] { i.InitialState }),
                        t.UserSort.MapOrDefault(s => new[] { s.SortExpression })))
                .When<Container>(t =>
                    Concat(Exprs(t),
                        new[] { t.PageName }))
                .When<ShapeBase>(Exprs)
                .When<PageReportModel.Chart>(t =>
                    Exprs(t.ChartCustomPaletteColors))
                .When<TableOfContents>(t =>
                    Exprs(t.Levels))
                .When<CheckBox>(t =>
                    new[] { t.Text, t.Checked })
                .When<Image>(t =>
                    Concat(t.GetAllLocalizedValues(nameof(Image.Value), ExpressionInfo.FromString),
                        t.GetAllLocalizedValues(nameof(Image.MIMEType), ExpressionInfo.FromString),
                        new[] { t.Value, t.MIMEType, t.VerticalAlignment, t.HorizontalAlignment }))
                .When<Subreport>(t =>
                    Concat(t.Parameters.SelectMany(p => new[] { p.Value, p.Omit }, (p, e)=>e),
                    new[] { t.NoRows, t.PageName }))
                .Otherwise(t=>Enumerable.Empty<ExpressionInfo>()).Result;

            // The order differs by type. A Subreport puts its own expressions before the common
            // ones, a List gets no Visibility expression, and every other item yields common, then
            // specific, then Hidden.
            if (item is Subreport)
                return specific.Concat(common).Concat(Exprs(item.Visibility));
            if (!(item is List))
                return common.Concat(specific).Concat(Exprs(item.Visibility));
            return common.Concat(specific);
        }

        /// <summary>
        /// An expression without data-time references yields nothing. Delayed-content and theme
        /// expressions are replaced by their children, each run through these same tests
        /// recursively, so a wrapper contributes only the descendants that pass.
        /// </summary>
        public static IEnumerable<ExpressionInfo> Exprs(ExpressionInfo expr) => expr switch
        {
            var _ when !expr.HasDataTimeRefs() => Enumerable.Empty<ExpressionInfo>(),
            var _ when expr.IsDelayedContentExpression() || expr.IsThemeExpression() => expr.Children().SelectMany(Exprs),
            _ => new[] { expr }
        };

        /// <summary>
        /// Runs eagerly, appending each level's style expressions in level order.
        /// </summary>
        private static IEnumerable<ExpressionInfo> Exprs(IEnumerable<TableOfContentsLevel> levels)
        {
            var result = new List<ExpressionInfo>();
            foreach (var level in levels)
                result.AddRange(Exprs(level.Style));
            return result;
        }

        /// <summary>
        /// Yields the shape's style expressions first. The cast to ReportItem allows the Image
        /// pattern test, so a shape that is also an Image adds its localized Value and MIMEType
        /// entries, then its plain image properties.
        /// </summary>
        private static IEnumerable<ExpressionInfo> Exprs(ShapeBase shape)
        {
            foreach (var expr in Exprs(shape.Style))
                yield return expr;
            if ((ReportItem)shape is PageReportModel.Image image)
            {
                foreach (var e in image
                    .GetAllLocalizedValues(nameof(image.Value), ExpressionInfo.FromString)
                    .Concat(image.GetAllLocalizedValues(nameof(image.MIMEType), ExpressionInfo.FromString)))
                    yield return e;

                yield return image.Value;
                yield return image.MIMEType;
                yield return image.VerticalAlignment;
                yield return image.HorizontalAlignment;
            }
        }

        private static IEnumerable<ExpressionInfo> Exprs(Visibility v)
        {
            // Only the Hidden expression is taken, and a null Visibility yields nothing.
            return v != null ? new[] { v.Hidden } : Enumerable.Empty<ExpressionInfo>();
        }

        private static IEnumerable<ExpressionInfo> Exprs(Action action)
        {
            if (action == null)
                return Enumerable.Empty<ExpressionInfo>();

            // Hyperlink and BookmarkLink come first and are not null-filtered, followed by any
            // drillthrough expressions.
            return new[] { action.Hyperlink, action.BookmarkLink }.Concat(Exprs(action.Drillthrough));
        }

        private static IEnumerable<ExpressionInfo> Exprs(Drillthrough d)
        {
            // A drillthrough counts only when it names a report. Each parameter adds Value then
            // Omit, and the report name comes last. For example, two parameters give P1.Value,
            // P1.Omit, P2.Value, P2.Omit, ReportName.
            return d != null && !d.ReportName.IsNullOrEmpty()
                ? d.Parameters.SelectMany(p => new[] { p.Value, p.Omit }, (p, e) => e).Concat(new[] { d.ReportName })
                : Enumerable.Empty<ExpressionInfo>();
        }

        /// <summary>
        /// Returns a fixed list in the order written. BorderStyle, BorderColor, BorderWidth and
        /// BackgroundImage are dereferenced directly, so they must be non-null whenever style is.
        /// </summary>
        private static IEnumerable<ExpressionInfo> Exprs(Style style)
        {
            if (style == null)
                return Enumerable.Empty<ExpressionInfo>();

            return new[]{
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
        /// A null input returns default(TR) without calling map. For sequence results that default
        /// is null, which the Concat helper then skips.
        /// </summary>
        private static TR MapOrDefault<TI, TR>(this TI t, System.Func<TI, TR> map) where TI : class
        {
            return t != null ? map(t) : default(TR);
        }

        /// <summary>
        /// Deferred query that flattens the given sets in order, skipping null sets and null
        /// elements inside them.
        /// </summary>
        private static IEnumerable<T> Concat<T>(params IEnumerable<T>[] sets) where T : class
        {
            return from s in sets
                   where s != null
                   from e in s
                   where e != null
                   select e;
        }

        /// <summary>
        /// Copies member under parent and recurses with level + 1. Children of a grouped member are
        /// flagged as extra totals. Original leaf members, not clones, are recorded in bounds: the
        /// first leaf sets Start and each later leaf overwrites End. This requires Start to be null
        /// on the first call, and End stays unset if only one leaf exists.
        /// </summary>
        private static void CloneSubTree(this TablixMember member, TablixMember parent, Range<TablixMember> bounds, int level, bool isExtraTotal)
        {
            TablixMember clone = null;
            if (member.TablixHeader != null)
            {
                clone = new TablixMember { IsExtraTotal = isExtraTotal };
                // Below the top level, a grouped member with a header becomes a headerless
                // placeholder that keeps only the header size as ExtraTotalSize.
                if (level != 0 && member.Grouping != null)
                {
                    clone.ExtraTotalSize = member.TablixHeader.Size;
                }
                else
                {
                    var contents = member.TablixHeader.CellContents;
                    clone.TablixHeader = new TablixHeader
                    {
                        Size = member.TablixHeader.Size,
                        CellContents = member.Grouping == null ? contents : CreateEmptyCellContents(contents)
                    };
                }
            }
            else if (member.Grouping == null)
            {
                clone = new TablixMember { IsExtraTotal = isExtraTotal };
            }
            else if (isExtraTotal)
            {
                clone = new TablixMember { IsExtraTotal = true, IsZeroSpan = true };
            }

            if (clone != null)
                parent.TablixMembers.Add(clone);

            foreach (var child in member.TablixMembers)
                CloneSubTree(child, clone ?? parent, bounds, level + 1, child.Grouping != null);

            if (!member.TablixMembers.Any())
            {
                if (bounds.Start == null)
                    bounds.Start = member;
                else
                    bounds.End = member;
            }
        }

        /// <summary>
        /// Keeps the template's spans and Style but replaces its item with a new TextBox, so the
        /// cell shows no value.
        /// </summary>
        private static CellContents CreateEmptyCellContents(CellContents template)
        {
            return new CellContents
            {
                ColSpan = template.ColSpan,
                RowSpan = template.RowSpan,
                ReportItem = new TextBox { Style = template.ReportItem.Style }
            };
        }

        /// <summary>
        /// Rows are processed before the column definitions, and each row gets its own copies of
        /// the cells in the range.
        /// </summary>
        private static void CloneBodyForColumnTotal(this TablixBody body, Range<int> bounds, Report report)
        {
            foreach (var row in body.TablixRows)
                CloneRowCells(row, bounds, report);

            // New columns go right after the range, so indices Start..End never shift while they
            // are read. For example, with bounds 1..2, column 1's width is inserted at 3 and
            // column 2's at 4.
            var insertAt = bounds.End + 1;
            for (var i = bounds.Start; i <= bounds.End; i++)
            {
                body.TablixColumns.Insert(insertAt, new TablixColumn { Width = body.TablixColumns[i].Width });
                insertAt++;
            }
        }

        private static void CloneRowCells(this TablixRow row, Range<int> bounds, Report report)
        {
            var cells = new List<TablixCell>();
            var column = 0;
            var insertAt = 0;
            // Tracks the logical column by summing ColSpan and collects cells whose start column
            // lies in the bounds. It stops at the first cell starting past End or at the end of
            // the row, and insertAt keeps that index. For example, spans 1,2,1 with bounds 1..2
            // collect the cell at index 1 and stop at index 2, so its copy is inserted at 2.
            for (var index = 0; index <= row.TablixCells.Count; index++)
            {
                insertAt = index;
                if (index == row.TablixCells.Count || column > bounds.End)
                    break;

                var cell = row.TablixCells[index];
                if (column >= bounds.Start && column <= bounds.End)
                    cells.Add(cell);
                column += cell.CellContents.ColSpan;
            }

            // Copies are inserted in their original order, each after the previous one.
            foreach (var cell in cells)
            {
                row.TablixCells.Insert(insertAt, new TablixCell { CellContents = MakeFakeCellContents(cell.CellContents, report) });
                insertAt++;
            }
        }

        /// <summary>
        /// The item is cloned via ReportComponentCloner and its Label cleared. When the clone is
        /// null or not a ReportItem, an empty TextBox is used instead. Spans are copied from the
        /// source.
        /// </summary>
        private static CellContents MakeFakeCellContents(CellContents cellContents, Report report)
        {
            var item = ReportComponentCloner.Clone(cellContents.ReportItem, report) as ReportItem;
            if (item != null)
                item.Label = string.Empty;
            else
                item = new TextBox();

            return new CellContents
            {
                ColSpan = cellContents.ColSpan,
                RowSpan = cellContents.RowSpan,
                ReportItem = item
            };
        }
    }
}
