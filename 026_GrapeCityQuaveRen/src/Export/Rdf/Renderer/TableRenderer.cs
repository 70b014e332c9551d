/*
 * Renders a table area into an RDF page. RenderContents fills the background and draws any
 * background image; unless ExcelBorders is set, it also draws the border. RenderChildren then
 * walks the grid row by row and hands each cell's content to the renderer chosen for its item.
 * When spans are resolved by duplicating the cell, a set of covered coordinates keeps a spanned
 * cell from being rendered once per position it covers.
 */
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Export.Rdf.Tools;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components;
using System;
using System.Collections.Generic;
using System.Drawing;

using Page = GrapeCity.QuaveRen.Document.Section.Page;

namespace GrapeCity.QuaveRen.Export.Rdf.Renderer
{
   internal sealed class TableRenderer : ReportItemRenderer
   {
      /// <summary>
      /// A grid position; as a struct of two ints it compares by value, so HashSet lookups match
      /// equal coordinates.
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

      public override ControlType GetControlType()
      {
         return ControlType.None;
      }

      public override void RenderContents(RdfRenderContext context, ILayoutArea area, GrapeCity.QuaveRen.Document.Section.Page page, RectangleF bounds)
      {
         Color backgroundColor = area.GetStyle().BackgroundColor.GetColor();
         if (context.BackColor != backgroundColor)
         {
            context.BackColor = backgroundColor;
            page.BackColor = backgroundColor;
         }

         // A transparent or empty colour, or zero height, skips the fill; the page colour is still
         // kept in step with the context above.
         if (backgroundColor != Color.Transparent && backgroundColor != Color.Empty && bounds.Height != 0)
            page.FillRect(bounds);

         RenderBackgroundImage(area, page, bounds);
         if (!context.ExcelBorders)
            RenderBorder(context, area, page, bounds);
      }

      public override void RenderChildren(RdfRenderContext context, ILayoutArea area, GrapeCity.QuaveRen.Document.Section.Page page, RectangleF bounds)
      {
         if (!(area is IGrid grid))
            return;

         if (!(grid is ISpanCellMethodResolver spanResolver))
            throw new NullReferenceException(nameof(spanResolver));

         // Without DuplicateCell no coordinates are recorded, so every non-null cell is rendered.
         bool useDuplicateCell = spanResolver.SpanResolveMethod == SpanCellResolveMethod.DuplicateCell;

         HashSet<CellCoordinate> renderedAreas = new HashSet<CellCoordinate>();

         for (int crow = 0; crow < grid.Rows; crow++)
         {
            for (int ccol = 0; ccol < grid.Columns; ccol++)
            {
               IGridCell gridCell = grid.GetCellAt(crow, ccol);
               if (gridCell is null)
                  continue;

               // Skip overlapped cells to prevent duplicate rendering.
               // It's possible to hide the overlapped cell somehow by making it's content invisible or by styling it 
               // with transparent background. But to optimize rendering speed we just not render the skipped cells.
               if (!renderedAreas.Remove(new CellCoordinate(crow, ccol)))
               {
                  // A cell at (0,0) with RowSpan 2 and ColumnSpan 2 records (0,0), (0,1), (1,0)
                  // and (1,1). On reaching (0,1), Remove succeeds, so that position is skipped and
                  // dropped from the set.
                  if (useDuplicateCell)
                  {
                     int rowspan = gridCell.RowSpan;
                     int colspan = gridCell.ColumnSpan;
                     int row = crow;

                     for (int cr = 0; cr < rowspan; cr++)
                     {
                        int col = ccol;

                        for (int cc = 0; cc < colspan; cc++)
                        {
                           renderedAreas.Add(new CellCoordinate(row + cr, col + cc));
                        }
                     }
                  }

                  // Cells without content are passed over; otherwise the renderer is chosen by the
                  // content's report item and the context target.
                  var cell = gridCell.Content;
                  if (cell != null)
                     RendererFactory.GetReportItemRenderer(cell.ReportItem, context.Target).Render(context, cell, page);
               }
            }
         }
      }
   }
}
