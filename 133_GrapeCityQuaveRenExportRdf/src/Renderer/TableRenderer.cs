/*
 * Renders a table item. RenderContents fills the background, draws any background image and,
 * unless Excel borders are requested, draws the border. RenderChildren walks the grid's cells row
 * by row and renders each cell's content with a renderer chosen for that report item and the
 * context's target. When the grid resolves spans by ignoring hidden cells, each position covered
 * by a rendered cell's span is recorded, so later cells at those positions are not rendered.
 */
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Export.Rdf.Tools;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components;
using System;
using System.Collections.Generic;
using System.Drawing;
using IReportItem = GrapeCity.QuaveRen.Extensibility.Rendering.Components.IReportItem;

namespace GrapeCity.QuaveRen.Export.Rdf.Renderer
{
    internal sealed class TableRenderer : ReportItemRenderer
    {
        public override ControlType GetControlType()
        {
            return ControlType.Table;
        }

        public override void RenderContents(RdfRenderContext context, ILayoutArea area, Page page, RectangleF bounds)
        {
            var backColor = Utils.GetColor(area.GetStyle().BackgroundColor);
            if (context.BackColor != backColor)
            {
                context.BackColor = backColor;
                page.BackColor = backColor;
            }

            // The fill is drawn only for a visible color and a nonzero height.
            if (backColor != Color.Transparent && backColor != Color.Empty && bounds.Height != 0)
                page.FillRect(bounds);

            RenderBackgroundImage(area, page, bounds, context.RenderersFactory.GetRenderer<IImageRenderer>(area.ReportItem));

            if (!context.ExcelBorders)
                RenderBorder(context, area, page, bounds);
        }

        public override void RenderChildren(RdfRenderContext context, ILayoutArea area, Page page, RectangleF bounds)
        {
            var grid = area as IGrid;
            if (grid == null)
                return;

            // The grid must also implement ISpanCellMethodResolver; otherwise a
            // NullReferenceException is thrown.
            var spanResolver = grid as ISpanCellMethodResolver ?? throw new NullReferenceException(nameof(spanResolver));
            var spanResolveTarget = spanResolver.SpanResolveMethod == SpanCellResolveMethod.IgnoreHiddenCell;

            // Holds positions covered by earlier spans. Remove both tests membership and clears
            // the entry, so each recorded position suppresses one cell.
            var skipped = new HashSet<CellCoordinate>();

            for (var row = 0; row < grid.Rows; row++)
            {
                for (var column = 0; column < grid.Columns; column++)
                {
                    var cell = grid.GetCellAt(row, column);
                    if (cell == null)
                        continue;

                    // For example, a cell at (0,0) with RowSpan 2 and ColumnSpan 2 records (0,0),
                    // (0,1), (1,0) and (1,1). The cells at the last three positions are then
                    // skipped. Null cells are skipped before this check, so their positions stay
                    // in the set.
                    if (skipped.Remove(new CellCoordinate(row, column)))
                    {
                        // skip this cell -- it's been skipped
                        continue;
                    }

                    // With any other resolve method, no span tracking happens and every non-null
                    // cell renders.
                    if (spanResolveTarget)
                    {
                        var rowSpan = cell.RowSpan;
                        var columnSpan = cell.ColumnSpan;
                        for (var i = 0; i < rowSpan; i++)
                        {
                            for (var j = 0; j < columnSpan; j++)
                            {
                                skipped.Add(new CellCoordinate(row + i, column + j));
                            }
                        }
                    }

                    // A cell without content renders nothing but still registers its span above.
                    if (cell.Content != null)
                        RendererFactory.GetReportItemRenderer(cell.Content.ReportItem, context.Target).Render(context, cell.Content, page);
                }
            }
        }

        /// <summary>
        /// Used as a HashSet key through the struct's default field-by-field equality.
        /// </summary>
        private struct CellCoordinate
        {
            public readonly int Row;
            public readonly int Column;

            public CellCoordinate(int row, int column)
            {
                Row = row;
                Column = column;
            }
        }
    }
}
