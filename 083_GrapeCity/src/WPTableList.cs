/*
 * Holds the document's tables in a list that can be deep-cloned, finds a table by matching a
 * character position against each table's cp, and renders it through either a Graphics-based
 * context or a page context. Layout runs in stages. LayoutTables sizes and prepares every table,
 * VerifyTableWidths flags each table wider than the available width and reports whether any was
 * flagged, and ReLayoutTables recomputes cell widths with fixed layout only for tables carrying
 * NeedsReLayout, clearing that flag. UpdateTablePositions keeps table and cell positions in step
 * after text of length offset changes at curPos.
 */
using System.Collections.Generic;namespace DataDynamics.EvviRio{using GrapeCity.QuaveRen;using GrapeCity.QuaveRen.Controls.Table;using
 GrapeCity.QuaveRen.Document.Section;internal sealed class WPTableList:List<WPTable>,System.ICloneable{internal bool IsDesignTime;public WPTableList
():base(){}private WPTableList(IEnumerable<WPTable>tables):base(tables){}public object Clone(){IList<WPTable>copies=new List<WPTable>();foreach(WPTable
 table in this)copies.Add((WPTable)table.Clone());return new WPTableList(copies);}internal WPTable GetTableAtPos(int tablePositon){int count=Count;
// GetTableAtPos scans in order and returns the first table whose cp equals the argument, or null.
// The tableIndex arguments of both render methods therefore act as character positions, and one
// that matches nothing makes them return without drawing.
for(int i=0;i<count;i++){WPTable table=this[i];if(tablePositon==table.cp){return table;}}return null;}internal void RenderToGraphics(System.Drawing.Graphics
 g,int tableIndex,System.Drawing.PointF tableOffset,float startPos,float endPos){WPTable table=GetTableAtPos(tableIndex);if(table==null)return;IRenderContext
 context=new GraphicsRenderContext(g,tableOffset);table.Render(context);}public void RenderToPage(GrapeCity.QuaveRen.Document.Section.Page page,int
 tableIndex,System.Drawing.PointF pageOffSet,System.Drawing.PointF tableOffSet,float docWidth,float startPos,float endPos){WPTable table=GetTableAtPos
(tableIndex);if(table==null)return;System.Drawing.Graphics g=DataDynamics.QuaveRen.SafeGraphics.CreateReferenceGraphics();GraphicsCache cache=new
 GraphicsCache(g);System.Drawing.RectangleF bounds=new System.Drawing.RectangleF(table.Location.X+tableOffSet.X,table.Location.Y+tableOffSet.Y,docWidth,
endPos);PagesRenderContext context;context.cache=cache;context.page=page;context.pageOffset=tableOffSet;context.startPos=startPos;context.endPos=endPos;
// The reference Graphics and its cache exist only for this call and are disposed after Render
// returns. In LayoutTables, isDesignTime is set inside the row loop, so a table with no rows keeps
// its own value, and only the first visible row sets width and location.
context.bounds=bounds;context.backColor=System.Drawing.Color.Transparent;context.tag=null;table.Render(context);g.Dispose();cache.Dispose();}internal
 void LayoutTables(float availableWidth){foreach(WPTable table in this){foreach(WPTableRow row in table.Rows){table.isDesignTime=IsDesignTime;if(row.Visible)
{table.SetWidthAndLocation(row,availableWidth);break;}}table.ComputeRowColSpans();table.ComputePadding();table.UpdateBordersForCell();table.UpdateRowsForHTMLTables();
}}internal void ReLayoutTables(float availableWidth){foreach(WPTable table in this){foreach(WPTableRow row in table.Rows)if(row.Visible){if(!table.NeedsReLayout)
{break;}table.TableLayout=TableLayoutType.FixedLayout;float width=availableWidth;width-=(table.BorderWidth.Left+table.BorderWidth.Right);width-=(table.CellSpacingLeft
+table.CellSpacingRight);if(table.IsHTMLTable)table.ComputeCellWidthsForHtmlTables(width);else table.ComputeCellWidthsForRTFTables(width);
// Borders and cell spacing are subtracted before cell widths are worked out, so cells share only
// the inner width; each table starts from the full available width.
table.NeedsReLayout=false;break;}}}internal bool VerifyTableWidths(float availableWidth){bool isRelayoutRequired=false;foreach(WPTable table in this)
{if(table.Bounds.Width>availableWidth){table.NeedsReLayout=true;isRelayoutRequired=true;}}return isRelayoutRequired;}internal void UpdateTablePositions
(long curPos,int offset){int count=Count;if(count<=0)return;for(int i=0;i<count;i++){WPTable table=this[i];int rowCount,cellCount;if(table.cp<curPos
&&table.endPos>curPos){rowCount=table.Rows.Count;for(int r=0;r<rowCount;r++){WPTableRow row=(WPTableRow)table.Rows[r];cellCount=row.Cells.Count;
// A cell that contains curPos only grows at its end; cells wholly after curPos shift by offset,
// and the table end moves once by offset.
for(int c=0;c<cellCount;c++){WPTableCell cell=(WPTableCell)row.Cells[c];int startPos=cell.CurrentPosition;int endPos=cell.EndPosition;if(startPos<=curPos&&endPos>curPos){cell.EndPosition+=offset;}else if(startPos>=curPos&&endPos>curPos)
{cell.CurrentPosition+=offset;cell.EndPosition+=offset;}}}table.endPos+=offset;}else if(table.
cp>curPos){table.cp+=offset;rowCount=table.Rows.Count;for(int r=0;r<rowCount;r++){WPTableRow row=(WPTableRow)table.Rows[r];cellCount=row.Cells.Count;
// A table starting after curPos moves as a whole: cp, endPos and every cell shift by offset. For
// example, inserting 5 characters at curPos 100 turns a table spanning 120..200 into 125..205 and
// a cell at 130..140 into 135..145, while a table ending at or before curPos is left alone.
for(int c=0;c<cellCount;c++){WPTableCell cell=(WPTableCell)row.Cells[c];cell.CurrentPosition+=offset;cell.EndPosition+=offset;}}table.endPos+=offset;
}}}public override string ToString(){foreach(WPTable table in this){return table.ToString();}return string.Empty;}}}
