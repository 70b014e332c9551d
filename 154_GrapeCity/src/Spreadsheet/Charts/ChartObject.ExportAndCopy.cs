/*
 * Writes a chart's main chart element into an Open XML chart part, copies chart state into a new
 * instance, and sets up or removes the 3-D view along with its floor and wall surfaces. It also
 * serves as owner for number, string and double cell range data sources. When any of those sources
 * is dirtied or deleted, the chart clears the cached painting layout of its parent on the
 * worksheet drawing and asks the UI to repaint. Chart creation goes through Initialize, which adds
 * the title, legend and 3-D view before setting defaults for a new chart.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using GrapeCity.CalcEngine;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Charts.Data;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Writers;

namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartObject : GraphicObject, IChartObject, ICellRangeDataSourceOwner<NumberValue>, IChartGroups, ICellRangeDataSourceOwner<StringValue>, ICellRangeDataSourceOwner<double>
    {
        /// <summary>
        /// Child elements are written in the order below: title, autoTitleDeleted, pivotFmts, 3-D
        /// view and surfaces, plot area, legend, then display options. rImageId is passed by
        /// reference into the title and plot area exports, so any change they make carries back to
        /// the caller.
        /// </summary>
        internal virtual void Export(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent, ref int rImageId, string prefix = "c")
        {
            writer.WriteStartElement(prefix, "chart", null);

            if (_title != null) _title.Export(writer, packagePart, context, parent, ref rImageId, prefix, "title");

            // Writes "1" whenever there is no title, even if autoTitleDeleted is false; for
            // example, a null _title with autoTitleDeleted false still gives "1".
            OpenXmlHelper.WritePropertyWithVal(writer, "autoTitleDeleted", autoTitleDeleted || _title == null ? "1" : "0", prefix);

            int pivotCount = pivotFormats.Length;
            // The pivotFmts wrapper is written only when there is at least one entry, and the loop
            // reads the inner array only up to Length.
            if (pivotCount > 0)
            {
                writer.WriteStartElement(prefix, "pivotFmts", null);
                var pivotItems = pivotFormats._innerArray;
                for (int i = 0; i < pivotCount; i++)
                {
                    pivotItems[i].Export(writer, packagePart, context, parent, prefix);
                }
                writer.WriteEndElement();
            }

            if (view3D != null) view3D.Export(writer, packagePart,context,prefix);

            if (_floor != null) _floor.Export(writer, packagePart, context, parent, "floor", prefix);
            if (_sideWall != null) _sideWall.Export(writer, packagePart, context, parent, "sideWall", prefix);
            if (_backWall != null) _backWall.Export(writer, packagePart, context, parent, "backWall", prefix);

            // The plot area is exported with no null check, so a chart being exported must have
            // one.
            _plotArea.Export(writer, packagePart, context, parent, ref rImageId, prefix);

            if (_legend != null) _legend.Export(writer, packagePart, context, parent, prefix);

            OpenXmlHelper.WritePropertyWithVal(writer, "plotVisOnly", this.plotVisibleOnly ? "1" : "0", prefix);

            // Maps NotPlotted to "gap" and Interpolated to "span"; any other value falls back to
            // "zero".
            string showBlanksAs = "zero";
            switch (displayBlanksAs)
            {
                case DisplayBlanksAs.NotPlotted: showBlanksAs = "gap"; break;
                case DisplayBlanksAs.Interpolated: showBlanksAs = "span"; break;
            }
            OpenXmlHelper.WritePropertyWithVal(writer, "dispBlanksAs", showBlanksAs, prefix);
            
            // HasExtensionList returns dispNaAsBlank, so the extension list and its single ext
            // entry appear together or not at all.
            if (HasExtensionList())
            {
                writer.WriteStartElement(prefix, "extLst", null);
                
                if (dispNaAsBlank)
                {
                    writer.WriteStartElement(prefix, "ext", null);
                    // Declares the c16r3 prefix on the ext element so the nested
                    // dataDisplayOptions16 and dispNaAsBlank elements resolve to that namespace.
                    writer.WriteAttributeString("xmlns", "c16r3", null, "http://schemas.microsoft.com/office/drawing/2017/03/chart");
                    writer.WriteAttributeString("uri", "{56B9EC1D-385E-4148-901F-78D8002777C0}");

                    writer.WriteStartElement("c16r3", "dataDisplayOptions16", null);

                    writer.WriteStartElement("c16r3", "dispNaAsBlank", null);
                    writer.WriteAttributeString("val", "1");
                    writer.WriteEndElement();//dispNaAsBlank
                    writer.WriteEndElement();//dataDisplayOptions16
                    writer.WriteEndElement();// ext
                }

                writer.WriteEndElement();//extLst
            }

            // The element is written only when the flag is false; a true value is left out of the
            // output.
            if (!showDataLabelsOverMax)
            {
                OpenXmlHelper.WritePropertyWithVal(writer, "showDLblsOverMax", "0", prefix);
            }
            
            writer.WriteEndElement();//chart
        }

        private bool HasExtensionList()
        {
            return dispNaAsBlank;
        }

        /// <summary>
        /// Asks each chart of the plot area in order and returns the first non-null source; returns
        /// null when no chart supplies one or the plot area has no charts. The chart passed on is
        /// the context's ChartObject, not this instance.
        /// </summary>
        internal IAxisDataSource GetAxisDataSource(ChartPaintingContext context, CategoryAxis categoryAxis)
        {
            var plotArea = _plotArea;
            ChartObject chartObject = context.ChartObject;
            int count = plotArea.ChartCount;
            for (int i = 0; i < count; i++)
            {
                var dataSource = plotArea.GetChart(i).GetAxisDataSource(chartObject, categoryAxis);
                if (dataSource != null)
                {
                    return dataSource;
                }
            }
            return null;
        }

        private protected override DrawingObject CreateInstance()
        {
            return new ChartObject();
        }

        /// <summary>
        /// CreateInstance supplies a ChartObject as the destination, so the cast holds for copies
        /// made through it. Data is copied along with the state, because excludeData is false.
        /// </summary>
        private protected override void CopyTo(DrawingObject dest)
        {
            ChartObject chartObject = (ChartObject)dest;
            this.CopyChartState(chartObject, false);
        }

        /// <summary>
        /// The base state is copied first. Chart-specific state is copied only when
        /// HasAssociatedObject is false. Reference parts are cloned rather than shared, and the
        /// legend clone receives dest as its owner.
        /// </summary>
        private void CopyChartState(ChartObject dest, bool excludeData)
        {
            base.CopyTo(dest);
            if (!HasAssociatedObject)
            {
                dest._date1904 = _date1904;
                dest._lang = _lang;
                dest._roundedCorners = _roundedCorners;
                dest._style = _style;
                dest._protection = _protection;
                dest._title = _title?.Clone();
                dest._legend = _legend?.Clone(dest);
                dest.autoTitleDeleted = autoTitleDeleted;
                dest.displayBlanksAs = displayBlanksAs;
                dest.dispNaAsBlank = dispNaAsBlank;
                dest.plotVisibleOnly = plotVisibleOnly;
                dest.showDataLabelsOverMax = showDataLabelsOverMax;
                dest.view3D = view3D?.Clone();
                dest._floor = _floor?.Clone();
                dest._sideWall = _sideWall?.Clone();
                dest._backWall = _backWall?.Clone();
                // pivotFormats is cloned without a null check, so it must always be set.
                dest.pivotFormats = pivotFormats.Clone();
                dest.appliedStyle = appliedStyle;
                dest.appliedColorStyle = appliedColorStyle;
                PlotArea plotArea = _plotArea;
                // The plot area copies itself into the destination's existing plot area,
                // forwarding excludeData; nothing is copied when this chart has no plot area.
                plotArea?.CopyTo(dest._plotArea, dest, excludeData);
            }
        }

        internal Axis GetAxis(int id)
        {
            return _plotArea.GetAxis(id);
        }

        /// <summary>
        /// Returns null when the chart is not attached to a worksheet drawing.
        /// </summary>
        internal Worksheet GetWorksheet()
        {
            WorksheetDrawing worksheetDrawing = WorksheetDrawing;
            if (worksheetDrawing != null)
            {
                return worksheetDrawing.Worksheet;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// All three data source owner interfaces share the same handlers: a dirtied source
        /// invalidates the layout, and a deleted source takes the delete path.
        /// </summary>
        void ICellRangeDataSourceOwner<double>.OnDirtied()
        {
            this.InvalidateLayout();
        }

        void ICellRangeDataSourceOwner<double>.OnDeleted(bool wasInStorage)
        {
            this.InvalidateLayoutOnDelete(wasInStorage);
        }


        #region ICellRangeDataSourceOwner<NumberValue>
        void ICellRangeDataSourceOwner<NumberValue>.OnDirtied()
        {
            this.InvalidateLayout();
        }

        void ICellRangeDataSourceOwner<NumberValue>.OnDeleted(bool wasInStorage)
        {
            this.InvalidateLayoutOnDelete(wasInStorage);
        }
        #endregion

        #region ICellRangeDataSourceOwner<double>
        /// <summary>
        /// Empty: a finished calculation starts no work here; layout invalidation comes only
        /// through OnDirtied and OnDeleted.
        /// </summary>
        void ICellRangeDataSourceOwner<double>.OnCalculated(double[] vs)
        {
        }
        #endregion

        #region ICellRangeDataSourceOwner<Numbervalue>
        void ICellRangeDataSourceOwner<NumberValue>.OnCalculated(NumberValue[] vs)
        {
        }
        #endregion

        #region ICellRangeDataSourceOwner<StringValue>
        void ICellRangeDataSourceOwner<StringValue>.OnDirtied()
        {
            this.InvalidateLayout();
        }

        void ICellRangeDataSourceOwner<StringValue>.OnDeleted(bool wasInStorage)
        {
            this.InvalidateLayoutOnDelete(wasInStorage);
        }

        void ICellRangeDataSourceOwner<StringValue>.OnCalculated(StringValue[] vs)
        {
        }
        #endregion

        #region owner data source.
        /// <summary>
        /// Each typed GetWorksheet forwards to the shared GetWorksheet, so it yields null for a
        /// detached chart.
        /// </summary>
        Worksheet ICellRangeDataSourceOwner<StringValue>.GetWorksheet()
        {
            return this.GetWorksheet();
        }

        Worksheet ICellRangeDataSourceOwner<NumberValue>.GetWorksheet()
        {
            return this.GetWorksheet();
        }

        Worksheet ICellRangeDataSourceOwner<double>.GetWorksheet()
        {
            return this.GetWorksheet();
        }
        #endregion

        #region OnDirtied OnDeleted
        /// <summary>
        /// Reads WorksheetDrawing directly, so it expects the chart to be attached. It clears the
        /// parent's cached painting layout before notifying the UI, so the repaint uses a fresh
        /// layout.
        /// </summary>
        private void InvalidateLayout()
        {
            WorksheetDrawing.ClearCachePaintingLayout(this.Parent, true);
            this.NotifyUI(true, true);
        }

        /// <summary>
        /// Does nothing for a detached chart. The cache is always cleared when attached, but the UI
        /// is notified only when the deleted source was in storage.
        /// </summary>
        private void InvalidateLayoutOnDelete(bool wasInStorage)
        {
            WorksheetDrawing worksheetDrawing = this.WorksheetDrawing;
            if (worksheetDrawing != null)
            {
                worksheetDrawing.ClearCachePaintingLayout(this.Parent, true);
                if (wasInStorage)
                {
                    this.NotifyUI(true, true);
                }
            }
        }
        #endregion

        /// <summary>
        /// These defaults are set after InitializeChart, so they hold for every newly created chart
        /// whatever the title, legend and 3-D arguments were.
        /// </summary>
        internal virtual void Initialize(Workbook workbook, bool addTitle, bool addLegend, bool? rAngAx, int rotX, int rotY, int perspective)
        {
            ChartObject.InitializeChart(this, workbook, addTitle, addLegend, rAngAx, rotX, rotY, perspective);
            showDataLabelsOverMax = false;
            dispNaAsBlank = true;
            plotVisibleOnly = true;

        }

        /// <summary>
        /// The title and legend are added only on request. The 3-D step always runs, and a null
        /// rAngAx sends it down the 2-D path.
        /// </summary>
        private protected static void InitializeChart(ChartObject chart, Workbook workbook, bool addTitle, bool addLegend, bool? rAngAx, int rotX, int rotY, int perspective)
        {
            if (addTitle)
                chart.ShowChartTitle(workbook);
            if (addLegend)
                chart.ShowLegend(workbook);
            chart.InitializeView3D(rAngAx, rotX, rotY, perspective);
        }

        /// <summary>
        /// After the plot area's charts were rebuilt: the first chart's type gives the view it
        /// starts with (the defaults a new chart of that type gets); a 2-D type goes back to 2D.
        /// </summary>
        internal void InitializeView3D()
        {
            var type = _plotArea.ChartCount > 0 ? _plotArea.GetChart(0).GetChartType(this) : ChartType.Unspecified;
            // Only the 3-D outputs of CreateChart are used; the other outputs are discarded.
            ChartHelper.CreateChart(Worksheet.Workbook, this, type, out _, out bool? rAngAx, out int rotX, out int rotY,
                out int perspective, out _, out _, out _, out _, out _);
            InitializeView3D(rAngAx, rotX, rotY, perspective);
        }

        /// <summary>
        /// A value in rAngAx means the chart is 3-D. If a view already exists, it is kept as is,
        /// and the given rotation and perspective are not applied to it.
        /// </summary>
        internal void InitializeView3D(bool? rAngAx, int rotX, int rotY, int perspective)
        {
            bool flag = rAngAx.HasValue;
            if (flag)
            {
                if (this.view3D == null)
                {                    
                    View3D view3D = new View3D();
                    view3D._rAngAx = rAngAx.Value;
                    view3D._rotX = rotX;
                    view3D._rotY = rotY;
                    view3D._perspective = perspective;
                    this.view3D = view3D;

                    //Floor
                    _floor = new Surface(WallType.Floor);
                    _floor.Intialize(this);
                    //SideWall
                    _sideWall = new Surface(WallType.Side);
                    _sideWall.Intialize(this);
                    //BackWall
                    _backWall = new Surface(WallType.Back);
                    _backWall.Intialize(this);

                    // The plot area's fill and line move to the back and side walls as separate
                    // clones, and the plot area's own properties are cleared, so the walls now
                    // carry that look.
                    ShapeProperties spPr = this._plotArea.ShapeProperties;
                    if (spPr != null)
                    {
                        _backWall.ShapeProperties = spPr.Clone(false);
                        _sideWall.ShapeProperties = spPr.Clone(false);
                        _plotArea.ShapeProperties = null;
                    }
                }
                if (this.PlotArea.ChartCount > 0)
                {                    
                    // For a 3-D pie, the current first slice angle is read and written back
                    // through its setter, which reapplies it under the new view.
                    var pie3DChart = this.PlotArea.GetChart(0) as Pie3DChart;
                    if (pie3DChart != null)
                    {
                        pie3DChart.SetFirstSliceAngle(this, pie3DChart.GetFirstSliceAngle(this));
                    }
                }
            }
            else
            {
                // On the way back to 2-D, the back wall's properties return to the plot area
                // unless they are the shared NoFillNoLine instance. For example, turning a 3-D
                // column chart with a filled back wall into a 2-D column chart keeps that fill on
                // the plot area.
                ShapeProperties backWallPr = this._backWall?.ShapeProperties;
                if (backWallPr != null && backWallPr != ShapeProperties.NoFillNoLine)
                {
                    this._plotArea.ShapeProperties = backWallPr;                  
                }
                this.View3D = null;
                this._floor = null;
                this._backWall = null;
                this._sideWall = null;
            }
        }

        /// <summary>
        /// Unlike InvalidateLayout, this clears the cache through Parent directly rather than
        /// through the worksheet drawing.
        /// </summary>
        internal void Repaint()
        {
            Parent.ClearCachePaintingLayout();
            this.NotifyUI(true, true);
        }

        /// <summary>
        /// Requests a UI invalidation only when every condition holds: the chart is attached, its
        /// worksheet is not disposed and is the workbook's active sheet, a UI manager is attached,
        /// and the root drawing object has a cached painting rectangle. Otherwise it does nothing.
        /// </summary>
        private void InvalidatePaintingIfActive()
        {
            WorksheetDrawing worksheetDrawing = WorksheetDrawing;
            if (worksheetDrawing != null)
            {
                Worksheet worksheet = worksheetDrawing.Worksheet;
                if (!worksheet.IsDisposed && worksheet._workbook.ActiveSheet == worksheet)
                {
                    WorkbookSet workbookSet = worksheet._workbookSet;
                    if (workbookSet._isUIManagerAttached)
                    {
                        DrawingObject drawingRoot = Root;
                        if (drawingRoot.IsCachedPaintingRect)
                        {
                            workbookSet._uiManager.Invalidate(worksheet, this.Parent);
                        }
                    }
                }
            }
        }
    }

}
