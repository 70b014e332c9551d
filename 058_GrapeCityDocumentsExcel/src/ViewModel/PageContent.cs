/*
 * Assembles one printed page from up to four children: a PageRegionGrid for the cells, a
 * PageColumnPlanner when column headers are visible, a PageRowLayout when row headers are visible
 * and the page is not draft, and a GridFrame for the corner when both header strips exist. The
 * constructor accumulates header sizes into totalWidth and totalHeight, uses them as the offsets
 * of the column strip, row strip and cell grid, and ends with them as the page size. BuildElement
 * wraps the children's drawing with an optional background fill, background picture and outline,
 * then scales it by the context scale factor and the page zoom.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.ViewModel
{
    internal class PageContent : ViewModelItem
    {
        private readonly PrintSheetPage sheetPage;
        private readonly PageContentInfo contentInfo;
        private readonly PageSettings pageSettings;
        private readonly GridFrame gridFrame;
        private readonly PageRowLayout rowLayout;
        private readonly PageColumnPlanner columnPlanner;
        private readonly PageRegionGrid regionGrid;
        private readonly bool drawBackgroundPicture;
        private readonly bool drawOutline;

        /// <summary>
        /// Returns the page description passed to the constructor.
        /// </summary>
        public PageContentInfo HitTestEnabled
        {
            get
            {
                return this.contentInfo;
            }
        }

        /// <summary>
        /// Null unless both the row and column header strips were created.
        /// </summary>
        public GridFrame Visible2
        {
            get
            {
                return this.gridFrame;
            }
        }

        /// <summary>
        /// Null unless row headers are visible and the page is not draft.
        /// </summary>
        public PageRowLayout Bounds
        {
            get
            {
                return this.rowLayout;
            }
        }

        /// <summary>
        /// Null unless column headers are visible; unlike the row strip it is created in draft mode
        /// too.
        /// </summary>
        public PageColumnPlanner LocalBounds
        {
            get
            {
                return this.columnPlanner;
            }
        }

        /// <summary>
        /// Always set by the constructor.
        /// </summary>
        public PageRegionGrid IsGroup
        {
            get
            {
                return this.regionGrid;
            }
        }

        public PageContent(PrintSheetPage page, PageContentInfo info, PageSettings settings, bool drawBackgroundPicture, bool renderFlag, Dictionary<BorderLineStyle, CustomBorderStyle> customBorderStyles = null, bool opaqueInsteadOfAlpha = false)
        {
            this.sheetPage = page;
            this.contentInfo = info;
            this.pageSettings = settings;
            this.drawBackgroundPicture = drawBackgroundPicture;
            double totalWidth = 0;
            double totalHeight = 0;
            this.gridFrame = null;
            this.rowLayout = null;
            this.columnPlanner = null;

            // The outline needs gridlines or a visible header, and is never drawn in draft mode.
            this.drawOutline = (this.pageSettings.PrintGridlines || this.contentInfo.RowHeaderVisible || this.contentInfo.ColumnHeaderVisible) && !this.pageSettings.Draft;

            if (info.ColumnHeaderVisible)
            {
                this.columnPlanner = new PageColumnPlanner(page, info, settings.Draft);
                totalHeight += this.columnPlanner.Height;
            }

            if (!settings.Draft && info.RowHeaderVisible)
            {
                this.rowLayout = new PageRowLayout(page, info);
                totalWidth += this.rowLayout.Width;
            }

            // The column strip starts right of the row strip and the row strip starts below the
            // column strip; with a row header 30 wide and a column header 20 high, columns sit at
            // X 30, rows at Y 20 and the cell grid at (30, 20).
            if (this.columnPlanner != null)
                this.columnPlanner.X = totalWidth;

            if (this.rowLayout != null)
                this.rowLayout.Y = totalHeight;

            if (this.rowLayout != null && this.columnPlanner != null)
            {
                this.gridFrame = new GridFrame();
                this.gridFrame.Width = totalWidth;
                this.gridFrame.Height = totalHeight;
            }

            this.regionGrid = new PageRegionGrid(page, info, settings, renderFlag, customBorderStyles, opaqueInsteadOfAlpha);
            this.regionGrid.IsGroup = this.drawOutline;
            this.regionGrid.X = totalWidth;
            this.regionGrid.Y = totalHeight;
            totalWidth += this.regionGrid.Width;
            totalHeight += this.regionGrid.Height;
            // Unlike drawOutline this test ignores Draft, so a draft page with gridlines or
            // headers still sets the grid's IsGroup to true.
            if (settings != null)
            {
                if (settings.PrintGridlines || info.ColumnHeaderVisible || info.RowHeaderVisible)
                    regionGrid.IsGroup = true;
            }
            // Children are added as cell grid, corner frame, column strip, then row strip.
            Children.Add(regionGrid);
            if (gridFrame != null)
            {
                Children.Add(gridFrame);
            }
            if (columnPlanner != null)
            {
                Children.Add(columnPlanner);
            }
            if (rowLayout != null)
            {
                Children.Add(rowLayout);
            }
            Width = totalWidth;
            Height = totalHeight;
        }

        /// <summary>
        /// Builds a container around the base element: background fill first, then the background
        /// picture, then the page content, then the outline, followed by scaling.
        /// </summary>
        protected override DrawingElement BuildElement()
        {
            var pageElement = base.BuildElement();
            var container = new DrawingContainer();
            // The fill is dropped when any page in the context has a sheet with a background
            // picture, checked across every page and stopping at the first match.
            bool fillBackground = sheetPage.Context.Workbook.WorkbookModel.Comments2.BackColor.Kind != ColorKind.Auto;
            if (fillBackground)
            {
                using (IEnumerator<PrintSheetPage> sheets = sheetPage.Context.Pages.GetEnumerator())
                {
                    while (sheets.MoveNext())
                    {
                        var wsView = sheets.Current;
                        if (wsView.Sheet.BackgroundPicture != null)
                        {
                            fillBackground = false; break;
                        }
                        if (wsView.Sheet.BackgroundPictures != null && wsView.Sheet.BackgroundPictures.Count > 0)
                        {
                            fillBackground = false; break;
                        }
                    }
                }
            }
            if (fillBackground)
            {
                // The fill covers only the cell grid's bounds, not the header strips, and takes
                // its colour from BookView.BackColor.
                var ptrn = new BackgroundFill(this.regionGrid.Bounds, (Color2)this.sheetPage.Context.Workbook.BookView.BackColor);
                container.Elements.Add(ptrn);
            }
            if (this.drawBackgroundPicture && this.contentInfo.Range.Worksheet.BackgroundPicture != null)
            {
                // The background picture spans the whole page, headers included.
                var bg = new ImageShape(new DoubleRect(0, 0, Width, Height));
                bg.ImageData = this.contentInfo.Range.Worksheet.BackgroundPicture;
                bg.IsRotated = true;
                container.Elements.Add(bg);
            }
            container.Elements.Add(pageElement);

            if (drawOutline)
            {
                var rect = new StrokeShape(new DoubleRect(0, 0, Width, this.Height), Color2.w, 1);
                container.Elements.Add(rect);
            }

            if (container != null && container.Elements.Count > 0)
            {
                // Y is scaled by the context ScaleFactor alone, then both axes by the zoom; with
                // ScaleFactor 1.2 and ZoomFactor 0.5 the container gets (1, 1.2) and then (0.5,
                // 0.5).
                container.ApplyScale(1d, this.sheetPage.Context.ScaleFactor);
                if (this.contentInfo.ZoomFactor != 1)
                {
                    container.ApplyScale(this.contentInfo.ZoomFactor, this.contentInfo.ZoomFactor);
                }
            }

            return container;
        }
    }
}
